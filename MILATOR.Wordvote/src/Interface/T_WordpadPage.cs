/*
 * A page holding one T_WordpadInterfaceUnit, which it also lists as its required unit. Key presses
 * are ignored, and a redraw only adds a redraw to the paint stream. Any non-empty submitted text
 * is passed to the game together with the textbox field index found from the sprite that sent it.
 */
using System;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
	public class T_WordpadPage : WordpadPage
	{
        private T_WordpadInterfaceUnit exampleUnit;

        public override void AddPageDependentUnits()
        {
            AddDependentUnit(exampleUnit = new T_WordpadInterfaceUnit());
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
        }

        public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
        {
            string text = textSubmission.ToString();
            // Empty submissions are dropped, so the game never receives an empty string.
            if (!string.IsNullOrEmpty(text))
            {
                (game as IWordvoteGame).OnPlayerCommandSubmitText(node.Player as WordVotePlayer, text, GetTextboxFieldIndex(sourceSpriteId));
            }
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            paintStream.AddRedraw();
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            // The one unit that this page requires.
            return new Type[] { typeof(T_WordpadInterfaceUnit) };
        }
    }
}
