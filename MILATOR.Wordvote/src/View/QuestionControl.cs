using System.Windows.Controls;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.View
{
	/// <summary>
	/// A self-contained control that allows viewing and editing of a Item.
	/// </summary>
	abstract internal class QuestionControl : UserControl
	{
		/// <summary>
		/// This is the current attached powerPoint and must not be instantated to null by any constructor
		/// or it will conflict with serialization.
		/// </summary>
		protected PowerPointAttachment powerPointAttachment;
		// pure abstract methods

		public abstract void UpdateLinkedItem(bool retreiveFromUserInterface);
		/// <summary>
		/// UpdateAttachment writes into this label, so derived classes must return a live element
		/// before they call it.
		/// </summary>
		public abstract TextBlock PowerPointLabel { get; }

		// properties

		/// <summary>
		/// somehow this is set on the user interface and needs to be exposed
		/// so it does get transferred to the PowerPointAttachment and back.
		/// </summary>
		private string newAttachmentToolTip;
		public string NewAttachmentToolTip
		{
			get { return newAttachmentToolTip; }
			// Setting the tooltip refreshes the attachment label even when the value is unchanged.
			set { newAttachmentToolTip = value; UpdateAttachment(); }
		}

		/// <summary>
		/// this property is used to track whether the user has changed any changes
		/// in the user interface control.  In the case where a user makes changes and hits save,
		/// we can avoid updating the linked object with data from the user interface.
		/// </summary>
		private bool isChanged;
		public bool IsChanged
		{
			get { return isChanged; }
			// Clearing the flag never marks the quiz as saved; only setting it to true touches
			// IsQuizSaved.
			set 
			{ 
				isChanged = value;
				// Any question using the IsChanged property causes the Quiz to be flagged to notify the user it should be saved before creating PowerPoint
				if (value)
				{
					WordvoteApp.TheApplication.IsQuizSaved = false;
				}
			}
		}

		// methods

		protected void UpdateAttachment()
		{
			// With no attachment the label shows the resource text instead of being left empty.
			if (powerPointAttachment == null)
			{
				PowerPointLabel.Text = MILATOR.Wordvote.Properties.Resources.PowerPointNoAttachLabel;
			}
			else
			{
				PowerPointLabel.Text = powerPointAttachment.Label;
			}
		}

		/// <summary>
		/// Used to give the question control the Item instance that it represents.
		/// also used to retrieve the Item instance represented by the question control.
		/// </summary>
		public Item LinkedItem { get; set; }
	}
}
