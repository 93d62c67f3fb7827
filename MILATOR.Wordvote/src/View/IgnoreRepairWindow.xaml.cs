/*
 * Shows a movable prompt that asks the user to ignore or repair, using the title and body text
 * from the caller. A button click or a matching key stores the choice in `PromptReturn` and closes
 * the window. The caller reads `PromptReturn` after the window has closed.
 */
using System.Windows;
using System.Windows.Input;

namespace MILATOR.Wordvote.View
{
    public partial class IgnoreRepairWindow : Window
    {
        public IgnoreRepairWindow(string titleText, string bodyText)
        {
            InitializeComponent();

            TitleText.Text = titleText;
            BodyText.Text = bodyText;

            MouseDown += (sender, e) =>
                {
                    // Dragging from anywhere with the left button moves the window.
                    if (e.LeftButton == MouseButtonState.Pressed) DragMove();
                };

            IgnoreButton.Click += (sender, e) =>
                {
                    PromptReturn = PromptReturnEnum.Ignore;
                    Close();
                };
            RepairButton.Click += (sender, e) =>
                {
                    PromptReturn = PromptReturnEnum.Repair;
                    Close();
                };

            KeyUp += (sender, e) =>
                {
                    switch (e.Key)
                    {
                        case Key.I:
                        case Key.Return:
                            PromptReturn = PromptReturnEnum.Ignore;
                            break;
                        case Key.R:
                            PromptReturn = PromptReturnEnum.Repair;
                            break;
                        default:
                            return;
                    }
                    Close();
                };
        }

        /// <summary>
        /// If the window closes another way, this keeps the enum's default (zero) value.
        /// </summary>
        public PromptReturnEnum PromptReturn { get; private set; }
    }
}
