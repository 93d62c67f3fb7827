/*
 * Marks free-text submissions against a list of accepted answers held as ChoiceSubitem children,
 * and validates that list. Four boolean properties choose which normalisation steps Compare
 * applies to both the submission and each accepted label before comparing them. These properties
 * are stored through the shared Property mechanism, so they are written and read with the item's
 * XML. GetMarkIndex, Mark and GetResponseDetail all go through Compare, and the first two stop at
 * the first matching choice in list order. RemoveCommonWords uses a word list that is loaded once
 * from resources and shared by every instance.
 */
using System;
using System.Linq;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.View;
using MILATOR.Wordvote.Interface;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.View;

namespace MILATOR.Wordvote.Logic
{
    class AcceptedAnswerItem : Item
    {
        /// <summary>
        /// Static, so one stemmer serves every AcceptedAnswerItem.
        /// </summary>
        private static Stemmer stemmer = new Stemmer();
        /// <summary>
        /// Holds the comma-separated common-word list from resources, split on first use in
        /// RemoveCommonWords and then cached for every instance. Entries are not trimmed, so they
        /// must match words exactly as stored.
        /// </summary>
        private static string[] commonWords = null;

        public override string XmlType { get { return Xml.AcceptedAnswerType; } }
        public override string QuestionTitle { get { return Resources.AcceptedAnswerQuestionLabel; } }
        /// <summary>
        /// There is one choice per accepted answer, so the count follows the subitem list.
        /// </summary>
        public override int ChoiceCount { get { return Subitems.Count; } }
        public override string AnswerTitle { get { return Resources.ExportAnswer; } }

        /// <summary>
        /// Overrides the numbered default label in Item and shows the choice's own text instead.
        /// </summary>
        public override string GetAnswerLabel(int index)
        {
            return Subitems[index].ToString();
        }

        /// <summary>
        /// By default case is ignored, while punctuation, endings and stop words are kept, unless
        /// the item's XML sets otherwise.
        /// </summary>
        private Property ignoreCaseProperty = new Property(Xml.IgnoreCaseProperty, typeof(bool), true);
        private Property ignorePunctuationProperty = new Property(Xml.IgnorePunctuationProperty, typeof(bool), false);
        private Property ignoreEndingsProperty = new Property(Xml.IgnoreEndingsProperty, typeof(bool), false);
        private Property ignoreStopWordsProperty = new Property(Xml.IgnoreStopWordsProperty, typeof(bool), false);

        /// <summary>
        /// The array order is the order in which properties are written to XML, and only these tags
        /// are accepted when reading. The question and attachment properties come from Item.
        /// </summary>
        public AcceptedAnswerItem()
        {
            Properties = new Property[] { questionProperty, powerPointProperty,
                ignoreCaseProperty, ignorePunctuationProperty, ignoreEndingsProperty, ignoreStopWordsProperty };
        }

        protected override Type ChildType { get { return typeof(ChoiceSubitem); } }
        public override int MarkableChoiceCount { get { return 1; } }

        /// <summary>
        /// The order matters: punctuation is removed first, then endings, then common words, and
        /// finally the case rule is applied. Each rule is applied to both the submission and the
        /// accepted answer.
        /// </summary>
        private bool Compare(string textSubmission, ChoiceSubitem choice)
        {
            // Works on local copies, so normalisation never alters the stored label.
            string checkString = choice.Label;
            if (IgnorePunctuation)
            {
                checkString = stemmer.RemovePunctuation(checkString);
                textSubmission = stemmer.RemovePunctuation(textSubmission);
            }
            if (IgnoreEndings)
            {
                checkString = stemmer.RemoveEnding(checkString);
                textSubmission = stemmer.RemoveEnding(textSubmission);
            }
            // Stop-word removal also splits on spaces and rejoins with single spaces, so with this
            // rule on, "big  dog" and "big dog" compare equal.
            if (IgnoreStopWords)
            {
                checkString = RemoveCommonWords(checkString);
                textSubmission = RemoveCommonWords(textSubmission);
            }
            // Both branches use the current culture and differ only in case sensitivity: "Paris"
            // and "paris" match only when IgnoreCase is true.
            return IgnoreCase ? string.Compare(textSubmission, checkString, StringComparison.CurrentCultureIgnoreCase) == 0 : string.Compare(textSubmission, checkString, StringComparison.CurrentCulture) == 0;
        }

