using System;
using System.Linq;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
	public class NameEntryWordpadPage : WordpadPage
	{
		//Two textboxes for names
		private FieldWordpadInterfaceUnit forenameEntry;
		private FieldWordpadInterfaceUnit surnameEntry;
		private SpecialButtonsWordpadInterfaceUnit specialButtons;
		private PaintStream submitBehaviour;

		/// <summary>
		/// Adds the textboxes and buttons to the screen.
		/// </summary>
		public override void AddPageDependentUnits()
		{
			// Name entry panel
			AddDependentUnit(new NameEntryWordpadInterfaceUnit());

			// "Start" button
			specialButtons = FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit))
				as SpecialButtonsWordpadInterfaceUnit;
			AddDependentUnit(new ContentForSpecialButtonsWordpadInterfaceUnit(
				specialButtons,
				Resources.WordpadStart,
				SpecialEnum.Right,
				false));

			// Forename entry
			AddDependentUnit(forenameEntry = new FieldWordpadInterfaceUnit(
				Resources.WordpadForename, FieldEnum.Forename, true));

			// Surname entry
			AddDependentUnit(surnameEntry = new FieldWordpadInterfaceUnit(
				Resources.WordpadSurname, FieldEnum.Surname, false));

			//"Submit" action
			submitBehaviour = new PaintStream("submitBehaviour");
			// Submit sequence: grey out and lock both fields, then clear motion, hide the cursor
			// and return all textbox contents. The later steps rely on the fields being locked
			// first.
			AddFieldLock(forenameEntry, submitBehaviour, true);
			AddFieldLock(surnameEntry, submitBehaviour, true);
			submitBehaviour.AddEditLock(true, false, false);
			submitBehaviour.AddMotionClear();
			submitBehaviour.AddChangeVisibility(forenameEntry.TextCursor, false, true);
			submitBehaviour.AddTextboxReturnAll();

			// The label is hidden, retexted and shown again so the new text is actually repainted
			// in place of the old.
			submitBehaviour.AddChangeVisibility(specialButtons.LeftText, false, true);
			submitBehaviour.AddChangeText(specialButtons.LeftText,
				new WordpadString(Resources.WordpadEdit,
					ColourEnum.GreenLight,
					FontSizeEnum.Normal,
					160, 1, false));
			submitBehaviour.AddChangeVisibility(specialButtons.LeftText, true, true);

			// Binds F1 to this behaviour. ProcessKeyPress acts on F1 only once NameEntered is set.
			submitBehaviour.AddKeyAction(KeyEnum.F1);
			// Start is shown only after a submit, matching the hidden state set in
			// AddToRedrawPaintStream.
			submitBehaviour.AddChangeVisibility(specialButtons.RightButton, true, true);
			submitBehaviour.AddChangeVisibility(specialButtons.RightText, true, true);

			AddDependentUnit(new PressButtonSubroutineWordpadInterfaceUnit(submitBehaviour, true));
		}

		private void AddFieldLock(FieldWordpadInterfaceUnit field, PaintStream paint, bool redraw)
		{
			paint.AddChangeColour(field.Rectangle, ColourEnum.Grey);
			// Pass true when the change must repaint at once, as on a live submit. Pass false when
			// the enclosing stream handles the repaint.
			if (redraw)
			{
				paint.AddUpdate(field.Rectangle);
			}
			// Not every field has a text mode indicator, so hiding it is skipped when it is
			// absent.
			if (field.TextMode != null)
			{
				paint.AddChangeVisibility(field.TextMode, false, redraw);
			}
		}

		/// <summary>
		/// Specifies other units that this unit will depend on.
		/// </summary>
		/// <returns>An array of WordpadInterfaceUnit types.</returns>
		protected override Type[] ListRequiredInterfaceUnits()
		{
			// We depend on the special buttons.
			return new Type[] { typeof(SpecialButtonsWordpadInterfaceUnit) };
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
			// The player's game node must be a WordvoteGameNode; any other type leaves gameNode
			// null and the next line throws.
			WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;
			// Rebuilds the locked state that the submit behaviour produced live, so a redraw after
			// names were entered still shows grey fields, the Edit label and a blocked editor. The
			// false redraw flags leave repainting to the stream as a whole.
			if (gameNode.NameEntered)
			{
				AddFieldLock(forenameEntry, paintStream, false);
				AddFieldLock(surnameEntry, paintStream, false);
				paintStream.AddChangeText(specialButtons.LeftText,
					new WordpadString(Resources.WordpadEdit,
						ColourEnum.GreenLight,
						FontSizeEnum.Normal,
						160, 1, false));
				paintStream.AddEditLock(true, false, false);
				paintStream.AddMotionClear();
				paintStream.AddChangeVisibility(forenameEntry.TextCursor, false, false);
			}
			else
			{
				// Before names are entered, the Start button and its label stay hidden. The submit
				// behaviour reveals them.
				paintStream.AddChangeVisibility(specialButtons.RightButton, false, false);
				paintStream.AddChangeVisibility(specialButtons.RightText, false, false);
			}

			if (player.IsAnonymous)
			{
				// Because we are always showing this same screen,
				// we redraw it for every player that connects.
				paintStream.AddRedraw();
			}
		}

		/// <summary>
		/// Adds more data that should be sent to a new player, if they are already filled in.
		/// </summary>
		/// <param name="player">The connected player device.</param>
		protected override PaintStream[] GetExtraPaintStreams(WordpadPlayer player)
		{
			// Anonymous players have no stored names, so nothing is restored for them.
			if (player.IsAnonymous == false)
			{
				if (PlayerHelper.HasForename(player) == true &&
					PlayerHelper.HasSurname(player) == true)
				{
					// With both names known, only the last stream carries the redraw, so the
					// screen repaints once after both boxes are filled.
					PaintStream[] streams = new PaintStream[] { new PaintStream("forenameData"),
						new PaintStream("surnameData") };
					streams[0].AddTextboxSet(forenameEntry.TextBox, true,
						new WordpadString(player.Forename,
							ColourEnum.GreenLight,
							FontSizeEnum.Normal,
							0, 1, false));
					streams[1].AddTextboxSet(surnameEntry.TextBox, true,
						new WordpadString(player.Surname,
							ColourEnum.GreenLight,
							FontSizeEnum.Normal,
							0, 1, false));
					streams[1].AddRedraw();
					return streams;
				}
				else if (PlayerHelper.HasForename(player) == true)
				{
					PaintStream[] streams = new PaintStream[] { new PaintStream("forenameData") };
					streams[0].AddTextboxSet(forenameEntry.TextBox, true,
						new WordpadString(player.Forename,
							ColourEnum.GreenLight,
							FontSizeEnum.Normal,
							0, 1, false));
					streams[0].AddRedraw();
					return streams;
				}
				else if (PlayerHelper.HasSurname(player) == true) 
				{
					PaintStream[] streams = new PaintStream[] { new PaintStream("surnameData") };
					streams[0].AddTextboxSet(surnameEntry.TextBox, true,
						new WordpadString(player.Surname,
							ColourEnum.GreenLight,
							FontSizeEnum.Normal,
							0, 1, false));
					streams[0].AddRedraw();
					return streams;
				}
			}
			// Returns null for anonymous players and for players with neither name stored.
			return null;
		}

		/// <summary>
		/// A special button has been pressed which forms part of this particular state.
		/// </summary>
		/// <param name="game">The game received the commands.</param>
		/// <param name="node">The network client device node that sent the command.</param>
		/// <param name="key">The key that was used.</param>
		public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
		{
			WordvoteGameNode gameNode = node.Player.GameNode as WordvoteGameNode;

			// F1 is ignored until a name has been entered.
			if (key == KeyEnum.F1 && gameNode.NameEntered)
			{
				game.OnWordpadCommandLobby(node.WordpadPlayer, true);
			}
			// F5 is acted on whatever the name state.
			if (key == KeyEnum.F5)
			{
				game.OnWordpadCommandStart(node.WordpadPlayer);
			}
		}

		/// <summary>
		/// Called when a user submits a complete text entry.
		/// </summary>
		/// <param name="game">The game received the commands.</param>
		/// <param name="node">The WordpadDeviceNode from which the event originated.</param>
		/// <param name="text">The text that was submitted to us.</param>
		/// <param name="sourceSpriteId">Sprite id of the TextEntry object.</param>
		public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString text, int sourceSpriteId)
		{
			(game as IWordvoteGame).OnPlayerCommandSubmitText(
				node.Player as WordVotePlayer,
				text.ToString(),
				GetTextboxFieldIndex(sourceSpriteId));
		}
	}
}
