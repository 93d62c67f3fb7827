using System;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Interface
{
	public class ContentForQuestionPanelWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		private const int maxQuestionLines = 10;

		/// <summary>
		/// Uses the same colour, size, width 156 and line limit as the constructor, so the
		/// truncation check matches what the panel shows. Keep the two in step.
		/// </summary>
		public static bool IsQuestionTruncated(string questionText)
		{
			WordpadString wordpadString = new WordpadString(questionText,
												ColourEnum.Green,
												FontSizeEnum.Normal,
												156,
												maxQuestionLines,				// We make this large enough to support overrun testing for centering purposes
												true);
			return wordpadString.IsOverrun;
		}

		public ContentForQuestionPanelWordpadInterfaceUnit(	QuestionPanelWordpadInterfaceUnit questionPanel,
															int progressPosition,
															int progressTotal,
															string questionText)
		{
			WordpadString questionString = new WordpadString(questionText,
															ColourEnum.Green,
															FontSizeEnum.Normal,
															156,
															maxQuestionLines,				// We make this large enough to support overrun testing for centering purposes
															true);

			// Check if scrolling is required
			bool hasScrolling = questionString.DataStreamCount > 2;
			// Broadcast layout when scrolling: 0 is the main entry, 1 is the fader, 2 onward holds
			// streamCount - 1 scroll steps, then one list item per line. For 4 lines that is 9
			// broadcasts: 0, 1, steps 2 to 4, list items 5 to 8.
			int streamCount = questionString.DataStreamCount;

			// Create broadcasts
			CreateBroadcasts(hasScrolling ? 1 + (streamCount * 2)
										  : 1);

			// Always set progress
			Broadcast.AddChangeText(		questionPanel.ProgressText,
											new WordpadString(String.Format(Resources.ProgressXofY, progressPosition + 1, progressTotal),
															ColourEnum.Yellow,
															FontSizeEnum.Small,
															160,
															1, false));

			// Add scrolling lines
			if (hasScrolling)
			{
				// Because this operation is about to occur, we must now unlock the upper sprite
				Broadcasts[1].AddMotionFade(			questionPanel.TopText, ColourEnum.Green, ColourEnum.LightGreen);
				// Once the fade ends, the fader chains back to the first scroll step, so the
				// scroll repeats for as long as the page is shown.
				Broadcasts[1].AddMotionFade(			questionPanel.BottomText, ColourEnum.Green, ColourEnum.LightGreen, Broadcasts[2]);
				Broadcasts[1].DebugName = "questionContentFader";

				int broadcastIndex = 2;

				// Begin call
				Broadcast.AddCall(Broadcasts[broadcastIndex]);
				// Scroll step k shows line k on top and line k + 1 below, using list items at
				// broadcastIndex + streamCount - 1 and broadcastIndex + streamCount.
				for (int lineIndex = 0; lineIndex < streamCount - 1; lineIndex++)
				{
					// Text changing and scrolling
					Broadcasts[broadcastIndex].AddChangeText(		questionPanel.TopText,
																	// Add intensity switch at last frame (final line commands after scrolling are complete)
																	Broadcasts[broadcastIndex + streamCount - 1],
																	Broadcasts[broadcastIndex + streamCount]);
					Broadcasts[broadcastIndex].DebugName = "questionContentAnim" + (lineIndex + 1);

					// On first scrolling line, the text is faded
					if (lineIndex == 0)
					{
						// Fade
						Broadcasts[broadcastIndex].AddMotionFade(	questionPanel.TopText, ColourEnum.LightGreen, ColourEnum.Green);
						Broadcasts[broadcastIndex].AddMotionFade(	questionPanel.BottomText, ColourEnum.LightGreen, ColourEnum.Green);
					}
					else
					{
						// Update other backgrounds
						Broadcasts[broadcastIndex].AddUpdate(		questionPanel.Background);
						Broadcasts[broadcastIndex].AddUpdate(		questionPanel.TopText);
						Broadcasts[broadcastIndex].AddUpdate(		questionPanel.BottomText);
					}

					// On last scrolling line, we call the black strip fade out at the end
					if (lineIndex == streamCount - 2)
					{
						// The last step waits 34 and hands over to the fader. Every other step
						// waits 50 and then calls the next step.
						Broadcasts[broadcastIndex].AddMotionWait(34,
																		Broadcasts[1]);
					}
					else
					{
						Broadcasts[broadcastIndex].AddMotionWait(	 50,
																		Broadcasts[broadcastIndex + 1]);
					}

					broadcastIndex++;
				}

				// When the scroll animation has completed, we need to turn off the upper sprite
				// We skip command 2, the subroutine call
				for (int lineIndex = 0; lineIndex < streamCount; lineIndex++)
				{
					// List items are added in line order, matching the offsets the scroll steps
					// use.
					Broadcasts[broadcastIndex].AddListItem(	questionString, false);
					Broadcasts[broadcastIndex].DebugName = "questionContentList" + (lineIndex + 1);

					broadcastIndex++;
				}
			}
			else
			{
				// By default, the text is already shown in the control
				// Animated scrolling modifies the text directly
				// Since we're not using scrolling animation, we have to write it out
				if (streamCount > 0) Broadcast.AddChangeText(		questionPanel.TopText, questionString);
				// Without scrolling there are at most two lines, one for the top text and one for
				// the bottom. With zero lines nothing is written.
				if (streamCount > 1) Broadcast.AddChangeText(		questionPanel.BottomText, questionString);
			}

			// Set debug name
			Broadcast.DebugName = "questionContent";
			
			// Set main entry call
			AddMainEntryCall(Broadcast);
		}
	}
}
