/*
 * Cuts a string at the first or last occurrence of a character, returning the text unchanged when
 * the character is absent.
 */
namespace MILATOR.Wordvote.Toolbox
{
    static class StringExtensions
    {
        /// <summary>
        /// Keeps the text before the first splitter, so "a.b.c" with '.' gives "a".
        /// </summary>
        public static string TruncateAt(this string text, char splitter)
        {
            var index = text.IndexOf(splitter);
            if (index == -1)
            {
                return text;
            }

            return text.Substring(0, index);
        }

        /// <summary>
        /// Keeps the text after the last splitter, so "a.b.c" with '.' gives "c". A trailing
        /// splitter gives "".
        /// </summary>
        public static string TruncateBefore(this string text, char splitter)
        {
            var index = text.LastIndexOf(splitter);
            if (index == -1)
            {
                return text;
            }

            return text.Substring(index + 1);
        }
    }
}
