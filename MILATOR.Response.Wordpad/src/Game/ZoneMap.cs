namespace MILATOR.Response.Wordpad.Game
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using MILATOR.Response.Wordpad.Interface.Pages;

    /// <summary>
    /// The zones in the order they were added, with the first lobby and the paused zone.
    /// </summary>
    public class ZoneMap
    {
        private readonly List<Zone> zones = new List<Zone>();

        public Zone Lobby { get; private set; }

        public Zone Paused { get; private set; }

        public IEnumerable<Zone> Zones
        {
            get { return zones; }
        }

        public Zone AddZone(WordpadPage page, object data)
        {
            return Add(new Zone(page, data, false));
        }

        public Zone AddLobbyZone(WordpadPage page, object data)
        {
            Zone zone = Add(new Zone(page, data, true));
            if (Lobby == null)
            {
                Lobby = zone;
            }
            return zone;
        }

        public Zone AddPausedZone(WordpadPage page, object data)
        {
            return Paused = Add(new Zone(page, data, false));
        }

        public void LinkZonesByNextPrevious(Zone previous, Zone next)
        {
            previous.Link(ZoneLinkEnum.Online, next);
            next.Link(ZoneLinkEnum.Previous, previous);
        }

        /// <summary>
        /// Each page once, in zone order.
        /// </summary>
        public WordpadPage[] GetWordpadPages()
        {
            return zones.Select(z => z.Page).Where(p => p != null).Distinct().ToArray();
        }

        public void DebugOutput()
        {
            for (int i = 0; i < zones.Count; i++)
            {
                Zone zone = zones[i];
                Zone next = zone.GetLinkedZone(ZoneLinkEnum.Online);
                Debug.WriteLine(string.Format("zone {0}: {1}{2}{3}{4} next {5}",
                    i,
                    zone.Page == null ? "no page" : zone.Page.GetType().Name,
                    zone.IsLobby ? " lobby" : string.Empty,
                    zone == Paused ? " paused" : string.Empty,
                    zone.IsEnd ? " end" : string.Empty,
                    next == null ? "-" : zones.IndexOf(next).ToString()));
            }
        }

        private Zone Add(Zone zone)
        {
            zones.Add(zone);
            return zone;
        }
    }
}
