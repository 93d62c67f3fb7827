/*
 * Abstract base for quiz pages that show a progress count and question text in the shared question
 * panel. The constructor only stores the values. A subclass calls AddQuestionPanelContent to find
 * the panel and attach a content unit built from them. Pressing the spacebar advances the game for
 * the player who pressed it.
 */
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public abstract class QuizWordpadPage : WordpadPage
    {
        protected QuestionPanelWordpadInterfaceUnit questionPanel;
        protected int progressPosition;
        protected int progressTotal;
        protected string questionText;
        protected ContentForQuestionPanelWordpadInterfaceUnit questionContent;

        public QuizWordpadPage(int progressPosition, int progressTotal, string questionText)
            : base()
        {
            this.progressPosition = progressPosition;
            this.progressTotal = progressTotal;
            this.questionText = questionText;
        }

        protected void AddQuestionPanelContent()
        {
            // The panel is a page-independent unit; without it the page cannot be built, so this
            // throws instead of going on with null.
            this.questionPanel = (QuestionPanelWordpadInterfaceUnit)FindPageIndependentUnit(typeof(QuestionPanelWordpadInterfaceUnit));
            if (this.questionPanel == null)
            {
                throw new System.ArgumentException("could not find required type in the page independent list");
            }

            base.AddDependentUnit(this.questionContent = new ContentForQuestionPanelWordpadInterfaceUnit(
                this.questionPanel, progressPosition, progressTotal, questionText));
        }

        public override void ProcessKeyPress(IWordpadGame game, Response.Wordpad.Device.WordpadDeviceNode node, KeyEnum key)
        {
            // Other keys are ignored. The cast uses as, so a player that is not a WordpadPlayer is
            // passed as null.
            if (key == KeyEnum.spacebar)
            {
                game.OnWordpadCommandNext(node.Player as WordpadPlayer);
            }
        }
    }
}
