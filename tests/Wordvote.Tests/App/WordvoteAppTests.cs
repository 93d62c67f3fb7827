/*
 * Tests that the quiz file keeps its content: each test builds items, players, identities or
 * records in the static WordvoteApp singletons and saves them to a temporary file. It then swaps
 * in a new factory and register and reads the file back with Open. Checks cover counts, links
 * between objects, marks worked out again and a second save giving the same text, as well as a
 * file cut short being refused, 101 items surviving and a date surviving a change of culture. The
 * singletons are shared and outlive each test, so every test that uses them sets them up first.
 * The last test checks one item's character report and touches no singleton.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using Xunit;

namespace MILATOR.Tests.App
{
    /// <summary>
    /// Shares a collection name with the export tests, which set the same static singletons, so
    /// xUnit runs these classes one at a time rather than in parallel.
    /// </summary>
    [Collection("WordvoteApp")]
    public class WordvoteAppTests
    {
        /// <summary>
        /// Paris carries 1 mark and Rome 0, so the first test expects a record choosing only Paris
        /// to be marked 1 after reopening.
        /// </summary>
        static MultipleChoiceItem CapitalQuestion(string question)
        {
            var item = new MultipleChoiceItem { Question = question };
            item.Subitems.Add(new ChoiceSubitem("Paris", 1));
            item.Subitems.Add(new ChoiceSubitem("Rome", 0));
            return item;
        }

        /// <summary>
        /// TheApplication is left as it is, so after this call Open reads into a fresh factory and
        /// register through the same application object.
        /// </summary>
        static void NewSingletons()
        {
            WordvoteApp.TheFactory = new WordvoteFactory();
            WordvoteApp.TheRegister = new Register();
        }

        /// <summary>
        /// Job 1/3: one question of each type, a participant and a record per question are saved,
        /// opened into fresh singletons with their marks and saved again: both files are the same.
        /// </summary>
        [Fact]
        public void SavedQuizWithParticipantsAndRecordsOpensEqual()
        {
            NewSingletons();
            WordvoteApp.TheApplication = new WordvoteApplication();
            var items = WordvoteApp.TheFactory.TheQuiz.Items;
            var mc = CapitalQuestion("Capital of France?");
            var scale = new NumberScaleItem { Question = "How sure?" };
            var open = new OpenEndedItem { Question = "Favourite colour?" };
            var accepted = new AcceptedAnswerItem { Question = "Capital of Italy?" };
            accepted.Subitems.Add(new ChoiceSubitem("Rome", 2));
            var rank = new RankOrderItem { Question = "Order these", Marks = 4 };
            rank.Subitems.Add(new ChoiceSubitem("One", 0));
            rank.Subitems.Add(new ChoiceSubitem("Two", 0));
            var check = new CheckListItem { Question = "Pick any" };
            check.Subitems.Add(new ChoiceSubitem("Tea", 0));
            check.Subitems.Add(new ChoiceSubitem("Milk", 0));
            // The read-me item gets no record, which is why the file reopens with 7 items but 6
            // records.
            foreach (Item item in new Item[] { mc, scale, open, accepted, rank, check, new ReadMeItem { Question = "Read me" } })
                items.Add(item);

            var player = WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(1001, 0));
            player.Forename = "Ann";
            WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = "Ann", Surname = "Lee", UniqueId = "7", ImportOrder = 1 });

            var records = WordvoteApp.TheFactory.TheGame.Records;
            // The 3 passed here is not kept: the assertion after reopening expects this record's
            // mark to be worked out again as 1.
            records.Add(new MultipleChoiceRecord(player, mc, new[] { true, false }, 3));
            records.Add(new NumberScaleRecord(player, scale, 4, 0));
            records.Add(new OpenEndedRecord(player, open, "Blue", 0));
            records.Add(new AcceptedAnswerRecord(player, accepted, "rome", 0));
            records.Add(new RankOrderRecord(player, rank, new[] { 0, 1 }, 0));
            records.Add(new CheckListRecord(player, check, new[] { true, true }, 0));

            // GetTempFileName creates both files empty, and the finally block removes them whether
            // or not an assertion fails.
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            try
            {
                WordvoteApp.TheApplication.Save(first);
                NewSingletons();
                WordvoteApp.TheApplication.Open(first);

                Assert.Equal(7, WordvoteApp.TheFactory.TheQuiz.Items.Count);
                Assert.Single(WordvoteApp.TheRegister.Players);
                Assert.Single(WordvoteApp.TheRegister.Identities);
                Assert.Equal(6, WordvoteApp.TheFactory.TheGame.Records.Count);
                // Assert.Same checks that the record points to the very player object that was
                // read, not to an equal copy.
                Assert.Same(WordvoteApp.TheRegister.Players[0], WordvoteApp.TheFactory.TheGame.Records[0].Player);
                // The marks are worked out again as the records are read, and so is the total.
                Assert.Equal(new int?[] { 1, null, null, 2, 4, null }, WordvoteApp.TheFactory.TheGame.Records.Select(r => r.Marks));
                Assert.Equal(7, WordvoteApp.TheRegister.Players[0].Marks);
                Assert.True(WordvoteApp.TheApplication.IsSaved);

                WordvoteApp.TheApplication.Save(second);
                // Comparing the texts of the two saves shows that nothing was lost or reordered in
                // the save-open-save cycle.
                Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }

        /// <summary>
        /// Job 3: a file cut short does not open and leaves an empty quiz with no current file, so
        /// the next save cannot overwrite the file that was open before.
        /// </summary>
        [Fact]
        public void FileCutShortLeavesAnEmptyQuizWithNoCurrentFile()
        {
            NewSingletons();
            WordvoteApp.TheApplication = new WordvoteApplication();
            WordvoteApp.TheFactory.TheQuiz.Items.Add(CapitalQuestion("Capital of France?"));
            WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = "Ann" });
            string good = Path.GetTempFileName(), damaged = Path.GetTempFileName();
            try
            {
                WordvoteApp.TheApplication.Save(good);
                string text = File.ReadAllText(good);
                // The text is cut just before the identities element opens, so the items were
                // fully written but the file stops part way.
                File.WriteAllText(damaged, text.Substring(0, text.IndexOf("<" + MILATOR.Wordvote.Properties.Xml.IdentitiesElement)));

                Assert.ThrowsAny<System.Exception>(() => WordvoteApp.TheApplication.Open(damaged));
                // The question had been written before the cut, so an empty list shows that what
                // was read before the failure is thrown away.
                Assert.Empty(WordvoteApp.TheFactory.TheQuiz.Items);
                Assert.Empty(WordvoteApp.TheRegister.Identities);
                Assert.Null(WordvoteApp.TheFactory.CurrentFileName);
                Assert.True(WordvoteApp.TheApplication.IsSaved);
            }
            finally
            {
                File.Delete(good);
                File.Delete(damaged);
            }
        }

        /// <summary>
        /// Job 3: a quiz of more than a hundred questions opens whole.
        /// </summary>
        [Fact]
        public void QuizOfMoreThanAHundredQuestionsOpensWhole()
        {
            NewSingletons();
            WordvoteApp.TheApplication = new WordvoteApplication();
            // 101 is one past a hundred.
            for (int i = 0; i < 101; i++)
                WordvoteApp.TheFactory.TheQuiz.Items.Add(CapitalQuestion("Question " + i));
            string file = Path.GetTempFileName();
            try
            {
                WordvoteApp.TheApplication.Save(file);
                NewSingletons();
                WordvoteApp.TheApplication.Open(file);

                Assert.Equal(101, WordvoteApp.TheFactory.TheQuiz.Items.Count);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Job 3: a file saved after a vote under English (United States) opens under Russian with
        /// the same date and time.
        /// </summary>
        [Fact]
        public void FileSavedUnderOneCultureOpensUnderAnother()
        {
            NewSingletons();
            WordvoteApp.TheApplication = new WordvoteApplication();
            // Start sets DateStarted, which is the value carried through the file.
            WordvoteApp.TheFactory.TheGame.Start();
            System.DateTime started = WordvoteApp.TheFactory.TheGame.DateStarted;
            var saved = Thread.CurrentThread.CurrentCulture;
            string file = Path.GetTempFileName();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                WordvoteApp.TheApplication.Save(file);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
                NewSingletons();
                WordvoteApp.TheApplication.Open(file);

                // Only whole minutes are expected back, for example 10:42:37.5 compares as
                // 10:42:00, because the ticks beyond the last full minute are subtracted.
                Assert.Equal(started.AddTicks(-(started.Ticks % System.TimeSpan.TicksPerMinute)), WordvoteApp.TheFactory.TheGame.DateStarted);
            }
            finally
            {
                // The culture belongs to the test runner's thread, so it is put back even when an
                // assertion fails.
                Thread.CurrentThread.CurrentCulture = saved;
                File.Delete(file);
            }
        }

        /// <summary>
        /// Job 2: a character the handset cannot show is reported; the same item without it is clean.
        /// </summary>
        [Fact]
        public void CharacterTheHandsetCannotShowIsReported()
        {
            var item = CapitalQuestion("Capital of 中国?");
            item.TestForErrors();
            // The report names the offending character itself.
            Assert.Contains("中", item.ErrorReport);

            item.Question = "Capital of China?";
            item.TestForErrors();
            // A clean item leaves ErrorReport null rather than empty.
            Assert.Null(item.ErrorReport);
        }
    }
}
