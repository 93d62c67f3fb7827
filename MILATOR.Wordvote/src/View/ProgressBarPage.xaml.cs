using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Interaction logic for a page displaying a progress bar and an associated text label above it.
    /// </summary>
    public partial class ProgressBarPage : Page
    {
        /// <summary>
        /// One shared no-op used only to drive the dispatcher.
        /// </summary>
        private static Action emptyDelegate = delegate { };

        public ProgressBarPage()
        {
            InitializeComponent();

            // These are set through the properties so the fields and the controls start out
            // matching.
            Text = string.Empty;
            Position = 0;
            Maximum = 0;
        }

        /// <summary>
        /// Convenience method for re-rendering the entire page synchronously.
        /// </summary>
        public void Redraw()
        {
            // Invoking a no-op at Render priority blocks until the dispatcher has handled work of
            // that priority and higher. This lets the page repaint during a long job on the UI
            // thread.
            this.Dispatcher.Invoke(DispatcherPriority.Render, emptyDelegate);
        }

        #region Member variables
        private int position;

        /// <summary>
        /// The current position among the maximum steps.
        /// </summary>
        public int Position 
        {
            get
            {
                // The field is returned, not ProgressBar.Value, so the getter gives back the value
                // as it was assigned.
                return position;
            }
            set
            {
                position = value;
                ProgressBar.Value = value;
            }
        }

        private int maximum;

        /// <summary>
        /// The maximum position of the progress bar (i.e., 100%).
        /// </summary>
        public int Maximum 
        {
            get 
            { 
                return maximum; 
            }
            set 
            { 
                maximum = value;
                ProgressBar.Maximum = value;
            }
        }

        private string text;
        /// <summary>
        /// The text label.
        /// </summary>
        public string Text 
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                ProgressText.Text = value;
            }
        }
        #endregion
    }
}
