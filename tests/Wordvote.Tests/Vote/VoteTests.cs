using System;
using System.Linq;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Wordpad2;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using Xunit;

namespace MILATOR.Tests.Vote
{
    /// <summary>
    /// The quiz of the vote tests: one question of each type, then a second section on a slide,
    /// and a class list.
    /// </summary>
    public sealed class VoteFixture
    {
        internal readonly Handsets Handsets = new Handsets();
        internal readonly MultipleChoiceItem Choice = new MultipleChoiceItem { Question = "Capital of France?", IsAbcLabelled = true, ChoicesAllowed = 1 };
        internal readonly ReadMeItem Slide = new ReadMeItem { Question = "On a slide", PowerPointAttachment = new PowerPointAttachment(Guid.NewGuid(), 1) };

        static Item With(Item item, params ChoiceSubitem[] answers)
        {
            foreach (var answer in answers)
                item.Subitems.Add(answer);
            return item;
        }

        public VoteFixture()
        {
            // "B : Lyon on the Rhone" wraps, so the four rows hold three answers.
            With(Choice, new ChoiceSubitem("Rome", 0), new ChoiceSubitem("Lyon on the Rhone", 0), new ChoiceSubitem("Paris", 2));
            foreach (Item item in new Item[]
            {
                Choice,
                With(new AcceptedAnswerItem { Question = "Capital of Italy?", IgnorePunctuation = true }, new ChoiceSubitem("Rome", 3)),
                With(new CheckListItem { Question = "Pick any" }, new ChoiceSubitem("Tea", 0), new ChoiceSubitem("Milk", 0), new ChoiceSubitem("Sugar", 0)),
                new NumberScaleItem { Question = "How sure?", ScaleMinimum = 1, ScaleMaximum = 5 },
                new OpenEndedItem { Question = "Colours?", SubmissionLimit = 2 },
                new OpenEndedItem { Question = "6 x 7?", IsNumeric = true },
                With(new RankOrderItem { Question = "Order these", Marks = 4 }, new ChoiceSubitem("Alpha", 0), new ChoiceSubitem("Bravo", 0), new ChoiceSubitem("Charlie", 0)),
                new ReadMeItem { Question = "Well done" },
                Slide,
            })
                WordvoteApp.TheFactory.TheQuiz.Items.Add(item);
            WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = "Ann", Surname = "Lee", UniqueId = "7" });
            WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = "Bob", Surname = "Leeds", UniqueId = "8" });
            WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = "Cat", Surname = "Lee", UniqueId = "10" });
        }
    }

    /// <summary>
    /// Job 5 on the base-station stand-in, through the program's factory, game, interface and
    /// pages. Builds: anonymous, text entry, pick (by id, then by name), and the idle game at stop.
    /// </summary>
    [Collection("WordvoteApp")]
    [TestCaseOrderer("MILATOR.Tests.Vote.WrittenOrder", "Wordvote.Tests")]
    public class VoteTests : IClassFixture<VoteFixture>
    {
        // Textbox positions on the handset screen.
        const int Forename = 33, Surname = 81, Search = 57;

        readonly VoteFixture quiz;
        readonly Handsets h;

        public VoteTests(VoteFixture quiz)
        {
            this.quiz = quiz;
            h = quiz.Handsets;
        }

        [Fact]
        public void StartBuildsTheVotePagesAndAnAnonymousHandsetAnswers()
        {
            h.Ensure(NameEntryEnum.Anonymous);
            // A zone per question, each section ending on the section-complete page, then the
            // waiting and progress pages.
            Assert.Equal(13, h.Game.ZoneMap.Zones.Count());
            Assert.Same(quiz.Choice, h.Zone(0).Data);
            Assert.True(h.Zone(8).IsEnd);
            Assert.Same(quiz.Slide, h.Zone(9).Data);
            Assert.True(h.Zone(10).IsEnd);
            Assert.Same(h.Game.ZoneMap.Paused, h.Zone(11));
            Assert.Equal(ModeEnum.Session, h.Station.Mode);
            Assert.Equal(new[] { "start", "progress 0 0" }, h.Events);

            // The progress page, drawn by the priority unit's broadcast 0, reports when its bar is full.
            var player = h.Join(1);
            Assert.True(player.IsJoined);
            Assert.Same(h.Game.ProgressZone, player.CurrentZone);
            Assert.Equal(new byte[] { (byte)Wp2Command.Clear, (byte)Wp2Command.KeyUnlock, (byte)Wp2Command.Call, 0, 0, (byte)Wp2Command.Redraw }, h.Screen(1));
            Assert.Same(h.Zone(0), h.Bar(1).CurrentZone);

            h.Rows(1, 3, false, false, false, true);
            var record = Assert.IsType<MultipleChoiceRecord>(Assert.Single(h.Game.Records));
            Assert.Equal(new[] { false, false, true }, record.SelectedSubItems);
            Assert.Equal(2, player.Marks);
            Assert.Equal(1.0 / 9, player.Progress);
            Assert.Same(h.Zone(1), player.CurrentZone);
        }

        [Fact]
        public void EachQuestionTypeIsAnsweredFromTheHandsetAndRecordedWithItsMarks()
        {
            h.Ensure(NameEntryEnum.Anonymous);
            h.Join(2);
            var player = h.Bar(2);
            Func<MILATOR.Wordvote.Logic.Record[]> records = () => h.Game.Records.Where(r => r.Player == player).ToArray();

            // Multiple choice: only the allowed number of answers counts; a wrapped answer's rows fold into one.
            h.Rows(2, 0, true, true, false, false);
            Assert.Same(h.Zone(0), player.CurrentZone);
            h.Rows(2, 1, false, true, true, false);
            Assert.Equal(new[] { false, true, false }, ((MultipleChoiceRecord)records().Single()).SelectedSubItems);

            // Accepted answer: trimmed, punctuation and case ignored.
            h.Text(2, h.Textbox(4, 65), " ROME! ");
            Assert.Equal(3, records().Last().Marks);

            // Check list: every change is recorded over the last, keeping the marks so far; F5 moves on.
            h.Rows(2, 0, true, false, true);
            h.Rows(2, 2, false, false, true);
            Assert.Equal(new[] { false, false, true }, ((CheckListRecord)records().Last()).SelectedSubItems);
            Assert.Equal(3, player.Marks);
            Assert.Same(h.Zone(2), player.CurrentZone);
            h.Key(2, KeyEnum.F5);

            // Number scale: the grid position counts from the left.
            h.Grid(2, 3);
            Assert.Equal(3, ((NumberScaleRecord)records().Last()).ScaleValue);

            // Text entry: the page comes back for another answer until the submission limit.
            int box = h.Textbox(3, 64), screens = h.Screens(2).Count;
            h.Text(2, box, "Blue");
            Assert.Same(h.Zone(4), player.CurrentZone);
            Assert.Equal(screens + 1, h.Screens(2).Count);
            Assert.Equal((byte)Wp2Command.Clear, h.Screen(2)[0]);
            // The answer counter is drawn again in the handset font it was made with.
            Assert.True(Handsets.Shows(h.Screen(2), new[] { (byte)ColourEnum.Palette2, (byte)FontSizeEnum.Medium, (byte)TextAlignEnum.Left, (byte)1 }, "1"));
            h.Text(2, box, "Red");
            h.Text(2, h.Textbox(22, 79), "42");
            Assert.Equal(new[] { "Blue", "Red", "42" }, records().OfType<OpenEndedRecord>().Select(r => r.TextSubmission));

            // Rank order: shown shuffled, as it carries marks; the last answer ranks itself.
            var shown = new[] { "Alpha", "Bravo", "Charlie" }.OrderBy(h.Broadcast).ToList();
            // With no row selected nothing is ranked.
            h.Rows(2, -1, false, false, false);
            h.Rows(2, shown.IndexOf("Alpha"), false, false, false);
            Assert.Equal((byte)Wp2Command.KeyUnlock, h.Screen(2)[0]);
            h.Rows(2, shown.IndexOf("Bravo"), false, false, false);
            var ranked = (RankOrderRecord)records().Last();
            Assert.Equal(new[] { 0, 1, 2 }, ranked.RankedSubitems);
            Assert.Equal(4, ranked.Marks);

            // Read-me needs no answer; the section ends.
            Assert.Same(h.Zone(7), player.CurrentZone);
            h.Key(2, KeyEnum.Space);
            Assert.Same(h.Zone(8), player.CurrentZone);
            Assert.Equal(3 + 4, player.Marks);
            Assert.Equal("progress 7 1", h.Events.Last());
        }

        [Fact]
        public void PauseSendsPlayersToTheWaitingPageAndResumeBringsThemBack()
        {
            h.Ensure(NameEntryEnum.Anonymous);
            var loading = h.Join(3);
            h.Join(4);
            var answering = h.Bar(4);
            h.Game.IsPaused = true;
            Assert.Same(h.Game.ZoneMap.Paused, loading.CurrentZone);
            Assert.Same(h.Game.ZoneMap.Paused, answering.CurrentZone);
            Assert.Equal((byte)Wp2Command.KeyLock, h.Screen(4)[1]);
            h.Rows(4, 2, false, false, true, false);
            Assert.DoesNotContain(h.Game.Records, r => r.Player == answering);

            h.Game.IsPaused = false;
            Assert.Same(h.Game.ProgressZone, loading.CurrentZone);
            Assert.Same(h.Zone(0), answering.CurrentZone);
        }

        [Fact]
        public void AHandsetStartedAgainReloadsItsPlaceThroughTheProgressPage()
        {
            h.Ensure(NameEntryEnum.Anonymous);
            h.Join(5);
            h.Bar(5);
            var player = h.Rows(5, 0, true, false, false, false);
            Assert.Same(h.Zone(1), player.CurrentZone);

            // Joining again as the same handset only draws its page again; started again without the
            // switch, it loads and goes back to where it was.
            int screens = h.Screens(5).Count;
            Assert.Same(h.Zone(1), h.Join(5).CurrentZone);
            Assert.Equal(screens + 1, h.Screens(5).Count);
            Assert.Same(h.Game.ProgressZone, h.Join(5, false).CurrentZone);
            Assert.Same(h.Zone(1), h.Key(5, KeyEnum.Enter).CurrentZone);
        }

        [Fact]
        public void TextEntryJoinsWithForenameAndSurname()
        {
            h.Ensure(NameEntryEnum.TextEntry);
            h.Join(6);
            var player = h.Bar(6);
            Assert.Same(h.Game.ZoneMap.Lobby, player.CurrentZone);
            h.Text(6, h.Textbox(6, Forename), "Jo");
            h.Text(6, h.Textbox(6, Surname), "Smith");
            Assert.Equal("Jo Smith", player.FullName);

            // Edit draws the page again with the names in their boxes.
            h.Key(6, KeyEnum.F1);
            Assert.True(Handsets.Shows(h.Screen(6), "Smith"));
            Assert.Same(quiz.Choice, h.Key(6, KeyEnum.F5).CurrentZone.Data);
        }

        [Fact]
        public void PickByIdAndByNameSearchTheRegisterThenPickAnIdentity()
        {
            h.Ensure(NameEntryEnum.PickById);
            h.Join(7);
            var player = h.Bar(7);
            int search = h.Textbox(6, Search), screens = h.Screens(7).Count;
            h.Text(7, search, "9");
            Assert.Same(h.Zone(0), player.CurrentZone);
            Assert.Equal(screens + 1, h.Screens(7).Count);
            Assert.Equal((byte)Wp2Command.Clear, h.Screen(7)[0]);
            h.Text(7, search, " 8 ");
            Assert.Same(h.Zone(1), player.CurrentZone);
            Assert.True(Handsets.Shows(h.Screen(7), "Bob Leeds"));
            h.Key(7, KeyEnum.Enter);
            Assert.Equal("8", player.UniqueId);
            Assert.Same(quiz.Choice, player.CurrentZone.Data);

            // By name the pages are the same but for the search title: the game searches in the
            // mode set when the text arrives. Bob is taken; Ann, who matches both words, comes first.
            WordvoteApp.TheFactory.NameEntryMode = NameEntryEnum.PickByName;
            h.Join(8);
            h.Bar(8);
            h.Text(8, search, "ann lee");
            h.Key(8, KeyEnum.Down);
            Assert.True(Handsets.Shows(h.Screen(8), "Cat Lee"));
            var other = h.Key(8, KeyEnum.Enter);
            Assert.Equal("Cat Lee", other.FullName);
            Assert.Same(quiz.Choice, other.CurrentZone.Data);
        }

        [Fact]
        public void StopPowersTheHandsetsOffThroughTheIdleGame()
        {
            h.Ensure(h.Built ?? NameEntryEnum.Anonymous);
            var player = h.Join(9);
            h.Stop();
            Assert.Same(WordvoteApp.TheFactory.NullGame, WordvoteApp.ActiveGame);
            Assert.Equal("end", h.Events.Last());
            Assert.False(player.IsJoined);
            Assert.Equal(SectorEnum.Both, h.Station.Sectors);
            Assert.Equal(ModeEnum.Off, h.Station.Mode);
        }
    }
}
