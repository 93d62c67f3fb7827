/*
 * Edits a check-list question: one question box and twenty answer boxes kept in step with a linked
 * CheckListItem. Any text edit sets IsChanged, and when keyboard focus is lost the whole form is
 * copied into the item. UpdateLinkedItem copies data either from the screen into the item or from
 * the item onto the screen. Each copy ends by testing the item for errors and refreshing the
 * question error icon. Up and Down keys move focus along the chain of boxes.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    internal partial class CheckListQuestionControl
    {
        public CheckListQuestionControl()
        {
            InitializeComponent();

            // Runs before the first UpdateLinkedItem call, which copies powerPointAttachment into
            // the item.
            UpdateAttachment();

            // Creates LinkedItem when it is null and fills it from the boxes as they are at
            // construction, so the control has an item (and an error state) before it is loaded.
            UpdateLinkedItem(true);

            Loaded += (sender, e) => OnLoaded();

            // LostKeyboardFocus bubbles up from the inner text boxes, so moving between boxes also
            // gets here. The write-back runs only when something was typed since the last one. The
            // flag is cleared afterwards so that focus changes with no edits do not rebuild the
            // item.
            LostKeyboardFocus += (sender, e) =>
            {
                if (IsChanged)
                {
                    UpdateLinkedItem(true);
                    IsChanged = false;
                }
            };

            // Edits only set the flag. The item is rebuilt once, on focus loss, not on every
            // keystroke.
            QuestionTextBox.TextChanged += (sender, e) => { IsChanged = true; };
            Answer1.TextChanged += (sender, e) => { IsChanged = true; };
            Answer2.TextChanged += (sender, e) => { IsChanged = true; };
            Answer3.TextChanged += (sender, e) => { IsChanged = true; };
            Answer4.TextChanged += (sender, e) => { IsChanged = true; };
            Answer5.TextChanged += (sender, e) => { IsChanged = true; };
            Answer6.TextChanged += (sender, e) => { IsChanged = true; };
            Answer7.TextChanged += (sender, e) => { IsChanged = true; };
            Answer8.TextChanged += (sender, e) => { IsChanged = true; };
            Answer9.TextChanged += (sender, e) => { IsChanged = true; };
            Answer10.TextChanged += (sender, e) => { IsChanged = true; };
            Answer11.TextChanged += (sender, e) => { IsChanged = true; };
            Answer12.TextChanged += (sender, e) => { IsChanged = true; };
            Answer13.TextChanged += (sender, e) => { IsChanged = true; };
            Answer14.TextChanged += (sender, e) => { IsChanged = true; };
            Answer15.TextChanged += (sender, e) => { IsChanged = true; };
            Answer16.TextChanged += (sender, e) => { IsChanged = true; };
            Answer17.TextChanged += (sender, e) => { IsChanged = true; };
            Answer18.TextChanged += (sender, e) => { IsChanged = true; };
            Answer19.TextChanged += (sender, e) => { IsChanged = true; };
            Answer20.TextChanged += (sender, e) => { IsChanged = true; };

            // Down moves from the question to Answer1. Each answer box sends Up to its previous
            // box and Down to its next. The question has no Up handler and Answer20 has no Down
            // handler, so the chain stops at both ends.
            QuestionTextBox.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Down) Answer1.Focus();
            };

            Answer1.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) QuestionTextBox.Focus();
                if (e.Key == Key.Down) Answer2.Focus();
            };

            Answer2.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer1.Focus();
                if (e.Key == Key.Down) Answer3.Focus();
            };

            Answer3.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer2.Focus();
                if (e.Key == Key.Down) Answer4.Focus();
            };

            Answer4.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer3.Focus();
                if (e.Key == Key.Down) Answer5.Focus();
            };

            Answer5.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer4.Focus();
                if (e.Key == Key.Down) Answer6.Focus();
            };

            Answer6.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer5.Focus();
                if (e.Key == Key.Down) Answer7.Focus();
            };

            Answer7.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer6.Focus();
                if (e.Key == Key.Down) Answer8.Focus();
            };

            Answer8.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer7.Focus();
                if (e.Key == Key.Down) Answer9.Focus();
            };

            Answer9.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer8.Focus();
                if (e.Key == Key.Down) Answer10.Focus();
            };

            Answer10.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer9.Focus();
                if (e.Key == Key.Down) Answer11.Focus();
            };

            Answer11.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer10.Focus();
                if (e.Key == Key.Down) Answer12.Focus();
            };

            Answer12.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer11.Focus();
                if (e.Key == Key.Down) Answer13.Focus();
            };

            Answer13.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer12.Focus();
                if (e.Key == Key.Down) Answer14.Focus();
            };

            Answer14.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer13.Focus();
                if (e.Key == Key.Down) Answer15.Focus();
            };

            Answer15.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer14.Focus();
                if (e.Key == Key.Down) Answer16.Focus();
            };

            Answer16.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer15.Focus();
                if (e.Key == Key.Down) Answer17.Focus();
            };

            Answer17.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer16.Focus();
                if (e.Key == Key.Down) Answer18.Focus();
            };

            Answer18.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer17.Focus();
                if (e.Key == Key.Down) Answer19.Focus();
            };

            Answer19.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer18.Focus();
                if (e.Key == Key.Down) Answer20.Focus();
            };

            Answer20.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up) Answer19.Focus();
            };

        }

        /// <summary>
        /// Gives the caller the AttachText block, used as the label for the PowerPoint attachment.
        /// </summary>
        public override TextBlock PowerPointLabel
        {
            get { return AttachText; }
        }

        private void OnLoaded()
        {
            // SetFocusedElement sets logical focus in this focus scope, and Keyboard.Focus moves
            // keyboard focus there. Selecting all lets the first keystroke replace the question
            // text.
            FocusManager.SetFocusedElement(this, QuestionTextBox);
            Keyboard.Focus(QuestionTextBox);
            QuestionTextBox.SelectAll();
        }

        /// <summary>
        /// True copies the screen into the item and false copies the item onto the screen. Both
        /// ways first create a CheckListItem when LinkedItem is null, and both end with the error
        /// test.
        /// </summary>
        public override void UpdateLinkedItem(bool retreiveFromUserInterface)
        {
            if (LinkedItem == null) LinkedItem = new MILATOR.Wordvote.Logic.CheckListItem();
            CheckListItem checkListItem = (CheckListItem)LinkedItem;
            if (retreiveFromUserInterface)
            {
                // Collected in box order so that the subitem order follows the order of the boxes
                // on screen.
                string[] answers =
                {
                    Answer1.Text,
                    Answer2.Text,
                    Answer3.Text,
                    Answer4.Text,
                    Answer5.Text,
                    Answer6.Text,
                    Answer7.Text,
                    Answer8.Text,
                    Answer9.Text,
                    Answer10.Text,
                    Answer11.Text,
                    Answer12.Text,
                    Answer13.Text,
                    Answer14.Text,
                    Answer15.Text,
                    Answer16.Text,
                    Answer17.Text,
                    Answer18.Text,
                    Answer19.Text,
                    Answer20.Text
                };

                checkListItem.Question = QuestionTextBox.Text;
                // Cleared first so each call rebuilds the list instead of adding to it.
                checkListItem.Subitems.Clear();
                for (int i = 0; i < answers.Length; i++)
                {
                    string answer = answers[i];

                    // Blank and whitespace-only boxes are skipped, so gaps close up. For example,
                    // boxes "A", "", "B" give two subitems, "A" then "B". Every new subitem is
                    // built with 0 as its second argument.
                    if (!string.IsNullOrWhiteSpace(answer))
                        checkListItem.Subitems.Add(new MILATOR.Wordvote.Logic.ChoiceSubitem(answer, 0));
                }

                // The attachment is held in the control and copied into the item on each
                // write-back.
                checkListItem.PowerPointAttachment = powerPointAttachment;
            }
            else
            {
                TextBox[] answerBoxes =
                {
                    Answer1, Answer2, Answer3, Answer4, Answer5,
                    Answer6, Answer7, Answer8, Answer9, Answer10,
                    Answer11, Answer12, Answer13, Answer14, Answer15,
                    Answer16, Answer17, Answer18, Answer19, Answer20
                };
                QuestionTextBox.Text = checkListItem.Question;

                // Subitems fill the boxes from Answer1 in list order. After the twentieth the loop
                // breaks, so later subitems are not shown.
                int ctr = 0;
                foreach (MILATOR.Wordvote.Logic.ChoiceSubitem subitem in LinkedItem.Subitems)
                {
                    answerBoxes[ctr].Text = subitem.Label;
                    ctr++;
                    if (ctr == answerBoxes.Length)
                        break;
                }

                // The attachment is restored from the item, and UpdateAttachment then refreshes
                // its display.
                powerPointAttachment = checkListItem.PowerPointAttachment;
                UpdateAttachment();
            }

            // Runs after either direction, so the error state always matches the item as it stands
            // after this call.
            checkListItem.TestForErrors();

            WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
        }
    }
}
