/*
 * Wordpad page where a player picks the identity they will play as, shown under a title line. It
 * builds its units once, then routes key presses and text submissions to the game as lobby, select
 * or text commands. On each redraw it shows either the player's own name or the current entry from
 * the game node's identity choices, hiding whichever scroll cursor has nowhere to go. The game
 * node's IdentityChoices and IdentityIndex drive what is drawn; this page only reads them.
 */
using System;
using System.Linq;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;
using MILATOR.Response.Core;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Interface
{
    public class PickNameWordpadPage : WordpadPage
    {
        /// <summary>
        /// Set in AddPageDependentUnits and read by AddToRedrawPaintStream, so a redraw before the
        /// units are added would find it null.
        /// </summary>
        PickNameWordpadInterfaceUnit pickNameUnit;
        string identityText;
        public PickNameWordpadPage(string identityText)
        {
            this.identityText = identityText;
        }

        public override void AddPageDependentUnits()
        {
            AddDependentUnit(pickNameUnit = new PickNameWordpadInterfaceUnit());
            // The cast relies on the special-buttons unit, which ListRequiredInterfaceUnits
            // declares for this page. The right button gets the start resource and the left button
            // the back resource.
            SpecialButtonsWordpadInterfaceUnit specials = (SpecialButtonsWordpadInterfaceUnit)FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));
            AddDependentUnit(new ContentForSpecialButtonsWordpadInterfaceUnit(specials, Resources.WordpadStart, SpecialEnum.Right, false));
            AddDependentUnit(new ContentForSpecialButtonsWordpadInterfaceUnit(specials, Resources.WordpadBack, SpecialEnum.Left, false));
            // The identity text uses the title font with the values 0 and 1, while the picked name
            // in redraws uses the same font with 160 and 1.
            new WordpadString(identityText, ColourEnum.White, FontSizeEnum.Title, 0, 1, false).Draw(this, false);
        }

        /// <summary>
        /// Space sends the lobby command, and Up, Down and Enter move or confirm the choice through
        /// the Wordvote game. Those three assume the game implements IWordvoteGame and the player
        /// is a WordVotePlayer. Other keys do nothing.
        /// </summary>
        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
            switch (key)
            {
                case KeyEnum.Space:
                    game.OnWordpadCommandLobby(node.Player as WordpadPlayer, true);
                    break;
                case KeyEnum.Down:
                    (game as IWordvoteGame).OnPlayerCommandSelect(node.Player as WordVotePlayer, SelectEnum.Next);
                    break;
                case KeyEnum.Up:
                    (game as IWordvoteGame).OnPlayerCommandSelect(node.Player as WordVotePlayer, SelectEnum.Previous);
                    break;
                case KeyEnum.Enter:
                    (game as IWordvoteGame).OnPlayerCommandSelect(node.Player as WordVotePlayer, SelectEnum.Select);
                    break;
            }
        }

        /// <summary>
        /// Empty submissions are dropped. Otherwise the text goes to the game together with the
        /// textbox field index resolved from the sprite that sent it.
        /// </summary>
        public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
        {
            string text = textSubmission.ToString();
            if (!string.IsNullOrEmpty(text))
                (game as IWordvoteGame).OnPlayerCommandSubmitText(node.Player as WordVotePlayer, text, GetTextboxFieldIndex(sourceSpriteId));
        }

        /// <summary>
        /// With no choices, the player's FullName is shown and both cursors are hidden. With three
        /// choices and IdentityIndex 2, the third name is shown and only the down cursor is hidden,
        /// because 2 + 1 &gt;= 3. At index 0 the up cursor is hidden, and with a single entry both
        /// are hidden. An index past the end changes no text. The node is assumed to be a
        /// WordvoteGameNode.
        /// </summary>
        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;
            if (gameNode.IdentityChoices == null)
            {
                paintStream.AddChangeText(pickNameUnit.PickText, new WordpadString(player.FullName, ColourEnum.White, FontSizeEnum.Title, 160, 1, false));
                paintStream.AddChangeVisibility(pickNameUnit.DownCursor, false, false);
                paintStream.AddChangeVisibility(pickNameUnit.UpCursor, false, false);
            }
            else
            {
                if (gameNode.IdentityChoices.Length > gameNode.IdentityIndex)
                {
                    Identity identity = gameNode.IdentityChoices[gameNode.IdentityIndex];
                    paintStream.AddChangeText(pickNameUnit.PickText, new WordpadString(identity.DisplayName, ColourEnum.White, FontSizeEnum.Title, 160, 1, false));
                }
                if (gameNode.IdentityIndex == 0)
                    paintStream.AddChangeVisibility(pickNameUnit.UpCursor, false, false);
                if (gameNode.IdentityIndex + 1 >= gameNode.IdentityChoices.Length)
                    paintStream.AddChangeVisibility(pickNameUnit.DownCursor, false, false);
            }

            

            paintStream.AddRedraw();
        }

        /// <summary>
        /// Generates a list of WordpadInterfaceUnit types that are required to exist on this page.
        /// </summary>
        protected override Type[] ListRequiredInterfaceUnits()
        {
            return new Type[]
            {
                typeof(SpecialButtonsWordpadInterfaceUnit)
            };
        }
    }
}
