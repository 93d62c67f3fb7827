namespace MILATOR.Response.Wordpad.Interface.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MILATOR.Response.Wordpad.Device;
    using MILATOR.Response.Wordpad.Game;
    using MILATOR.Response.Wordpad.Interface;
    using MILATOR.Response.Wordpad.Interface.Units;

    /// <summary>
    /// One handset screen: shared units of the interface it lists as required, its own dependent
    /// units, and the handling of what its handsets send.
    /// </summary>
    public abstract class WordpadPage
    {
        private readonly List<WordpadInterfaceUnit> dependentUnits = new List<WordpadInterfaceUnit>();

        /// <summary>
        /// Keys are locked while this page is shown; key presses are not passed on.
        /// </summary>
        protected bool KeyLock { get; set; }

        internal WordpadInterface Interface { get; set; }

        internal bool IsKeyLocked
        {
            get { return KeyLock; }
        }

        internal IEnumerable<WordpadInterfaceUnit> DependentUnits
        {
            get { return dependentUnits; }
        }

        public abstract void AddPageDependentUnits();

        protected abstract Type[] ListRequiredInterfaceUnits();

        protected void AddDependentUnit(WordpadInterfaceUnit unit)
        {
            dependentUnits.Add(unit);
        }

        /// <summary>
        /// The interface's shared unit of exactly this type, or null.
        /// </summary>
        protected WordpadInterfaceUnit FindPageIndependentUnit(Type unitType)
        {
            return Interface == null ? null : Interface.FindPageIndependentUnit(unitType);
        }

        /// <summary>
        /// Index of the textbox among this page's textboxes (dependent units first, then required
        /// ones), or -1 when the id is none of them.
        /// </summary>
        protected int GetTextboxFieldIndex(int sourceSpriteId)
        {
            List<ResourceReference> textboxes = dependentUnits.Concat(RequiredUnits()).SelectMany(u => u.Textboxes).ToList();
            return textboxes.FindIndex(t => t.Id == sourceSpriteId);
        }

        protected virtual void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            paintStream.AddRedraw();
        }

        protected virtual void AddToUpdatePaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface, object hint)
        {
        }

        protected virtual PaintStream[] GetExtraPaintStreams(WordpadPlayer player)
        {
            return null;
        }

        public virtual void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
        }

        public virtual void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString textSubmission, int sourceSpriteId)
        {
        }

        public virtual void ProcessListChecks(IWordpadGame game, WordpadDeviceNode node, bool[] isChecked, int selectedIndex)
        {
        }

        public virtual void ProcessGridPosition(IWordpadGame game, WordpadDeviceNode node, int position, bool isVertical)
        {
        }

        public virtual void ProcessAppReport(IWordpadGame game, WordpadDeviceNode node, int index)
        {
        }

        /// <summary>
        /// Drops the units of an earlier build and adds them again.
        /// </summary>
        internal void BuildUnits()
        {
            dependentUnits.Clear();
            AddPageDependentUnits();
        }

        /// <summary>
        /// The required shared units; throws when one is missing from the interface.
        /// </summary>
        internal IEnumerable<WordpadInterfaceUnit> RequiredUnits()
        {
            foreach (Type type in ListRequiredInterfaceUnits() ?? new Type[0])
            {
                WordpadInterfaceUnit unit = FindPageIndependentUnit(type);
                if (unit == null)
                {
                    throw new ArgumentException(type.Name + " is required by " + GetType().Name + " but not in the interface");
                }
                yield return unit;
            }
        }

        /// <summary>
        /// The whole screen: the entry calls of the required and then the dependent units, then
        /// this page's own changes.
        /// </summary>
        internal PaintStream BuildRedraw(WordpadPlayer player)
        {
            var stream = new PaintStream("redraw " + GetType().Name);
            stream.AddClear();
            if (KeyLock)
            {
                stream.AddKeyLock();
            }
            else
            {
                stream.AddKeyUnlock();
            }

            foreach (WordpadInterfaceUnit unit in RequiredUnits().Concat(dependentUnits))
            {
                foreach (PaintStream entry in unit.MainEntryCalls)
                {
                    stream.AddCall(entry);
                }
            }

            AddToRedrawPaintStream(stream, player, Interface);
            return stream;
        }

        internal PaintStream BuildUpdate(WordpadPlayer player, object hint)
        {
            var stream = new PaintStream("update " + GetType().Name);
            AddToUpdatePaintStream(stream, player, Interface, hint);
            return stream;
        }

        internal PaintStream[] BuildExtra(WordpadPlayer player)
        {
            return GetExtraPaintStreams(player) ?? new PaintStream[0];
        }
    }
}
