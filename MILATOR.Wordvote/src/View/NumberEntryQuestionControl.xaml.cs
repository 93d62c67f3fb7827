/*
 * Editor for a numeric open-ended question, which keeps an OpenEndedItem in step with a text box
 * and two limit controls. Edits only set IsChanged, and the values are copied into the item when
 * keyboard focus leaves the control. Calling UpdateLinkedItem(false) copies the other way, from
 * the item into the controls. After either copy the item checks itself for errors, and the
 * window's error icon is refreshed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Interaction logic for NumberEntryQuestionControl.xaml
    /// </summary>
    internal partial class NumberEntryQuestionControl : QuestionControl
    {
        public NumberEntryQuestionControl()
        {
            InitializeComponent();
            UpdateAttachment();
            // Because no item is linked yet, this call creates a numeric OpenEndedItem and fills
            // it from the initial control values.
            UpdateLinkedItem(true);

            //event handler
            Loaded += (sender, e) => OnLoaded();
            QuestionTextBox.TextChanged += (sender, e) => IsChanged = true;
            SubmissionLimit.ValueChanged += (sender, e) => IsChanged = true;
            CharacterLimit.ValueChanged += (sender, e) => IsChanged = true;
            // Values are written back only after an edit, and the flag is then cleared, so moving
            // focus without editing does no work.
            LostKeyboardFocus += (sender, e) => { if (IsChanged) { UpdateLinkedItem(true); IsChanged = false; } };
        }

        // gets the label used by the ppt manager for linking the QuestionAttachment to the visual ppt
        public override TextBlock PowerPointLabel { get { return AttachText; } }


        /// <summary>
        /// Initializes keyboard focus
        /// </summary>
        private void OnLoaded()
        {
            FocusManager.SetFocusedElement(this, QuestionTextBox);
            Keyboard.Focus(QuestionTextBox);
            QuestionTextBox.SelectAll();
        }

        /// <summary>
        /// Updates questioData with the userdata and gets (error) feedback from the question data
        /// </summary>
        public override void UpdateLinkedItem(bool retreiveFromUserInterface)
        {
            // A new item is created only when none is linked, so an item set from elsewhere keeps
            // its own IsNumeric value.
            if (LinkedItem == null)
                LinkedItem = new OpenEndedItem() { IsNumeric = true };
            // This is a direct cast, so any linked item that is not an OpenEndedItem throws here.
            OpenEndedItem item = (OpenEndedItem)LinkedItem;
            if (retreiveFromUserInterface)
            {
                item.SubmissionLimit = SubmissionLimit.Value;
                item.CharacterLimit = CharacterLimit.Value;
                item.Question = QuestionTextBox.Text;
                item.PowerPointAttachment = powerPointAttachment;
            }
            else
            {
                SubmissionLimit.Value = item.SubmissionLimit;
                CharacterLimit.Value = item.CharacterLimit;
                // Setting Text raises TextChanged, which sets IsChanged, so the next loss of focus
                // writes the same values back into the item.
                QuestionTextBox.Text = item.Question;
                powerPointAttachment = item.PowerPointAttachment;
                UpdateAttachment();
            }
            // This check runs in both directions, so the error icon always reflects the item's
            // latest state.
            item.TestForErrors();
            WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
        }
    }
}
