/*
 * WPF editor for a question whose answers are typed text: the question, up to eight answers
 * labelled A to H each with a marks value, four matching options and a PowerPoint attachment.
 * UpdateLinkedItem copies between these controls and an AcceptedAnswerItem in either direction.
 * After each copy it re-checks the item for errors and refreshes the window's error icon. Edits
 * only set the IsChanged flag, and the item is updated when keyboard focus is lost. The Up and
 * Down arrows move focus through the question box and the answer boxes.
 */
#region "Referenced namespaces"
using System.Windows.Controls;
using System.Windows.Input;

using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
#endregion

namespace MILATOR.Wordvote.View
{
    internal partial class AcceptedAnswerQuestionControl : QuestionControl
    {
        #region "Lifecycle"

        public AcceptedAnswerQuestionControl()
        {
            InitializeComponent();

            UpdateAttachment();

            // Reads the still-blank controls into the item, creating a new AcceptedAnswerItem if
            // none is linked.
            UpdateLinkedItem(true);

            Loaded += (sender, e) => OnLoaded();

            // Word endings and stop words are offered only for an English UI culture; for any
            // other culture both boxes are unchecked and disabled. This runs before the Click
            // handlers below are attached, so it does not set IsChanged.
            bool isEnglish = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "en"; // English only, else force off and disable

            if (!isEnglish)
            {
                this.WordEndingsCheck.IsEnabled = false;
                this.WordEndingsCheck.IsChecked = false;

                this.StopWordsCheck.IsEnabled = false;
                this.StopWordsCheck.IsChecked = false;
            }

            // LostKeyboardFocus is a bubbling routed event, so this also runs when focus moves
            // between boxes inside the control. Each flush copies the whole UI into the item and
            // clears the flag.
            LostKeyboardFocus += (sender, e) =>
            {
                if (IsChanged == true)
                {
                    UpdateLinkedItem(true);
                    IsChanged = false;
                }
            };

            // Every answer box, marks spinner and check box sets the dirty flag; a new row added to
            // the layout needs its own handler here or its edits won't be saved on focus loss.
            QuestionTextBox.TextChanged += (sender, e) => IsChanged = true;
            AnswerA.TextChanged += (sender, e) => IsChanged = true;
            AnswerB.TextChanged += (sender, e) => IsChanged = true;
            AnswerC.TextChanged += (sender, e) => IsChanged = true;
            AnswerD.TextChanged += (sender, e) => IsChanged = true;
            AnswerE.TextChanged += (sender, e) => IsChanged = true;
            AnswerF.TextChanged += (sender, e) => IsChanged = true;
            AnswerG.TextChanged += (sender, e) => IsChanged = true;
            AnswerH.TextChanged += (sender, e) => IsChanged = true;

            MarksA.ValueChanged += (sender, e) => IsChanged = true;
            MarksB.ValueChanged += (sender, e) => IsChanged = true;
            MarksC.ValueChanged += (sender, e) => IsChanged = true;
            MarksD.ValueChanged += (sender, e) => IsChanged = true;
            MarksE.ValueChanged += (sender, e) => IsChanged = true;
            MarksF.ValueChanged += (sender, e) => IsChanged = true;
            MarksG.ValueChanged += (sender, e) => IsChanged = true;
            MarksH.ValueChanged += (sender, e) => IsChanged = true;

            CaseCheck.Click += (sender, e) => IsChanged = true;
            PunctuationCheck.Click += (sender, e) => IsChanged = true;
            WordEndingsCheck.Click += (sender, e) => IsChanged = true;
            StopWordsCheck.Click += (sender, e) => IsChanged = true;

            // Arrow navigation runs from the question box through A to H; Up on the question box
            // and Down on H do nothing.
            QuestionTextBox.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Down)
                {
                    AnswerA.Focus();
                }
            };

