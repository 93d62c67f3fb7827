/*
 * Runs a handset session against a base station: it builds interface units from the pages, works
 * out which glyphs they need, starts the base station, uploads fonts and broadcasts, then turns
 * incoming packets into game commands and page events and sends screen streams back. The calls
 * depend on each other's state. AddInterfacePages must come before CreateInterfaceUnits, which
 * fills uploads and requiredCharacters. InitialiseFonts then reads requiredCharacters. Initialize
 * sets Device, and InitialiseSession needs both Device and the loaded fonts. drawnZones records,
 * per radio address, which zone was last sent in full, so later updates can be partial.
 */
namespace MILATOR.Response.Wordpad.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MILATOR.Response.Wordpad.Device;
    using MILATOR.Response.Wordpad.Game;
    using MILATOR.Response.Wordpad.Interface.Font;
    using MILATOR.Response.Wordpad.Interface.Pages;
    using MILATOR.Response.Wordpad.Interface.Units;
    using MILATOR.Response.Wordpad.Interface.Wordpad2;

    /// <summary>
    /// The handset session: owns the fonts, units and pages, encodes them for the base station
    /// (Wp2Protocol) and turns the handsets' packets into game commands and page events.
    /// </summary>
    public abstract class WordpadInterface : IWordpadInterface
    {
        // Placeholder art: blank images of the sizes the units lay out.
        public static readonly Wp2ImageWithAlternative BlueButton = Wp2ImageWithAlternative.Blank(8, 10);
        public static readonly Wp2ImageWithAlternative UpCursor = Wp2ImageWithAlternative.Blank(7, 5);
        public static readonly Wp2ImageWithAlternative DownCursor = Wp2ImageWithAlternative.Blank(7, 5);
        public static readonly Wp2ImageWithAlternative LeftCursor = Wp2ImageWithAlternative.Blank(5, 7);
        public static readonly Wp2ImageWithAlternative RightCursor = Wp2ImageWithAlternative.Blank(5, 7);
        public static readonly Wp2ImageWithAlternative ScrollTop = Wp2ImageWithAlternative.Blank(7, 5);
        public static readonly Wp2ImageWithAlternative ScrollBottom = Wp2ImageWithAlternative.Blank(7, 5);
        public static readonly Wp2ImageWithAlternative BlueUpArrow = Wp2ImageWithAlternative.Blank(9, 6);
        public static readonly Wp2ImageWithAlternative TextCountIcon = Wp2ImageWithAlternative.Blank(8, 8);
        public static readonly Wp2ImageWithAlternative TextSentIcon = Wp2ImageWithAlternative.Blank(8, 8);

        /// <summary>
        /// The pages as last given to AddInterfacePages, in order; that order also sets the order
        /// in which their units take ids.
        /// </summary>
        private readonly List<WordpadPage> pages = new List<WordpadPage>();
        private readonly List<WordpadInterfaceUnit> independentUnits = new List<WordpadInterfaceUnit>();
        /// <summary>
        /// Broadcast streams collected by NumberBroadcasts; InitialiseSession sizes them and sends
        /// them all.
        /// </summary>
        private readonly List<PaintStream> uploads = new List<PaintStream>();
        /// <summary>
        /// Every non-control character the built units asked for, known to FontHelper or not.
        /// </summary>
        private readonly HashSet<char> requiredCharacters = new HashSet<char>();
        /// <summary>
        /// Replaced, not cleared, by InitialiseFonts; its count and contents make up each uploaded
        /// font.
        /// </summary>
        private HashSet<char> loadedCharacters = new HashSet<char>();

        // Handset state, by radio address.
        private readonly Dictionary<uint, WordpadDeviceNode> nodes = new Dictionary<uint, WordpadDeviceNode>();
        /// <summary>
        /// The zone last redrawn in full for each handset; a missing entry means the next update
        /// must be a full redraw.
        /// </summary>
        private readonly Dictionary<uint, Zone> drawnZones = new Dictionary<uint, Zone>();
        /// <summary>
        /// Text chunks gathered per handset until the last chunk of a submission arrives.
        /// </summary>
        private readonly Dictionary<uint, List<byte>> incomingTexts = new Dictionary<uint, List<byte>>();

        public IWordpadGame Game { get; set; }

        public WordpadDevice Device { get; set; }

        public bool IsInterferenceJump { get; set; }

        public int RadioChannel { get; set; }

        #region building

        /// <summary>
        /// Filled in by subclasses, which are expected to register their units through
        /// AddPageIndependentUnit; CreateInterfaceUnits calls it after clearing the list.
        /// </summary>
        protected abstract void CreatePageIndependentInterfaceUnits();

        protected void AddPageIndependentUnit(WordpadInterfaceUnit unit)
        {
            independentUnits.Add(unit);
        }

        internal WordpadInterfaceUnit FindPageIndependentUnit(Type unitType)
        {
            // Matches the exact runtime type, so a subclass of unitType does not match; null when
            // none is registered.
            return independentUnits.FirstOrDefault(u => u.GetType() == unitType);
        }

        internal void RequireCharacters(string text)
        {
            // Control characters such as tabs and line breaks are skipped, so they never become
            // glyphs.
            foreach (char c in text.Where(c => !char.IsControl(c)))
            {
                requiredCharacters.Add(c);
            }
        }

        /// <summary>
        /// Loads the keyboard's characters (0 English, 1 Russian, 2 Latvian) and every known
        /// character the units built so far need.
        /// </summary>
        public void InitialiseFonts(int keyboard)
        {
            // Must follow CreateInterfaceUnits, or only the keyboard's characters are loaded.
            loadedCharacters = new HashSet<char>(FontHelper.GetKeyboardCharacters(keyboard));
            // Needed characters that FontHelper does not know are left out here, and
            // DetermineFontRequirements ignores them too.
            loadedCharacters.UnionWith(requiredCharacters.Where(FontHelper.IsKnown));
            // A static setting, so it applies to every instance and not just this session.
            FontHelper.IsExtendedAllowed = keyboard != 0;
        }

        public void AddInterfacePages(WordpadPage[] pages)
        {
            // Replaces the previous pages rather than adding to them; each page gets a
            // back-reference so it can reach RequireCharacters.
            this.pages.Clear();
            foreach (WordpadPage page in pages)
            {
                page.Interface = this;
                this.pages.Add(page);
            }
        }

        /// <summary>
        /// Builds every unit again, then gives global sprite, palette, cursor and broadcast ids.
        /// </summary>
        public void CreateInterfaceUnits()
        {
            // Reset first so that a rebuild starts from scratch and never doubles units, uploads
            // or character needs.
            independentUnits.Clear();
            uploads.Clear();
            requiredCharacters.Clear();

            CreatePageIndependentInterfaceUnits();
            foreach (WordpadPage page in pages)
            {
                page.BuildUnits();
                // The sequence is run through in full before units are gathered below; the list
                // itself is not kept.
                page.RequiredUnits().ToList();
            }

            List<WordpadInterfaceUnit> units = independentUnits.Concat(pages.SelectMany(p => p.DependentUnits)).ToList();
            int sprite = 0, palette = 0, cursor = 0;
            foreach (WordpadInterfaceUnit unit in units)
            {
                // The counters carry over from unit to unit, so ids run on without gaps. For
                // example, if the first unit takes 3 sprites, the second starts at sprite 3.
                unit.Relocate(ref sprite, ref palette, ref cursor);
            }

            int broadcastId = 0;
            // The bool sort key puts priority units first, and OrderByDescending is stable, so
            // each group keeps its original order.
            foreach (WordpadInterfaceUnit unit in units.OrderByDescending(u => u.IsBroadcastPriority))
            {
                // Each unit numbers its broadcasts from the id it is given, appends them to
                // uploads and returns the next free id.
                broadcastId = unit.NumberBroadcasts(broadcastId, uploads);
            }

            // Broadcast text is added only after numbering, so DetermineFontRequirements also
            // covers the lines in the streams.
            foreach (PaintStream.TextLine line in uploads.SelectMany(s => s.Texts))
            {
                RequireCharacters(line.Text);
            }

        }

        /// <summary>
        /// True when the units need known characters the loaded fonts lack.
        /// </summary>
        public bool DetermineFontRequirements()
        {
            // Characters unknown to FontHelper can never be loaded, so they never make this true.
            return requiredCharacters.Any(c => FontHelper.IsKnown(c) && !loadedCharacters.Contains(c));
        }

        #endregion

        #region base station

        /// <summary>
        /// Sectors, radio channel and interference jump, firmware check, then idle mode.
        /// </summary>
        public virtual void Initialize(WordpadDevice device)
        {
            Device = device;
            // Any step without an acknowledgement aborts with a time-out, leaving Device set.
            if (!SendSectorPacket(SectorEnum.Both))
            {
                throw new WordpadTimeOutException();
            }

            byte[] radio = Wp2Protocol.NewPacket(Wp2Protocol.Radio);
            // The channel goes in as a single byte, so only its low 8 bits are sent.
            radio[2] = (byte)RadioChannel;
            radio[3] = (byte)(IsInterferenceJump ? 1 : 0);
            // The version request goes out only after the radio settings are acknowledged; a
            // failure at either step leaves version null.
            DataPacket version = Handshake(radio, Wp2Protocol.RadioAck) == null ? null : Handshake(Wp2Protocol.NewPacket(Wp2Protocol.Version), Wp2Protocol.VersionReply);
            if (version == null)
            {
                throw new WordpadTimeOutException();
            }

            // The firmware number is the 16-bit value at offset 2 of the version reply.
            int onBoard = Wp2Protocol.GetUInt16(version.Data, 2);
            if (onBoard < Wp2Protocol.RequiredFirmware)
            {
                throw new WordpadBadFirmwareException(onBoard, Wp2Protocol.RequiredFirmware);
            }

            if (!SendModePacket(ModeEnum.Idle))
            {
                throw new WordpadTimeOutException();
            }
        }

        /// <summary>
        /// Opens the session and queues the fonts and broadcasts (priority units first) behind
        /// anything left from before, which is purged. Without pages there is nothing to join.
        /// </summary>
        public void InitialiseSession()
        {
            // Clearing the queue before clearing drawnZones means no stale stream reaches a
            // handset that will now get a full redraw.
            Device.OnOutPurge(null);
            lock (drawnZones)
            {
                drawnZones.Clear();
            }

            if (pages.Count == 0)
            {
                return;
            }

            // Checked before the memory total because the font's glyph count is sent as one byte.
            if (loadedCharacters.Count > Wp2Protocol.MaxGlyphs)
            {
                throw new WordpadFontException();
            }

            // Checked here, inside the factory's guard, with the fonts as finally loaded.
            int memory = uploads.Sum(s => s.ToBytes().Length) + FontHelper.Sizes.Sum(s => FontBytes(s).Length);
            // The total counts every broadcast once, plus one font per size; each font is as large
            // as the loaded glyph set.
            if (memory > Wp2Protocol.HandsetMemory)
            {
                throw new WordpadMemoryException();
            }

            if (!SendModePacket(ModeEnum.Session))
            {
                throw new WordpadTimeOutException();
            }

            foreach (FontSizeEnum size in FontHelper.Sizes)
            {
                // The target holds the upload kind in its upper 16 bits and the font size or
                // broadcast id in the lower 16.
                Send(Wp2Protocol.Upload, ((uint)Wp2Protocol.UploadFont << 16) | (uint)size, FontBytes(size));
            }
            foreach (PaintStream broadcast in uploads)
            {
                Send(Wp2Protocol.Upload, ((uint)Wp2Protocol.UploadBroadcast << 16) | (uint)broadcast.Id, broadcast.ToBytes());
            }
        }

        protected bool SendSectorPacket(SectorEnum sector)
        {
            byte[] packet = Wp2Protocol.NewPacket(Wp2Protocol.Sector);
            packet[2] = (byte)sector;
            return Handshake(packet, Wp2Protocol.SectorAck) != null;
        }

        /// <summary>
        /// True when the base station acknowledges.
        /// </summary>
        protected bool SendModePacket(ModeEnum mode)
        {
            byte[] packet = Wp2Protocol.NewPacket(Wp2Protocol.Mode);
            packet[2] = (byte)mode;
            return Handshake(packet, Wp2Protocol.ModeAck) != null;
        }

        private DataPacket Handshake(byte[] packet, byte replyCode)
        {
            // Waits up to ReplyTimeout for a packet whose opcode byte equals replyCode; callers
            // treat null as no reply.
            return Device.OnOutDataPacketHandshake(new DataPacket(packet, false), replyCode, Wp2Protocol.OpcodeIndex, Wp2Protocol.ReplyTimeout);
        }

        /// <summary>
        /// Queued behind the buffered packets, so held while the base station reports an overrun.
        /// </summary>
        private void Send(byte opcode, uint target, byte[] data)
        {
            foreach (byte[] packet in Wp2Protocol.Chunk(opcode, target, data))
            {
                Device.OnOutDataPacket(new DataPacket(packet, false), true, true);
            }
        }

        /// <summary>
        /// [count][glyph codes][widths] of the loaded characters.
        /// </summary>
        private byte[] FontBytes(FontSizeEnum size)
        {
            // Sorting gives the same glyph order for every size, so one code list lines up with
            // each size's widths.
            char[] glyphs = loadedCharacters.OrderBy(c => c).ToArray();
            return new[] { (byte)glyphs.Length }
                .Concat(glyphs.Select(FontHelper.GetCode))
                .Concat(glyphs.Select(c => (byte)FontHelper.GetWidth(c, size)))
                .ToArray();
        }

        #endregion

        #region IWordpadInterface

        public void OnWordpadDevicePacket(DataPacket packet)
        {
            byte[] data = packet.Data;
            byte opcode = data[Wp2Protocol.OpcodeIndex];
            if (opcode == Wp2Protocol.Overrun)
            {
                // The byte at offset 2 reports whether an overrun is starting (non-zero) or has
                // ended, which holds or releases the queued Send packets.
                Device.OnOutBufferOverrun(data[2] != 0);
                return;
            }

            // Only opcodes from Join to AppReport are handled, and all of them are dropped while
            // no game is attached.
            if (opcode < Wp2Protocol.Join || opcode > Wp2Protocol.AppReport || Game == null)
            {
                return;
            }

            uint mac = Wp2Protocol.GetUInt32(data, Wp2Protocol.MacIndex);
            WordpadDeviceNode node;
            lock (nodes)
            {
                if (!nodes.TryGetValue(mac, out node))
                {
                    // Handsets are numbered 1, 2, 3 in the order their first packet arrives;
                    // entries are never removed, so those numbers stay in use.
                    nodes[mac] = node = new WordpadDeviceNode(mac, nodes.Count + 1);
                }
            }

            int at = Wp2Protocol.EventDataIndex;
            if (opcode == Wp2Protocol.Join || opcode == Wp2Protocol.RequestUpdate)
            {
                // The handset's screen is blank or stale, so its next update is a full redraw.
                lock (drawnZones)
                {
                    // Removing the entry makes the next OnWordpadEventUpdate for this handset send
                    // a full redraw.
                    drawnZones.Remove(mac);
                }
                if (opcode == Wp2Protocol.Join)
                {
                    Game.OnWordpadCommandJoinSession(node, data[at] != 0);
                }
                else
                {
                    Game.OnWordpadCommandRequestUpdate(node);
                }
                return;
            }

            WordpadPlayer player = node.WordpadPlayer;
            // Events from a handset without a player, zone or page are dropped.
            WordpadPage page = player == null || player.CurrentZone == null ? null : player.CurrentZone.Page;
            if (page == null)
            {
                return;
            }

            switch (opcode)
            {
                case Wp2Protocol.Key:
                    // Key presses are dropped while the page is key-locked.
                    if (!page.IsKeyLocked)
                    {
                        page.ProcessKeyPress(Game, node, (KeyEnum)data[at]);
                    }
                    break;
                case Wp2Protocol.ListChecks:
                    var isChecked = new bool[data[at + 1]];
                    for (int i = 0; i < isChecked.Length; i++)
                    {
                        // A bitmap packed low bit first, eight items per byte. For example, item
                        // 10 is bit 2 of the byte at at+3.
                        isChecked[i] = (data[at + 2 + i / 8] & (1 << (i % 8))) != 0;
                    }
                    // 0xFF in the first data byte stands for no selected row and is passed as -1.
                    page.ProcessListChecks(Game, node, isChecked, data[at] == 0xFF ? -1 : data[at]);
                    break;
                case Wp2Protocol.Text:
                    string text = CollectText(mac, data);
                    if (text != null)
                    {
                        // Runs only once the final chunk has arrived; the 16-bit value at the
                        // start of the event data is passed along with the text.
                        page.ProcessTextSubmit(Game, node, new WordpadString(text), Wp2Protocol.GetUInt16(data, at));
                    }
                    break;
                case Wp2Protocol.Grid:
                    page.ProcessGridPosition(Game, node, data[at], data[at + 1] != 0);
                    break;
                case Wp2Protocol.AppReport:
                    page.ProcessAppReport(Game, node, data[at]);
                    break;
            }
        }

        /// <summary>
        /// The whole text once its last chunk has come, else null.
        /// </summary>
        private string CollectText(uint mac, byte[] data)
        {
            List<byte> codes;
            // A zero in the 16-bit field at offset 8, or no buffer yet for this handset, starts a
            // new buffer and discards any partial text.
            if (Wp2Protocol.GetUInt16(data, 8) == 0 || !incomingTexts.TryGetValue(mac, out codes))
            {
                incomingTexts[mac] = codes = new List<byte>();
            }
            // Byte 11 gives how many text bytes this chunk carries, starting at TextDataIndex.
            codes.AddRange(data.Skip(Wp2Protocol.TextDataIndex).Take(data[11]));
            // A zero in byte 10 means more chunks follow, so nothing is returned yet.
            if (data[10] == 0)
            {
                return null;
            }
            incomingTexts.Remove(mac);
            return Wp2Protocol.DecodeText(codes.ToArray(), 0, codes.Count);
        }

        /// <summary>
        /// A player who moved zone, or who is refreshed without a hint, gets the whole page; one who
        /// stayed gets the page's update for hint.
        /// </summary>
        public void OnWordpadEventUpdate(WordpadPlayer player, object hint)
        {
            WordpadDeviceNode node = player == null ? null : player.WordpadDeviceNode;
            Zone zone = player == null ? null : player.CurrentZone;
            // Nothing is sent until a player, zone, page and device are all present; drawnZones is
            // left unchanged.
            if (node == null || zone == null || zone.Page == null || Device == null)
            {
                return;
            }

            lock (drawnZones)
            {
                Zone drawn;
                bool isSameZone = drawnZones.TryGetValue(node.MacAddress, out drawn) && drawn == zone;
                // The zone is recorded before sending, so the next update with a hint for this
                // zone is partial.
                drawnZones[node.MacAddress] = zone;
                if (isSameZone && hint != null)
                {
                    // An update that changes nothing is not sent at all.
                    PaintStream update = zone.Page.BuildUpdate(player, hint);
                    if (!update.IsEmpty)
                    {
                        Send(Wp2Protocol.Stream, node.MacAddress, update.ToBytes());
                    }
                    return;
                }

                Send(Wp2Protocol.Stream, node.MacAddress, zone.Page.BuildRedraw(player).ToBytes());
                // Extra streams follow the full redraw in the queue, so the handset receives them
                // after the base page.
                foreach (PaintStream extra in zone.Page.BuildExtra(player))
                {
                    Send(Wp2Protocol.Stream, node.MacAddress, extra.ToBytes());
                }
            }
        }

        /// <summary>
        /// Drops whatever is still queued and powers the handsets off.
        /// </summary>
        public void OnGameEventShutdown()
        {
            if (Device == null)
            {
                return;
            }
            // Queued streams are dropped first, so the power-off mode packet does not wait behind
            // them; whether it is acknowledged is ignored.
            Device.OnOutPurge(null);
            lock (drawnZones)
            {
                drawnZones.Clear();
            }
            SendModePacket(ModeEnum.Off);
        }

        #endregion
    }
}
