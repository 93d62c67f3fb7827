/*
 * Question page for a numeric scale answer. The constructor only checks the range.
 * AddPageDependentUnits builds the scale content from the shared chrome units listed at the end. A
 * horizontal grid move submits the arrow's column as the player's value, and Down moves on. Redraw
 * either restores the submitted value or hides the right special button until something is
 * submitted.
 */
using System;

using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
    public class ScaleWordpadPage : QuizWordpadPage
    {
        private int scaleValueCount;
        private int scaleDirection;
        private int scaleMinimum;
        private int scaleMaximum;
        private SpecialButtonsWordpadInterfaceUnit specialButtons;
        private ContentForScaleWordpadInterfaceUnit scaleContent;
        private ScaleWordpadInterfaceUnit scaleChrome;

        // canonical constructor
        public ScaleWordpadPage(int progressPosition, int progressTotal, string questionText,
            int scaleMinimum, int scaleMaximum) : base(progressPosition, progressTotal, questionText)
        {
            this.scaleMaximum = scaleMaximum;
            this.scaleMinimum = scaleMinimum;
            // For example, minimum 1 and maximum 5 give 5 values with direction 1, while minimum 5
            // and maximum 1 give 5 values with direction -1.
            this.scaleValueCount = Math.Abs(scaleMaximum - scaleMinimum) + 1;
            this.scaleDirection = scaleMaximum > scaleMinimum ? 1 : -1;

            // A range of 2 to 11 values matches the 1 to 10 divisions the scale content can draw,
            // so a bad range fails here rather than when units are added.
            if (scaleValueCount < 2 || scaleValueCount > 11)
            {
                throw new ArgumentOutOfRangeException("divisions must be in range 2-11");
            }
        }

        public override void AddPageDependentUnits()
        {
            AddQuestionPanelContent();

            // Both lookups fetch shared units named in ListRequiredInterfaceUnits; the special
            // buttons are kept for use in the redraw below.
            this.scaleChrome = (ScaleWordpadInterfaceUnit)FindPageIndependentUnit(typeof(ScaleWordpadInterfaceUnit));
            this.specialButtons = (SpecialButtonsWordpadInterfaceUnit)FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));
            scaleContent = new ContentForScaleWordpadInterfaceUnit(scaleChrome, scaleMinimum, scaleMaximum);
            AddDependentUnit(scaleContent);
        }

        public override void ProcessGridPosition(IWordpadGame game, 
            WordpadDeviceNode node, int position, bool isVertical)
        {
            // Vertical moves are ignored because the scale grid has a single row.
            if (!isVertical)
            {
                (game as IWordvoteGame).OnPlayerCommandSubmitScale(node.Player as WordVotePlayer, position);
            }
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
            if (key == KeyEnum.Down)
            {
                game.OnWordpadCommandNext(node.Player as WordpadPlayer);
            }
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player,
            WordpadInterface parentInterface)
        {
            var gameNode = player.GameNode as WordvoteGameNode;
            if (gameNode.HasSubmitted)
            {
                // The stored ScaleValue is passed straight back as the grid column, which puts the
                // arrow where the player left it.
                var record = MILATOR.Wordvote.Application.WordvoteApp.TheFactory.TheGame.FindRecord(
                    player as WordVotePlayer, player.CurrentZone.Data as Item) as NumberScaleRecord;

                if (record != null)
                {
                    paintStream.AddGridPosition(record.ScaleValue, 0);
                }
            }
            else
            {
                paintStream.AddChangeVisibility(specialButtons.RightButton, false, false);
                paintStream.AddChangeVisibility(specialButtons.RightText, false, false);
            }
            paintStream.AddRedraw();
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            return new Type[] { typeof(ScaleWordpadInterfaceUnit), typeof(QuestionPanelWordpadInterfaceUnit),
                typeof(SpecialButtonsWordpadInterfaceUnit) };
        }
    }
}