        /// <summary>
        /// Keeps each word of the text that is not in the common-word list and joins the kept words
        /// with single spaces. Splitting is on the space character only, so tabs or newlines stay
        /// inside a word, and empty pieces from repeated spaces are dropped. If the list held "a",
        /// then "a  big dog" would become "big dog". A text made only of common words becomes the
        /// empty string.
        /// </summary>
        private string RemoveCommonWords(string text)
        {
            if (commonWords == null)
                commonWords = Resources.CommonWords.Split(',');
            
            string[] words = text.Split(' ');
            string result = string.Empty;
            foreach (string word in words)
            {
                if (!string.IsNullOrWhiteSpace(word))
                {
                    bool keepWord = true;
                    foreach (string commonWord in commonWords)
                    {
                        // Matching a common word follows IgnoreCase, so case is treated the same
                        // here as in the final comparison.
                        if (IgnoreCase ? string.Compare(commonWord, word, StringComparison.CurrentCultureIgnoreCase) == 0 : string.Compare(commonWord, word, StringComparison.CurrentCulture) == 0)
                        {
                            keepWord = false;
                            break;
                        }
                    }
                    if (keepWord)
                    {
                        if (result != string.Empty)
                            result += " ";
                        result += word;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the position of the first choice that matches after normalisation, or null when
        /// none does. If two choices both match a submission, the earlier one wins, because
        /// TestForErrors only rejects labels that are identical before normalisation.
        /// </summary>
        public int? GetMarkIndex(string textSubmission)
        {
            int index = 0;
            foreach (ChoiceSubitem choice in Subitems)
            {
                if (Compare(textSubmission, choice))
                    return index;
                index++;
            }
            return null;
        }

        /// <summary>
        /// Scores a submission with the Marks of the first matching choice, or 0 when none matches.
        /// TestForErrors rejects choices with zero marks, so for a validated item 0 means no match.
        /// </summary>
        public int Mark(string textSubmission)
        {
            foreach (ChoiceSubitem choice in Subitems)
            {
                if (Compare(textSubmission, choice))
                {
                    return choice.Marks;
                }
            }
            return 0;
        }

        public override SumModeEnum ResponseDetailMode { get { return SumModeEnum.Number; } }

        /// <summary>
        /// Runs the checks in a fixed order, stops at the first failure and leaves its message in
        /// ErrorReport; ErrorReport stays null when everything passes. The question is checked for
        /// truncation, bad characters and blankness, then there must be at least one choice, then
        /// each choice is checked in turn.
        /// </summary>
        public override void TestForErrors()
        {
            ErrorReport = null;

            if (ContentForQuestionPanelWordpadInterfaceUnit.IsQuestionTruncated(Question))
            {
                ErrorReport = Resources.ValidationErrorQuestionTooLong;
                return;
            }

            // The exclusions string is cleared first because ValidateForDisplay fills it with the
            // offending characters that the message then shows.
            WordpadString.ValidateForDisplayExclusions = string.Empty;
            if (WordpadString.ValidateForDisplay(Question))
            {
                ErrorReport = string.Format(Resources.ValidationErrorBadCharacters, WordpadString.ValidateForDisplayExclusions);
                return;
            }

            if (string.IsNullOrWhiteSpace(Question))
            {
                ErrorReport = Resources.ValidationErrorNotBlank;
                return;
            }

            if (this.Subitems.Count == 0)
            {
                ErrorReport = Resources.ValidationErrorOneAnswer;
                return;
            }

            WordpadString.ValidateForTypingExclusions = string.Empty;
            // test answers for error
            foreach (ChoiceSubitem thisChoice in Subitems)
            {
                // Trimming writes back into the stored choice, so validation also normalises the
                // labels that are saved and compared later.
                thisChoice.Label = thisChoice.Label.Trim();
            
                if (WordpadString.ValidateForDisplay(thisChoice.Label))
                {
                    ErrorReport = string.Format(Resources.ValidationErrorBadCharacters, WordpadString.ValidateForDisplayExclusions);
                    return ;
                }

                if (string.IsNullOrWhiteSpace(thisChoice.Label))
                {
                    ErrorReport = Resources.ValidationErrorNotBlank;
                    return;
                }

                // Only zero is rejected; any other value, negative included, passes.
                if (thisChoice.Marks == 0)
                {
                    ErrorReport = Resources.ValidationErrorMarksNotZero;
                    return;
                }

                // test other choices to check they are not the same
                foreach (ChoiceSubitem otherChoice in Subitems)
                {
                    // The duplicate test is an exact ordinal comparison of trimmed labels, so
                    // "Dog" and "dog" count as different here even though Compare may treat them
                    // as equal.
                    if (otherChoice != thisChoice && thisChoice.Label == otherChoice.Label)
                    {
                        ErrorReport = Resources.ValidationErrorAllDifferent;
                        return;
                    }
                }
            }
        }

        public bool IgnoreEndings
        {
            get { return (bool)ignoreEndingsProperty.Value; }
            set { ignoreEndingsProperty.Value = value; }
        }

        public bool IgnoreStopWords
        {
            get { return (bool)ignoreStopWordsProperty.Value; }
            set { ignoreStopWordsProperty.Value = value; }
        }

        public bool IgnorePunctuation
        {
            get { return (bool)ignorePunctuationProperty.Value; }
            set { ignorePunctuationProperty.Value = value; }
        }

		public bool IgnoreCase
        {
			get { return (bool)ignoreCaseProperty.Value; }
            set { ignoreCaseProperty.Value = value; }
        }

        public override Type LinkedQuestionControlType
        {
            get { return typeof(AcceptedAnswerQuestionControl); }
        }

        public override Type LinkedAnalyserType
        {
            get { return typeof(AcceptedAnswerAnalyser); }
        }

        public override string ToString()
        {
            return this.Question;
        }

        public override bool IsExcelGraphable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the marks of the choice at answerIndex, or 0 when the index is past the end or
        /// the subitem is not a ChoiceSubitem.
        /// </summary>
        public override int GetMarkScheme(int answerIndex)
        {
            if (answerIndex >= Subitems.Count)
                return 0;
            ChoiceSubitem choiceSubitem = Subitems[answerIndex] as ChoiceSubitem;
            if (choiceSubitem == null)
                return 0;
            else
                return choiceSubitem.Marks;
        }

        /// <summary>
        /// Produces "1" or "0" for one answer column of one respondent's records. Index -1 is the
        /// no-response column and gives "1" when there are no records. For any other index, only
        /// the first record's submission is checked against the choice at answerIndex. With choices
        /// "cat" and "dog", IgnoreCase on and submission "Dog", index 1 gives "1" and index 0 gives
        /// "0".
        /// </summary>
        public override string GetResponseDetail(Record[] records, int answerIndex)
        {
            if (answerIndex == -1)
            {
                if (records == null || records.Length == 0)
                    return "1";
                else
                    return "0";
            }

            if (records == null || records.Length == 0)
                return "0";

            AcceptedAnswerRecord record = records[0] as AcceptedAnswerRecord;

            if (answerIndex >= Subitems.Count)
                return "0";

            ChoiceSubitem choice = Subitems[answerIndex] as ChoiceSubitem;
            if (!Compare(record.TextSubmission, choice))
                return "0";
            else
                return "1";
        }
    }
}
