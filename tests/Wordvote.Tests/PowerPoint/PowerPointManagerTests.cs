/*
 * Checks how PowerPointManager judges and repairs the links between a quiz and an open
 * presentation, and how it reports slide changes. The constructor builds a quiz of two items and a
 * presentation of three blank slides. Each test then makes a manager, changes slides, tags or
 * links, and reads back AttachmentStatus, LaunchStatus, GetSlideAttachment, Repair or listener
 * events. A link is kept in three places: a presentation id on the quiz, a PowerPointAttachment
 * holding an id and a slide index on each item, and the same id in the slide tag named by
 * SlideTag.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Office.Interop.PowerPoint;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using Xunit;

namespace MILATOR.Tests.PowerPoint
{
    /// <summary>
    /// PowerPointManager attached to the PowerPoint stand-in, which counts as running from its construction until Quit.
    /// Disconnect and Dispose cannot run here: Marshal.ReleaseComObject needs a real COM object, so no test disposes an
    /// attached manager.
    /// </summary>
    [Collection ("WordvoteApp")]
    public class PowerPointManagerTests
    {
        /// <summary>
        /// Tag name under which slide ids are kept. Tests write it directly to plant stray or
        /// duplicate ids, and read it to see what GetSlideAttachment and Repair left behind.
        /// </summary>
        private const string SlideTag = "MILATOR.Wordvote.SlideAttachment";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own quiz, items and
        /// presentation.
        /// </summary>
        private readonly QuizGroup quiz = new QuizGroup ();
        private readonly Item first = new ReadMeItem ();
        private readonly Item second = new ReadMeItem ();
        private readonly Application powerPoint = new Application ();
        private readonly Presentation presentation;

        /// <summary>
        /// Keeps the last event and a running count, so a test can check both what was sent and
        /// that nothing arrives after detaching.
        /// </summary>
        private class Listener : IPowerPointListener
        {
            public PowerPointEventArgs Last;
            public int Count;

            public void OnPowerPointSlideChange (object sender, PowerPointEventArgs e)
            {
                this.Last = e;
                this.Count++;
            }
        }

        /// <summary>
        /// An existing factory is kept and only its quiz is replaced. The manager reaches this
        /// test's quiz through WordvoteApp.TheFactory.TheQuiz.
        /// </summary>
        public PowerPointManagerTests ()
        {
            WordvoteApp.TheFactory = WordvoteApp.TheFactory ?? new WordvoteFactory ();
            WordvoteApp.TheFactory.TheQuiz = this.quiz;
            this.quiz.Items.Add (this.first);
            this.quiz.Items.Add (this.second);
            this.presentation = this.powerPoint.Presentations.Add ();
            // Slide numbers start at 1. Adding slide i at position i appends it, so the slides end
            // up as 1, 2 and 3.
            for (int i = 1; i <= 3; i++)
            {
                this.presentation.Slides.Add (i, PpSlideLayout.ppLayoutBlank);
            }
        }

        [Fact]
        public void StatusesFollowTheLinksBetweenQuizAndPresentation ()
        {
            // The manager reads the presentation opened in the constructor. Neither side holds an
            // id yet, so the status is LoadedAndBothEmpty.
            var manager = new PowerPointManager ();
            Assert.Equal (3, manager.SlideCount);
            Assert.Equal (AttachmentStatusEnum.LoadedAndBothEmpty, manager.AttachmentStatus);
            Assert.Equal (LaunchStatusEnum.NoAttachmentsAndPowerPointLoaded, manager.LaunchStatus);

            // Linking the quiz to the presentation, as the PowerPoint window does, with no question on a slide yet.
            this.quiz.PowerPointAttachmentId = Guid.Parse (manager.GetPresentationAttachmentId ());
            // The quiz and presentation ids now match but no item has a slide. The link counts as
            // correct, while the launch check calls it incomplete.
            Assert.Equal (AttachmentStatusEnum.LoadedAndCorrect, manager.AttachmentStatus);
            Assert.Equal (LaunchStatusEnum.IncompleteAttachmentsAndPowerPointLoaded, manager.LaunchStatus);

            // Each call tags a slide and returns its id and number. With both items linked, the
            // status becomes LoadedAndFull.
            this.first.PowerPointAttachment = manager.GetSlideAttachment (2);
            this.second.PowerPointAttachment = manager.GetSlideAttachment (3);
            Assert.Equal (AttachmentStatusEnum.LoadedAndFull, manager.AttachmentStatus);
            Assert.Equal (LaunchStatusEnum.CorrectAttachmentsAndPowerPointLoaded, manager.LaunchStatus);

            // A slide inserted in front moves the tagged slides away from the numbers the quiz keeps.
            this.presentation.Slides.Add (1, PpSlideLayout.ppLayoutBlank);
            // After the insert, the tagged slides sit at 3 and 4 while the items still hold 2 and
            // 3.
            Assert.Equal (AttachmentStatusEnum.LoadedAndMixedUp, manager.AttachmentStatus);

            // A tag no question refers to.
            this.presentation.Slides[1].Tags.Add (SlideTag, Guid.NewGuid ().ToString ());
            // With the shifted slides and an unknown id on slide 1, the status reads
            // LoadedAndPartialMatch.
            Assert.Equal (AttachmentStatusEnum.LoadedAndPartialMatch, manager.AttachmentStatus);

            // While the show runs, AttachmentStatus reports only that, whatever the links are.
            this.presentation.SlideShowSettings.Run ();
            Assert.Equal (AttachmentStatusEnum.SlideShowRunning, manager.AttachmentStatus);
            // The launch check asks only that every question finds its slide.
            Assert.Equal (LaunchStatusEnum.CorrectAttachmentsAndSlideShowRunning, manager.LaunchStatus);

            // A new quiz id no longer matches the presentation's id, which turns the launch status
            // to mismatching even during the show.
            this.quiz.PowerPointAttachmentId = Guid.NewGuid ();
            Assert.Equal (LaunchStatusEnum.MismatchingAttachmentsAndSlideShowRunning, manager.LaunchStatus);
            // Once the show ends, AttachmentStatus judges the links again and finds the mismatched
            // quiz id.
            this.presentation.SlideShowWindow.View.Exit ();
            Assert.Equal (AttachmentStatusEnum.LoadedAndMismatched, manager.AttachmentStatus);
            Assert.Equal (LaunchStatusEnum.MismatchingAttachmentsAndPowerPointLoaded, manager.LaunchStatus);
        }

        [Fact]
        public void WithoutPowerPointNothingIsLoadedUntilTheTimerFindsOneStarted ()
        {
            // Quitting before the manager is made leaves it no running PowerPoint to attach to.
            this.powerPoint.Quit ();
            // An item keeps a link, so the launch status reports attachments without PowerPoint
            // rather than none.
            this.first.PowerPointAttachment = new PowerPointAttachment (Guid.NewGuid (), 1);
            var manager = new PowerPointManager ();
            Assert.Equal (AttachmentStatusEnum.NotLoaded, manager.AttachmentStatus);
            Assert.Equal (LaunchStatusEnum.HasAttachmentsAndNoPowerPoint, manager.LaunchStatus);
            // Without a presentation there is no slide to tag, so null is returned and the count
            // is 0.
            Assert.Null (manager.GetSlideAttachment (1));
            Assert.Equal (0, manager.SlideCount);

            // A PowerPoint started after the manager should be found by its timer. The loop polls
            // every 50 ms for up to 5 s, so the test fails on the assertion below rather than
            // hanging.
            var started = new Application ();
            started.Presentations.Add ().Slides.Add (1, PpSlideLayout.ppLayoutBlank);
            var clock = Stopwatch.StartNew ();
            while (manager.SlideCount == 0 && clock.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep (50);
            }

            Assert.Equal (1, manager.SlideCount);
        }

        [Fact]
        public void PowerPointWithNoPresentationOpenCountsAsNoPowerPoint ()
        {
            // A second Application with no presentation, made after the fixture's one, leaves the
            // manager with nothing loaded.
            new Application ();
            this.first.PowerPointAttachment = new PowerPointAttachment (Guid.NewGuid (), 1);
            var manager = new PowerPointManager ();
            Assert.Equal (AttachmentStatusEnum.NotLoaded, manager.AttachmentStatus);
            Assert.Equal (LaunchStatusEnum.HasAttachmentsAndNoPowerPoint, manager.LaunchStatus);
        }

        [Fact]
        public void GetSlideAttachmentTagsTheSlideOnceAndNeedsASlide ()
        {
            var manager = new PowerPointManager ();
            // Tags slide 2 and returns its number with the new id. The second call returns the
            // same id because the slide already carries the tag.
            PowerPointAttachment attachment = manager.GetSlideAttachment (2);
            Assert.Equal (2, attachment.SlideIndex);
            Assert.Equal (attachment.Id.ToString (), this.presentation.Slides[2].Tags[SlideTag]);
            Assert.Equal (attachment.Id, manager.GetSlideAttachment (2).Id);

            // Index 0 is the PowerPoint window's "slide not selected".
            Assert.Null (manager.GetSlideAttachment (0));
            // With three slides, 4 is out of range and gives null, just as 0 does.
            Assert.Null (manager.GetSlideAttachment (4));
        }

        [Fact]
        public void RepairKeepsOnlyLinksThatOneSlideCarries ()
        {
            // Slides 1 and 2 are linked to the items; slide 3 gets an id that no item refers to.
            var manager = new PowerPointManager ();
            this.first.PowerPointAttachment = manager.GetSlideAttachment (1);
            this.second.PowerPointAttachment = manager.GetSlideAttachment (2);
            string firstId = this.first.SafePowerPointAttachmentId;
            this.presentation.Slides[3].Tags.Add (SlideTag, Guid.NewGuid ().ToString ());

            // A slide copied in PowerPoint loses the copied tag at once.
            this.presentation.Slides[1].Duplicate ();
            // The copy is inserted at 2, so the second item's slide moves to 3 and the stray id to
            // 4.
            Assert.Equal (string.Empty, this.presentation.Slides[2].Tags[SlideTag]);

            // A second slide with the same tag, as pasted from elsewhere, makes the link ambiguous.
            this.presentation.Slides.Add (5, PpSlideLayout.ppLayoutBlank).Tags.Add (SlideTag, this.second.SafePowerPointAttachmentId);
            // At this point slide 1 holds the first id, 3 and 5 share the second id, and 4 holds
            // the stray id. Repair keeps the first link, drops the second item's link because two
            // slides carry its id, and clears tags 2 to 5.
            manager.Repair ();

            Assert.Equal (1, this.first.PowerPointAttachment.SlideIndex);
            Assert.Equal (firstId, this.presentation.Slides[1].Tags[SlideTag]);
            Assert.Null (this.second.PowerPointAttachment);
            for (int i = 2; i <= 5; i++)
            {
                Assert.Equal (string.Empty, this.presentation.Slides[i].Tags[SlideTag]);
            }

            // Inserting a slide in front: Repair follows the tag to its new number.
            this.presentation.Slides.Add (1, PpSlideLayout.ppLayoutBlank);
            // After the insert, slide 2 carries the first id, so Repair moves the item's index
            // from 1 to 2.
            manager.Repair ();
            Assert.Equal (2, this.first.PowerPointAttachment.SlideIndex);
        }

        [Fact]
        public void SlideChangesReachTheListenersWhileAttached ()
        {
            var manager = new PowerPointManager ();
            var listener = new Listener ();
            // Events reach the listener only between AttachPowerPointListener and
            // DetachPowerPointListener.
            manager.AttachPowerPointListener (listener);
            string secondSlideId = manager.GetSlideAttachment (2).Id.ToString ();

            // Selecting a slide in the editing view raises an event with its number, the id from
            // its tag and the presentation title.
            this.presentation.Slides.Range (2).Select ();
            Assert.Equal (2, listener.Last.SlideIndex);
            Assert.False (listener.Last.IsPresenting);
            Assert.Equal (secondSlideId, listener.Last.AttachmentId);
            Assert.Equal ("Presentation1", listener.Last.PresentationTitle);

            // The show opens on slide 1, which has no tag, so the event carries no attachment id.
            this.presentation.SlideShowSettings.Run ();
            Assert.Equal (1, listener.Last.SlideIndex);
            Assert.True (listener.Last.IsPresenting);
            Assert.Null (listener.Last.AttachmentId);

            // Moving to slide 2 in the show reports that slide's tag id, and the manager itself
            // reports presenting.
            this.presentation.SlideShowWindow.View.Next ();
            Assert.Equal (2, listener.Last.SlideIndex);
            Assert.Equal (secondSlideId, listener.Last.AttachmentId);
            Assert.True (manager.IsPresenting);

            this.presentation.SlideShowWindow.View.Exit ();
            Assert.False (listener.Last.IsPresenting);

            // After detaching, selections raise no further events, but the manager still tracks
            // the current slide, as SlideIndex 3 shows.
            manager.DetachPowerPointListener (listener);
            int count = listener.Count;
            this.presentation.Slides.Range (3).Select ();
            Assert.Equal (count, listener.Count);
            Assert.Equal (3, manager.SlideIndex);
        }
    }
}
