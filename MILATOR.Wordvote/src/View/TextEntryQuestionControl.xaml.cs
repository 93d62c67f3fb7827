/*
 * An editor for an open-ended text question. Editing the question text or either limit only marks
 * the control as changed. The values are copied into the linked OpenEndedItem when the control
 * loses keyboard focus, then the item is error-checked and the window's error icon refreshed.
 * UpdateLinkedItem also runs the other way, pushing the item's values into the controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
	/// <summary>
	/// Interaction logic for TextEntryQuestionControl.xaml
	/// </summary>
	partial class TextEntryQuestionControl : QuestionControl 
	{
        public TextEntryQuestionControl()
		{
			this.InitializeComponent();

            UpdateAttachment();
            // Creates the OpenEndedItem if none is linked and fills it from the initial control
            // values, before any change handler is attached.
            UpdateLinkedItem(true);

            this.Loaded += (sender, e) => 
            {
                this.OnLoaded();
            };

            QuestionTextBox.TextChanged += (sender, e) =>
            {
                this.IsChanged = true;
            };

            this.SubmissionLimit.ValueChanged += (sender, e) =>
            {
                this.IsChanged = true;
            };
            this.CharacterLimit.ValueChanged += (sender, e) =>
            {
                this.IsChanged = true;
            };

            this.LostKeyboardFocus += (sender, e) =>
            {
                // Focus loss with nothing changed skips the copy, and the flag is cleared after
                // copying.
                if (this.IsChanged)
                {
                    this.UpdateLinkedItem(true);
                    this.IsChanged = false;
                }
            };
        }

        public override TextBlock PowerPointLabel
        {
            get { return AttachText; }
        }

        private void OnLoaded()
        {
            FocusManager.SetFocusedElement(this, QuestionTextBox);
            Keyboard.Focus(QuestionTextBox);
            QuestionTextBox.SelectAll();
        }

        #region Linked Item

        public override void UpdateLinkedItem(bool retreiveFromUserInterface)
        {
            //setup if new
            if (LinkedItem == null)
            {
                LinkedItem = new OpenEndedItem();
            }

            // A LinkedItem of any other type makes this cast throw InvalidCastException.
            OpenEndedItem textEntryItem = (OpenEndedItem)LinkedItem;
            if (retreiveFromUserInterface)
            {
                textEntryItem.SubmissionLimit = this.SubmissionLimit.Value;
                textEntryItem.CharacterLimit = this.CharacterLimit.Value;

                //update from UI
                textEntryItem.Question = QuestionTextBox.Text;
                textEntryItem.PowerPointAttachment = this.powerPointAttachment;
            }
            else
            {
                //Update UI
                this.SubmissionLimit.Value = textEntryItem.SubmissionLimit;
                this.CharacterLimit.Value = textEntryItem.CharacterLimit;

                // Setting the text raises TextChanged when it differs, which sets IsChanged once
                // the handlers are attached.
                QuestionTextBox.Text = textEntryItem.Question;
                this.powerPointAttachment = textEntryItem.PowerPointAttachment;
                this.UpdateAttachment();
            }

            
            // Checking runs in both directions, so the error icon follows loads as well as edits.
            textEntryItem.TestForErrors();
            WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
        }

		#endregion
	}
}
