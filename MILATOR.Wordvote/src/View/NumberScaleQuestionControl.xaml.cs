/*
 * Edits a number scale question, keeping the scale bounds, question text and PowerPoint attachment
 * in step with a NumberScaleItem. UpdateLinkedItem copies values in either direction, then
 * rechecks the item for errors and refreshes the error icon. Edits in the UI only set IsChanged.
 * The item is updated when keyboard focus leaves, so typed values are not in the item until then.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Editor for a number scale question.
    /// </summary>
    internal partial class NumberScaleQuestionControl : QuestionControl
    {
        public NumberScaleQuestionControl()
        {
            InitializeComponent();

            // With no item yet, this call creates a blank NumberScaleItem and fills it from the
            // controls' initial values.
            UpdateAttachment();
            UpdateLinkedItem(true);

            Loaded += (sender, e) => OnLoaded();
            QuestionTextBox.TextChanged += (sender, e) => IsChanged = true;
            ScaleFrom.ValueChanged += (sender, e) => IsChanged = true;
            ScaleTo.ValueChanged += (sender, e) => IsChanged = true;

            // The event bubbles, so leaving any child control also fires it. The item is written
            // only when something has changed since the last write.
            LostKeyboardFocus += (sender, e) =>
            {
                if(IsChanged)
                {
                    UpdateLinkedItem(true);
                    IsChanged = false;
                }
            };
        }

        public NumberScaleQuestionControl(NumberScaleItem item) : this()
        {
            // Edits go to the item given, not to the blank one the constructor above made.
            LinkedItem = item;
            // Setting these values can fire the change handlers hooked up in this(). That leaves
            // IsChanged true, so the next focus loss writes the same values back to the item.
            ScaleFrom.Value = item.ScaleMinimum;
            ScaleTo.Value = item.ScaleMaximum;
            QuestionTextBox.Text = item.Question;
            powerPointAttachment = item.PowerPointAttachment;
            UpdateAttachment();
        }

        public override TextBlock PowerPointLabel
        {
            get
            {
                return AttachText;
            }
        }

        private void OnLoaded()
        {
            // Selecting all lets the first keystroke replace the existing question text.
            FocusManager.SetFocusedElement(this, QuestionTextBox);
            Keyboard.Focus(QuestionTextBox);
            QuestionTextBox.SelectAll();
        }

        public override void UpdateLinkedItem(bool retreiveFromUserInterface)
        {
            if(LinkedItem==null)
                LinkedItem = new NumberScaleItem();

            NumberScaleItem item = (NumberScaleItem)LinkedItem;

            if(retreiveFromUserInterface)
            {
                item.ScaleMinimum = ScaleFrom.Value;
                item.ScaleMaximum = ScaleTo.Value;
                item.Question = QuestionTextBox.Text;
                item.PowerPointAttachment = powerPointAttachment;
            }
            else
            {
                ScaleFrom.Value = item.ScaleMinimum;
                ScaleTo.Value = item.ScaleMaximum;
                QuestionTextBox.Text = item.Question;
                powerPointAttachment = item.PowerPointAttachment;
                UpdateAttachment();
            }

            item.TestForErrors();
            Application.WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
        }
    }
}
