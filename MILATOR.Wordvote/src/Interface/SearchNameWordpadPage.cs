/*
 * A wordpad page for entering a name in a given SearchNameEnum mode. It lists the special buttons
 * unit as required, and AddPageDependentUnits attaches the search unit plus a Go button on the
 * right of that unit. Non-empty text submissions are passed to the game's
 * OnPlayerCommandSubmitText together with the index of the text box they came from. Key presses
 * are ignored, and a redraw just adds a plain redraw to the paint stream.
 */
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Response.Wordpad.Interface.Pages;
using System;

namespace MILATOR.Wordvote.Interface
{
    public class SearchNameWordpadPage : WordpadPage
    {
        private SearchNameWordpadInterfaceUnit searchNameUnit;
        /// <summary>
        /// Kept until AddPageDependentUnits builds the search unit with it.
        /// </summary>
        private SearchNameEnum searchMode;

        public SearchNameWordpadPage(SearchNameEnum searchMode) : base()
        {
            this.searchMode = searchMode;
           
        }

        public override void AddPageDependentUnits()
        {
            base.AddDependentUnit(searchNameUnit = new SearchNameWordpadInterfaceUnit(searchMode));
            // The looked-up type is the one named by ListRequiredInterfaceUnits, which is what
            // this cast expects.
            SpecialButtonsWordpadInterfaceUnit specialButtonsFrame = (SpecialButtonsWordpadInterfaceUnit)FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));
            base.AddDependentUnit(new ContentForSpecialButtonsWordpadInterfaceUnit(specialButtonsFrame, Resources.WordpadGo, SpecialEnum.Right, true));
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
        }

        public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
        {
            string submittedText = textSubmission.ToString();
            // Null or empty submissions never reach the game.
            if (!string.IsNullOrEmpty(submittedText))
                (game as IWordvoteGame).OnPlayerCommandSubmitText(node.Player as WordVotePlayer, submittedText, GetTextboxFieldIndex(sourceSpriteId));
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, Response.Wordpad.Game.WordpadPlayer player, Response.Wordpad.Interface.WordpadInterface parentInterface)
        {
            paintStream.AddRedraw();
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            return new Type[] { typeof(SpecialButtonsWordpadInterfaceUnit) };
        }
    }

}
