using System;
using System.Linq;
using System.Text;

namespace MILATOR.Response.View
{
    /// <summary>
    /// English light stemming (plural, past, -ing and final-e endings, after Porter's steps 1 and
    /// 5a), used to match accepted answers and to group free-text answers. Holds no state but the
    /// common-word list, so one instance can be shared.
    /// </summary>
    public class Stemmer
    {
        private string[] commonWords;

        /// <summary>
        /// Drops punctuation and symbols, folds runs of white space into one space and trims; for
        /// example "Red, car!" gives "Red car".
        /// </summary>
        public string RemovePunctuation(string text)
        {
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (!char.IsPunctuation(c) && !char.IsSymbol(c))
                    result.Append(c);
            }
            return FoldSpaces(result.ToString());
        }

        /// <summary>
        /// Strips the ending of every word and keeps everything else, case included; for example
        /// "Running dogs." gives "Run dog.". Common words are left as they are, so that they can
        /// still be recognised afterwards.
        /// </summary>
        public string RemoveEnding(string text)
        {
            var result = new StringBuilder(text.Length);
            int start = 0;
            while (start < text.Length)
            {
                int end = start;
                while (end < text.Length && char.IsLetter(text[end]))
                    end++;

                if (end > start)
                {
                    result.Append(StemWord(text.Substring(start, end - start)));
                    start = end;
                }
                else
                {
                    result.Append(text[start]);
                    start++;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Normalises a response for grouping and display: lower case, single spaces, and no
        /// punctuation at the ends of words; punctuation inside a word ("3.5", "don't") and a sign
        /// before a number ("-2") stay.
        /// </summary>
        public string StripDown(string text)
        {
            string[] words = FoldSpaces(text.ToLower()).Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                int start = 0;
                int end = word.Length;
                while (start < end && IsStrippable(word[start])
                    && !(IsSign(word[start]) && start + 1 < end && char.IsDigit(word[start + 1])))
                    start++;
                while (end > start && IsStrippable(word[end - 1]))
                    end--;
                words[i] = word.Substring(start, end - start);
            }
            return string.Join(" ", words.Where(w => w.Length > 0));
        }

        private static bool IsStrippable(char c)
        {
            return char.IsPunctuation(c) || char.IsSymbol(c);
        }

        private static bool IsSign(char c)
        {
            return c == '-' || c == '+';
        }

        private static string FoldSpaces(string text)
        {
            return string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        }

        private bool IsCommonWord(string word)
        {
            if (commonWords == null)
                commonWords = MILATOR.Wordvote.Properties.Resources.CommonWords.Split(',');

            return commonWords.Any(w => string.Compare(w.Trim(), word, StringComparison.CurrentCultureIgnoreCase) == 0);
        }

        /// <summary>
        /// Porter's step 1 and final-e rule on one word: "ponies" and "pony" give "poni", "hoping"
        /// and "hope" give "hope", "running" gives "run", "boxes" gives "box". Words of three
        /// letters or fewer are kept.
        /// </summary>
        private string StemWord(string word)
        {
            if (word.Length <= 3 || IsCommonWord(word))
                return word;

            string lower = word.ToLowerInvariant();
            string stem = lower;

            // Plurals
            if (stem.EndsWith("sses") || stem.EndsWith("ies"))
                stem = stem.Substring(0, stem.Length - 2);
            else if (stem.EndsWith("s") && !stem.EndsWith("ss") && !stem.EndsWith("us") && !stem.EndsWith("is"))
                stem = stem.Substring(0, stem.Length - 1);

            // Past and progressive forms
            if (stem.EndsWith("eed"))
            {
                if (Measure(stem.Substring(0, stem.Length - 3)) > 0)
                    stem = stem.Substring(0, stem.Length - 1);
            }
            else if ((stem.EndsWith("ed") && HasVowel(stem.Substring(0, stem.Length - 2)))
                || (stem.EndsWith("ing") && HasVowel(stem.Substring(0, stem.Length - 3))))
            {
                stem = stem.Substring(0, stem.Length - (stem.EndsWith("ed") ? 2 : 3));

                if (stem.EndsWith("at") || stem.EndsWith("bl") || stem.EndsWith("iz"))
                    stem += "e";
                else if (EndsWithDoubleConsonant(stem) && !stem.EndsWith("l") && !stem.EndsWith("s") && !stem.EndsWith("z"))
                    stem = stem.Substring(0, stem.Length - 1);
                else if (Measure(stem) == 1 && EndsWithCvc(stem))
                    stem += "e";
            }

            // A final y after a vowel-bearing stem becomes i, so that "pony" meets "ponies".
            if (stem.EndsWith("y") && HasVowel(stem.Substring(0, stem.Length - 1)))
                stem = stem.Substring(0, stem.Length - 1) + "i";

            // A final e goes unless it follows a short stem ("hope" keeps it, "debate" loses it).
            if (stem.EndsWith("e"))
            {
                string withoutE = stem.Substring(0, stem.Length - 1);
                int measure = Measure(withoutE);
                if (measure > 1 || (measure == 1 && !EndsWithCvc(withoutE)))
                    stem = withoutE;
            }

            // The kept part of the word keeps its case; added letters are lower case.
            int kept = 0;
            while (kept < stem.Length && kept < lower.Length && stem[kept] == lower[kept])
                kept++;
            return word.Substring(0, kept) + stem.Substring(kept);
        }

        private static bool IsConsonant(string word, int i)
        {
            switch (word[i])
            {
                case 'a': case 'e': case 'i': case 'o': case 'u':
                    return false;
                case 'y':
                    return i == 0 || !IsConsonant(word, i - 1);
                default:
                    return true;
            }
        }

        private static bool HasVowel(string word)
        {
            for (int i = 0; i < word.Length; i++)
            {
                if (!IsConsonant(word, i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The number of vowel-consonant sequences: "tree" 0, "trouble" 1, "troubles" 2.
        /// </summary>
        private static int Measure(string word)
        {
            int count = 0;
            bool previousIsVowel = false;
            for (int i = 0; i < word.Length; i++)
            {
                bool isVowel = !IsConsonant(word, i);
                if (previousIsVowel && !isVowel)
                    count++;
                previousIsVowel = isVowel;
            }
            return count;
        }

        private static bool EndsWithDoubleConsonant(string word)
        {
            int n = word.Length;
            return n >= 2 && word[n - 1] == word[n - 2] && IsConsonant(word, n - 1);
        }

        /// <summary>
        /// Consonant-vowel-consonant at the end, the last not w, x or y: "hop", not "snow".
        /// </summary>
        private static bool EndsWithCvc(string word)
        {
            int n = word.Length;
            return n >= 3 && IsConsonant(word, n - 3) && !IsConsonant(word, n - 2) && IsConsonant(word, n - 1)
                && "wxy".IndexOf(word[n - 1]) < 0;
        }
    }
}
