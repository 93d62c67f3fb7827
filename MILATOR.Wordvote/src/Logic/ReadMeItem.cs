/*
 * A quiz item that only shows text, with an optional PowerPoint attachment. It has no choices,
 * marks, analyser or response detail, and it does not require a submission. Its validation checks
 * the question for characters that cannot be displayed and then for blankness, stopping at the
 * first failure.
 */
using System;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.View;
using MILATOR.Response.Wordpad.Interface;

namespace MILATOR.Wordvote.Logic
{
    class ReadMeItem : Item
    {
        public const string StaticXmlType = "readme";
        public override string XmlType { get { return Xml.ReadMeType; } }
        public override bool IsSubmitRequired { get { return false; } }

        public ReadMeItem()
        {
            // Only the question and attachment are saved and accepted when reading XML, and since
            // ChildType is not overridden, Subitems stays null.
            Properties = new Property[] { questionProperty, powerPointProperty };
        }

        public override string QuestionTitle { get { return Resources.ReadMeQuestionLabel; } }
        public override string AnswerTitle { get { return null; } }
        public override int ChoiceCount { get { return 0; } }
        public override int MarkableChoiceCount { get { return 0; } }
        public override SumModeEnum ResponseDetailMode { get { return SumModeEnum.None; } }
        public override int GetMarkScheme(int answerIndex) { return 0; }
        public override string GetResponseDetail(Record[] records, int answerIndex) { return null; }

        public override void TestForErrors()
        {
            ErrorReport = null;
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
        }

        public override Type LinkedQuestionControlType
        {
            get { return typeof(ReadMeQuestionControl); }
        }

        /// <summary>
        /// A null analyser type makes GetLogOutput in LogExportFormat produce an empty log for this
        /// item.
        /// </summary>
        public override Type LinkedAnalyserType
        {
            get { return null; }
        }

        public override string ToString()
        {
            return this.Question;
        }

        public override bool IsExcelGraphable
        {
            get { return false; }
        }
    }
}
