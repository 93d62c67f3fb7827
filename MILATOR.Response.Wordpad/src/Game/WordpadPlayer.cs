namespace MILATOR.Response.Wordpad.Game
{
    using MILATOR.Response.Core;
    using MILATOR.Response.Wordpad.Device;

    /// <summary>
    /// A player on a handset: where it is in the zone map, where it was before a pause, and the
    /// zone a reload goes back to.
    /// </summary>
    public abstract class WordpadPlayer : Player
    {
        private Zone reloadZone;

        private Zone pausedFromZone;

        public abstract bool IsJoined { get; set; }

        public abstract bool IsStarted { get; set; }

        public abstract bool IsLoaded { get; set; }

        public Zone CurrentZone { get; set; }

        public WordpadDeviceNode WordpadDeviceNode
        {
            get { return DeviceNode as WordpadDeviceNode; }
        }

        public bool IsReloadAvailable
        {
            get { return reloadZone != null; }
        }

        public void RecordReload()
        {
            reloadZone = CurrentZone;
        }

        /// <summary>
        /// Goes back to the recorded zone once; the point is used up.
        /// </summary>
        public void RestoreReload()
        {
            if (reloadZone != null)
            {
                CurrentZone = reloadZone;
                reloadZone = null;
            }
        }

        /// <summary>
        /// A player already in the paused zone keeps the zone it paused from.
        /// </summary>
        public void Pause(Zone pausedZone)
        {
            if (CurrentZone != pausedZone)
            {
                pausedFromZone = CurrentZone;
                CurrentZone = pausedZone;
            }
        }

        public void Resume()
        {
            if (pausedFromZone != null)
            {
                CurrentZone = pausedFromZone;
                pausedFromZone = null;
            }
        }

        public bool HasForenameOrSurname()
        {
            return PlayerHelper.HasForenameOrSurname(this);
        }
    }
}
