/*
 * Multiple-choice quiz page. The constructor only stores the answer texts, the labelling flag and
 * the number of choices allowed. AddPageDependentUnits later builds the question panel and the
 * answer list unit, and that unit reports how many list rows each answer spans. ProcessListChecks
 * uses those row counts to reduce per-row check flags to one flag per answer before handing them
 * to the game, so AddPageDependentUnits must run first. Redraw shows the recorded selections once
 * the player has submitted, and otherwise hides the right special button and its text.
 */
using System;
using System.Collections.Generic;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
	public class MultipleChoiceWordpadPage : QuizWordpadPage
	{
		String[] answerTexts;
		Boolean isAbcLabelled;
		Int32 choicesAllowed;

		/// <summary>
		/// Recomputed on every AddPageDependentUnits call; while false, ProcessListChecks passes
		/// the check flags through unchanged.
		/// </summary>
		Boolean isComplexRows;										// Set true if any listed answer has multiple lines

		/// <summary>
		/// Filled through the content unit's out parameter; entry i is the number of list rows that
		/// answer i occupies.
		/// </summary>
		Int32[]	rowsPerAnswer;

		// Interface units
		ContentForMultipleChoiceWordpadInterfaceUnit	multipleChoiceContent;
		SpecialButtonsWordpadInterfaceUnit				specialButtons;

		public MultipleChoiceWordpadPage(Int32 progressPosition, Int32 progressTotal, String questionText, String[] answerTexts, Boolean isAbcLabelled, Int32 choicesAllowed)
			: base(progressPosition, progressTotal, questionText)
		{
			this.isAbcLabelled = isAbcLabelled;
			this.answerTexts = answerTexts;
			this.choicesAllowed = choicesAllowed;
		}

		public override void AddPageDependentUnits()
		{
			// Standard
			AddQuestionPanelContent();
			
			// Expected
			specialButtons = (SpecialButtonsWordpadInterfaceUnit) FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));

			AddDependentUnit(multipleChoiceContent = new ContentForMultipleChoiceWordpadInterfaceUnit(	answerTexts,
																										isAbcLabelled, choicesAllowed, out rowsPerAnswer));

			isComplexRows = false;

			// The scan stops at the first answer spanning more than one row; for example, {1,2,1}
			// sets the flag at the second entry.
			foreach (int count in rowsPerAnswer)
			{
				if (count > 1)
				{
					isComplexRows = true;
					break;
				}
			}
		}

		/// <summary>
		/// Only the Yes key moves the player on; every other key is ignored.
		/// </summary>
		public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
		{
			if (key == KeyEnum.Yes)
			{
				game.OnWordpadCommandNext(node.Player as WordpadPlayer);
			}
		}

		public override void ProcessListChecks(IWordpadGame game, WordpadDeviceNode node, Boolean[] isChecked, int selectedIndex)
		{
			// For complex boxes, we need to transpose the isChecked array
			if (isComplexRows)
			{
				List<Boolean> newChecked = new List<bool>();
				int listIndex = 0;

				// Only the first row of each answer is read: with rows {1,2,1} and four incoming
				// flags, indexes 0, 1 and 3 are taken, giving three answer flags.
				foreach( int count in rowsPerAnswer)
				{
					newChecked.Add( isChecked[listIndex]);
					listIndex += count;
				}

				isChecked = newChecked.ToArray();
			}

			((IWordvoteGame)game).OnPlayerCommandSubmitChoices(node.Player as WordVotePlayer, isChecked, selectedIndex);
		}

		protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
		{
			WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;

			if (gameNode.HasSubmitted)
			{
				// Update check sizes
				MultipleChoiceRecord mcRecord = WordvoteApp.TheFactory.TheGame.FindRecord(player, player.CurrentZone.Data as Item) as MultipleChoiceRecord;

				// If no record is found, or it is not a MultipleChoiceRecord, no checks are
				// painted, but the redraw below is still added.
				if (mcRecord != null) paintStream.AddListMultiCheck(mcRecord.SelectedSubItems);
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
			return new Type[]{	typeof(SpecialButtonsWordpadInterfaceUnit),
								typeof(QuestionPanelWordpadInterfaceUnit),
								typeof(MultipleChoiceWordpadInterfaceUnit)};
		}
	}
}
