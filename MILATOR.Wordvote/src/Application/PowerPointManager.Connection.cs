#if OFFICE_STANDINS
using ActiveObjects = Office.Stubs.RunningObjectTable;
#else
using ActiveObjects = System.Runtime.InteropServices.Marshal;
#endif

namespace MILATOR.Wordvote.Application
{
    public sealed partial class PowerPointManager
    {
        /// <summary>
        /// Attaches to a PowerPoint that is already running and never starts one, then listens to its events.
        /// application is set only once all of that succeeded, so any failure, such as no PowerPoint, leaves it null.
        /// </summary>
        private void InitConnection ()
        {
            try
            {
                Microsoft.Office.Interop.PowerPoint.Application running = (Microsoft.Office.Interop.PowerPoint.Application)ActiveObjects.GetActiveObject ("PowerPoint.Application");
                running.PresentationNewSlide += this.PresentationNewSlide;
                running.SlideShowBegin += this.SlideShowBegin;
                running.SlideShowEnd += this.SlideShowEnd;
                running.SlideShowNextSlide += this.SlideShowNextSlide;
                running.SlideSelectionChanged += this.SlideSelectionChanged;
                this.application = running;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called by Disconnect while application is still set. When PowerPoint has already closed, unsubscribing
        /// fails, which is ignored.
        /// </summary>
        private void DetachEvents ()
        {
            try
            {
                this.application.PresentationNewSlide -= this.PresentationNewSlide;
                this.application.SlideShowBegin -= this.SlideShowBegin;
                this.application.SlideShowEnd -= this.SlideShowEnd;
                this.application.SlideShowNextSlide -= this.SlideShowNextSlide;
                this.application.SlideSelectionChanged -= this.SlideSelectionChanged;
            }
            catch
            {
            }
        }
    }
}
