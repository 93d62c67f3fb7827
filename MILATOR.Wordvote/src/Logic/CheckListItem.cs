/*
 * Question item for a check list, where a player may pick any number of listed subitems and
 * nothing is marked. TestForErrors validates the question and the subitem labels and stores the
 * first problem found in ErrorReport. GetResponseDetail turns the first CheckListRecord into
 * per-subitem "1" or "0" flags. The remaining members report fixed settings: no submit step, zero
 * markable choices, a zero mark scheme, number summing and Excel graphing allowed.
 */
using System;
using System.Collections.Generic;

using MILATOR.Response.Wordpad.Interface;

using MILATOR.Wordvote.Interface;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Logic
{
    internal class CheckListItem : Item
    {
        ///////////////////////////////////////////////////////////// CANONICAL CONSTRUCTOR

        public CheckListItem()
        {
            this.Properties = new Property[] { questionProperty, powerPointProperty };
        }

        ///////////////////////////////////////////////////////////// OVERRIDE METHODS

        public override void TestForErrors()
        {
            // Cleared first, so a null ErrorReport after the call means the item passed every
            // check; each failing check returns at once, so only the first problem is reported.
            this.ErrorReport = null;

            if (ContentForQuestionPanelWordpadInterfaceUnit.IsQuestionTruncated(Question))
            {
                this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorQuestionTooLong;
                return;
            }

            // Resets the exclusions text that the bad-character message is formatted with; a true
            // result from ValidateForDisplay is treated as a failure.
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

            // Each label is checked for bad characters and blankness, then compared with every
            // other subitem using ordinary case-sensitive equality, so "Yes" and "yes" both pass.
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
                    // Reference inequality skips comparing a subitem with itself.
                    if (subitemB != subitemA && subitemA.Label == subitemB.Label)
                    {
                        this.ErrorReport = Wordvote.Properties.Resources.ValidationErrorAllDifferent;
                        return;
                    }
                }
            }
        }

        public override Type LinkedQuestionControlType
        {
            get { return typeof(CheckListQuestionControl); }
        }

        public override bool IsSubmitRequired
        {
            get { return false; }
        }

        public override Type LinkedAnalyserType
        {
            get { return typeof(CheckListAnalyser); }
        }

        public override string ToString()
        {
            return Question;
        }

        ///////////////////////////////////////////////////////////// ABSTRACT OVERRIDE METHODS

        public override string QuestionTitle
        {
            get { return "Check List"; }
        }
        
        public override int ChoiceCount
        {
            get { return Subitems.Count; } 
        }

        public override int MarkableChoiceCount
        {
            get { return 0; } 
        }

        public override string AnswerTitle
        {
            get { return "Item"; }
        }

        public override SumModeEnum ResponseDetailMode
        {
            get { return SumModeEnum.Number; }
        }

        public override string XmlType
        {
            get { return Wordvote.Properties.Xml.CheckListType; }
        }

        protected override Type ChildType
        {
            get { return typeof(ChoiceSubitem); }
        }

        ///////////////////////////////////////////////////////////// ABSTRACT MARK METHODS

        public override int GetMarkScheme(int answerIndex)
        {
            return 0;
        }

        public override string GetResponseDetail(Record[] records, int answerIndex)
        {
            // Index -1 yields "1" only when there is no record at all.
            if (answerIndex == -1)
            {
                return records == null || records.Length == 0 ? "1" : "0";
            }

            if (records == null || records.Length == 0)
            {
                return "0";
            }

            // Only the first record is read, and a selection array shorter than the subitem list
            // counts the missing entries as unselected; for example, flags {true, false} with
            // answerIndex 2 give "0".
            var record = records[0] as CheckListRecord;

            if (answerIndex >= record.SelectedSubItems.Length)
            {
                return "0";
            }

            if (!record.SelectedSubItems[answerIndex])
            {
                return "0";
            }

            return "1";
        }

        public override string GetAnswerLabel(int index)
        {
            // Out-of-range indexes give null rather than throwing.
            return index >= 0 && index < Subitems.Count ?
                (Subitems[index] as ChoiceSubitem).Label : null;
        }

        ///////////////////////////////////////////////////////////// NON XML MODE METHODS

        public override bool IsExcelGraphable
        {
            get { return true; }
        }
    }
}
