using System;
using System.Linq;
using System.Collections.Generic;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
	public class CheckListWordpadPage : QuizWordpadPage
	{
		private string[] answerTexts;
		private int[] rowsPerAnswer;
		private bool isComplexRows;
		private ContentForMultipleChoiceWordpadInterfaceUnit multipleChoiceContent;
		private SpecialButtonsWordpadInterfaceUnit specialButtons;
		public CheckListWordpadPage(
			int progressPosition,
			int progressTotal,
			string questionText,
			string[] answerTexts)
			: base(
			progressPosition,
			progressTotal,
			questionText)
		{
			this.answerTexts = answerTexts;
		}

		/// <summary>
		/// Adds the panels to the screen.
		/// </summary>
		public override void AddPageDependentUnits()
		{
			// Main panel with timer and question text
			AddQuestionPanelContent();

			// "Ok" button
			specialButtons = FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit))
				as SpecialButtonsWordpadInterfaceUnit;

			// Answers
			AddDependentUnit(multipleChoiceContent = new ContentForMultipleChoiceWordpadInterfaceUnit(
				answerTexts,
				false,
				answerTexts.Length,
				out rowsPerAnswer));

			// Set when any answer spans more than one row. Only then must row checks be folded
			// back to one value per answer before submitting.
			isComplexRows = false;
			foreach (int numberOfRows in rowsPerAnswer)
			{
				if (numberOfRows > 1)
				{
					isComplexRows = true;
					break;
				}
			}
		}

		/// <summary>
		/// Processes key commands that are relevant to this state.
		/// </summary>
		/// <param name="game">The game that received the command.</param>
		/// <param name="node">The network client device node that sent the command.</param>
		/// <param name="key">The key that was used.</param>
		public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
		{
			// F5 is the only key this page handles; it moves the player on to the next item.
			if (key == KeyEnum.F5)
			{
				game.OnWordpadCommandNext(node.Player as WordpadPlayer);
			}
		}

		/// <summary>
		/// A game player has sent their answers.
		/// </summary>
		/// <param name="game">The game that received the command.</param>
		/// <param name="node">The network client device node that sent the command.</param>
		/// <param name="isChecked">The checked state of each row.</param>
		/// <param name="selectedIndex">The index of the selected row.</param>
		public override void ProcessListChecks(IWordpadGame game, WordpadDeviceNode node, bool[] isChecked, int selectedIndex)
		{
			// When every answer fills a single row, the row checks already line up with the
			// answers and pass through unchanged.
			if (isComplexRows)
			{
				// Need to scan the answers one by one looking for all of the rows that are part of that answer.
				List<bool> checksList = new List<bool>();
				int start = 0;
				foreach (int rows in rowsPerAnswer)
				{
					// One answer can wrap over several rows; only its first row's check is kept.
					// Example: rowsPerAnswer {1, 2, 1} reads rows 0, 1 and 3, giving three values,
					// one per answer.
					checksList.Add(isChecked[start]);
					start += rows;
				}
				isChecked = checksList.ToArray();
			}

			(game as IWordvoteGame).OnPlayerCommandSubmitChoices(
				node.Player as WordVotePlayer,
				isChecked,
				selectedIndex);
		}

		/// <summary>
		/// Adds updates to a PaintStream that is dependent on the player here.
		/// The stream is then added to a state redraw.
		/// </summary>
		/// <param name="paintStream">The PaintStream that is set during this method.</param>
		/// <param name="player">The connected player device.</param>
		/// <param name="parentInterface">The parent interface that has been added to the device.</param>
		protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
		{
			CheckListRecord record = WordvoteApp.TheFactory.TheGame
				.FindRecord(player, player.CurrentZone.Data as Item)
				as CheckListRecord;
			// A null record means the player has no earlier choices on this item. The list then
			// starts unchecked, and the redraw below still happens.
			if (record != null)
			{
				paintStream.AddListMultiCheck(record.SelectedSubItems);
			}
			paintStream.AddRedraw();
		}

		/// <summary>
		/// Specifies other units that this unit will depend on.
		/// </summary>
		/// <returns>An array of WordpadInterfaceUnit types.</returns>
		protected override Type[] ListRequiredInterfaceUnits()
		{
			// We depend on the special buttons, the question panel and the multiple choice list.
			return new Type[] { typeof(SpecialButtonsWordpadInterfaceUnit),
				typeof(QuestionPanelWordpadInterfaceUnit),
				typeof(MultipleChoiceWordpadInterfaceUnit) };
		}
	}
}
