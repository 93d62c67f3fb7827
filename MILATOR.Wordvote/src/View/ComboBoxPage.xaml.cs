/*
 * A page that shows a prompt and a list of choices, preselects defaultChoice, and returns an index
 * through InvokeReturn.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using MILATOR.Wordvote.Application;
using System.Windows;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
    public partial class ComboBoxPage : PageReturn<int>
    {
        public ComboBoxPage(string prompt, string[] choices, int defaultChoice)
        {
            this.InitializeComponent();

            this.PromptText.Text = prompt;

            foreach (var choice in choices)
            {
                this.Choices.Items.Add(choice);
            }
            this.Choices.SelectedIndex = defaultChoice;

            // OK returns the selected index and Cancel returns -1; if nothing is selected, OK also
            // returns -1, which a caller such as ReadWorksheet treats as a cancel.
            this.OkButton.Click += (sender, e) => this.InvokeReturn(this.Choices.SelectedIndex);
            this.CancelButton.Click += (sender, e) => this.InvokeReturn(-1);
        }
    }
}
