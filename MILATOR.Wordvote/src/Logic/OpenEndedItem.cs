/*
 * Models a free-entry question whose answers are either text or numbers. The numeric flag makes
 * that choice and also switches the titles and the linked editor control type. Settings live in
 * Property objects gathered into Properties: the inherited question and PowerPoint entries, plus a
 * character limit (default 140), a submission limit (default 1) and the numeric flag (default
 * false). The submission limit doubles as the choice count, so each allowed submission is one
 * answer slot. GetResponseDetail reads recorded answers by slot, and TestForErrors checks the
 * question text.
 */
using System;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.View;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Wordvote.Interface;

namespace MILATOR.Wordvote.Logic
{
    /// <summary>
    /// Represents a Text Entry question.
    /// </summary>
    class OpenEndedItem : Item
    {
        public override string XmlType
        {
            get { return Xml.OpenEndedType; }
        }

        private Property charactersProperty = new Property(Xml.CharactersProperty, typeof(int), 140);
        private Property submissionsProperty = new Property(Xml.SubmissionsProperty, typeof(int), 1);
        private Property numericProperty = new Property(Xml.NumericProperty, typeof(bool), false);
        
        public OpenEndedItem()
        {
            this.Properties = new Property[]
            {
                this.questionProperty, 
                this.powerPointProperty, 
                this.charactersProperty, 
                this.submissionsProperty, 
                this.numericProperty
            };
        }

        #region Overriden member
        public override string QuestionTitle
        {
            get
            { 
                if(IsNumeric)
                    return Resources.NumberEntryQuestionLabel;
                else
                    return Resources.TextEntryQuestionLabel;
            }
        }

        public override string AnswerTitle
        {
            get
            { 
                return this.QuestionTitle; 
            }
        }

        public override int ChoiceCount
        {
            get 
            { 
                return SubmissionLimit; 
            }
        }

        public override int MarkableChoiceCount
        {
            get
            {
                return SubmissionLimit;
            }
        }

        public override SumModeEnum ResponseDetailMode
        {
            get
            {
                return SumModeEnum.Text;
            }
        }

        /// <summary>
        /// Every slot gets mark scheme 0, whatever the index.
        /// </summary>
        public override int GetMarkScheme(int answerIndex)
        {
            return 0; 
        }
        public override string GetResponseDetail(Record[] records, int answerIndex)
        {
            // Index -1 asks whether the question went unanswered: it returns "1" when there are no
            // records and "0" otherwise.
            if(answerIndex==-1)
            {
                if(records==null || records.Length==0)
                    return "1";
                else
                    return "0";
            }

            // An index past the end yields null; for example, three records and index 3 return
            // null.
            if(records==null || answerIndex>=records.Length)
                return null;

            string detail = records[answerIndex].ToString();

            // A blank or whitespace-only answer counts as no answer and also yields null.
            if(string.IsNullOrWhiteSpace(detail))
                return null;
            else
                return detail; 
        }

        public override void TestForErrors()
        {
            // ErrorReport is cleared first so that null means the question passed. Only the first
            // failing check sets it, in the order length, then characters, then blank.
            ErrorReport = null;

            if(ContentForQuestionPanelWordpadInterfaceUnit.IsQuestionTruncated(Question))
            {
                ErrorReport = Resources.ValidationErrorQuestionTooLong;
                return;
            }

            // The shared exclusions string is reset before validating, so the message below shows
            // only what this call gathered.
            WordpadString.ValidateForDisplayExclusions = string.Empty;

            if(WordpadString.ValidateForDisplay(Question))
            {
                ErrorReport = string.Format(Resources.ValidationErrorBadCharacters, WordpadString.ValidateForDisplayExclusions);
                return;
            }

            if(string.IsNullOrWhiteSpace(Question))
                ErrorReport = Resources.ValidationErrorNotBlank;
        }
        #endregion

        #region Member variables
        public int CharacterLimit
        {
            get 
            { 
                return (int) charactersProperty.Value; 
            }
            set 
            { 
                charactersProperty.Value = value; 
            }
        }

        /// <summary>
        /// This value is also returned as ChoiceCount and MarkableChoiceCount, so raising it adds
        /// answer slots.
        /// </summary>
        public int SubmissionLimit
        {
            get 
            { 
                return (int) submissionsProperty.Value; 
            }
            set 
            { 
                submissionsProperty.Value = value; 
            }
        }

        public bool IsNumeric
        {
            get
            {
                return (bool)numericProperty.Value;
            }
            set
            {
                numericProperty.Value = value;
            }
        }
        #endregion

        #region Linked controls
        /// <summary>
        /// The control type is chosen by the numeric flag, matching QuestionTitle, so toggling the
        /// flag swaps the editor between number and text entry.
        /// </summary>
        public override Type LinkedQuestionControlType
        {
            get
            {
                if (IsNumeric)
                    return typeof(NumberEntryQuestionControl);
                else
                    return typeof(TextEntryQuestionControl);
            }
        }

        public override Type LinkedAnalyserType
        {
            get
            {
                return typeof(OpenEndedAnalyser);
            }
        }
        #endregion

        public override string ToString()
        {
            return Question;
        }

        public override bool IsExcelGraphable
        {
            get
            {
                return false;
            }
        }
    }
}
