/*
 * These tests check how answers are normalised before matching, how zero-based indexes become
 * ordinals, and how rank-order results are built from game records. The stemming and rank tests
 * use fresh objects only. The analyser test reads records from the game held by the static
 * WordvoteApp factory, so it first installs a new factory and register. Its "WordvoteApp"
 * collection keeps it from running alongside other classes that share those statics.
 */
using MILATOR.Response.View;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.View;
using Xunit;

namespace MILATOR.Tests.Results
{
    public class StemmerTests
    {
        /// <summary>
        /// Job: an accepted answer matches a submission that differs in endings, punctuation,
        /// case and common words, and only while endings are ignored.
        /// </summary>
        [Fact]
        public void AcceptedAnswerMatchesOtherEndingsOnlyWhenEndingsAreIgnored()
        {
            var item = new AcceptedAnswerItem { IgnorePunctuation = true, IgnoreStopWords = true };
            item.Subitems.Add(new ChoiceSubitem("run dogs", 2));

            // With endings kept, "running" does not match "run" and "dog" does not match "dogs",
            // so no subitem matches and the result is null.
            Assert.Null(item.GetMarkIndex("The running dog!"));
            item.IgnoreEndings = true;
            // With endings removed as well, both forms reduce to one stem, so the only subitem,
            // index 0, matches.
            Assert.Equal(0, item.GetMarkIndex("The running dog!"));
        }

        /// <summary>
        /// Jobs 5, 7, 8: with common words ignored, an accepted answer that holds one gives its
        /// marks with or without that word.
        /// </summary>
        [Fact]
        public void CommonWordsAreIgnoredInTheAcceptedAnswerToo()
        {
            var item = new AcceptedAnswerItem { IgnoreCase = true, IgnoreStopWords = true };
            item.Subitems.Add(new ChoiceSubitem("The Nile", 2));

            // Case and the common word "The" are dropped on both sides, so "nile" earns the same 2
            // marks.
            Assert.Equal(2, item.Mark("The Nile"));
            Assert.Equal(2, item.Mark("nile"));
        }

        [Theory]
        [InlineData("ponies", "pony")]
        [InlineData("hoping", "hope")]
        [InlineData("running", "runs")]
        [InlineData("boxes", "box")]
        [InlineData("agreed", "agree")]
        [InlineData("debated", "debate")]
        public void WordFormsShareOneStem(string a, string b)
        {
            var stemmer = new Stemmer();
            Assert.Equal(stemmer.RemoveEnding(a), stemmer.RemoveEnding(b));
        }

        [Fact]
        public void EndingsGoButCaseCommonWordsAndShortWordsStay()
        {
            // "Running" loses its ending but keeps its capital, "dogs" becomes "dog", "This" is
            // untouched and the full stop stays.
            Assert.Equal("This Run dog.", new Stemmer().RemoveEnding("This Running dogs."));
        }

        [Theory]
        [InlineData("  Hello,   World!! ", "hello world")]
        [InlineData("(-3.5)", "-3.5")]
        [InlineData("Don't!", "don't")]
        public void StripDownKeepsPunctuationOnlyInsideWords(string response, string expected)
        {
            // Outer spaces are trimmed, runs of spaces fold to one, case is lowered, and edge
            // punctuation goes; the minus sign, decimal point and apostrophe survive because they
            // sit inside a word.
            Assert.Equal(expected, new Stemmer().StripDown(response));
        }

        [Fact]
        public void RemovePunctuationDropsItEverywhereAndFoldsSpaces()
        {
            // Unlike StripDown, the apostrophe inside the word goes too, the lone dash vanishes
            // with its extra space, and case is kept.
            Assert.Equal("Dont stop", new Stemmer().RemovePunctuation(" Don't - stop! "));
        }
    }

    public class RankTests
    {
        [Theory]
        [InlineData(0, "1st")]
        [InlineData(1, "2nd")]
        [InlineData(2, "3rd")]
        [InlineData(3, "4th")]
        [InlineData(10, "11th")]
        [InlineData(20, "21st")]
        public void FormatAsRankGivesOrdinalOfZeroBasedIndex(int index, string expected)
        {
            // The index is zero-based, so 10 gives "11th" rather than "11st", while 20 gives
            // "21st".
            Assert.Equal(expected, index.FormatAsRank());
        }
    }

    [Collection("WordvoteApp")]
    public class RankOrderAnalyserTests
    {
        /// <summary>
        /// Job: the rank-order results count, per subitem, the participants who put it in its
        /// place, and list each participant's order with marks.
        /// </summary>
        [Fact]
        public void CountsSubitemsInTheirPlaceAndListsEachOrder()
        {
            // Fresh singletons keep records from other tests out of TheGame, which the analyser
            // reads.
            WordvoteApp.TheFactory = new WordvoteFactory();
            WordvoteApp.TheRegister = new Register();
            var item = new RankOrderItem { Question = "Order these", Marks = 3 };
            item.Subitems.Add(new ChoiceSubitem("A", 0));
            item.Subitems.Add(new ChoiceSubitem("B", 0));
            item.Subitems.Add(new ChoiceSubitem("C", 0));
            var first = WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(2001, 0));
            var second = WordvoteApp.TheRegister.CreatePlayer(new WordpadDeviceNode(2002, 0));
            WordvoteApp.TheFactory.TheGame.Records.Add(new RankOrderRecord(first, item, new[] { 0, 1, 2 }, 0));
            WordvoteApp.TheFactory.TheGame.Records.Add(new RankOrderRecord(second, item, new[] { 1, 0, 2 }, 0));

            var analyser = new RankOrderAnalyser { LinkedItem = item };
            analyser.Build(AnalyserBuildEnum.All);

            // A is first only in the first order and B is second only there, so each counts 1,
            // while C is third in both orders and counts 2.
            Assert.Equal(new[] { 1, 1, 2 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(analyser.SummaryData, r => r.Value)));
            Assert.Equal("1st", analyser.GetPositionLabel(0));
            Assert.False(analyser.IsSummaryProportional);
            // The number in brackets is the marks: the first order earns all 3 of the item's
            // marks, and the swapped order in the next row earns 0.
            Assert.Equal("A, B, C (3)", analyser.DetailedData[0].Column1);
            Assert.Equal("B, A, C (0)", analyser.DetailedData[1].Column1);
            Assert.True(analyser.IsUpToDate);

            // Clear and a new vote reset the records: the item is marked changed, so its results
            // are built again.
            WordvoteApp.TheFactory.TheGame.Reset();
            Assert.True(item.HasChanged);
        }
    }
}
