/*
 * Test doubles for the Wordpad interface tests: a player with settable flags, three interface
 * units, a page that logs every handset callback into Events, an interface, and a game that logs
 * commands. Session wires these to a BaseStationStandIn in both directions and builds fonts, pages
 * and units. When open, it runs Initialize and InitialiseSession between Start and Stop, then
 * pumps so the uploads end up in the station's Sent. Tests then drive handset input through the
 * station and read Events, Calls and Sent.
 */
using System;
using System.Collections.Generic;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Stubs.BaseStation;

namespace MILATOR.Tests.Wordpad
{
    /// <summary>
    /// Plain settable overrides, so tests can set the player's flags directly.
    /// </summary>
    class TestPlayer : WordpadPlayer
    {
        public override bool IsJoined { get; set; }
        public override bool IsStarted { get; set; }
        public override bool IsLoaded { get; set; }
    }

    /// <summary>Shared chrome: a wrapped two-line text and a textbox.</summary>
    class ChromeUnit : WordpadInterfaceUnit
    {
        /// <summary>
        /// The 60 px, two-line string holds a text longer than one line; handing the same string to
        /// AddCreateText and AddChangeText is what puts both wrapped lines into this unit's
        /// broadcast.
        /// </summary>
        public ChromeUnit(string text)
        {
            CreateBroadcasts(1);
            var lines = new WordpadString(text, ColourEnum.Black, FontSizeEnum.Normal, 60, 2, false);
            Broadcast.AddCreateText(Sprite(), lines, 0, 0);
            Broadcast.AddChangeText(Sprite(), lines);
            TextBox = Textbox();
            Broadcast.AddCreateTextbox(TextBox, FontSizeEnum.Normal, 0, 20, 100, 20, false, false, false, PaintStream.TextboxDefaultEnum.OneLineNumeric);
            AddMainEntryCalls();
        }

        public ResourceReference TextBox { get; private set; }
    }

    class LoaderUnit : WordpadInterfaceUnit
    {
        /// <summary>
        /// Priority units are uploaded first: the interface test finds this progress bar at
        /// broadcast 0 and its report at broadcast 1.
        /// </summary>
        public override bool IsBroadcastPriority { get { return true; } }

        public LoaderUnit()
        {
            CreateBroadcasts(2);
            // The progress bar takes the second broadcast as an argument, and its upload stores
            // that broadcast's id in its last two bytes.
            Broadcasts[0].AddCreateProgressBar(Sprite(), 0, 0, 10, 0, ColourEnum.Purple, true, Broadcasts[1]);
            Broadcasts[1].AddAppReport(0);
            AddMainEntryCall(Broadcast);
        }
    }

    class FieldUnit : WordpadInterfaceUnit
    {
        /// <summary>
        /// Size adds that many polyline points to the broadcast, so a large size makes the unit big
        /// enough to break the memory limit, as the font test does with 14000.
        /// </summary>
        public FieldUnit(int size)
        {
            CreateBroadcasts(1);
            TextBox = Textbox();
            // A behaviour reached only through a key action is uploaded with the unit.
            var behaviour = new PaintStream("submit");
            behaviour.AddTextboxReturnAll();
            Broadcast.AddKeyAction(KeyEnum.Enter, behaviour, true);
            Broadcast.AddCreateRectangle(Sprite(), 0, 0, 10, 10, ColourEnum.Blue, true);
            for (int i = 0; i < size; i++)
            {
                Broadcast.AddPolyLinePoint(i, i);
            }
            AddMainEntryCalls();
        }

        /// <summary>
        /// Tests read its Id to address text submissions to this field.
        /// </summary>
        public ResourceReference TextBox { get; private set; }
    }

    class TestPage : WordpadPage
    {
        /// <summary>
        /// One line per handset callback, in the order the interface dispatched them.
        /// </summary>
        public readonly List<string> Events = new List<string>();
        /// <summary>
        /// FieldSize and Names are read when the units are built, so a test sets them before
        /// CreateInterfaceUnits.
        /// </summary>
        public int FieldSize;
        public string Names;

        public TestPage(bool lockKeys = false)
        {
            // A key-locked page gets no key presses, while its other callbacks still arrive.
            KeyLock = lockKeys;
        }

        public FieldUnit[] Fields { get; private set; }

        public override void AddPageDependentUnits()
        {
            // Rebuilt on each call, so Fields refers to the units of the latest build.
            Fields = new[] { new FieldUnit(FieldSize), new FieldUnit(FieldSize) };
            AddDependentUnit(Fields[0]);
            AddDependentUnit(Fields[1]);
            if (Names != null)
            {
                // The names reach the page only through this draw, which is how the font test gets
                // its Cyrillic and Latvian characters into the font requirements.
                new WordpadString(Names, ColourEnum.White, FontSizeEnum.Title, 0, 1, false).Draw(this, false);
            }
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            // The chrome is required on this page, which is why a full redraw calls broadcast 2.
            return new[] { typeof(ChromeUnit) };
        }

