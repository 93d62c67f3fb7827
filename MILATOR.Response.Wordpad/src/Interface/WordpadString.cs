namespace MILATOR.Response.Wordpad.Interface
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using MILATOR.Response.Wordpad.Interface.Font;
    using MILATOR.Response.Wordpad.Interface.Pages;

    /// <summary>
    /// Text wrapped by glyph widths into lines ("data streams"). It is also a cursor over its
    /// lines: each paint command that takes it uses the next line, starting again after the last.
    /// </summary>
    public class WordpadString
    {
        private readonly StringBuilder text;
        private readonly List<string> lines = new List<string>();
        private int nextLine;

        public WordpadString(string text) : this(text, ColourEnum.Black, FontSizeEnum.Normal, 0, 1, false)
        {
        }

        /// <param name="width">Pixels per line; 0 for no limit.</param>
        /// <param name="maxLines">Lines kept; more set IsOverrun.</param>
        /// <param name="isParagraph">True to keep the text's own line breaks; otherwise they count as spaces.</param>
        public WordpadString(string text, ColourEnum colour, FontSizeEnum size, int width, int maxLines, bool isParagraph)
        {
            this.text = new StringBuilder(text ?? string.Empty);
            Colour = colour;
            Size = size;

            string plain = this.text.ToString().Replace("\r\n", "\n").Replace('\r', '\n');
            foreach (string paragraph in isParagraph ? plain.Split('\n') : new[] { plain.Replace('\n', ' ') })
            {
                Wrap(paragraph, width);
            }

            if (maxLines > 0 && lines.Count > maxLines)
            {
                IsOverrun = true;
                lines.RemoveRange(maxLines, lines.Count - maxLines);
            }
        }

        internal ColourEnum Colour { get; private set; }

        internal FontSizeEnum Size { get; private set; }

        public int DataStreamCount
        {
            get { return lines.Count; }
        }

        public bool IsOverrun { get; private set; }

        /// <summary>
        /// Pixels of the widest line.
        /// </summary>
        public int Width
        {
            get { return lines.Count == 0 ? 0 : lines.Max(l => FontHelper.Measure(l, Size)); }
        }

        /// <summary>
        /// Adds to the last line without wrapping (a tabbed line).
        /// </summary>
        public void AppendString(string s)
        {
            text.Append(s);
            if (lines.Count == 0)
            {
                lines.Add(s);
            }
            else
            {
                lines[lines.Count - 1] += s;
            }
        }

        public void AppendTabs(int count)
        {
            AppendString(new string('\t', count));
        }

        /// <summary>
        /// Puts the glyphs of this text among the page's font needs, without showing it. A font
        /// holds the same glyphs in every size, so isPriority changes nothing.
        /// </summary>
        public void Draw(WordpadPage page, bool isPriority)
        {
            if (page.Interface != null)
            {
                page.Interface.RequireCharacters(text.ToString());
            }
        }

        public override string ToString()
        {
            return text.ToString();
        }

        /// <summary>
        /// The next line, or an empty one when there are none.
        /// </summary>
        internal string NextLine()
        {
            if (lines.Count == 0)
            {
                return string.Empty;
            }
            string line = lines[nextLine % lines.Count];
            nextLine = (nextLine + 1) % lines.Count;
            return line;
        }

        private void Wrap(string paragraph, int width)
        {
            string line = string.Empty;
            foreach (string word in paragraph.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string candidate = line.Length == 0 ? word : line + " " + word;
                if (width <= 0 || FontHelper.Measure(candidate, Size) <= width)
                {
                    line = candidate;
                    continue;
                }

                if (line.Length != 0)
                {
                    lines.Add(line);
                }

                // A word wider than a line is broken between glyphs.
                line = word;
                while (FontHelper.Measure(line, Size) > width)
                {
                    int fit = 1;
                    while (fit < line.Length && FontHelper.Measure(line.Substring(0, fit + 1), Size) <= width)
                    {
                        fit++;
                    }
                    lines.Add(line.Substring(0, fit));
                    line = line.Substring(fit);
                }
            }

            if (line.Length != 0)
            {
                lines.Add(line);
            }
        }

        #region validation

        /// <summary>
        /// The characters ValidateForDisplay found, each once; callers reset it.
        /// </summary>
        public static string ValidateForDisplayExclusions { get; set; } = string.Empty;

        public static string ValidateForTypingExclusions { get; set; } = string.Empty;

        /// <summary>
        /// The characters FilterForTyping removed, each once; callers reset it.
        /// </summary>
        public static string FilterForTypingExclusions { get; set; } = string.Empty;

        /// <summary>
        /// True when the text has characters the handset cannot display; they are added to
        /// ValidateForDisplayExclusions. Line breaks are allowed.
        /// </summary>
        public static bool ValidateForDisplay(string text)
        {
            bool found = false;
            foreach (char c in text ?? string.Empty)
            {
                if (c != '\r' && c != '\n' && !FontHelper.IsDisplayable(c))
                {
                    found = true;
                    if ((ValidateForDisplayExclusions ?? string.Empty).IndexOf(c) < 0)
                    {
                        ValidateForDisplayExclusions += c;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Removes the characters that cannot be typed on a handset and adds them to
        /// FilterForTypingExclusions; true when any were removed.
        /// </summary>
        public static bool FilterForTyping(ref string text)
        {
            if (text == null)
            {
                return false;
            }

            var kept = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (FontHelper.IsDisplayable(c))
                {
                    kept.Append(c);
                }
                else if ((FilterForTypingExclusions ?? string.Empty).IndexOf(c) < 0)
                {
                    FilterForTypingExclusions += c;
                }
            }

            bool removed = kept.Length != text.Length;
            text = kept.ToString();
            return removed;
        }

        #endregion
    }
}
