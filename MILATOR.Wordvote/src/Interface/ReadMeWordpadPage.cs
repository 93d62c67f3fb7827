/*
 * Quiz page that shows read-me text with progress instead of a question, using the read-me unit in
 * place of the question panel and hiding the left special button.
 */
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class ReadMeWordpadPage : QuizWordpadPage
    {
        private SpecialButtonsWordpadInterfaceUnit specialButtons;

        public ReadMeWordpadPage(int progressPosition, int progressTotal, string readMeText)
            : base(progressPosition, progressTotal, readMeText)
        {
        }

        public override void AddPageDependentUnits()
        {
            // The two units looked up here are the ones listed in ListRequiredInterfaceUnits.
            // AddQuestionPanelContent is not called, so questionPanel and questionContent stay
            // unset on this page.
            this.specialButtons = (SpecialButtonsWordpadInterfaceUnit)FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));
            var readMe = (ReadMeWordpadInterfaceUnit)FindPageIndependentUnit(typeof(ReadMeWordpadInterfaceUnit));

            AddDependentUnit(new ContentForReadMeWordpadInterfaceUnit(
                readMe, progressPosition, progressTotal, questionText));
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            // Uses specialButtons, so AddPageDependentUnits must have run first; the left button
            // and its label are hidden before the redraw is queued.
            paintStream.AddChangeVisibility(this.specialButtons.LeftButton, false, false);
            paintStream.AddChangeVisibility(this.specialButtons.LeftText, false, false);

            paintStream.AddRedraw();
        }

        protected override System.Type[] ListRequiredInterfaceUnits()
        {
            return new System.Type[] { typeof(SpecialButtonsWordpadInterfaceUnit), typeof(ReadMeWordpadInterfaceUnit) };
        }
    }
}
