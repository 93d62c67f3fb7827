using System.IO;
using System.Linq;
using ClosedXML.Excel;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.View;
using Xunit;

namespace MILATOR.Tests.Export
{
    /// <summary>
    /// A quiz of three questions (choice, rank order, text entry) answered by two of three
    /// imported participants: Ann picks Paris, ranks A, B, C and types "Say "hi""; Ben picks Rome,
    /// ranks B, A, C and types nothing; Cy is absent.
    /// </summary>
    [Collection("WordvoteApp")]
    public class ExportTests
    {
        readonly MultipleChoiceItem choice = new MultipleChoiceItem { Question = "Capital of France?" };
        readonly RankOrderItem rank = new RankOrderItem { Question = "Order these", Marks = 3 };
        readonly OpenEndedItem text = new OpenEndedItem { Question = "Say something" };

        class Log : CsvLogExportFormat
        {
            public string Of(Item item, string delimiter) { return GetLogOutput(item, delimiter); }
        }

        class Summary : ClipboardSummaryExportFormat
        {
            public string Of(Item item, string delimiter) { return GetSummaryOutput(item, delimiter); }
        }

        public ExportTests()
        {
            WordvoteApp.TheFactory = new WordvoteFactory { CurrentFileName = "Capitals.wvq" };
            WordvoteApp.TheRegister = new Register();
            WordvoteApp.TheApplication = new WordvoteApplication();
            choice.Subitems.Add(new ChoiceSubitem("Paris", 2));
            choice.Subitems.Add(new ChoiceSubitem("Rome", 0));
            choice.Subitems.Add(new ChoiceSubitem("Oslo", 0));
            foreach (string label in new[] { "A", "B", "C" })
                rank.Subitems.Add(new ChoiceSubitem(label, 0));
            foreach (Item item in new Item[] { choice, rank, text })
                WordvoteApp.TheFactory.TheQuiz.Items.Add(item);
            foreach (string name in new[] { "Ann Lee 101", "Ben Okafor 102", "Cy Park 103" })
            {
                string[] parts = name.Split(' ');
                WordvoteApp.TheRegister.Identities.Add(new Identity { Forename = parts[0], Surname = parts[1], UniqueId = parts[2], ImportOrder = WordvoteApp.TheRegister.Identities.Count });
            }
            var ann = Join(4001, 0);
            var ben = Join(4002, 1);
            var records = WordvoteApp.TheFactory.TheGame.Records;
            records.Add(new MultipleChoiceRecord(ann, choice, new[] { true, false, false }, 0));
            records.Add(new MultipleChoiceRecord(ben, choice, new[] { false, true, false }, 0));
            records.Add(new RankOrderRecord(ann, rank, new[] { 0, 1, 2 }, 0));
            records.Add(new RankOrderRecord(ben, rank, new[] { 1, 0, 2 }, 0));
            records.Add(new OpenEndedRecord(ann, text, "Say \"hi\"", 0));
        }

        /// <summary>A participant picks an imported name on the handset.</summary>
        static WordVotePlayer Join(uint address, int identity)
        {
            var player = WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(address, 0), null, typeof(WordvoteGameNode));
            var node = (WordvoteGameNode)player.GameNode;
            node.IdentityChoices = WordvoteApp.TheRegister.Identities.ToArray();
            node.IdentityIndex = identity;
            Assert.True(node.AssumeIdentity());
            return player;
        }

        /// <summary>Excel shown: the stand-in has saved the workbook it made (read once).</summary>
        static XLWorkbook Shown()
        {
            string path = Path.Combine(Path.GetTempPath(), "Book1.xlsx");
            var book = new XLWorkbook(path);
            File.Delete(path);
            book.RecalculateAllFormulas();
            return book;
        }

        static string Row(IXLWorksheet sheet, int row, int columns)
        {
            return string.Join("|", Enumerable.Range(1, columns).Select(c => sheet.Cell(row, c).GetFormattedString()));
        }

        /// <summary>
        /// Job: the quiz exports as a summary sheet and one sheet per question, each with a row per
        /// imported participant at its import position and the answers of those who voted (the
        /// choice question's chart is made too, but the stand-in keeps charts in memory only).
        /// </summary>
        [Fact]
        public void QuizExportsAsSummaryAndOneSheetPerQuestion()
        {
            new ExcelExportFormat().Export(WordvoteApp.TheFactory.TheQuiz);

            using (var book = Shown())
            {
                Assert.Equal(new[] { "Summary", "Q1", "Q2", "Q3" }, book.Worksheets.Select(s => s.Name).ToArray());
                var summary = book.Worksheet("Summary");
                Assert.Equal("Summary|Sheet 1 of 4", Row(summary, 1, 2));
                Assert.Equal("Title|Capitals||Question|Capital of France?|Order these|Say something", Row(summary, 4, 7));
                Assert.Equal("Ann|Lee|101|5|Paris|A, B, C|Say \"hi\"", Row(summary, 13, 7));
                Assert.Equal("Ben|Okafor|102|0|Rome|B, A, C|", Row(summary, 14, 7));
                Assert.Equal("Cy|Park|103|||||", Row(summary, 15, 8));
                Assert.Equal("Q1!D13+Q2!D13+Q3!D13", summary.Cell(13, 4).FormulaA1);

                var q1 = book.Worksheet("Q1");
                Assert.Equal("Multiple choice|Sheet 2 of 4", Row(q1, 1, 2));
                Assert.Equal("Question|Capital of France?| ||Title||Paris|Rome|Oslo", Row(q1, 4, 9));
                Assert.Equal("Ann|Lee|101|2|0|0|1|0|0", Row(q1, 13, 9));
                Assert.Equal("Ben|Okafor|102|0|0|0|0|1|0", Row(q1, 14, 9));
                Assert.Equal("Cy|Park|103||||||", Row(q1, 15, 9));
                Assert.Equal("Ann|Lee|101|3|0|0|A|B|C|1", Row(book.Worksheet("Q2"), 13, 10));
                Assert.Equal("Ben|Okafor|102|0||1|||", Row(book.Worksheet("Q3"), 14, 9));
            }
            // Past the last rank there is no detail.
            Assert.Null(rank.GetResponseDetail(WordvoteApp.TheFactory.TheGame.Records.Where(r => r.SourceItem == rank).Take(1).ToArray(), 3));
        }

