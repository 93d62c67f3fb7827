namespace MILATOR.Response.Wordpad.Game
{
    using System.Collections.Generic;
    using MILATOR.Response.Wordpad.Interface.Pages;

    public enum ZoneLinkEnum
    {
        Online,
        Previous
    }

    /// <summary>
    /// One screen state of the zone map: a page and its data (a question or null).
    /// </summary>
    public class Zone
    {
        private readonly Dictionary<ZoneLinkEnum, Zone> links = new Dictionary<ZoneLinkEnum, Zone>();

        internal Zone(WordpadPage page, object data, bool isLobby)
        {
            Page = page;
            Data = data;
            IsLobby = isLobby;
        }

        internal WordpadPage Page { get; private set; }

        public object Data { get; set; }

        public bool IsEnd { get; set; }

        public bool IsLobby { get; private set; }

        public Zone GetLinkedZone(ZoneLinkEnum link)
        {
            Zone zone;
            return links.TryGetValue(link, out zone) ? zone : null;
        }

        internal void Link(ZoneLinkEnum link, Zone zone)
        {
            links[link] = zone;
        }
    }
}
