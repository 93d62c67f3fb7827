namespace MILATOR.Response.Wordpad.Interface.Font
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The handset fonts in their plainest form: one-byte glyph codes and glyph widths per size.
    /// Codes 0x20-0x7E are ASCII, 0x09 a tab, 0x80 upward the Extended characters in order.
    /// </summary>
    public static class FontHelper
    {
        internal const string Cyrillic = "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯабвгдежзийклмнопрстуфхцчшщъыьэюяЁё";

        internal const string Latvian = "ĀāČčĒēĢģĪīĶķĻļŅņŠšŪūŽž";

        /// <summary>
        /// Characters past ASCII; the box is the check mark of list answers.
        /// </summary>
        private const string Extended = Cyrillic + Latvian + "□";

        private const string Narrow = " il.,:;'!|`Ij";

        private const string Wide = "mwMW@%ЖШЩЮЫжшщюы";

        // Glyph height by FontSizeEnum value; widths follow from it.
        private static readonly int[] Heights = { 7, 8, 10, 10, 12, 14, 16, 20, 22, 24 };

        /// <summary>
        /// Whether the loaded keyboard types characters past ASCII.
        /// </summary>
        public static bool IsExtendedAllowed { get; internal set; }

        /// <summary>
        /// Keyboard 0 English, 1 Russian, 2 Latvian.
        /// </summary>
        internal static IEnumerable<char> GetKeyboardCharacters(int keyboard)
        {
            for (char c = ' '; c <= '~'; c++)
            {
                yield return c;
            }
            string extra = keyboard == 1 ? Cyrillic : keyboard == 2 ? Latvian : string.Empty;
            foreach (char c in extra + "□")
            {
                yield return c;
            }
        }

        internal static bool IsKnown(char c)
        {
            return c == '\t' || (c >= ' ' && c <= '~') || Extended.IndexOf(c) >= 0;
        }

        /// <summary>
        /// The characters a teacher may write: printable ASCII and the Russian and Latvian letters.
        /// </summary>
        internal static bool IsDisplayable(char c)
        {
            return (c >= ' ' && c <= '~') || Cyrillic.IndexOf(c) >= 0 || Latvian.IndexOf(c) >= 0;
        }

        /// <summary>
        /// Unknown characters are sent as '?'.
        /// </summary>
        internal static byte GetCode(char c)
        {
            if (c == '\t' || (c >= ' ' && c <= '~'))
            {
                return (byte)c;
            }
            int index = Extended.IndexOf(c);
            return index < 0 ? (byte)'?' : (byte)(0x80 + index);
        }

        internal static string Decode(byte[] codes, int index, int count)
        {
            var text = new StringBuilder(count);
            for (int i = index; i < index + count; i++)
            {
                byte code = codes[i];
                text.Append(code >= 0x80 && code - 0x80 < Extended.Length ? Extended[code - 0x80] : (char)code);
            }
            return text.ToString();
        }

        /// <summary>
        /// Advance in pixels, with one pixel between glyphs; a tab takes the stream's tab space,
        /// so it measures 0 here.
        /// </summary>
        internal static int GetWidth(char c, FontSizeEnum size)
        {
            if (c == '\t')
            {
                return 0;
            }
            int height = Heights[(int)size];
            int width = Narrow.IndexOf(c) >= 0 ? height * 3 / 10 : Wide.IndexOf(c) >= 0 ? height * 9 / 10 : height * 6 / 10;
            if (size == FontSizeEnum.bold)
            {
                width++;
            }
            return Math.Max(width, 1) + 1;
        }

        internal static int Measure(string text, FontSizeEnum size)
        {
            int width = 0;
            foreach (char c in text)
            {
                width += GetWidth(c, size);
            }
            return width;
        }

        internal static IEnumerable<FontSizeEnum> Sizes
        {
            get
            {
                for (int i = 0; i < Heights.Length; i++)
                {
                    if (Enum.IsDefined(typeof(FontSizeEnum), (byte)i))
                    {
                        yield return (FontSizeEnum)i;
                    }
                }
            }
        }
    }
}