        /// <summary>
        /// Job: one question exports alone as sheet 1 of 1, named by its number, with a row per
        /// participant even when none picked an imported name.
        /// </summary>
        [Fact]
        public void OneQuestionExportsAloneWithARowPerParticipant()
        {
            // No class list: the players typed their names, so they have no export order of their own.
            WordvoteApp.TheRegister.Identities.Clear();
            foreach (var player in WordvoteApp.TheRegister.Players)
                player.ExportOrder = 0;

            new ExcelExportFormat().Export(choice, 1);

            using (var book = Shown())
            {
                var sheet = book.Worksheets.Single();
                Assert.Equal("Q1", sheet.Name);
                Assert.Equal("Multiple choice|Sheet 1 of 1", Row(sheet, 1, 2));
                Assert.Equal("Ann|Lee|101|2", Row(sheet, 13, 4));
                Assert.Equal("Ben|Okafor|102|0", Row(sheet, 14, 4));
            }
        }

        /// <summary>
        /// Per question: responses counted per column (choices by number, rank order by matching
        /// the row 4 label, text by being there), marks from row 6 (rank order's all-in-order
        /// bonus), maximum mark, % correct of maximum × participants and % no answer; the
        /// summary adds the questions up and averages % no answer.
        /// </summary>
        [Fact]
        public void MarksAndPercentagesAreWorkedOutPerQuestionAndForTheQuiz()
        {
            new ExcelExportFormat().Export(WordvoteApp.TheFactory.TheQuiz);

            using (var book = Shown())
            {
                // Column B rows 5 to 10 (participants, responses, maximum mark, marks, % correct,
                // % no answer), then row 5 (counts) and row 6 (mark scheme) from F (no answer) to
                // the last column: I (third choice), J (rank order bonus), G (one text entry).
                string[] expected =
                {
                    "2|2|2|2|50.0%|0.0%  0|1|1|0  0|2|0|0",
                    "2|4|3|3|50.0%|0.0%  0|1|1|2|1  0|0|0|0|3",
                    "2|1|0|0||50.0%  1|1  0|0",
                };
                int[] lastColumn = { 9, 10, 7 };
                for (int q = 0; q < 3; q++)
                {
                    var sheet = book.Worksheet("Q" + (q + 1));
                    string totals = string.Join("|", Enumerable.Range(5, 6).Select(r => sheet.Cell(r, 2).GetFormattedString()));
                    string counts = string.Join("|", Enumerable.Range(6, lastColumn[q] - 5).Select(c => sheet.Cell(5, c).GetFormattedString()));
                    string scheme = string.Join("|", Enumerable.Range(6, lastColumn[q] - 5).Select(c => sheet.Cell(6, c).GetFormattedString()));
                    Assert.Equal(expected[q], totals + "  " + counts + "  " + scheme);
                }

                var summary = book.Worksheet("Summary");
                Assert.Equal("2|5|5|50.0%|16.7%", string.Join("|", Enumerable.Range(6, 5).Select(r => summary.Cell(r, 2).GetFormattedString())));
            }
        }

        /// <summary>
        /// Job: the log (CSV file, or tab-separated on the clipboard) has a quoted line per answer
        /// with its participant, quotes doubled; the summary a line per choice with its count.
        /// </summary>
        [Fact]
        public void LogAndSummaryTextsHaveAQuotedLinePerAnswerAndPerChoice()
        {
            Assert.Equal("\"Choice\",\"Participant\"\n\"Paris (2)\",\"Ann Lee\"\n\"Rome (0)\",\"Ben Okafor\"\n", new Log().Of(choice, ",").Replace("\r", ""));
            Assert.Equal("\"Text\"\t\"Participant\"\n\"Say \"\"hi\"\"\"\t\"Ann Lee\"\n", new Log().Of(text, "\t").Replace("\r", ""));
            Assert.Equal("\"Choice\",\"Count\"\n\"Paris\",\"1\"\n\"Rome\",\"1\"\n\"Oslo\",\"0\"\n", new Summary().Of(choice, ",").Replace("\r", ""));
            Assert.Equal(string.Empty, new Summary().Of(new ReadMeItem(), "\t"));
        }
    }
}
