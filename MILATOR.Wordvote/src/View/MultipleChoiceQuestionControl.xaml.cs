/*
 * Edits a multiple choice question with a question box and up to eight answers, A to H, each with
 * a marks spinner, plus a count of choices allowed. Every edit sets IsChanged, and when the
 * control loses keyboard focus with a change pending, UpdateLinkedItem(true) copies the boxes into
 * the linked item. UpdateLinkedItem(false) goes the other way and fills the boxes from the item.
 * Up and Down arrow keys move focus along the question and answer boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Application;

namespace MILATOR.Wordvote.View {
	/// <summary>
	/// Question with mo answers; LinkedItem is a MultipleChoiceItem
	/// </summary>
	internal partial class MultipleChoiceQuestionControl : QuestionControl {

#region Interface

		public MultipleChoiceQuestionControl() {

			InitializeComponent();

			UpdateAttachment();
			// Runs before any data is shown, so the linked item is first created or overwritten
			// from the still empty boxes.
			UpdateLinkedItem(true);

			UpdateAbcd();

			//Choices allowed
			ChoicesAllowedPreText.Text = Properties.Resources.MultipleChoiceChoicesAllowed.TruncateAt('{');
			// Both labels around ChoicesAllowed come from one resource string, cut at its '{' and
			// '}' characters.
			ChoicesAllowedPostText.Text = Properties.Resources.MultipleChoiceChoicesAllowed.TruncateBefore('}');

			Loaded += (sender, e) => OnLoaded();
			// Writes back only when something changed, and clears the flag so later focus losses
			// without edits do not rewrite the item.
			LostKeyboardFocus += (sender, e) => {
				if (IsChanged) {
					UpdateLinkedItem(true);
					IsChanged = false;
				}
			};

			#region IsChanged
			// Every box of the editor sets IsChanged.
			QuestionTextBox.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerA.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerB.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerC.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerD.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerE.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerF.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerG.TextChanged += (sender, e) => { IsChanged = true; };
			AnswerH.TextChanged += (sender, e) => { IsChanged = true; };
			MarksA.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksB.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksC.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksD.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksE.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksF.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksG.ValueChanged += (sender, e) => { IsChanged = true; };
			MarksH.ValueChanged += (sender, e) => { IsChanged = true; };
			ChoicesAllowed.ValueChanged += (sender, e) => { IsChanged = true; };
			#endregion
			#region Keys
			// Focus moves down from the question to A and on through H, and back up in reverse. It
			// does not wrap at either end.
			QuestionTextBox.KeyUp += (sender, e) => {
				if (e.Key == Key.Down)
					AnswerA.Focus();
			};
			AnswerA.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					QuestionTextBox.Focus();
				if (e.Key == Key.Down)
					AnswerB.Focus();
			};
			AnswerB.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerA.Focus();
				if (e.Key == Key.Down)
					AnswerC.Focus();
			};
			AnswerC.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerB.Focus();
				if (e.Key == Key.Down)
					AnswerD.Focus();
			};
			AnswerD.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerC.Focus();
				if (e.Key == Key.Down)
					AnswerE.Focus();
			};
			AnswerE.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerD.Focus();
				if (e.Key == Key.Down)
					AnswerF.Focus();
			};
			AnswerF.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerE.Focus();
				if (e.Key == Key.Down)
					AnswerG.Focus();
			};
			AnswerG.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerF.Focus();
				if (e.Key == Key.Down)
					AnswerH.Focus();
			};
			AnswerH.KeyUp += (sender, e) => {
				if (e.Key == Key.Up)
					AnswerG.Focus();
			};
			#endregion

		}

		/// <summary>
		/// Collapses every letter and colon label, A to H, and shows none of them.
		/// </summary>
		void UpdateAbcd() {
			Visibility collapsed = Visibility.Collapsed;
			LetterA.Visibility = collapsed;
			LetterB.Visibility = collapsed;
			LetterC.Visibility = collapsed;
			LetterD.Visibility = collapsed;
			LetterE.Visibility = collapsed;
			LetterF.Visibility = collapsed;
			LetterG.Visibility = collapsed;
			LetterH.Visibility = collapsed;
			ColonA.Visibility = collapsed;
			ColonB.Visibility = collapsed;
			ColonC.Visibility = collapsed;
			ColonD.Visibility = collapsed;
			ColonE.Visibility = collapsed;
			ColonF.Visibility = collapsed;
			ColonG.Visibility = collapsed;
			ColonH.Visibility = collapsed;
		}

		public override TextBlock PowerPointLabel { 
			get { return AttachText; }
		}

		void OnLoaded() {
			FocusManager.SetFocusedElement(this, QuestionTextBox);
			Keyboard.Focus(QuestionTextBox);
			QuestionTextBox.SelectAll();
		}
		#endregion

		#region LinkedItem Update
		/// <summary>
		/// With true, the boxes are read into the item; with false, the item is written to the
		/// boxes. A null LinkedItem is first replaced by an empty MultipleChoiceItem in either
		/// case.
		/// </summary>
		public override void UpdateLinkedItem(bool retreiveFromUserInterface) {

			if (LinkedItem == null) LinkedItem = new MultipleChoiceItem();
			MultipleChoiceItem item = (MultipleChoiceItem)LinkedItem;

			if (retreiveFromUserInterface) {
				//Get Data From UI
				string[] answerSet = new string[] { AnswerA.Text, AnswerB.Text, AnswerC.Text, AnswerD.Text, AnswerE.Text, AnswerF.Text, AnswerG.Text, AnswerH.Text };
				int[] marksSet = new int[] { MarksA.Value, MarksB.Value, MarksC.Value, MarksD.Value, MarksE.Value, MarksF.Value, MarksG.Value, MarksH.Value };

				item.Question = QuestionTextBox.Text;
				// Subitems are rebuilt from scratch. Blank or whitespace answers are skipped along
				// with their marks, so A, blank, C gives two subitems.
				item.Subitems.Clear();

				for (int i = 0; i < answerSet.Length; i++) {
					string label = answerSet[i];
					int marks = marksSet[i];
					if (!string.IsNullOrWhiteSpace(label)) item.Subitems.Add(new ChoiceSubitem(label, marks));
				}
				item.ChoicesAllowed = ChoicesAllowed.Value;
				item.PowerPointAttachment = powerPointAttachment;
			} else {
				TextBox[] answerSet = new TextBox[] { AnswerA, AnswerB, AnswerC, AnswerD, AnswerE, AnswerF, AnswerG, AnswerH };
				Spin[] marksSet = new Spin[] { MarksA, MarksB, MarksC, MarksD, MarksE, MarksF, MarksG, MarksH };

				//Display data on UI
				QuestionTextBox.Text = item.Question;
				int index = 0;
				// Subitems fill the boxes in order from A, and any beyond the eighth are dropped.
				// Boxes after the last subitem keep whatever they held before.
				foreach (ChoiceSubitem subitem in LinkedItem.Subitems) {
					answerSet[index].Text = subitem.Label;
					marksSet[index].Value = subitem.Marks;
					index++;
					if (index == answerSet.Length) break; //In case items in LinkedItem exceed answers available
				}
				powerPointAttachment = item.PowerPointAttachment;
				ChoicesAllowed.Value = item.ChoicesAllowed;
				UpdateAttachment();
			}
			// Both directions end by checking the item for errors and refreshing the window's
			// question error icon.
			item.TestForErrors();
			WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
		}
		#endregion
	}
}