        protected override void AddToUpdatePaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface, object hint)
        {
            // An integer hint becomes a list selection; a null hint adds nothing here.
            if (hint != null)
            {
                paintStream.AddListSelect((int)hint);
            }
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key) { Events.Add("key " + key); }
        /// <summary>
        /// GetTextboxFieldIndex turns the textbox id into the field's position, or -1 for an id
        /// that belongs to no field.
        /// </summary>
        public override void ProcessTextSubmit(IWordpadGame game, WordpadDeviceNode node, WordpadString text, int id) { Events.Add("text " + text + " field " + GetTextboxFieldIndex(id)); }
        public override void ProcessListChecks(IWordpadGame game, WordpadDeviceNode node, bool[] isChecked, int selected) { Events.Add("checks " + string.Join(",", isChecked) + " selected " + selected); }
        public override void ProcessGridPosition(IWordpadGame game, WordpadDeviceNode node, int position, bool isVertical) { Events.Add("grid " + position + " " + isVertical); }
        public override void ProcessAppReport(IWordpadGame game, WordpadDeviceNode node, int index) { Events.Add("app " + index); }
    }

    class TestInterface : WordpadInterface
    {
        /// <summary>
        /// Read when the page-independent units are created, so change it before
        /// CreateInterfaceUnits; at 60 px the default wraps into two lines.
        /// </summary>
        public string ChromeText = "one two three four five six";

        protected override void CreatePageIndependentInterfaceUnits()
        {
            // The chrome is added before the loader, yet the loader's priority puts its broadcasts
            // ahead of the chrome's.
            AddPageIndependentUnit(new ChromeUnit(ChromeText));
            AddPageIndependentUnit(new LoaderUnit());
        }
    }

    /// <summary>Records the commands; a new handset gets a player in StartZone.</summary>
    class RecordingGame : IWordpadGame
    {
        public readonly List<string> Calls = new List<string>();
        public Zone StartZone;
        public WordpadInterface Interface;
        public TestPlayer Player;

        public void OnWordpadCommandJoinSession(WordpadDeviceNode node, bool isFirstAttempt)
        {
            Calls.Add("join " + node.MacAddress + " " + isFirstAttempt);
            // Only a node without a player gets a new one, placed in StartZone; a repeat join
            // reuses the existing player.
            if (node.Player == null)
            {
                Player = new TestPlayer { CurrentZone = StartZone };
                Player.AttachDeviceNode(node);
            }
            // A null hint asks for the whole page, which is the redraw the zone test reads after a
            // join.
            Interface.OnWordpadEventUpdate(node.WordpadPlayer, null);
        }

        public void OnWordpadCommandRequestUpdate(WordpadDeviceNode node)
        {
            Calls.Add("update " + node.MacAddress);
            // As with a join, the null hint makes the interface send the whole page again.
            Interface.OnWordpadEventUpdate(node.WordpadPlayer, null);
        }

        public void OnWordpadCommandStart(WordpadPlayer player) { Calls.Add("start"); }
        public void OnWordpadCommandLobby(WordpadPlayer player, bool dropIdentity) { Calls.Add("lobby"); }
        public void OnWordpadCommandNext(WordpadPlayer player) { Calls.Add("next"); }
        public void OnWordpadCommandPrevious(WordpadPlayer player) { Calls.Add("previous"); }
        public void OnWordpadCommandReload(WordpadPlayer player) { Calls.Add("reload"); }
        public void OnWordpadCommandLoad(WordpadPlayer player) { Calls.Add("load"); }
    }

    /// <summary>An interface on the stand-in, built, initialised and with its session open.</summary>
    class Session
    {
        public readonly BaseStationStandIn Station;
        public readonly TestInterface Ui = new TestInterface();
        public readonly RecordingGame Game = new RecordingGame();
        public readonly ZoneMap Map = new ZoneMap();
        public readonly TestPage Page;
        public readonly Zone Zone;

        public Session(TestPage page = null, bool open = true)
        {
            BaseStationStandIn station = null;
            // The manager invokes the factory while it is constructed, so station is set here; the
            // manager itself is not kept.
            new WordpadDeviceManager(m => station = new BaseStationStandIn(m));
            Station = station;
            Page = page ?? new TestPage();
            Zone = Map.AddZone(Page, null);
            Game.StartZone = Zone;
            Game.Interface = Ui;
            // Game, interface and station are linked to each other before the fonts, pages and
            // units are set up.
            Ui.Game = Game;
            Ui.Device = Station;
            Station.Interface = Ui;
            Ui.InitialiseFonts(0);
            Ui.AddInterfacePages(Map.GetWordpadPages());
            Ui.CreateInterfaceUnits();
            if (open)
            {
                Station.Start();
                // The finally stops the station even when Initialize or InitialiseSession throws,
                // so a failed setup does not leave it started.
                try
                {
                    Ui.Initialize(Station);
                    Ui.InitialiseSession();
                }
                finally
                {
                    Station.Stop();
                }
                // Pump sends the queued uploads, so Sent holds the session's uploads once the
                // constructor returns.
                Station.Pump();
            }
        }
    }
}
