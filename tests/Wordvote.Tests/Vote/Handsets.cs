using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Wordpad2;
using MILATOR.Stubs.BaseStation;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.View;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace MILATOR.Tests.Vote
{
    /// <summary>
    /// The program's singletons with the base-station stand-in as the device, a view recording the
    /// game's events, and handsets driven through the stand-in. What a handset sends is dispatched
    /// at once on the test thread, as the device's packet thread would.
    /// </summary>
    sealed class Handsets : IWordvoteView
    {
        public readonly BaseStationStandIn Station;
        public readonly List<string> Events = new List<string>();
        int session;

        public Handsets()
        {
            WordvoteApp.TheFactory = new WordvoteFactory();
            WordvoteApp.TheRegister = new Register();
            BaseStationStandIn station = null;
            WordvoteApp.TheDeviceManager = new WordpadDeviceManager(m => station = new BaseStationStandIn(m));
            WordvoteApp.ThePowerPointManager = new PowerPointManager();
            Station = station;
            Game.AttachWordvoteView(this);
        }

        public WordvoteGame Game { get { return WordvoteApp.TheFactory.TheGame; } }

        /// <summary>The name-entry mode of the running vote's pages; null before the first start.</summary>
        public NameEntryEnum? Built { get; private set; }

        /// <summary>Starts a vote with pages for mode unless one runs with them already.</summary>
        public void Ensure(NameEntryEnum mode)
        {
            if (Built != mode)
            {
                Start(mode);
            }
        }

        /// <summary>
        /// WindowManager.StartVoting below its prompts, then WordvoteFactory.StartTheGame but for
        /// the Small window's pause button: Mono cannot load SmallWindow, a WPF Window.
        /// </summary>
        public void Start(NameEntryEnum mode)
        {
            int mark = session = Station.Sent.Length;
            Station.Start();
            WordvoteApp.TheFactory.NameEntryMode = mode;
            WordvoteApp.TheRegister.Players.Clear();
            foreach (Identity identity in WordvoteApp.TheRegister.Identities)
            {
                identity.IsTaken = false;
                identity.TakenBy = null;
            }
            WordvoteApp.ActiveGame = Game;
            Game.Reset();
            Game.IsPaused = false;
            WordvoteApp.ThePowerPointManager.AttachPowerPointListener(Game);
            WordvoteApp.ThePowerPointManager.RequestSlideUpdate();
            WaitForMode(mark, ModeEnum.Session);
            Built = mode;
        }

        public void Stop()
        {
            int mark = Station.Sent.Length;
            Station.Start();
            WordvoteApp.TheFactory.StopTheGame();
            WaitForMode(mark, ModeEnum.Off);
            Built = null;
        }

        /// <summary>
        /// The build runs on a thread of its own and may wait out the 15 s between builds; the
        /// stand-in answers its handshakes meanwhile. Then this thread takes the packets.
        /// </summary>
        void WaitForMode(int mark, ModeEnum mode)
        {
            try
            {
                Assert.True(SpinWait.SpinUntil(() => Station.Sent.Skip(mark).Any(p => p[1] == Wp2Protocol.Mode && p[2] == (byte)mode), 25000));
            }
            finally
            {
                Station.Stop();
            }
            do
            {
                Thread.Sleep(50);
            }
            while (Station.Pump() > 0);
        }

        public Zone Zone(int index) { return Game.ZoneMap.Zones.ElementAt(index); }

        public WordVotePlayer Join(uint mac, bool isFirstAttempt = true) { Station.Join(mac, isFirstAttempt); return Deliver(mac); }
        public WordVotePlayer Key(uint mac, KeyEnum key) { Station.PressKey(mac, key); return Deliver(mac); }
        public WordVotePlayer Bar(uint mac) { Station.ReportApp(mac, 0); return Deliver(mac); }
        public WordVotePlayer Grid(uint mac, int position) { Station.ReportGrid(mac, position, false); return Deliver(mac); }
        public WordVotePlayer Rows(uint mac, int selected, params bool[] rows) { Station.CheckList(mac, rows, selected); return Deliver(mac); }
        public WordVotePlayer Text(uint mac, int textbox, string text) { Station.SubmitText(mac, textbox, text); return Deliver(mac); }

        WordVotePlayer Deliver(uint mac)
        {
            Station.Deliver();
            return WordvoteApp.TheRegister.FindPlayerFromMacAddress(mac);
        }

        /// <summary>The paint streams the handset was sent.</summary>
        public List<byte[]> Screens(uint mac)
        {
            Station.Pump();
            return Station.Received(Wp2Protocol.Stream, mac);
        }

        public byte[] Screen(uint mac) { return Screens(mac).Last(); }

        public static bool Shows(byte[] stream, string text) { return Shows(stream, new byte[0], text); }

        /// <summary>Whether the stream holds the text right after the given bytes.</summary>
        public static bool Shows(byte[] stream, byte[] before, string text)
        {
            byte[] codes = before.Concat(Wp2Protocol.EncodeText(text)).ToArray();
            return Enumerable.Range(0, System.Math.Max(0, stream.Length - codes.Length + 1)).Any(i => stream.Skip(i).Take(codes.Length).SequenceEqual(codes));
        }

        /// <summary>This session's uploads, by broadcast id.</summary>
        SortedDictionary<int, byte[]> Broadcasts()
        {
            Station.Pump();
            var uploads = new SortedDictionary<int, List<byte>>();
            foreach (byte[] p in Station.Sent.Skip(session).Where(p => p[1] == Wp2Protocol.Upload && p[4] == Wp2Protocol.UploadBroadcast))
            {
                int id = Wp2Protocol.GetUInt16(p, Wp2Protocol.TargetIndex);
                if (Wp2Protocol.GetUInt16(p, Wp2Protocol.ChunkIndex) == 0)
                {
                    uploads[id] = new List<byte>();
                }
                uploads[id].AddRange(p.Skip(Wp2Protocol.ChunkDataIndex).Take(p[Wp2Protocol.ChunkLengthIndex]));
            }
            return new SortedDictionary<int, byte[]>(uploads.ToDictionary(u => u.Key, u => u.Value.ToArray()));
        }

        /// <summary>The first broadcast that shows text.</summary>
        public int Broadcast(string text) { return Find(b => Shows(b.Value, text) ? b.Key : -1); }

        /// <summary>
        /// The id of the textbox created at (x, y), which a handset returns with the text typed in it.
        /// </summary>
        public int Textbox(int x, int y)
        {
            return Find(u =>
            {
                byte[] b = u.Value;
                for (int i = 0; i + 7 < b.Length; i++)
                {
                    if (b[i] == (byte)Wp2Command.CreateTextbox && b[i + 4] == x && b[i + 5] == 0 && b[i + 6] == y && b[i + 7] == 0)
                    {
                        return b[i + 1] | b[i + 2] << 8;
                    }
                }
                return -1;
            });
        }

        /// <summary>The first value found in an upload; the last uploads may still be on their way.</summary>
        int Find(System.Func<KeyValuePair<int, byte[]>, int> find)
        {
            int found = -1;
            Assert.True(SpinWait.SpinUntil(() => (found = Broadcasts().Select(find).Where(f => f >= 0).DefaultIfEmpty(-1).First()) >= 0, 5000));
            return found;
        }

        public void OnGameEventStart() { Events.Add("start"); }
        public void OnGameEventEnd() { Events.Add("end"); }
        public void OnGameEventProgress(int startedItems, int completedItems) { Events.Add("progress " + startedItems + " " + completedItems); }
    }

    /// <summary>
    /// A class's tests in the order they are written, so that each vote built serves the tests
    /// after it (a build waits out 15 s after the last one).
    /// </summary>
    public class WrittenOrder : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            return testCases.OrderBy(t => ((IReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
        }
    }
}
