/*
 * Drives a full TestInterface through Session and checks what reaches the base station and the
 * game. It covers the handshakes of Initialize, the order and content of uploaded broadcasts, the
 * dispatch of handset packets to the game and to the current zone's page, key locking, redraw
 * versus update, and the font and memory limits. Station helpers such as Join, PressKey and
 * SubmitText queue handset packets from Mac, Deliver passes them to the interface, and Received
 * filters what was sent by opcode and key.
 */
using System.Linq;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Wordpad2;
using Xunit;

namespace MILATOR.Tests.Wordpad
{
    public class WordpadInterfaceTests
    {
        const uint Mac = 0x01020304;

        /// <summary>
        /// Builds the key Received uses for an uploaded broadcast: UploadBroadcast in the upper 16
        /// bits and the broadcast id in the lower, so id 2 becomes (UploadBroadcast &lt;&lt; 16) |
        /// 2.
        /// </summary>
        static uint Broadcast(int id) { return ((uint)Wp2Protocol.UploadBroadcast << 16) | (uint)id; }

        [Fact]
        public void InitializeHandshakesRadioAndFirmwareThenSessionUploadsPriorityUnitsFirst()
        {
            // The session has already initialised once; Initialize runs again after the radio
            // settings change, so they are sent to the station.
            var session = new Session();
            session.Ui.RadioChannel = 7;
            session.Ui.IsInterferenceJump = true;
            session.Station.Start();
            session.Ui.Initialize(session.Station);
            session.Station.Stop();
            // Besides the radio channel and interference jumping set above, Initialize leaves the
            // station on both sectors and in idle mode.
            Assert.Equal(SectorEnum.Both, session.Station.Sectors);
            Assert.Equal(7, session.Station.RadioChannel);
            Assert.True(session.Station.IsInterferenceJump);
            Assert.Equal(ModeEnum.Idle, session.Station.Mode);

            // Broadcast 0 is the priority loader's progress bar, calling its report, broadcast 1.
            byte[] loader = session.Station.Received(Wp2Protocol.Upload, Broadcast(0)).Single();
            Assert.Equal((byte)Wp2Command.CreateProgressBar, loader[0]);
            // The last two bytes of the progress bar command hold, as a 16-bit value, the id of
            // the broadcast it refers to, here 1.
            Assert.Equal(1, Wp2Protocol.GetUInt16(loader, loader.Length - 2));
            // The report index 0 follows the command as two bytes.
            Assert.Equal(new byte[] { (byte)Wp2Command.AppReport, 0, 0 }, session.Station.Received(Wp2Protocol.Upload, Broadcast(1)).Single());
            // Fonts for every size, then the chrome, two fields and their adopted behaviours.
            Assert.Equal(9, session.Station.Sent.Count(p => p[1] == Wp2Protocol.Upload && p[4] == Wp2Protocol.UploadFont && p[Wp2Protocol.ChunkIndex] == 0));
            // Two loader broadcasts, the chrome, two fields and two behaviours make seven
            // broadcasts, ids 0 to 6, so 7 must be absent.
            Assert.NotEmpty(session.Station.Received(Wp2Protocol.Upload, Broadcast(6)));
            Assert.Empty(session.Station.Received(Wp2Protocol.Upload, Broadcast(7)));

            // The chrome text wraps in two lines; the two commands taking it show line 1, then 2.
            byte[] chrome = session.Station.Received(Wp2Protocol.Upload, Broadcast(2)).Single();
            // The whole chrome payload is decoded, so both wrapped lines show up in the text.
            string text = Wp2Protocol.DecodeText(chrome, 0, chrome.Length);
            Assert.Contains("\u0007one two", text);
            Assert.Contains("\u0005three", text);
        }

        [Fact]
        public void HandshakesRaiseTimeoutAndBadFirmware()
        {
            var silent = new Session(open: false);
            silent.Station.IsSilent = true;
            silent.Station.Start();
            // A silent station never answers the first handshake, so Initialize throws a timeout.
            Assert.Throws<WordpadTimeOutException>(() => silent.Ui.Initialize(silent.Station));
            silent.Station.Stop();

            var old = new Session(open: false);
            old.Station.FirmwareVersion = 0x0101;
            old.Station.Start();
            // Firmware below the required version fails the version handshake; the message names
            // both the station's version and the required one.
            var e = Assert.Throws<WordpadBadFirmwareException>(() => old.Ui.Initialize(old.Station));
            old.Station.Stop();
            Assert.Contains("1.01", e.Message);
            Assert.Contains("1.02", e.Message);
        }

