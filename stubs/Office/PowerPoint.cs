// Stand-in for the PowerPoint interop (Microsoft.Office.Interop.PowerPoint): only what Wordvote's PowerPointManager
// calls, plus the few real-shaped calls a test uses to play the user (add or copy slides, run and step a slide show,
// select a slide), each raising the application event PowerPoint would raise. Presentations, slides and tags live in memory.
// A new Application is "PowerPoint started": it registers itself as the running PowerPoint until Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Office.Stubs;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_PresentationNewSlideEventHandler (Slide Sld);
    public delegate void EApplication_SlideShowBeginEventHandler (SlideShowWindow Wn);
    public delegate void EApplication_SlideShowEndEventHandler (Presentation Pres);
    public delegate void EApplication_SlideShowNextSlideEventHandler (SlideShowWindow Wn);
    public delegate void EApplication_SlideSelectionChangedEventHandler (SlideRange SldRange);

    public enum PpSlideLayout
    {
        ppLayoutBlank = 12
    }

    /// <summary>An interface with a coclass, as in the interop, so that <c>new Application ()</c> compiles.</summary>
    [ComImport, Guid ("0196985a-d074-4da1-8462-5fe6db3360e5"), CoClass (typeof (ApplicationClass))]
    public interface Application
    {
        string Version { get; }
        Presentations Presentations { get; }
        Presentation ActivePresentation { get; }
        void Quit ();

        event EApplication_PresentationNewSlideEventHandler PresentationNewSlide;
        event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        event EApplication_SlideShowEndEventHandler SlideShowEnd;
        event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged;
    }

    public class ApplicationClass : Application
    {
        internal const string ProgID = "PowerPoint.Application";

        public ApplicationClass ()
        {
            this.Presentations = new Presentations (this);
            RunningObjectTable.Register (ProgID, this);
        }

        public string Version
        {
            // A fixed version string in this stub, whereas PowerPoint reports the version that is
            // installed.
            get { return "16.0"; }
        }

        public Presentations Presentations { get; private set; }

        public Presentation ActivePresentation
        {
            get
            {
                if (this.Presentations.Active == null)
                {
                    throw new COMException ("Application.ActivePresentation: no active presentation");
                }

                return this.Presentations.Active;
            }
        }

        public void Quit ()
        {
            // Quit here only takes the application out of RunningObjectTable, and its
            // presentations stay usable in memory, whereas PowerPoint itself shuts down.
            RunningObjectTable.Revoke (ProgID, this);
        }

        public event EApplication_PresentationNewSlideEventHandler PresentationNewSlide;
        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;
        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        public event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged;

        internal void OnPresentationNewSlide (Slide slide)
        {
            this.PresentationNewSlide?.Invoke (slide);
        }

        internal void OnSlideShowBegin (SlideShowWindow window)
        {
            this.SlideShowBegin?.Invoke (window);
        }

        internal void OnSlideShowEnd (Presentation presentation)
        {
            this.SlideShowEnd?.Invoke (presentation);
        }

        internal void OnSlideShowNextSlide (SlideShowWindow window)
        {
            this.SlideShowNextSlide?.Invoke (window);
        }

        internal void OnSlideSelectionChanged (SlideRange range)
        {
            this.SlideSelectionChanged?.Invoke (range);
        }
    }

    public class Presentations
    {
        private readonly ApplicationClass application;
        private int created;

        internal Presentations (ApplicationClass application)
        {
            this.application = application;
        }

        internal Presentation Active { get; private set; }

        /// <summary>A new, unsaved presentation with no slides; it becomes the active one.</summary>
        public Presentation Add ()
        {
            this.created++;
            this.Active = new Presentation (this.application, "Presentation" + this.created);
            return this.Active;
        }
    }

    public class Presentation
    {
        private SlideShowWindow slideShowWindow;

        internal Presentation (ApplicationClass application, string name)
        {
            this.Application = application;
            this.Name = name;
            this.Slides = new Slides (this);
            this.Tags = new Tags ();
            this.SlideShowSettings = new SlideShowSettings (this);
        }

        internal ApplicationClass Application { get; private set; }

        /// <summary>An unsaved presentation has no folder, so its full name is its name.</summary>
        public string Name { get; private set; }

        public string FullName
        {
            get { return this.Name; }
        }

        public Slides Slides { get; private set; }

        public Tags Tags { get; private set; }

        public SlideShowSettings SlideShowSettings { get; private set; }

        /// <summary>Like PowerPoint, this throws while no slide show of the presentation runs.</summary>
        public SlideShowWindow SlideShowWindow
        {
            get
            {
                if (this.slideShowWindow == null)
                {
                    throw new COMException ("Presentation.SlideShowWindow: no slide show is running");
                }

                return this.slideShowWindow;
            }

            internal set { this.slideShowWindow = value; }
        }
    }

    public class Slides : IEnumerable
    {
        private readonly List<Slide> slides = new List<Slide> ();

        internal Slides (Presentation presentation)
        {
            this.Presentation = presentation;
        }

        public int Count
        {
            get { return this.slides.Count; }
        }

        /// <summary>One-based, as in PowerPoint.</summary>
        public Slide this[int index]
        {
            // An index outside 1 to Count throws ArgumentOutOfRangeException from the list in this
            // stub, where PowerPoint raises a COMException.
            get { return this.slides[index - 1]; }
        }

        internal Presentation Presentation { get; private set; }

        /// <summary>Inserts a blank slide at the one-based index and raises PresentationNewSlide.</summary>
        public Slide Add (int Index, PpSlideLayout Layout)
        {
            // Layout is ignored, so every slide added here is blank and untagged, whatever layout
            // PowerPoint would apply.
            Slide slide = this.Insert (Index - 1);
            this.Presentation.Application.OnPresentationNewSlide (slide);
            return slide;
        }

        public SlideRange Range (int Index)
        {
            return new SlideRange (this.Presentation, new[] { this[Index] });
        }

        public IEnumerator GetEnumerator ()
        {
            return this.slides.GetEnumerator ();
        }

        internal int IndexOf (Slide slide)
        {
            return this.slides.IndexOf (slide) + 1;
        }

        /// <summary>A new untagged slide at the zero-based position.</summary>
        internal Slide Insert (int position)
        {
            var slide = new Slide (this);
            this.slides.Insert (position, slide);
            return slide;
        }
    }

    public class Slide
    {
        private readonly Slides slides;

        internal Slide (Slides slides)
        {
            this.slides = slides;
            this.Tags = new Tags ();
        }

        public Tags Tags { get; private set; }

        public int SlideNumber
        {
            get { return this.slides.IndexOf (this); }
        }

        /// <summary>Inserts a copy, tags included, after this slide and raises PresentationNewSlide for it.</summary>
        public SlideRange Duplicate ()
        {
            Slide copy = this.slides.Insert (this.SlideNumber);
            copy.Tags.CopyFrom (this.Tags);
            this.slides.Presentation.Application.OnPresentationNewSlide (copy);
            return new SlideRange (this.slides.Presentation, new[] { copy });
        }
    }

    public class SlideRange
    {
        private readonly Presentation presentation;
        private readonly Slide[] slides;

        internal SlideRange (Presentation presentation, Slide[] slides)
        {
            this.presentation = presentation;
            this.slides = slides;
        }

        public int Count
        {
            get { return this.slides.Length; }
        }

        public int SlideNumber
        {
            get { return this.slides[0].SlideNumber; }
        }

        /// <summary>Selects the slides in the editing window, which raises SlideSelectionChanged.</summary>
        public void Select ()
        {
            // Only the event is raised, and no selection is recorded anywhere, unlike PowerPoint,
            // which changes the selection in its window.
            this.presentation.Application.OnSlideSelectionChanged (this);
        }
    }

    /// <summary>Name/value pairs; PowerPoint matches tag names without regard to case.</summary>
    public class Tags
    {
        private readonly Dictionary<string, string> tags = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

        /// <summary>The empty string when the tag is absent.</summary>
        public string this[string Name]
        {
            get
            {
                string value;
                return this.tags.TryGetValue (Name, out value) ? value : string.Empty;
            }
        }

        public void Add (string Name, string Value)
        {
            this.tags[Name] = Value;
        }

        public void Delete (string Name)
        {
            this.tags.Remove (Name);
        }

        internal void CopyFrom (Tags other)
        {
            foreach (KeyValuePair<string, string> tag in other.tags)
            {
                this.tags[tag.Key] = tag.Value;
            }
        }
    }

    public class SlideShowSettings
    {
        private readonly Presentation presentation;

        internal SlideShowSettings (Presentation presentation)
        {
            this.presentation = presentation;
        }

        /// <summary>Starts the show on the first slide: SlideShowBegin, then SlideShowNextSlide.</summary>
        public SlideShowWindow Run ()
        {
            var window = new SlideShowWindow (this.presentation);
            this.presentation.SlideShowWindow = window;
            this.presentation.Application.OnSlideShowBegin (window);
            this.presentation.Application.OnSlideShowNextSlide (window);
            return window;
        }
    }

    public class SlideShowWindow
    {
        internal SlideShowWindow (Presentation presentation)
        {
            this.View = new SlideShowView (this, presentation);
        }

        public SlideShowView View { get; private set; }
    }

    public class SlideShowView
    {
        private readonly SlideShowWindow window;
        private readonly Presentation presentation;
        private int position = 1;

        internal SlideShowView (SlideShowWindow window, Presentation presentation)
        {
            this.window = window;
            this.presentation = presentation;
        }

        public Slide Slide
        {
            get { return this.presentation.Slides[this.position]; }
        }

        /// <summary>Shows the next slide (SlideShowNextSlide); past the last slide the show ends.</summary>
        public void Next ()
        {
            if (this.position == this.presentation.Slides.Count)
            {
                this.Exit ();
                return;
            }

            this.position++;
            this.presentation.Application.OnSlideShowNextSlide (this.window);
        }

        /// <summary>Ends the show, which raises SlideShowEnd.</summary>
        public void Exit ()
        {
            this.presentation.SlideShowWindow = null;
            this.presentation.Application.OnSlideShowEnd (this.presentation);
        }
    }
}
