/*
 * Carries one snapshot of the PowerPoint state to slide-change listeners: the manager that raised
 * it, the presentation title, the slide index, whether a slide show is running and the current
 * slide's attachment id, all set once in the constructor.
 */
using System;

namespace MILATOR.Wordvote.Application
{
    public class PowerPointEventArgs : EventArgs
    {
        public PowerPointEventArgs (PowerPointManager manager, string presentationTitle, int slideIndex, bool isPresenting, string attachmentId)
        {
            this.PresentationTitle = presentationTitle;
            this.SlideIndex = slideIndex;
            this.IsPresenting = isPresenting;
            this.Manager = manager;
            this.AttachmentId = attachmentId;
        }

        public string AttachmentId { get; private set; }

        public bool HasAttachmentIdChanged { get; private set; }

        public PowerPointManager Manager { get; private set; }

        public bool IsPresenting { get; private set; }

        /// <summary>
        /// As the manager fills it, this is the 1-based slide number, or 0 when no single slide is
        /// selected or PowerPoint is disconnected.
        /// </summary>
        public int SlideIndex { get; private set; }

        public string PresentationTitle { get; private set; }
    }
}
