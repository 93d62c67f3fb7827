using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// A graph page that displays graph data in a simple 2-column table format
    /// </summary>
    internal partial class TableGraphPage : GraphPage
    {
        /// <summary>
        /// Starts false, matching the XAML, where Error is collapsed and the table is visible.
        /// </summary>
        private bool lastIsError;

        /// <summary>
        /// Constructor
        /// </summary>
        public TableGraphPage()
            : base()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        /// <summary>
        /// Show an error or a normal state
        /// </summary>
        /// <param name="isError"></param>
        private void ShowError(bool isError)
        {
            // Skips setting visibility when the state has not changed since the last call.
            if (lastIsError == isError)
            {
                return;
            }

            // If an error, then the table headers and data should be hidden
            if (isError)
            {
                DataHeaders.Visibility = Visibility.Collapsed;
                DataList.Visibility = Visibility.Collapsed;
                Error.Visibility = Visibility.Visible;
            }
            else
            {
                Error.Visibility = Visibility.Collapsed;
                DataHeaders.Visibility = Visibility.Visible;
                DataList.Visibility = Visibility.Visible;
            }
            lastIsError = isError;
        }

        /// <summary>
        /// Redraw the current state of the page
        /// </summary>
        public override void Redraw()
        {
            if (LinkedAnalyser == null)
            {
                ShowError(true);
                return;
            }

            // The detailed results must be rebuilt before IsDetailedAvailable and the detailed
            // data are read below.
            if (!LinkedAnalyser.IsDetailedUpToDate)
            {
                LinkedAnalyser.Build(AnalyserBuildEnum.Detailed);
            }

            // The title and size are set before the availability check, so the error state still
            // shows the title at 500x260.
            TopTitle.Text = LinkedAnalyser.Title;
            Width = 500;
            Height = 260;

            // Hack to get the layout engine to reflow the total width correctly (#10792)
            Arrange(new Rect(0, 0, Width, Height));

            if (!LinkedAnalyser.IsDetailedAvailable)
            {
                ShowError(true);
                return;
            }
            else
            {
                ShowError(false);
            }

            // DetailedHeader must hold at least two entries, one per column.
            Header1.Text = LinkedAnalyser.DetailedHeader[0];
            Header2.Text = LinkedAnalyser.DetailedHeader[1];

            // Set the list data if we haven't set it before
            if (ResultsList.ItemsSource != LinkedAnalyser.DetailedData)
            {
                // Assigning ItemsSource makes the ListBox regenerate its items, so it is only done
                // when the data reference has changed.
                ResultsList.ItemsSource = LinkedAnalyser.DetailedData;
            }
        }
    }
}
