using System;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
    /// <summary>
    /// View for the globally shared text page in a text entry question
    /// </summary>
    public class TextEntryWordpadPage : QuizWordpadPage
    {
        private PaintStream submitBehaviour;

        private SpecialButtonsWordpadInterfaceUnit specialButtons;

        private int submissionLimit;

        private int characterLimit;

        /// <summary>
        /// Register content and instructions for a text page in a text entry question
        /// </summary>
        /// <param name="progressPosition">The 1-based index of this text entry question in progress gauges</param>
        /// <param name="progressTotal">The total number of text entry questions in this quiz</param>
        /// <param name="questionText">The contents of the question panel in this page</param>
        /// <param name="characterLimit">The number of characters which clients may add to their submissions</param>
        /// <param name="submissionLimit">The number of times the pupil can return to composing another answer</param>
        public TextEntryWordpadPage(int progressPosition, int progressTotal, string questionText, int characterLimit, int submissionLimit) :
            base(progressPosition, progressTotal, questionText)
        {
            this.characterLimit = characterLimit;
            this.submissionLimit = submissionLimit;
        }

        public override void AddPageDependentUnits()
        {
            AddQuestionPanelContent();

            // This cast assumes the page-independent unit exists, and ListRequiredInterfaceUnits
            // declares it as required for that reason.
            specialButtons = (SpecialButtonsWordpadInterfaceUnit)FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));

            var contentUnit = new ContentForTextEntryWordpadInterfaceUnit(characterLimit, submissionLimit);
            AddDependentUnit(contentUnit);

            // The order matters: the textbox condition gates the stream, edits are locked and
            // motion cleared before the text is returned, and the box is greyed to Palette1 and
            // updated only after the text has been sent.
            submitBehaviour = new PaintStream("submitBehaviour");
            submitBehaviour.AddTextboxCondition(contentUnit.TextBox, true);
            submitBehaviour.AddEditLock(true, false, false);
            submitBehaviour.AddMotionClear();
            submitBehaviour.AddChangeVisibility(contentUnit.TextCursor, false, true);
            submitBehaviour.AddTextboxReturnAll();
            submitBehaviour.AddChangeColour(contentUnit.TextBox, ColourEnum.Palette1);
            submitBehaviour.AddUpdate(contentUnit.TextBox);

            // The submit behaviour is run by the press-button subroutine rather than added
            // straight to the page.
            AddDependentUnit(new PressButtonSubroutineWordpadInterfaceUnit(submitBehaviour, true));
        }

        /// <summary>
        /// Pass the key press on to the standard page processor
        /// </summary>
        /// <param name="game">The game instance</param>
        /// <param name="node">The device node, having been released by the pupil, which passed the key press for processing</param>
        /// <param name="key">The identifier of the replicated Wordpad key which was pressed</param>
        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
            // This adds no behaviour of its own and passes every key straight to the base page.
            base.ProcessKeyPress(game, node, key);
        }

        /// <summary>
        /// Process text added to the textbox by either the teacher or a pupil and post it to the game logic if the origin was a pupil
        /// </summary>
        /// <param name="game">The game logic instance</param>
        /// <param name="node">The node object of the source of the text entry action</param>
        /// <param name="textSubmission">The text which the teacher or pupil entered</param>
        /// <param name="sourceSpriteId">The identifier of the textbox which triggered the text entry processing method</param>
        public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
        {
            var submission = textSubmission.ToString();
            // Empty submissions are dropped, so a pupil pressing submit with no text creates no
            // record.
            if (!string.IsNullOrEmpty(submission))
            {
                (game as IWordvoteGame).OnPlayerCommandSubmitText(node.Player as WordVotePlayer, submission, GetTextboxFieldIndex(sourceSpriteId));
            }
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            var textEntryUnit = (TextEntryWordpadInterfaceUnit)FindPageIndependentUnit(typeof(TextEntryWordpadInterfaceUnit));

            // The number of answers this pupil has already recorded for the current item drives
            // both the counter text and the button state.
            var recordCount = WordvoteApp.TheFactory.TheGame.CountRecords(player as WordVotePlayer, player.CurrentZone.Data as Item);

            paintStream.AddChangeText(textEntryUnit.TextSubmit, new WordpadString(recordCount.ToString(), ColourEnum.Palette2, FontSizeEnum.Medium, 160, 1, false));
            if (recordCount > 0)
            {
                // The counter blinks only when the count exactly equals the limit, so a count
                // above the limit does not blink.
                if (recordCount == submissionLimit)
                {
                    paintStream.AddMotionStandardBlink(textEntryUnit.TextSubmit);
                }
            }
            else
            {
                // With no answers recorded yet, the right button and its label are hidden.
                paintStream.AddChangeVisibility(specialButtons.RightButton, false, false);
                paintStream.AddChangeVisibility(specialButtons.RightText, false, false);
            }
            paintStream.AddRedraw();
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            return new Type[] { typeof(TextEntryWordpadInterfaceUnit), typeof(QuestionPanelWordpadInterfaceUnit), typeof(SpecialButtonsWordpadInterfaceUnit) };
        }
    }
}
