/*
 * Follows a running PowerPoint through COM interop and tells attached listeners whenever the slide
 * or slide-show state changes. A thread-pool timer ticks every two seconds: it either probes the
 * existing connection and drops it on failure, or calls InitConnection to connect again; the tick
 * and Dispose share connectionLock. PowerPoint events set IsPresenting and SlideIndex, and each
 * setter raises the slide-change event, built from the current slide's tag. Links between quiz
 * items and slides are stored as GUID strings in PowerPoint tags, one on the presentation and one
 * per slide. CountTags compares those tags with the items' attachments to produce LaunchStatus and
 * AttachmentStatus, while Clear and Repair remove or reconcile them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.PowerPoint;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Application
{
    public sealed partial class PowerPointManager : IDisposable
    {
        /// <summary>
        /// Tag name on a slide whose value is the GUID string of the quiz item linked to that
        /// slide.
        /// </summary>
        private const string slideAttachmentTag = "MILATOR.Wordvote.SlideAttachment";
        /// <summary>
        /// Tag name on the presentation whose value must equal the quiz's PowerPointAttachmentId
        /// for the two to count as matched.
        /// </summary>
        private const string presentationAttachmentTag = "MILATOR.Wordvote.PresentationAttachment";

        private bool disposed;

        private bool isPresenting;
        private int slideIndex;
        private Microsoft.Office.Interop.PowerPoint.Application application;

        /// <summary>
        /// Filled by CountTags in slide order, one entry per slide, with null for a slide without a
        /// tag; entry 0 is slide 1.
        /// </summary>
        private List<string> attachmentTags;
        /// <summary>
        /// Number of slides carrying a slide tag.
        /// </summary>
        private int presentationTagCount;
        /// <summary>
        /// Matches where the tagged slide is also at the slide index the item recorded.
        /// </summary>
        private int positionedTagCount;
        /// <summary>
        /// Item-to-slide matches; an item whose id sits on two slides adds two.
        /// </summary>
        private int matchedTagCount;
        /// <summary>
        /// Number of quiz items that have a PowerPoint attachment.
        /// </summary>
        private int wordvoteTagCount;

        public bool IsPresenting
        {
            get { return isPresenting; }
            // Raises the event on every assignment, even when the value is unchanged.
            private set
            {
                isPresenting = value;
                this.InvokeSlideChange ();
            }
        }

        public int SlideIndex
        {
            get { return slideIndex; }
            private set
            {
                slideIndex = value;
                this.InvokeSlideChange ();
            }
        }

        /// <summary>
        /// Returns 0 when disconnected, or when ActivePresentation throws because no presentation
        /// is open.
        /// </summary>
        public int SlideCount
        {
            get
            {
                try
                {
                    if (application == null)
                    {
                        return 0;
                    }

                    return application.ActivePresentation.Slides.Count;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// TestIsPresenting already raises the event through the IsPresenting setter, so a
        /// connected, undisposed manager notifies listeners twice.
        /// </summary>
        public void RequestSlideUpdate ()
        {
            this.TestIsPresenting ();
            if (application != null && !this.disposed)
            {
                this.InvokeSlideChange ();
            }
        }

        private System.Threading.Timer timer;
        // Taken by the timer's tick and by Dispose, so the pool thread never reconnects or
        // disconnects while the UI thread disposes.
        private readonly object connectionLock = new object ();
        bool showDebug = true;
        public PowerPointManager ()
        {
            this.InitConnection ();
            // Created without a schedule; the Change call below fires the first tick at once and
            // then one every 2000 ms on a pool thread.
            this.timer = new System.Threading.Timer (this.OnTimer);
            this.timer.Change (0, 2000);
        }

        /// <summary>
        /// Disconnect runs before the timer is disposed, and all of it runs under the lock, so a
        /// tick that is already waiting sees disposed and returns.
        /// </summary>
        public void Dispose ()
        {
            lock (this.connectionLock)
            {
                if (this.application != null)
                {
                    this.Disconnect ();
                }

                if (this.timer != null)
                {
                    this.timer.Dispose ();
                    this.timer = null;
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Does nothing when disconnected; a failure, such as having no presentation open, is
        /// ignored.
        /// </summary>
        public void RunSlideShow ()
        {
            try
            {
                if (application != null)
                {
                    application.ActivePresentation.SlideShowSettings.Run ();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// PowerPoint is attached and has a presentation open. Without one ActivePresentation throws,
        /// so the statuses count a PowerPoint with no presentation as no PowerPoint.
        /// </summary>
        private bool IsPresentationOpen
        {
            get
            {
                try
                {
                    return this.application != null && this.application.ActivePresentation != null;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the counts from the last CountTags call. It is true when the matches equal the
        /// attached items and every quiz item is attached; with 3 items, 3 attached and 3 matches
        /// it is true, and with 2 attached it is false.
        /// </summary>
        private bool IsMatchingComplete
        {
            get
            {
                return this.matchedTagCount == this.wordvoteTagCount && this.wordvoteTagCount == WordvoteApp.TheFactory.TheQuiz.Items.Count;
            }
        }

        /// <summary>
        /// Builds the tag list first, then counts each attached item against it. Example: slide
        /// tags [A, null, B] with item A recorded at slide 1 and item B at slide 2 give wordvote 2,
        /// matched 2 and positioned 1, because B sits on slide 3.
        /// </summary>
        private void CountTags ()
        {
            this.presentationTagCount = 0;
            this.attachmentTags = new List<string> ();
            if (this.IsPresentationOpen)
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in this.application.ActivePresentation.Slides)
                {
                    string tag = slide.Tags[slideAttachmentTag];
                    if (!string.IsNullOrEmpty (tag))
                    {
                        this.presentationTagCount++;
                        this.attachmentTags.Add (tag);
                    }
                    else
                    {
                        this.attachmentTags.Add (null);
                    }
                }
            }

            this.positionedTagCount = 0;
            this.matchedTagCount = 0;
            this.wordvoteTagCount = 0;
            foreach (Item item in WordvoteApp.TheFactory.TheQuiz.Items)
            {
                if (item.PowerPointAttachment != null)
                {
                    this.wordvoteTagCount++;
                    // Starts at 1 because PowerPoint numbers slides from 1 and the attachment
                    // stores that number.
                    int index = 1;
                    foreach (string tag in this.attachmentTags)
                    {
                        // Compares strings; GetSlideAttachment writes tags with Guid.ToString, so
                        // both sides use the same format.
                        if (tag == item.PowerPointAttachment.Id.ToString ())
                        {
                            this.matchedTagCount++;
                            if (item.PowerPointAttachment.SlideIndex == index)
                            {
                                this.positionedTagCount++;
                            }
                        }

                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads ActivePresentation without a guard, so callers check IsPresentationOpen first. An
        /// unset or Guid.Empty id counts as empty. Both ids empty gives BothEmpty; one empty, or
        /// two different ids, gives Mismatched.
        /// </summary>
        private MatchStatusEnum MatchStatus
        {
            get
            {
                string presentationTag = this.application.ActivePresentation.Tags[presentationAttachmentTag];
                string quizTag = WordvoteApp.TheFactory.TheQuiz.PowerPointAttachmentId.ToString ();
                bool presentationEmpty = string.IsNullOrWhiteSpace (presentationTag) || presentationTag == Guid.Empty.ToString ();
                bool quizEmpty = string.IsNullOrWhiteSpace (quizTag) || quizTag == Guid.Empty.ToString ();

                if (presentationEmpty)
                {
                    if (quizEmpty)
                    {
                        return MatchStatusEnum.BothEmpty;
                    }
                }

                if (presentationEmpty || quizEmpty || presentationTag != quizTag)
                {
                    return MatchStatusEnum.Mismatched;
                }

                return MatchStatusEnum.Matched;
            }
        }

        /// <summary>
        /// Checks run in this order: whether a presentation is open, whether a slide show is
        /// running, the presentation-to-quiz match, and then completeness. A mismatch outranks
        /// completeness.
        /// </summary>
        public LaunchStatusEnum LaunchStatus
        {
            get
            {
                // Counted before the check; with no application or no presentation only the
                // quiz's own links are counted, and they decide.
                this.CountTags ();

                if (!this.IsPresentationOpen)
                {
                    if (wordvoteTagCount == 0)
                    {
                        return LaunchStatusEnum.NoAttachmentsAndNoPowerPoint;
                    }

                    return LaunchStatusEnum.HasAttachmentsAndNoPowerPoint;
                }

                // With a slide show running, the same split as below applies but returns the
                // slide-show variants.
                if (IsPresenting)
                {
                    switch (MatchStatus)
                    {
                        case MatchStatusEnum.BothEmpty:
                            return LaunchStatusEnum.NoAttachmentsAndSlideShowRunning;

                        case MatchStatusEnum.Mismatched:
                            return LaunchStatusEnum.MismatchingAttachmentsAndSlideShowRunning;

                        default:
                            if (this.IsMatchingComplete)
                            {
                                return LaunchStatusEnum.CorrectAttachmentsAndSlideShowRunning;
                            }
                            else
                            {
                                return LaunchStatusEnum.IncompleteAttachmentsAndSlideShowRunning;
                            }
                    }
                }

                switch (MatchStatus)
                {
                    case MatchStatusEnum.BothEmpty:
                        return LaunchStatusEnum.NoAttachmentsAndPowerPointLoaded;

                    case MatchStatusEnum.Mismatched:
                        return LaunchStatusEnum.MismatchingAttachmentsAndPowerPointLoaded;

                    default:
                        if (this.IsMatchingComplete)
                        {
                            return LaunchStatusEnum.CorrectAttachmentsAndPowerPointLoaded;
                        }
                        else
                        {
                            return LaunchStatusEnum.IncompleteAttachmentsAndPowerPointLoaded;
                        }
                }
            }
        }

        /// <summary>
        /// Unlike LaunchStatus, a running slide show hides all match detail, and CountTags runs
        /// only once the presentation and quiz ids match. Example: 4 items, 3 attached, with 3
        /// tagged slides all matched at their recorded positions, gives LoadedAndCorrect; with all
        /// 4 attached it gives LoadedAndFull.
        /// </summary>
        public AttachmentStatusEnum AttachmentStatus
        {
            get
            {
                if (!this.IsPresentationOpen)
                {
                    return AttachmentStatusEnum.NotLoaded;
                }

                if (IsPresenting)
                {
                    return AttachmentStatusEnum.SlideShowRunning;
                }

                switch (MatchStatus)
                {
                    case MatchStatusEnum.BothEmpty:
                        return AttachmentStatusEnum.LoadedAndBothEmpty;

                    case MatchStatusEnum.Mismatched:
                        return AttachmentStatusEnum.LoadedAndMismatched;
                }

                this.CountTags ();
                // Partial covers any extra slide tag, an attachment with no slide, or one id found
                // on several slides.
                if (presentationTagCount != matchedTagCount || wordvoteTagCount != matchedTagCount)
                {
                    return AttachmentStatusEnum.LoadedAndPartialMatch;
                }

                // Every link was found, but at least one slide has moved from its recorded index.
                if (positionedTagCount != matchedTagCount)
                {
                    return AttachmentStatusEnum.LoadedAndMixedUp;
                }

                if (this.wordvoteTagCount != WordvoteApp.TheFactory.TheQuiz.Items.Count)
                {
                    return AttachmentStatusEnum.LoadedAndCorrect;
                }

                return AttachmentStatusEnum.LoadedAndFull;
            }
        }

        /// <summary>
        /// Unlinks the quiz side first, so the quiz is cleared even if a PowerPoint call then
        /// throws; every exception is swallowed.
        /// </summary>
        public void Clear ()
        {
            try
            {
                QuizGroup quiz = WordvoteApp.TheFactory.TheQuiz;

                quiz.PowerPointAttachmentId = Guid.Empty;
                foreach (Item item in quiz.Items)
                {
                    item.PowerPointAttachment = null;
                }

                if (this.application != null)
                {
                    Presentation activePresentation = this.application.ActivePresentation;
                    activePresentation.Tags.Delete (presentationAttachmentTag);
                    foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in activePresentation.Slides)
                    {
                        slide.Tags.Delete (slideAttachmentTag);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Needs PowerPoint connected with a presentation open, and unlike Clear it catches
        /// nothing. The first pass strips slide tags that no item references. The second gives each
        /// attached item exactly one slide, or none.
        /// </summary>
        public void Repair ()
        {
            QuizGroup quiz = WordvoteApp.TheFactory.TheQuiz;
            Presentation presentation = this.application.ActivePresentation;
            foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in presentation.Slides)
            {
                string guid = slide.Tags[slideAttachmentTag];
                if (!string.IsNullOrEmpty (guid))
                {
                    int count = 0;
                    foreach (Item item in quiz.Items)
                    {
                        if (item.SafePowerPointAttachmentId == guid)
                        {
                            count++;
                        }
                    }

                    // No item uses this id, so the orphaned tag is removed.
                    if (count == 0)
                    {
                        slide.Tags.Delete (slideAttachmentTag);
                    }
                }
            }

            foreach (Item item in quiz.Items)
            {
                if (item.PowerPointAttachment != null)
                {
                    int count = 0;
                    int index = 0;
                    // Starts at 1, like PowerPoint's slide numbering.
                    int slideIndex = 1;
                    foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in presentation.Slides)
                    {
                        string guid = slide.Tags[slideAttachmentTag];
                        if (guid == item.SafePowerPointAttachmentId)
                        {
                            count++;
                            index = slideIndex;
                        }

                        slideIndex++;
                    }

                    if (count == 0)
                    {
                        item.PowerPointAttachment = null;
                    }
                    else if (count > 1)
                    {
                        foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in presentation.Slides)
                        {
                            string guid = slide.Tags[slideAttachmentTag];
                            if (guid == item.SafePowerPointAttachmentId)
                            {
                                slide.Tags.Delete (slideAttachmentTag);
                            }
                        }
                        item.PowerPointAttachment = null;
                    }
                    else
                    {
                        // Exactly one slide has the id; the item's recorded index follows that
                        // slide. Example: recorded at 2 and now found only on slide 5 gives 5.
                        item.PowerPointAttachment.SlideIndex = index;
                    }
                }
            }

            // Tags on the current slide may have changed, so listeners are refreshed.
            this.RequestSlideUpdate ();
        }

        /// <summary>
        /// A new slide that arrives already carrying a tag loses it, so each link stays on a single
        /// slide.
        /// </summary>
        private void PresentationNewSlide (Microsoft.Office.Interop.PowerPoint.Slide slide)
        {
            string guid = slide.Tags[slideAttachmentTag];
            if (!string.IsNullOrEmpty (guid))
            {
                slide.Tags.Delete (slideAttachmentTag);
            }
        }

        private void SlideShowBegin (SlideShowWindow window)
        {
            this.IsPresenting = true;
        }

        private void SlideShowEnd (Presentation presentation)
        {
            this.IsPresenting = false;
        }

        /// <summary>
        /// Listeners get two events here, one from each setter. A failed slide read is ignored, but
        /// the manager still switches to presenting.
        /// </summary>
        private void SlideShowNextSlide (SlideShowWindow window)
        {
            try
            {
                this.SlideIndex = window.View.Slide.SlideNumber;
            }
            catch (Exception)
            {
            }

            this.IsPresenting = true;
        }

        /// <summary>
        /// A single selected slide gives its number; any other selection gives 0. Selection belongs
        /// to editing, so presenting is cleared.
        /// </summary>
        private void SlideSelectionChanged (Microsoft.Office.Interop.PowerPoint.SlideRange slideRange)
        {
            try
            {
                if (slideRange.Count == 1)
                {
                    this.SlideIndex = slideRange.SlideNumber;
                }
                else
                {
                    this.SlideIndex = 0;
                }
            }
            catch (Exception)
            {
            }

            this.IsPresenting = false;
        }

        private event PowerPointEventHandler SlideChangeHandler;

        /// <summary>
        /// Creates and stores a new GUID when the presentation has none, so calling this marks the
        /// presentation. Returns null on any failure, including being disconnected.
        /// </summary>
        public string GetPresentationAttachmentId ()
        {
            try
            {
                string guid = application.ActivePresentation.Tags[presentationAttachmentTag];
                if (string.IsNullOrEmpty (guid))
                {
                    Guid newGuid = Guid.NewGuid ();
                    application.ActivePresentation.Tags.Add (presentationAttachmentTag, newGuid.ToString ());
                    return newGuid.ToString ();
                }
                else
                {
                    return guid;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only reads and never creates a tag; returns null for slide 0, for an untagged slide or
        /// on error.
        /// </summary>
        public string GetSlideAttachmentId ()
        {
            try
            {
                if (SlideIndex == 0)
                {
                    return null;
                }

                Microsoft.Office.Interop.PowerPoint.Slide slide = application.ActivePresentation.Slides[SlideIndex];
                string result = slide.Tags[slideAttachmentTag];
                if (string.IsNullOrEmpty (result))
                {
                    return null;
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The index is 1-based. A missing tag is created, so the slide becomes linked. A tag that
        /// Guid.Parse rejects ends in null, as any other failure does.
        /// </summary>
        public PowerPointAttachment GetSlideAttachment (int index)
        {
            try
            {
                Microsoft.Office.Interop.PowerPoint.Slide slide = application.ActivePresentation.Slides[index];
                Guid guid;
                string tag = slide.Tags[slideAttachmentTag];
                if (string.IsNullOrEmpty (tag))
                {
                    guid = Guid.NewGuid ();
                    slide.Tags.Add (slideAttachmentTag, guid.ToString ());
                }
                else
                {
                    guid = Guid.Parse (tag);
                }

                return new PowerPointAttachment (guid, index);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// When FullName contains a backslash it is treated as a path and only Name is returned;
        /// otherwise FullName is returned as it is. This throws without a presentation, and
        /// InvokeSlideChange catches that.
        /// </summary>
        private string PresentationTitle
        {
            get
            {
                if (application != null)
                {
                    string fullName = application.ActivePresentation.FullName;
                    if (fullName.Contains ("\\"))
                    {
                        return application.ActivePresentation.Name;
                    }
                    return fullName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The slide attachment id sent with the most recent event.
        /// </summary>
        string currentAttachmentId;
        /// <summary>
        /// PowerPoint is queried only when a listener is attached. This runs on whatever thread
        /// changed the state, including the timer's pool thread through Disconnect. An exception
        /// from a listener is dropped, and listeners after it in the chain are not called.
        /// </summary>
        private void InvokeSlideChange ()
        {
            try
            {
                if (this.SlideChangeHandler != null)
                {
                    this.currentAttachmentId = this.GetSlideAttachmentId ();

                    this.SlideChangeHandler (this, new PowerPointEventArgs (this, this.PresentationTitle, this.SlideIndex, this.IsPresenting, this.currentAttachmentId));
                }
            }
            catch (Exception)
            {
            }
        }

        public void AttachPowerPointListener (IPowerPointListener listener)
        {
            this.SlideChangeHandler += listener.OnPowerPointSlideChange;
        }

        public void DetachPowerPointListener (IPowerPointListener listener)
        {
            this.SlideChangeHandler -= listener.OnPowerPointSlideChange;
        }

        private void Disconnect ()
        {
            // Events are detached first so PowerPoint callbacks stop before the COM object is
            // released.
            this.DetachEvents ();

            // Two collect-and-finalize rounds free interop wrappers that are still waiting for
            // finalization, so the final release can let PowerPoint go.
            GC.Collect ();
            GC.WaitForPendingFinalizers ();
            GC.Collect ();
            GC.WaitForPendingFinalizers ();

            System.Runtime.InteropServices.Marshal.ReleaseComObject (this.application);

            this.application = null;

            // Runs after application is null, so the event it raises reports an empty title and no
            // attachment id.
            this.SlideIndex = 0;
        }

        private void TestConnection ()
        {
            try
            {
                if (this.application == null || this.disposed)
                {
                    return;
                }

                // A cheap COM call; if it throws, PowerPoint is treated as gone.
                string version = this.application.Version;
            }
            catch
            {
                this.Disconnect ();
            }
        }

        /// <summary>
        /// The code relies on reading SlideShowWindow throwing when no show is running; a missing
        /// presentation also lands in the catch and counts as not presenting.
        /// </summary>
        private void TestIsPresenting ()
        {
            try
            {
                if (this.application == null)
                {
                    this.IsPresenting = false;
                }
                else
                {
                    SlideShowWindow window = this.application.ActivePresentation.SlideShowWindow;
                    this.IsPresenting = true;
                }
            }
            catch
            {
                this.IsPresenting = false;
            }
        }


        /// <summary>
        /// Runs under connectionLock. While connected, a tick only probes. After a failed probe
        /// disconnects, reconnection waits for the next tick, two seconds later.
        /// </summary>
        private void OnTimer (object state)
        {
            lock (this.connectionLock)
            {
                if (this.disposed)
                {
                    return;
                }

                if (this.application != null)
                {
                    this.TestConnection ();
                    return;
                }


                this.InitConnection ();
            }
        }
    }
}
