/*
 * Question item where players put subitems in order and earn the item's marks only for a fully
 * correct order. It carries an extra integer marks property, saved alongside the question and
 * PowerPoint properties. That value is both the result of Mark for a correct ranking and the bonus
 * shown in a bonus column. GetResponseDetail reports, for each rank position, the label of the
 * subitem the player placed there, while TestForErrors applies the same question and label checks
 * as the check-list item.
 */
using System;

using MILATOR.Response.Wordpad.Interface;

using MILATOR.Wordvote.Interface;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Logic
{
    internal class RankOrderItem : Item
    {
        /// <summary>
        /// Defaults to 0, so an item scores nothing until marks are set; it is typed int and read
        /// back with a direct cast.
        /// </summary>
        private Property marksProperty = new Property(Wordvote.Properties.Xml.MarksProperty, 
            typeof(int), 0);

        ///////////////////////////////////////////////////////////// CANONICAL CONSTRUCTOR

        public RankOrderItem()
        {
            this.Properties = new Property[] { questionProperty, powerPointProperty, marksProperty};
        }

        /// <summary>
        /// Scoring is all or nothing: every position must hold its own subitem index, so the
        /// correct order is the order the subitems are listed in. For example, {0, 1, 2} earns
        /// Marks and {1, 0, 2} earns 0, and an empty array also earns Marks.
        /// </summary>
        public int Mark(int[] rankedSubItems)
        {
            for (var i = 0; i < rankedSubItems.Length; i++)
            {
                if (rankedSubItems[i] != i)
                {
                    return 0;
                }
            }

            return Marks;
        }

        ///////////////////////////////////////////////////////////// OVERRIDE METHODS

        public int Marks
        {
            get { return (int)marksProperty.Value; }
            set { marksProperty.Value = value; }
        }

        public override Type LinkedQuestionControlType
        {
            get { return typeof(RankOrderQuestionControl); }
        }

        public override Type LinkedAnalyserType
        {
            get { return typeof(RankOrderAnalyser); }
        }

        public override string ToString()
        {
            return Question;
        }

        public override bool IsBonusColumn
        {
            get { return true; }
        }

        /// <summary>
        /// The award depends only on the IsAllCorrect flag of the first record, and no record means
        /// no bonus.
        /// </summary>
        public override bool IsBonusAwarded(Record[] records)
        {
            if (records == null || records.Length == 0)
            {
                return false;
            }

            var record = records[0] as RankOrderRecord;
            return record.IsAllCorrect;
        }

        public override int GetBonusMarks()
        {
            return Marks;
        }

        public override string GetBonusLabel()
        {
            return "All Items";
        }

        public override string GetBonusShortLabel()
        {
            return "AI";
        }

        public override int GetMarkScheme(int answerIndex)
        {
            return 0;
        }

        public override string GetResponseDetail(Record[] records, int answerIndex)
        {
            // Index -1 returns "1" only when there are no records; for any other index, no record
            // gives null rather than "0".
            if (answerIndex == -1)
            {
                return records == null || records.Length == 0 ? "1" : "0";
            }

            if (records == null || records.Length == 0)
            {
                return null;
            }

            var record = records[0] as RankOrderRecord;

            int rankCount = record.RankedSubitems.Length;
            // A ranking whose length differs from the current subitem count throws instead of
            // being partly reported.
            if (record.RankedSubitems.Length != Subitems.Count)
            {
                throw new InvalidOperationException("invalid record length");
            }

            if (answerIndex >= rankCount)
            {
                return null;
            }

            // Each position holds a subitem index, so the ranking {2, 0, 1} with answerIndex 0
            // returns the label of Subitems[2]; an index outside 0 to rankCount - 1 gives null.
            int order = record.RankedSubitems[answerIndex];
            if (order < 0 || order >= rankCount)
            {
                return null;
            }

            return (Subitems[order] as ChoiceSubitem).Label;
        }

        public override string GetAnswerLabel(int index)
        {
            return index >= 0 && index < Subitems.Count ?
                (Subitems[index] as ChoiceSubitem).Label : null;
        }

        public override void TestForErrors()
        {
            // Follows the same sequence as the check-list item: the report is cleared first, the
            // first failing check wins, and labels must be displayable, non-blank and distinct by
            // case-sensitive comparison.
            this.ErrorReport = null;

            if (ContentForQuestionPanelWordpadInterfaceUnit.IsQuestionTruncated(Question))
            {
                this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorQuestionTooLong;
                return;
            }

            // Reset before validation, since the bad-character message is formatted with whatever
            // this property holds after the failing call.
            WordpadString.ValidateForDisplayExclusions = string.Empty;
            if (WordpadString.ValidateForDisplay(Question))
            {
                this.ErrorReport = string.Format(Wordvote.Properties.Resources.ValidationErrorBadCharacters,
                    WordpadString.ValidateForDisplayExclusions);
                return;
            }

            if (string.IsNullOrWhiteSpace(Question))
            {
                this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorNotBlank;
                return;
            }

            if (Subitems.Count < 2)
            {
                this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorTwoAnswers;
                return;
            }

            foreach (ChoiceSubitem subitemA in Subitems)
            {
                if (WordpadString.ValidateForDisplay(subitemA.Label))
                {
                    this.ErrorReport = string.Format(Wordvote.Properties.Resources.ValidationErrorBadCharacters,
                        WordpadString.ValidateForDisplayExclusions);
                    return;
                }

                if (string.IsNullOrWhiteSpace(subitemA.Label))
                {
                    this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorNotBlank;
                    return;
                }

                foreach (ChoiceSubitem subitemB in Subitems)
                {
                    if (subitemB != subitemA && subitemA.Label == subitemB.Label)
                    {
                        this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorAllDifferent;
                        return;
                    }
                }
            }
        }

        ///////////////////////////////////////////////////////////// ABSTRACT OVERRIDE METHODS

        public override string QuestionTitle
        {
            get { return Wordvote.Properties.Resources.RankOrderQuestionLabel; }
        }
        
        public override int ChoiceCount
        {
            get { return Subitems.Count; } 
        }

        public override int MarkableChoiceCount
        {
            // Every subitem counts as markable, unlike the check list's zero.
            get { return Subitems.Count; } 
        }

        public override string AnswerTitle
        {
            get { return Wordvote.Properties.Resources.ResultsItem; }
        }

        public override SumModeEnum ResponseDetailMode
        {
            get { return SumModeEnum.Match; }
        }

        public override string XmlType
        {
            get { return Wordvote.Properties.Xml.RankOrderType; }
        }

        protected override Type ChildType
        {
            get { return typeof(ChoiceSubitem); }
        }

        ///////////////////////////////////////////////////////////// NON XML MODE METHODS

        public override bool IsExcelGraphable
        {
            get { return false; }
        }
    }
}
