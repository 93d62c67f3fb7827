/*
 * Quiz page for typed numeric answers. AddPageDependentUnits looks up the shared special buttons
 * and number entry units, then builds a submit paint stream and wraps it in a press-button
 * subroutine unit. That stream makes its textbox step conditional, locks editing, clears motion,
 * hides the cursor, returns the textbox contents, and turns the box black before updating it. The
 * returned text arrives through ProcessTextSubmit and is forwarded to the game together with the
 * field index derived from the source sprite. Redraw shows a record count once records exist, and
 * otherwise hides the right special button and its text.
 */
using System;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
	public class NumberEntryWordpadPage : QuizWordpadPage
	{
		/// <summary>
		/// Rebuilt on each AddPageDependentUnits call and owned by the press-button unit created
		/// there.
		/// </summary>
		private PaintStream submitBehaviour;

		// Interface units
		private SpecialButtonsWordpadInterfaceUnit specialButtons;

		public NumberEntryWordpadPage(int progressPosition, int progressTotal, String questionText)
			: base(progressPosition, progressTotal, questionText)
		{
		}

		public override void AddPageDependentUnits()
		{
			// Standard
			AddQuestionPanelContent();
			
			// Expected
			specialButtons = (SpecialButtonsWordpadInterfaceUnit) FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));

			NumberEntryWordpadInterfaceUnit numberEntry = (NumberEntryWordpadInterfaceUnit)FindPageIndependentUnit(typeof(NumberEntryWordpadInterfaceUnit));

			submitBehaviour = new PaintStream("submitBehaviour");
			submitBehaviour.AddTextboxCondition(numberEntry.TextBox, true);
			submitBehaviour.AddEditLock(true,false,false);
			submitBehaviour.AddMotionClear();
			submitBehaviour.AddChangeVisibility(numberEntry.TextCursor, false, true);
			// Steps run in the order they are added, so the lock and cursor hiding come before the
			// contents are returned, and the recolour and update come last.
			submitBehaviour.AddTextboxReturnAll();
			submitBehaviour.AddChangeColour(numberEntry.TextBox, ColourEnum.Black);
			submitBehaviour.AddUpdate(numberEntry.TextBox);
				
			AddDependentUnit(new PressButtonSubroutineWordpadInterfaceUnit(submitBehaviour, true));
		}

		public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
		{
			// All response should come via clientbound commands (buttonpress_client in this situation)
			base.ProcessKeyPress(game, node, key);
		}

		/// <summary>
		/// Null or empty submissions are dropped; for example, "" never reaches the game, while
		/// "42" is forwarded.
		/// </summary>
		public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
		{
			String resultingText = textSubmission.ToString();

			// Filter nulls as they're considered keystroke events
			if (!String.IsNullOrEmpty(resultingText))
			{
				((IWordvoteGame)game).OnPlayerCommandSubmitText(node.Player as WordVotePlayer, resultingText, GetTextboxFieldIndex(sourceSpriteId));
			}
		}

		protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
		{
			// The unit is looked up again at redraw time; no reference to it is kept from
			// AddPageDependentUnits.
			NumberEntryWordpadInterfaceUnit numberEntry = (NumberEntryWordpadInterfaceUnit) FindPageIndependentUnit(typeof(NumberEntryWordpadInterfaceUnit));
			// A positive count means this player already has a record for the current item; the
			// count itself is written as text, so two records show "2".
			Int32 recordCount = WordvoteApp.TheFactory.TheGame.CountRecords(player, player.CurrentZone.Data as Item);

			if (recordCount > 0)
			{
				// Show submitted number in readonly textbox
				// Lock the textbox with only the numbers changed
				paintStream.AddChangeText(		numberEntry.TextSubmit, new WordpadString(recordCount.ToString(), ColourEnum.Green,FontSizeEnum.Normal, 160, 1, false));
			}
			else
			{
				// We've not submitted yet, so clean up the buttons
				paintStream.AddChangeVisibility(		specialButtons.RightButton, false, false);
				paintStream.AddChangeVisibility(		specialButtons.RightText, false, false);
			}

			paintStream.AddRedraw();
		}

		protected override Type[] ListRequiredInterfaceUnits()
		{
			return new Type[]{	typeof(NumberEntryWordpadInterfaceUnit),
								typeof(QuestionPanelWordpadInterfaceUnit),
								typeof(SpecialButtonsWordpadInterfaceUnit)};
		}
	}
}
