using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
	/// <summary>
	/// Interaction logic for PowerPointWindow.xaml
	/// </summary>
	public partial class PowerPointWindow : Window
	{
		/// <summary>
		/// Index 0 is the "not selected" placeholder, so entry n is "Slide n" and a combo box's
		/// SelectedIndex equals the slide number.
		/// </summary>
		List<string> Slides;

		public PowerPointWindow()
		{
			InitializeComponent();

			// Clear button just clears the remembered link
			ClearButton.Click += (sender,e) =>
			{
				WordvoteApp.ThePowerPointManager.Clear();
				WordvoteApp.TheWindowManager.ClosePowerPoint();
			};

			// Ok button just closes the dialog
			CloseButton.Click += (sender, e) =>
			{
				WordvoteApp.TheWindowManager.ClosePowerPoint();
			};

			OkButton.Click += (sender, e) =>
			{
				WordvoteApp.TheWindowManager.ClosePowerPoint();
			};

			this.Closing += (sender, e) =>
			{
			};

			// The window has no title bar (WindowStyle None), so a left-button drag anywhere on it
			// moves the window.
			this.MouseDown += (sender, e) =>
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					this.DragMove();
				}
			};

			Slides = new List<string>();

			// Cache data for the drop down list of presentation slides
			int slideCount = WordvoteApp.ThePowerPointManager.SlideCount;
			Slides.Clear();
			Slides.Add("slide not selected");
			for (int i = 1; i <= slideCount; i++)
			{
				Slides.Add("Slide " + i);
			}

			// Update the item list
			int index = 1;
			// Items are renumbered from 1 in list order each time the window opens; FileIndex is
			// what the first column shows.
			foreach (Item item in WordvoteApp.TheFactory.TheQuiz.Items)
			{
				item.FileIndex = index++;
			}

			UpdateMessage();
		}

		private void UpdateMessage()
		{
			// Disable the item list unless it's enabled explicitly below
			QuestionList.ItemsSource = null;

			// Remember the message status
			AttachmentStatusEnum attachmentStatus = WordvoteApp.ThePowerPointManager.AttachmentStatus;

			switch (attachmentStatus)
			{
				case AttachmentStatusEnum.NotLoaded: MessageText.Text = Properties.Resources.PowerPointNotLoaded; break;
				case AttachmentStatusEnum.SlideShowRunning: MessageText.Text = Properties.Resources.PowerPointShowRunning; break;

				case AttachmentStatusEnum.LoadedAndBothEmpty:

					// If neither the quiz nor the presentation is connected or attached, make a new link for them
					WordvoteApp.TheFactory.TheQuiz.PowerPointAttachmentId = Guid.Parse(WordvoteApp.ThePowerPointManager.GetPresentationAttachmentId()); 
					// The new attachment id is stored on the quiz before falling through, so the
					// list is shown for the freshly linked presentation. Guid.Parse throws if the
					// returned id is not a GUID string.
					goto case AttachmentStatusEnum.LoadedAndCorrect;

				case AttachmentStatusEnum.LoadedAndMismatched: MessageText.Text = Properties.Resources.PowerPointMismatch; break;
				
				case AttachmentStatusEnum.LoadedAndPartialMatch:

					// Blank or missing attachments should be updated rather than abort the quiz
					WordvoteApp.ThePowerPointManager.Repair();
					goto case AttachmentStatusEnum.LoadedAndCorrect;

				case AttachmentStatusEnum.LoadedAndMixedUp:			// This shouldn't ever appear - every link attached is either blank or an entire item
					WordvoteApp.ThePowerPointManager.Repair();
					goto case AttachmentStatusEnum.LoadedAndCorrect;

				case AttachmentStatusEnum.LoadedAndCorrect:
				case AttachmentStatusEnum.LoadedAndFull:
				// Any status not listed above is treated as ready and the item list is shown.
				default:
					MessageText.Text = Properties.Resources.PowerPointReady;
					QuestionList.ItemsSource = WordvoteApp.TheFactory.TheQuiz.Items;
					break;
			}
		}

		/// <summary>
		/// This also fires when OnSlideListLoad sets SelectedIndex, so loading a row asks for the
		/// item's attachment again from the selected index.
		/// </summary>
		private void OnSlideListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Item item = (Item)((ComboBox)sender).DataContext;
			int slideIndex = ((ComboBox)sender).SelectedIndex;
			item.PowerPointAttachment = WordvoteApp.ThePowerPointManager.GetSlideAttachment(slideIndex);
		}

		private void OnSlideListLoad(object sender, RoutedEventArgs e)
		{
			Item item = (Item)((ComboBox)sender).DataContext;
			((ComboBox)sender).ItemsSource = Slides;

			// An item with no attachment shows the placeholder at index 0.
			if (item.PowerPointAttachment == null)
			{
				((ComboBox)sender).SelectedIndex = 0;
				return;
			}

			((ComboBox)sender).SelectedIndex = item.PowerPointAttachment.SlideIndex;
		}
	}
}
