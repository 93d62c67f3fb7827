using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Toolbox;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace MILATOR.Wordvote.View
{
    partial class RankOrderQuestionControl
    {
        public RankOrderQuestionControl()
            : base() {

            this.InitializeComponent();

            this.UpdateAttachment();
            // At this point every box is still empty. Passing true creates a new RankOrderItem if
            // none is linked, writes the empty question and no answers into it, and tests it for
            // errors straight away.
            this.UpdateLinkedItem(true);

            this.Loaded += delegate { this.OnLoaded(); };

            // The question might have changed because of: 
            //      editing in textbox (handled locally)
            //      a new file being handled
            // The question does not change because of: 
            //      The user building a new question, which is done programmatically.
            this.LostKeyboardFocus += delegate(object sender, KeyboardFocusChangedEventArgs e) {
                // LostKeyboardFocus is a bubbling routed event, so it also fires when focus moves
                // between the text boxes inside this control. An edit is therefore saved on every
                // move between fields, not only when focus leaves the editor.
                if (this.IsChanged) {
                    this.UpdateLinkedItem(true);
                    // Reset only after the save, so the next edit marks the question as changed
                    // again and is not lost.
                    this.IsChanged = false;
                } // if changed
            }; // LostKeyboardFocus

            // Any text edit marks the question as changed; the linked item is
            // updated once keyboard focus leaves the control.
            this.QuestionTextBox.TextChanged += delegate(object sender, TextChangedEventArgs e) {
                this.IsChanged = true;
            }; // TextChanged
            this.Marks.ValueChanged += delegate(object sender, RoutedEventArgs e) {
                this.IsChanged = true;
            }; // ValueChanged

            // Set up rank order numbers
            Text1.Text = (0).FormatAsRank();
            // FormatAsRank takes a zero-based index, so box N is labelled with N - 1. For example,
            // Text2 gets (1).
            Text2.Text = (1).FormatAsRank();
            Text3.Text = (2).FormatAsRank();
            Text4.Text = (3).FormatAsRank();
            Text5.Text = (4).FormatAsRank();
            Text6.Text = (5).FormatAsRank();
            Text7.Text = (6).FormatAsRank();
            Text8.Text = (7).FormatAsRank();
            Text9.Text = (8).FormatAsRank();
            Text10.Text = (9).FormatAsRank();
            Text11.Text = (10).FormatAsRank();
            Text12.Text = (11).FormatAsRank();
            Text13.Text = (12).FormatAsRank();
            Text14.Text = (13).FormatAsRank();
            Text15.Text = (14).FormatAsRank();
            Text16.Text = (15).FormatAsRank();
            Text17.Text = (16).FormatAsRank();
            Text18.Text = (17).FormatAsRank();
            Text19.Text = (18).FormatAsRank();
            Text20.Text = (19).FormatAsRank();

            // Each answer box only marks the question as changed here. The actual save waits for
            // the focus handler above.
            Answer1.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer2.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer3.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer4.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer5.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer6.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer7.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer8.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer9.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer10.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer11.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer12.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer13.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer14.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer15.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer16.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer17.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer18.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer19.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };
            Answer20.TextChanged += delegate(object sender, TextChangedEventArgs e) { this.IsChanged = true; };

            // Hook up the up/down keypresses

            this.QuestionTextBox.KeyUp += delegate(object sender, KeyEventArgs e) { if (e.Key == Key.Down) this.Answer1.Focus(); };

            // KeyUp is used, so focus moves after the key is released. Up from the first answer
            // returns to the question box.
            this.Answer1.KeyUp += delegate(object sender, KeyEventArgs e) { 
                if (e.Key == Key.Up) this.QuestionTextBox.Focus();
                if (e.Key == Key.Down) this.Answer2.Focus();
            };

            this.Answer2.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer1.Focus();
                if (e.Key == Key.Down) this.Answer3.Focus();
            };
            
            this.Answer3.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer2.Focus();
                if (e.Key == Key.Down) this.Answer4.Focus();
            };

            this.Answer4.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer3.Focus();
                if (e.Key == Key.Down) this.Answer5.Focus();
            };
            
            this.Answer5.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer4.Focus();
                if (e.Key == Key.Down) this.Answer6.Focus();
            };
            
            this.Answer6.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer5.Focus();
                if (e.Key == Key.Down) this.Answer7.Focus();
            };
            
            this.Answer7.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer6.Focus();
                if (e.Key == Key.Down) this.Answer8.Focus();
            };

            this.Answer8.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer7.Focus();
                if (e.Key == Key.Down) this.Answer9.Focus();
            };
            
            this.Answer9.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer8.Focus();
                if (e.Key == Key.Down) this.Answer10.Focus();
            };
            
            this.Answer10.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer9.Focus();
                if (e.Key == Key.Down) this.Answer11.Focus();
            };
            
            this.Answer11.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer10.Focus();
                if (e.Key == Key.Down) this.Answer12.Focus();
            };
            
            this.Answer12.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer11.Focus();
                if (e.Key == Key.Down) this.Answer13.Focus();
            };
            
            this.Answer13.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer12.Focus();
                if (e.Key == Key.Down) this.Answer14.Focus();
            };
            
            this.Answer14.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer13.Focus();
                if (e.Key == Key.Down) this.Answer15.Focus();
            };

            this.Answer15.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer14.Focus();
                if (e.Key == Key.Down) this.Answer16.Focus();
            };
            
            this.Answer16.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer15.Focus();
                if (e.Key == Key.Down) this.Answer17.Focus();
            };
            
            this.Answer17.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer16.Focus();
                if (e.Key == Key.Down) this.Answer18.Focus();
            };

            this.Answer18.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer17.Focus();
                if (e.Key == Key.Down) this.Answer19.Focus();
            };
            
            this.Answer19.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer18.Focus();
                if (e.Key == Key.Down) this.Answer20.Focus();
            };

            // The last box has no Down target, so Down leaves focus where it is.
            this.Answer20.KeyUp += delegate(object sender, KeyEventArgs e) {
                if (e.Key == Key.Up) this.Answer19.Focus();
            };

        } // constructor

        #region Properties

        /// <summary>
        /// The attachment label shown beside Marks is exposed to the base control through this
        /// property.
        /// </summary>
        public override TextBlock PowerPointLabel {
            get { return AttachText; }
        }

        #endregion Properties

        #region Event Handling

        private void OnLoaded() {
            // The focused element is set for the focus scope and for the keyboard separately.
            // SelectAll then lets typing replace the existing question text at once.
            FocusManager.SetFocusedElement(this, this.QuestionTextBox);

            Keyboard.Focus(this.QuestionTextBox);

            this.QuestionTextBox.SelectAll();
        } // OnLoaded

        #endregion Event Handling

        #region Methods

        /// <summary>
        /// When retreiveFromUserInterface is true, the item is filled from the controls. When it is
        /// false, the controls are filled from the item. In either case the linked item is created
        /// first if it is missing.
        /// </summary>
        public override void UpdateLinkedItem(bool retreiveFromUserInterface) {
            // Create it if it does not exist.
            if (this.LinkedItem == null) {
                this.LinkedItem = new RankOrderItem();
            } // if

            // This cast assumes the linked item is a RankOrderItem. Any other item type throws
            // InvalidCastException here.
            RankOrderItem item = (RankOrderItem)this.LinkedItem;

            // Set the fields in the linked item to how they are set in the
            // user interface elements.
            if (retreiveFromUserInterface) {
                // Collect the answer texts in order.
                string[] Answers = new string[] {    
                    this.Answer1.Text,
                    this.Answer2.Text,
                    this.Answer3.Text,
                    this.Answer4.Text,
                    this.Answer5.Text,
                    this.Answer6.Text,
                    this.Answer7.Text,
                    this.Answer8.Text,
                    this.Answer9.Text,
                    this.Answer10.Text,
                    this.Answer11.Text,
                    this.Answer12.Text,
                    this.Answer13.Text,
                    this.Answer14.Text,
                    this.Answer15.Text,
                    this.Answer16.Text,
                    this.Answer17.Text,
                    this.Answer18.Text,
                    this.Answer19.Text,
                    this.Answer20.Text
                };
                
                // Using local variable for question text box and numeric because
                // those values are fine and already known.
                item.Question = this.QuestionTextBox.Text;
                item.Marks = this.Marks.Value;
                
                // Clear out the list in the linked item. We only clear out the subitems and
                // rebuild them. This may be inefficient but the number of answers is small and it is much 
                // simpler to code then trying to guess what to add and remove to make the linked item match
                // the textbox user interface.
                item.Subitems.Clear();
                
                // Use a loop to construct the subitems add the subitems back in from the user interface.
                // This is much easier then trying to remember which UI element goes into the linked item.
                foreach (string Answer in Answers) {
                    // Blank or whitespace-only answers are skipped, so gaps between boxes close
                    // up. For example, text in boxes 1 and 3 becomes subitems 0 and 1, and on
                    // reload it shows in boxes 1 and 2.
                    if (!string.IsNullOrWhiteSpace(Answer)) {
                        // Every subitem gets the same second argument, 0. An answer's rank comes
                        // only from its position in the Subitems list.
                        item.Subitems.Add(new ChoiceSubitem(Answer, 0));
                    } // if not empty
                } // foreach

                // Let's not forget attachments
                item.PowerPointAttachment = this.powerPointAttachment;

            } else {
                // Set the user interface with the values that are set in this linked item.

                // Collect the answer text boxes in order.
                TextBox[] Answers = new TextBox[] {    
                    this.Answer1,
                    this.Answer2,
                    this.Answer3,
                    this.Answer4,
                    this.Answer5,
                    this.Answer6,
                    this.Answer7,
                    this.Answer8,
                    this.Answer9,
                    this.Answer10,
                    this.Answer11,
                    this.Answer12,
                    this.Answer13,
                    this.Answer14,
                    this.Answer15,
                    this.Answer16,
                    this.Answer17,
                    this.Answer18,
                    this.Answer19,
                    this.Answer20
                };
                
                // Using local variable for question text box and numeric because
                // those values are fine and already known.
                this.QuestionTextBox.Text = item.Question;
                // Setting the Text properties in this branch raises TextChanged, which sets
                // IsChanged. The next loss of focus then writes these same values back into the
                // item.
                this.Marks.Value = item.Marks;
                
                // Need user interface box counter
                int i = 0;

                // Enumerate through subitems set all the textboxes.
                foreach (ChoiceSubitem subitem in this.LinkedItem.Subitems) {
                    // Set this text box with the contest of this choice item.
                    Answers[i].Text = subitem.Label;

                    // Increment which user interface element we are going to use next
                    i++;

                    // Check if we have filled all the user interface elements.
                    if (i == Answers.Length) {
                        // We've filled all the text boxes, no need to iterate through
                        // the rest of the subitems.
                        break;
                    }
                } // foreach

                // Also make sure to update the powerpoint attachment
                this.powerPointAttachment = item.PowerPointAttachment;
                // The attachment field must be set before this call, because the label is
                // refreshed from that field.
                this.UpdateAttachment();

            } // else

            // test the question
            item.TestForErrors();
            // Both directions end here, so the error icon reflects the item after loading as well
            // as after saving.
            WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
        } // UpdateLinkedItem

        #endregion Methods

    } // RankOrderQuestionControl
} // MILATOR.Wordvote.View
