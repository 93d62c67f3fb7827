using System;
using System.Linq;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Wordvote.Interface;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Logic
{
    /// <summary>
    /// An item which displays a matrix of choices, one of which or many of which are to be selected
    /// </summary>
    class MultipleChoiceItem : Item
    {
        public const string StaticXmlType = "multiplechoice";

        /// <summary>
        /// ChoicesAllowed defaults to 1, which makes the question single-choice.
        /// </summary>
        private Property choicesAllowedProperty = new Property(Xml.ChoicesAllowedProperty, typeof(int), 1);

        private Property minimumProperty = new Property(Xml.MinimumProperty, typeof(int), 1);

        private Property abcdProperty = new Property(Xml.AbcdProperty, typeof(bool), false);

        public override string XmlType
        {
            get { return StaticXmlType; }
        }

        protected override Type ChildType
        {
            get { return typeof(ChoiceSubitem); }
        }

        public MultipleChoiceItem()
        {
            // minimumProperty is left out of this list, so only these four properties are exposed.
            Properties = new[] { questionProperty, powerPointProperty, choicesAllowedProperty, abcdProperty };
        }

        /// <summary>
        /// Get the mark which a selection of choices would provide if it were marked as correct
        /// </summary>
        /// <param name="selectedSubItems">Subitem indexes which appear in a marking</param>
        public int Mark(bool[] selectedSubItems)
        {
            // This sums the marks of every selected choice; for example, selecting choices worth 2
            // and -1 gives 1. The array must be no longer than Subitems, and every subitem must be
            // a ChoiceSubitem.
            int mark = 0;
            for (int i = 0; i < selectedSubItems.Length; i++)
            {
                if (selectedSubItems[i])
                {
                    mark += (Subitems[i] as ChoiceSubitem).Marks;
                }
            }
            return mark;
        }

        /// <summary>
        /// Check the item to determine whether there is an error with its contents, and record this in a string property if it is not in a permissible format
        /// </summary>
        public override void TestForErrors()
        {
            // Checks run in a fixed order and stop at the first failure, so only one error is
            // reported at a time.
            ErrorReport = null;

            if (ContentForQuestionPanelWordpadInterfaceUnit.IsQuestionTruncated(Question))
            {
                ErrorReport = Resources.ValidationErrorQuestionTooLong;
                return;
            }

            // Clearing the exclusions first means the message lists only the characters found in
            // this check.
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

            if (Subitems.Count < 2)
            {
                ErrorReport = Resources.ValidationErrorTwoAnswers;
                return;
            }

            foreach (ChoiceSubitem currentSubitem in Subitems)
            {
                // The exclusions are not cleared between labels, so the characters listed can
                // build up across the question and earlier labels.
                if (WordpadString.ValidateForDisplay(currentSubitem.Label))
                {
                    ErrorReport = string.Format(Resources.ValidationErrorBadCharacters, WordpadString.ValidateForDisplayExclusions);
                    return;
                }

                if (string.IsNullOrWhiteSpace(currentSubitem.Label))
                {
                    ErrorReport = Resources.ValidationErrorNotBlank;
                    return;
                }
            }

            // ChoicesAllowed must be less than the number of choices; for example, 4 choices allow
            // at most 3 selections.
            if (ChoicesAllowed >= Subitems.Count)
            {
                ErrorReport = Resources.ValidationErrorBadChoices;
                return;
            }
        }

        /// <summary>
        /// Determine whether the answer buttons for this item are to be labelled with ABCD... instead of 1234...
        /// </summary>
        public bool IsAbcLabelled
        {
            get { return (bool)abcdProperty.Value; }
            set { abcdProperty.Value = value; }
        }

        /// <summary>
        /// A convenience getter-setter to cast the underlying object to the relevant type
        /// </summary>
        public int ChoicesAllowed
        {
            get { return (int)choicesAllowedProperty.Value; }
            set { choicesAllowedProperty.Value = value; }
        }

        /// <summary>
        /// The title of the question to be used in exports
        /// </summary>
        public override string QuestionTitle
        {
            get { return Resources.MultipleChoiceQuestionLabel; }
        }

        /// <summary>
        /// The title of the answer to be used in exports
        /// </summary>
        public override string AnswerTitle
        {
            get { return Resources.ExportAnswer; }
        }

        /// <summary>
        /// The number of choices in this item
        /// </summary>
        public override int ChoiceCount
        {
            get { return Subitems.Count; }
        }

        /// <summary>
        /// The number of markable choices per answer
        /// </summary>
        public override int MarkableChoiceCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The contents of the choice subitem at the given index
        /// </summary>
        /// <param name="index">The 0-based index of a choice</param>
        public override string GetAnswerLabel(int index)
        {
            return Subitems[index].ToString();
        }

        /// <summary>
        /// Multiple choice questions return the correct number of answers in a sum list
        /// </summary>
        public override SumModeEnum ResponseDetailMode
        {
            get { return SumModeEnum.Number; }
        }

        /// <summary>
        /// The mark that the choice at the given index is worth if a client chooses it
        /// </summary>
        /// <param name="answerIndex">The 0-based index of a choice</param>
        public override int GetMarkScheme(int answerIndex)
        {
            // An index past the end, or a subitem that is not a choice, is worth 0 rather than
            // throwing.
            if (answerIndex >= Subitems.Count)
            {
                return 0;
            }

            var thisSubitem = Subitems[answerIndex] as ChoiceSubitem;
            if (thisSubitem == null)
            {
                return 0;
            }
            return thisSubitem.Marks;
        }

        /// <summary>
        /// Fetch a string telling whether a client selected the choice at the given index
        /// </summary>
        /// <param name="records">All the client responses</param>
        /// <param name="answerIndex">The 0-based index of a choice, or -1 to ask whether there was no response</param>
        public override string GetResponseDetail(Record[] records, int answerIndex)
        {
            // An index of -1 asks about no response at all: "1" means the pupil did not answer.
            if (answerIndex == -1)
            {
                if (records == null || records.Length == 0)
                {
                    return "1";
                }
                return "0";
            }

            if (records == null || records.Length == 0)
            {
                return "0";
            }

            // Only the first record is read, since a newer record replaces an older one for the
            // same player and item.
            var mcRecord = records[0] as MultipleChoiceRecord;
            if (answerIndex >= mcRecord.SelectedSubItems.Length)
            {
                return "0";
            }

            if (!mcRecord.SelectedSubItems[answerIndex])
            {
                return "0";
            }
            return "1";
        }

        /// <summary>
        /// The class which can show all the results for a multiple choice item
        /// </summary>
        public override Type LinkedAnalyserType
        {
            get { return typeof(MultipleChoiceAnalyser); }
        }

        /// <summary>
        /// The class which can show a question control in the setup
        /// </summary>
        public override Type LinkedQuestionControlType
        {
            get { return typeof(MultipleChoiceQuestionControl); }
        }

        public override string ToString()
        {
            return Question;
        }

        public override bool IsExcelGraphable
        {
            get { return true; }
        }
    }
}
