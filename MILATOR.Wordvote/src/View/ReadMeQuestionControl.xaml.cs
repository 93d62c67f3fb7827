using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.View
{
	/// <summary>
	/// A self-contained control that allows viewing and editing of a ReadMeItem.
	/// </summary>
	internal partial class ReadMeQuestionControl : QuestionControl
	{
		public ReadMeQuestionControl()
		{
			InitializeComponent();
			UpdateAttachment();
			// The base constructor creates a new ReadMeItem from the still empty text box, so
			// LinkedItem is never null after construction.
			UpdateLinkedItem(true);
			Loaded += (sender, e) => { OnLoaded();  };
			QuestionTextBox.TextChanged += (sender, e) => { IsChanged = true; };
			// Changes are pushed into the item only when focus leaves the control, and only if
			// something was typed since the last push.
			LostKeyboardFocus += (sender, e) => { if (IsChanged) { UpdateLinkedItem(true); IsChanged = false; } };
		}

		public override System.Windows.Controls.TextBlock PowerPointLabel
		{
			get { return AttachText; }
		}

		private void OnLoaded()
		{
			FocusManager.SetFocusedElement(this, QuestionTextBox);
			Keyboard.Focus(QuestionTextBox);
			QuestionTextBox.SelectAll();
		}

		/// <summary>
		/// Setting the text raises TextChanged, so a control built from an item starts with
		/// IsChanged true and marks the quiz unsaved.
		/// </summary>
		public ReadMeQuestionControl(ReadMeItem item) : this()
		{
			// Edits go to the item given, not to the blank one the constructor above made.
			LinkedItem = item;
			QuestionTextBox.Text = item.Question;
			// notice: assignment rather than Method call (will be updated within UpdateLinkedItem)
			this.powerPointAttachment = item.PowerPointAttachment;
			UpdateAttachment();
		}

		public override void UpdateLinkedItem(bool retreiveFromUserInterface)
		{
			if (LinkedItem == null)
			{
				LinkedItem = new ReadMeItem();
			}
			// The cast throws if LinkedItem was set to some other kind of Item.
			ReadMeItem item = (ReadMeItem)LinkedItem;
			if (retreiveFromUserInterface)
			{
				item.Question = QuestionTextBox.Text;
				item.PowerPointAttachment = powerPointAttachment;
			}
			else
			{
				QuestionTextBox.Text = item.Question;
				powerPointAttachment = item.PowerPointAttachment;
				UpdateAttachment();
			}
			// Errors are rechecked and the error icon refreshed in both directions, after every
			// sync.
			item.TestForErrors();
			WordvoteApp.TheWindowManager.UpdateQuestionErrorIcon();
		}
	}
}
