/*
 * Checks ZoneMap bookkeeping and a player's pause and reload history. The map keeps zones in
 * insertion order, with the first lobby zone as Lobby and the paused zone as Paused. A player
 * remembers the zone it left when paused or when a reload was recorded, and returns to it on
 * Resume or RestoreReload.
 */
using System.Linq;
using MILATOR.Response.Wordpad.Game;
using Xunit;

namespace MILATOR.Tests.Wordpad
{
    public class ZoneTests
    {
        [Fact]
        public void MapKeepsOrderFirstLobbyPausedZoneAndLinks()
        {
            var map = new ZoneMap();
            var shared = new TestPage();
            Zone search = map.AddLobbyZone(new TestPage(), null);
            Zone pick = map.AddLobbyZone(shared, null);
            Zone question = map.AddZone(shared, "q1");
            Zone paused = map.AddPausedZone(new TestPage(), null);
            // Linking pick to question makes question pick's Online link and pick question's
            // Previous link; question itself gets no Online link.
            map.LinkZonesByNextPrevious(search, pick);
            map.LinkZonesByNextPrevious(pick, question);

            Assert.Equal(new[] { search, pick, question, paused }, map.Zones.ToArray());
            Assert.Same(search, map.Lobby);
            Assert.Same(paused, map.Paused);
            Assert.True(pick.IsLobby);
            Assert.False(question.IsLobby);
            Assert.Same(question, pick.GetLinkedZone(ZoneLinkEnum.Online));
            Assert.Same(pick, question.GetLinkedZone(ZoneLinkEnum.Previous));
            Assert.Null(question.GetLinkedZone(ZoneLinkEnum.Online));
            // Four zones use three pages because the shared page counts once.
            Assert.Equal(3, map.GetWordpadPages().Length);
            Assert.Null(new ZoneMap().Lobby);
        }

        [Fact]
        public void PauseResumeAndReloadReturnToTheRecordedZone()
        {
            var map = new ZoneMap();
            Zone question = map.AddZone(new TestPage(), null);
            Zone progress = map.AddZone(new TestPage(), null);
            Zone paused = map.AddPausedZone(new TestPage(), null);
            var player = new TestPlayer { CurrentZone = question };

            player.Pause(paused);
            // A second pause keeps the zone recorded by the first, so Resume still returns to
            // question; a second Resume changes nothing.
            player.Pause(paused);
            Assert.Same(paused, player.CurrentZone);
            player.Resume();
            Assert.Same(question, player.CurrentZone);
            player.Resume();
            Assert.Same(question, player.CurrentZone);

            Assert.False(player.IsReloadAvailable);
            // After recording, leaving the zone makes reload available; RestoreReload returns to
            // question and consumes it.
            player.RecordReload();
            player.CurrentZone = progress;
            Assert.True(player.IsReloadAvailable);
            player.RestoreReload();
            Assert.Same(question, player.CurrentZone);
            Assert.False(player.IsReloadAvailable);
        }
    }
}
