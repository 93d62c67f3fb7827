namespace MILATOR.Response.Wordpad.Interface.Units
{
    using System.Collections.Generic;
    using System.Linq;
    using MILATOR.Response.Wordpad.Interface;

    /// <summary>
    /// A block of screen content: numbered broadcasts uploaded to the handsets once, and the
    /// sprite, palette and cursor ids it uses, numbered from 0 in the unit until the interface
    /// moves them to global ids. Textboxes are sprites.
    /// </summary>
    public abstract class WordpadInterfaceUnit
    {
        public const int ListWidth = 160;

        public const int ListLength = 4;

        private readonly List<PaintStream> broadcasts = new List<PaintStream>();
        private readonly List<PaintStream> mainEntryCalls = new List<PaintStream>();
        private readonly List<ResourceReference> sprites = new List<ResourceReference>();
        private readonly List<ResourceReference> palettes = new List<ResourceReference>();
        private readonly List<ResourceReference> cursors = new List<ResourceReference>();
        private readonly List<ResourceReference> textboxes = new List<ResourceReference>();

        /// <summary>
        /// Priority units have their broadcasts uploaded first.
        /// </summary>
        public virtual bool IsBroadcastPriority
        {
            get { return false; }
        }

        public PaintStream Broadcast
        {
            get { return broadcasts[0]; }
        }

        public PaintStream[] Broadcasts
        {
            get { return broadcasts.ToArray(); }
        }

        internal IEnumerable<PaintStream> MainEntryCalls
        {
            get { return mainEntryCalls; }
        }

        internal IEnumerable<ResourceReference> Textboxes
        {
            get { return textboxes; }
        }

        protected void CreateBroadcasts(int count)
        {
            for (int i = 0; i < count; i++)
            {
                broadcasts.Add(new PaintStream());
            }
        }

        protected ResourceReference Sprite()
        {
            return Sprite(null);
        }

        protected ResourceReference Sprite(string name)
        {
            return Allocate(sprites, name);
        }

        protected ResourceReference Palette()
        {
            return Palette(null);
        }

        protected ResourceReference Palette(string name)
        {
            return Allocate(palettes, name);
        }

        protected ResourceReference Textbox()
        {
            ResourceReference textbox = Sprite("textbox");
            textboxes.Add(textbox);
            return textbox;
        }

        protected ResourceReference Cursor()
        {
            return Allocate(cursors, "cursor");
        }

        protected ResourceReference[] AddSprites(int count)
        {
            return Enumerable.Range(0, count).Select(i => Sprite()).ToArray();
        }

        protected void AddMainEntryCall(PaintStream stream)
        {
            if (!mainEntryCalls.Contains(stream))
            {
                mainEntryCalls.Add(stream);
            }
        }

        /// <summary>
        /// The first broadcast is the entry of a unit that has no other.
        /// </summary>
        protected void AddMainEntryCalls()
        {
            AddMainEntryCall(Broadcast);
        }

        /// <summary>
        /// Moves this unit's ids to the next free global ids and counts them as used.
        /// </summary>
        internal void Relocate(ref int nextSprite, ref int nextPalette, ref int nextCursor)
        {
            nextSprite = Relocate(sprites, nextSprite);
            nextPalette = Relocate(palettes, nextPalette);
            nextCursor = Relocate(cursors, nextCursor);
        }

        /// <summary>
        /// Gives broadcast ids from nextId, taking in streams that are only referenced (such as a
        /// behaviour run by a key) as further broadcasts of this unit.
        /// </summary>
        internal int NumberBroadcasts(int nextId, List<PaintStream> uploaded)
        {
            var pending = new Queue<PaintStream>(broadcasts);
            while (pending.Count != 0)
            {
                PaintStream stream = pending.Dequeue();
                if (stream.Id >= 0)
                {
                    continue;
                }
                stream.Id = nextId++;
                uploaded.Add(stream);
                foreach (PaintStream referenced in stream.ReferencedStreams)
                {
                    pending.Enqueue(referenced);
                }
            }
            return nextId;
        }

        private static int Relocate(List<ResourceReference> references, int next)
        {
            foreach (ResourceReference reference in references)
            {
                reference.ApplyOffset(0, next);
            }
            return next + references.Count;
        }

        private static ResourceReference Allocate(List<ResourceReference> references, string name)
        {
            var reference = new ResourceReference(references.Count, name);
            references.Add(reference);
            return reference;
        }
    }
}
