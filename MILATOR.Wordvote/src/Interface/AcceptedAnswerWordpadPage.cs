/*
 * A free-text answer page for one quiz question. Setup adds the question panel, looks up the
 * answer and special-button units, and records a submit stream of ordered steps, starting with a
 * condition on the answer text box, which a press-button unit is given to play. Text that reaches
 * ProcessTextSubmit is passed to the game with the index of the field it came from, unless it is
 * empty. Redraws hide the right special button and its label until the player's game node reports
 * a submission.
 */
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
    public class AcceptedAnswerWordpadPage : QuizWordpadPage
    {
        private PaintStream submitBehaviour;

        SpecialButtonsWordpadInterfaceUnit specialButtons;

        AcceptedAnswerWordpadInterfaceUnit acceptedAnswerUnit;
        
        public AcceptedAnswerWordpadPage(int progressPosition, int progressTotal, string questionText)
            : base(progressPosition, progressTotal, questionText)
        {
        }

        public override void AddPageDependentUnits()
        {
            this.AddQuestionPanelContent();
            
            //find any page independent units needed
            specialButtons = (SpecialButtonsWordpadInterfaceUnit)FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));
            // Both results are used straight away, and the answer unit's members are read in the
            // very next steps, so the units named in ListRequiredInterfaceUnits must already be
            // available when this runs.
            acceptedAnswerUnit = (AcceptedAnswerWordpadInterfaceUnit)FindPageIndependentUnit(typeof(AcceptedAnswerWordpadInterfaceUnit));

            this.submitBehaviour = new PaintStream("submitBehaviour");
            submitBehaviour.AddTextboxCondition(acceptedAnswerUnit.TextBox, true);

            submitBehaviour.AddEditLock(true, false, false);

            submitBehaviour.AddMotionClear();
            submitBehaviour.AddChangeVisibility(acceptedAnswerUnit.TextCursor, false, true);

            submitBehaviour.AddTextboxReturnAll();
            submitBehaviour.AddChangeColour(acceptedAnswerUnit.TextBox, ColourEnum.White);
            submitBehaviour.AddUpdate(acceptedAnswerUnit.TextBox);

            // The stream is handed to the press-button unit rather than run here, and this page
            // also keeps its own reference in submitBehaviour.
            base.AddDependentUnit(new PressButtonSubroutineWordpadInterfaceUnit(this.submitBehaviour, true));
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
            base.ProcessKeyPress(game, node, key);
        }

        public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
        {
            string text = textSubmission.ToString();
            // Null or empty text is dropped, so the game is never told about a blank submission.
            if (!string.IsNullOrEmpty(text))
            {
                (game as IWordvoteGame).OnPlayerCommandSubmitText(node.Player as WordVotePlayer, text, base.GetTextboxFieldIndex(sourceSpriteId));
            }
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;
            
            if (!gameNode.HasSubmitted)
            {
                paintStream.AddChangeVisibility(specialButtons.RightButton, false, false);
                paintStream.AddChangeVisibility(specialButtons.RightText, false, false);
            }

            paintStream.AddRedraw();
        }

        protected override System.Type[] ListRequiredInterfaceUnits()
        {
            return new System.Type[] { typeof(AcceptedAnswerWordpadInterfaceUnit), typeof(QuestionPanelWordpadInterfaceUnit), typeof(SpecialButtonsWordpadInterfaceUnit) };
        }
    }
}
