/*
 * Checks WordpadString line wrapping by glyph width, the maxLines cut-off, paragraph line breaks
 * and appended tabs. It also checks the static ValidateForDisplay and FilterForTyping methods and
 * the exclusion strings they fill. Normal builds black text in the Normal font, so the pixel
 * widths below are those of that font.
 */
using MILATOR.Response.Wordpad.Interface;
using Xunit;

namespace MILATOR.Tests.Wordpad
{
    public class WordpadStringTests
    {
        static WordpadString Normal(string text, int width, int maxLines, bool isParagraph = false)
        {
            return new WordpadString(text, ColourEnum.Black, FontSizeEnum.Normal, width, maxLines, isParagraph);
        }

        [Fact]
        public void WrapsWordsByGlyphWidthAndCutsAtMaxLines()
        {
            // Normal glyphs: 'a' and 'b' take 7 px, a space 4, so "aaa bbb" is 46 px.
            Assert.Equal(1, Normal("aaa bbb", 46, 5).DataStreamCount);
            // One pixel short of 46, the text wraps after "aaa"; Width is the widest line, 3 × 7 =
            // 21.
            WordpadString wrapped = Normal("aaa bbb", 45, 5);
            Assert.Equal(2, wrapped.DataStreamCount);
            Assert.Equal(21, wrapped.Width);
            Assert.False(wrapped.IsOverrun);

            // At 30 px each word needs its own line, so three words exceed two lines: IsOverrun is
            // set, but ToString keeps the full text.
            WordpadString cut = Normal("aaa bbb ccc", 30, 2);
            Assert.Equal(2, cut.DataStreamCount);
            Assert.True(cut.IsOverrun);
            Assert.Equal("aaa bbb ccc", cut.ToString());

            // A word wider than the line is broken between glyphs; width 0 never wraps.
            WordpadString word = Normal("abcdefghij", 30, 9);
            Assert.Equal(3, word.DataStreamCount);
            Assert.True(word.Width <= 30);
            Assert.Equal(1, Normal("aaa bbb ccc ddd eee fff ggg hhh", 0, 1).DataStreamCount);
            // Empty text yields no lines.
            Assert.Equal(0, Normal("", 30, 2).DataStreamCount);
        }

        [Fact]
        public void ParagraphTextKeepsItsLineBreaksAndAppendsGoOnTheLastLine()
        {
            // Only paragraph text keeps CR LF as a line break; with width 0, the other string
            // stays on one line.
            Assert.Equal(2, Normal("aaa\r\nbbb", 0, 5, true).DataStreamCount);
            Assert.Equal(1, Normal("aaa\r\nbbb", 0, 5, false).DataStreamCount);

            WordpadString tabbed = Normal(string.Empty, 30, 1);
            tabbed.AppendString("1");
            tabbed.AppendTabs(2);
            tabbed.AppendString("10");
            // The appended string, two tabs and the number stay on the single allowed line without
            // overrun.
            Assert.Equal(1, tabbed.DataStreamCount);
            Assert.False(tabbed.IsOverrun);
            Assert.Equal("1\t\t10", tabbed.ToString());
        }

        [Fact]
        public void ValidateForDisplayReportsEachCharacterOutsideTheFontsOnce()
        {
            // The exclusion string is static and accumulates, so it is cleared first.
            WordpadString.ValidateForDisplayExclusions = string.Empty;
            // Every character here is displayable, so the method returns false and records
            // nothing.
            Assert.False(WordpadString.ValidateForDisplay("Hello, Привет Ёж! Rīga, Čaks ž.\r\n~"));
            Assert.Equal(string.Empty, WordpadString.ValidateForDisplayExclusions);

            Assert.True(WordpadString.ValidateForDisplay("café €5 €6"));
            // It returns true when something is excluded; é and € are recorded once each, although
            // € appears twice.
            Assert.Equal("é€", WordpadString.ValidateForDisplayExclusions);
        }

        [Fact]
        public void FilterForTypingRemovesAndRecordsWhatCannotBeTyped()
        {
            WordpadString.FilterForTypingExclusions = string.Empty;
            string name = "Zoë O’Neil";
            // True means characters were removed; the name is rewritten through ref and each
            // removed character is recorded.
            Assert.True(WordpadString.FilterForTyping(ref name));
            Assert.Equal("Zo ONeil", name);
            Assert.Equal("ë’", WordpadString.FilterForTypingExclusions);

            string latvian = "Jānis Šķēle";
            // Every Latvian letter here can be typed, so nothing is removed and false is returned.
            Assert.False(WordpadString.FilterForTyping(ref latvian));
            Assert.Equal("Jānis Šķēle", latvian);
        }
    }
}