            AnswerA.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    QuestionTextBox.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerB.Focus();
                }
            };
            AnswerB.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerA.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerC.Focus();
                }
            };
            AnswerC.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerB.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerD.Focus();
                }
            };
            AnswerD.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerC.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerE.Focus();
                }
            };
            AnswerE.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerD.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerF.Focus();
                }
            };
            AnswerF.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerE.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerG.Focus();
                }
            };
            AnswerG.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerF.Focus();
                }

                if (e.Key == Key.Down)
                {
                    AnswerH.Focus();
                }
            };
            AnswerH.KeyUp += (sender, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AnswerG.Focus();
                }
            };
        }

        #endregion

        #region "Property accessors"

        /// <summary>
        /// The attachment caption is the AttachText block in this control's layout.
        /// </summary>
        public override TextBlock PowerPointLabel
        {
            get
            {
                return AttachText;
            }
        }

        #endregion

        #region "Handler for loaded event"

        private void OnLoaded()
        {
            // Sets both logical focus within this control's focus scope and real keyboard focus,
            // then selects the existing text so that typing replaces it.
            System.Windows.Input.FocusManager.SetFocusedElement(this, QuestionTextBox);
            Keyboard.Focus(QuestionTextBox);

            QuestionTextBox.SelectAll();
        }

        #endregion

        #region "Method for updating linked item"

        /// <summary>
        /// When retreiveFromUserInterface is true the controls are copied into the item; when it is
        /// false the item is copied into the controls. Either way a null LinkedItem is first
        /// replaced by a new AcceptedAnswerItem, and a linked item of any other type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public override void UpdateLinkedItem(bool retreiveFromUserInterface)
        {
            if (LinkedItem == null)
            {
                LinkedItem = new AcceptedAnswerItem();
            }

            var item = (AcceptedAnswerItem)LinkedItem;

            if (retreiveFromUserInterface == true)
            {
                // Retrieve from user interface 
                var labels = new string[]
                {
                    AnswerA.Text,
                    AnswerB.Text,
                    AnswerC.Text,
                    AnswerD.Text,
                    AnswerE.Text,
                    AnswerF.Text,
                    AnswerG.Text,
                    AnswerH.Text
                };

                // labels and answerMarks are parallel: index 0 is row A and index 7 is row H.
                var answerMarks = new int[]
                {
                    MarksA.Value,
                    MarksB.Value,
                    MarksC.Value,
                    MarksD.Value,
                    MarksE.Value,
                    MarksF.Value,
                    MarksG.Value,
                    MarksH.Value
                };

                item.Question = QuestionTextBox.Text;

                item.IgnoreEndings = WordEndingsCheck.IsChecked.Value;
                item.IgnoreCase = CaseCheck.IsChecked.Value;
                item.IgnorePunctuation = PunctuationCheck.IsChecked.Value;
                item.IgnoreStopWords = StopWordsCheck.IsChecked.Value;

                // The subitem list is rebuilt from scratch on every read, so clearing an answer's
                // text removes it from the item.
                item.Subitems.Clear();

                for (int i = 0; i < labels.Length; i++)
                {
                    var label = labels[i];
                    var marks = answerMarks[i];

                    // Blank or whitespace-only rows are skipped along with their marks, so the
                    // list is compacted. With A "cat", B empty and C "dog", the item gets two
                    // subitems, and reading it back puts "dog" in box B.
                    if (!string.IsNullOrWhiteSpace(label))
                    {
                        item.Subitems.Add(new ChoiceSubitem(label, marks));
                    }
                }

                // Copies the attachment held by the control; the control loads it from the item
                // only in the other branch.
                item.PowerPointAttachment = powerPointAttachment;
            }
            else
            {
                // Update user interface
                var textBoxes = new TextBox[]
                {
                    AnswerA,
                    AnswerB,
                    AnswerC,
                    AnswerD,
                    AnswerE,
                    AnswerF,
                    AnswerG,
                    AnswerH
                };
                var spinMarks = new Spin[]
                {
                    MarksA,
                    MarksB,
                    MarksC,
                    MarksD,
                    MarksE,
                    MarksF,
                    MarksG,
                    MarksH
                };

                // Assigning Text raises TextChanged, so loading sets IsChanged and the next focus
                // loss writes the same values back.
                QuestionTextBox.Text = item.Question;

                WordEndingsCheck.IsChecked = item.IgnoreEndings;
                CaseCheck.IsChecked = item.IgnoreCase;
                PunctuationCheck.IsChecked = item.IgnorePunctuation;
                StopWordsCheck.IsChecked = item.IgnoreStopWords;

                // k walks the boxes in step with the subitems. At most eight are shown, and any
                // further subitems are left out of the display.
                int k = 0;

                // Each subitem is cast to ChoiceSubitem, the only type the other branch adds.
                foreach (ChoiceSubitem subitem in LinkedItem.Subitems)
                {
                    textBoxes[k].Text = subitem.Label;
                    spinMarks[k].Value = subitem.Marks;

                    k++;

                    if (k == textBoxes.Length)
                    {
                        break;
                    }
                }

                powerPointAttachment = item.PowerPointAttachment;

                // Called after the field is assigned, so the update sees the item's attachment.
                UpdateAttachment();

            }

            // Runs after both branches, so the errors are re-checked and the window's question
            // error icon is refreshed whether the item or the controls changed.
            item.TestForErrors();
            WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
        }

        #endregion
    }
}