        [Fact]
        public void HandsetPacketsReachTheGameAndThePageOfTheCurrentZone()
        {
            var session = new Session();
            var station = session.Station;
            // One join, five handset packets and two text submissions give the eight deliveries
            // counted below.
            station.Join(Mac, true);
            station.PressKey(Mac, KeyEnum.Return);
            station.CheckList(Mac, new[] { true, false, false, false, false, false, false, false, true }, 8);
            station.ReportGrid(Mac, 3, false);
            station.ReportApp(Mac, 0);
            string longText = new string('x', 60) + " Привет Ā";
            // The text is longer than a line and mixes Cyrillic with Ā, yet it reaches the page
            // unchanged.
            station.SubmitText(Mac, session.Page.Fields[1].TextBox.Id, longText);
            // Id 999 matches no field, so the page reports field -1.
            station.SubmitText(Mac, 999, "?");
            Assert.Equal(8, station.Deliver());

            // Only the join reaches the game; every other packet goes to the page of the player's
            // current zone, StartZone.
            Assert.Equal(new[] { "join " + Mac + " True" }, session.Game.Calls);
            Assert.Equal(new[]
            {
                "key Enter",
                "checks True,False,False,False,False,False,False,False,True selected 8",
                "grid 3 False",
                "app 0",
                "text " + longText + " field 1",
                "text ? field -1",
            }, session.Page.Events);
        }

        [Fact]
        public void KeysOnALockedPageAreNotPassedOn()
        {
            var session = new Session(new TestPage(lockKeys: true));
            session.Station.Join(Mac, false);
            // The page is key-locked, so the Yes press is dropped while the app report still
            // arrives.
            session.Station.PressKey(Mac, KeyEnum.Yes);
            session.Station.ReportApp(Mac, 2);
            session.Station.Deliver();
            Assert.Equal(new[] { "app 2" }, session.Page.Events);
        }

        [Fact]
        public void ZoneChangeRedrawsSameZoneUpdatesAndJoinRedrawsAgain()
        {
            var session = new Session();
            var station = session.Station;
            station.Join(Mac, true);
            // Delivering the join makes the game request a full update, and Pump sends that redraw
            // as one stream packet to Mac.
            station.Deliver();
            station.Pump();
            byte[] redraw = station.Received(Wp2Protocol.Stream, Mac).Single();
            Assert.Equal((byte)Wp2Command.Clear, redraw[0]);
            Assert.Equal((byte)Wp2Command.KeyUnlock, redraw[1]);
            // Calls the required chrome (broadcast 2) and the two fields, then the base redraw.
            Assert.Equal(new byte[] { (byte)Wp2Command.Call, 2, 0 }, redraw.Skip(2).Take(3).ToArray());
            Assert.Equal((byte)Wp2Command.Redraw, redraw.Last());

            // Same zone: only the page's update for the hint; refreshed without one, the whole page.
            TestPlayer player = session.Game.Player;
            session.Ui.OnWordpadEventUpdate(player, 3);
            station.Pump();
            Assert.Equal(new byte[] { (byte)Wp2Command.ListSelect, 3, 0 }, station.Received(Wp2Protocol.Stream, Mac).Last());
            session.Ui.OnWordpadEventUpdate(player, null);
            station.Pump();
            Assert.Equal((byte)Wp2Command.Clear, station.Received(Wp2Protocol.Stream, Mac).Last()[0]);
            // Three streams so far: the join redraw, the list select and the full redraw.
            Assert.Equal(3, station.Received(Wp2Protocol.Stream, Mac).Count);

            // Another zone, and a handset asking for an update, get the whole page again.
            player.CurrentZone = session.Map.AddZone(session.Page, null);
            // Moving the player to a new zone turns even a hinted update into a full redraw.
            session.Ui.OnWordpadEventUpdate(player, 3);
            station.RequestUpdate(Mac);
            station.Deliver();
            station.Pump();
            // The zone change and the requested update each add one full redraw, bringing the
            // count to five.
            Assert.Equal(5, station.Received(Wp2Protocol.Stream, Mac).Count);
            Assert.All(station.Received(Wp2Protocol.Stream, Mac).Skip(3), s => Assert.Equal((byte)Wp2Command.Clear, s[0]));
            Assert.Equal("update " + Mac, session.Game.Calls.Last());
        }

        [Fact]
        public void FontsFollowTheNeededCharactersRebuildsRestartIdsAndLimitsThrow()
        {
            var page = new TestPage { Names = "Иван Jānis" };
            var session = new Session(page, open: false);
            int textboxId = page.Fields[1].TextBox.Id;
            // The first check reports new requirements from the names; after the fonts and units
            // are rebuilt from them, it reports none.
            Assert.True(session.Ui.DetermineFontRequirements());
            session.Ui.InitialiseFonts(0);
            session.Ui.CreateInterfaceUnits();
            Assert.False(session.Ui.DetermineFontRequirements());
            // Rebuilding the units gives the textbox the same id again.
            Assert.Equal(textboxId, page.Fields[1].TextBox.Id);

            // Russian and Latvian together need more glyphs than a handset font holds.
            page.Names = "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯабвгдежзийклмнопрстуфхцчшщъыьэюяЁёĀāČčĒēĢģĪīĶķĻļŅņŠšŪūŽž";
            session.Ui.CreateInterfaceUnits();
            session.Ui.InitialiseFonts(0);
            // Building the fonts does not throw; the glyph limit is raised when the session is
            // initialised.
            Assert.Throws<WordpadFontException>(() => session.Ui.InitialiseSession());

            page.Names = "Jānis";
            page.FieldSize = 14000;
            session.Ui.CreateInterfaceUnits();
            session.Ui.InitialiseFonts(0);
            // Two fields of 14000 polyline points each break the memory limit, so initialising the
            // session throws.
            Assert.Throws<WordpadMemoryException>(() => session.Ui.InitialiseSession());
        }
    }
}
