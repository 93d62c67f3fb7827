namespace MILATOR.Wordvote.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MILATOR.Wordvote.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AcceptedAnswerQuestionLabel {
            get {
                return ResourceManager.GetString("AcceptedAnswerQuestionLabel", resourceCulture);
            }
        }
        
        internal static string CommonWords {
            get {
                return ResourceManager.GetString("CommonWords", resourceCulture);
            }
        }
        
        internal static string ErrorToolTip {
            get {
                return ResourceManager.GetString("ErrorToolTip", resourceCulture);
            }
        }
        
        internal static string ExportAnswer {
            get {
                return ResourceManager.GetString("ExportAnswer", resourceCulture);
            }
        }
        
        internal static string ExportChoiceClipboard {
            get {
                return ResourceManager.GetString("ExportChoiceClipboard", resourceCulture);
            }
        }
        
        internal static string ExportChoiceCsv {
            get {
                return ResourceManager.GetString("ExportChoiceCsv", resourceCulture);
            }
        }
        
        internal static string ExportChoiceDetailed {
            get {
                return ResourceManager.GetString("ExportChoiceDetailed", resourceCulture);
            }
        }
        
        internal static string ExportChoiceEmail {
            get {
                return ResourceManager.GetString("ExportChoiceEmail", resourceCulture);
            }
        }
        
        internal static string ExportChoiceExcel {
            get {
                return ResourceManager.GetString("ExportChoiceExcel", resourceCulture);
            }
        }
        
        internal static string ExportChoiceIndividual {
            get {
                return ResourceManager.GetString("ExportChoiceIndividual", resourceCulture);
            }
        }
        
        internal static string ExportChoiceLog {
            get {
                return ResourceManager.GetString("ExportChoiceLog", resourceCulture);
            }
        }
        
        internal static string ExportChoiceSummary {
            get {
                return ResourceManager.GetString("ExportChoiceSummary", resourceCulture);
            }
        }
        
        internal static string ExportDate {
            get {
                return ResourceManager.GetString("ExportDate", resourceCulture);
            }
        }
        
        internal static string ExportForename {
            get {
                return ResourceManager.GetString("ExportForename", resourceCulture);
            }
        }
        
        internal static string ExportHeading {
            get {
                return ResourceManager.GetString("ExportHeading", resourceCulture);
            }
        }
        
        internal static string ExportId {
            get {
                return ResourceManager.GetString("ExportId", resourceCulture);
            }
        }
        
        internal static string ExportMarks {
            get {
                return ResourceManager.GetString("ExportMarks", resourceCulture);
            }
        }
        
        internal static string ExportMarkScheme {
            get {
                return ResourceManager.GetString("ExportMarkScheme", resourceCulture);
            }
        }
        
        internal static string ExportMaximumMark {
            get {
                return ResourceManager.GetString("ExportMaximumMark", resourceCulture);
            }
        }
        
        internal static string ExportNoAnswerAbbreviated {
            get {
                return ResourceManager.GetString("ExportNoAnswerAbbreviated", resourceCulture);
            }
        }
        
        internal static string ExportParticipants {
            get {
                return ResourceManager.GetString("ExportParticipants", resourceCulture);
            }
        }
        
        internal static string ExportPercentageCorrect {
            get {
                return ResourceManager.GetString("ExportPercentageCorrect", resourceCulture);
            }
        }
        
        internal static string ExportPercentageNoAnswer {
            get {
                return ResourceManager.GetString("ExportPercentageNoAnswer", resourceCulture);
            }
        }
        
        internal static string ExportQuestion {
            get {
                return ResourceManager.GetString("ExportQuestion", resourceCulture);
            }
        }
        
        internal static string ExportResponseCount {
            get {
                return ResourceManager.GetString("ExportResponseCount", resourceCulture);
            }
        }
        
        internal static string ExportSheet {
            get {
                return ResourceManager.GetString("ExportSheet", resourceCulture);
            }
        }
        
        internal static string ExportSlide {
            get {
                return ResourceManager.GetString("ExportSlide", resourceCulture);
            }
        }
        
        internal static string ExportSurname {
            get {
                return ResourceManager.GetString("ExportSurname", resourceCulture);
            }
        }
        
        internal static string ExportTime {
            get {
                return ResourceManager.GetString("ExportTime", resourceCulture);
            }
        }
        
        internal static string ExportTitle {
            get {
                return ResourceManager.GetString("ExportTitle", resourceCulture);
            }
        }
        
        internal static string ExportTotal {
            get {
                return ResourceManager.GetString("ExportTotal", resourceCulture);
            }
        }
        
        internal static string ExportWatermark {
            get {
                return ResourceManager.GetString("ExportWatermark", resourceCulture);
            }
        }
        
        internal static string FilterAllFiles {
            get {
                return ResourceManager.GetString("FilterAllFiles", resourceCulture);
            }
        }
        
        internal static string FilterCsvFiles {
            get {
                return ResourceManager.GetString("FilterCsvFiles", resourceCulture);
            }
        }
        
        internal static string FilterSpreadsheetAndTextFiles {
            get {
                return ResourceManager.GetString("FilterSpreadsheetAndTextFiles", resourceCulture);
            }
        }
        
        internal static string FilterSpreadsheetFiles {
            get {
                return ResourceManager.GetString("FilterSpreadsheetFiles", resourceCulture);
            }
        }
        
        internal static string FilterTextFiles {
            get {
                return ResourceManager.GetString("FilterTextFiles", resourceCulture);
            }
        }
        
        internal static string ImportExcelWorksheet {
            get {
                return ResourceManager.GetString("ImportExcelWorksheet", resourceCulture);
            }
        }
        
        internal static string ImportIgnore {
            get {
                return ResourceManager.GetString("ImportIgnore", resourceCulture);
            }
        }
        
        internal static string ImportParticipantsClipboard {
            get {
                return ResourceManager.GetString("ImportParticipantsClipboard", resourceCulture);
            }
        }
        
        internal static string ImportParticipantsHeading {
            get {
                return ResourceManager.GetString("ImportParticipantsHeading", resourceCulture);
            }
        }
        
        internal static string MessageClearParticipantsBody {
            get {
                return ResourceManager.GetString("MessageClearParticipantsBody", resourceCulture);
            }
        }
        
        internal static string MessageClearParticipantsTitle {
            get {
                return ResourceManager.GetString("MessageClearParticipantsTitle", resourceCulture);
            }
        }
        
        internal static string MessageExportErrorBody {
            get {
                return ResourceManager.GetString("MessageExportErrorBody", resourceCulture);
            }
        }
        
        internal static string MessageExportErrorTitle {
            get {
                return ResourceManager.GetString("MessageExportErrorTitle", resourceCulture);
            }
        }
        
        internal static string MessageHardwareFailTitle {
            get {
                return ResourceManager.GetString("MessageHardwareFailTitle", resourceCulture);
            }
        }
        
        internal static string MessageImportFailedBody {
            get {
                return ResourceManager.GetString("MessageImportFailedBody", resourceCulture);
            }
        }
        
        internal static string MessageImportFilterErrorBody {
            get {
                return ResourceManager.GetString("MessageImportFilterErrorBody", resourceCulture);
            }
        }
        
        internal static string MessageImportOverrunErrorBody {
            get {
                return ResourceManager.GetString("MessageImportOverrunErrorBody", resourceCulture);
            }
        }
        
        internal static string MessageLanguageRestartBody {
            get {
                return ResourceManager.GetString("MessageLanguageRestartBody", resourceCulture);
            }
        }
        
        internal static string MessageLanguageRestartTitle {
            get {
                return ResourceManager.GetString("MessageLanguageRestartTitle", resourceCulture);
            }
        }
        
        internal static string MessageOpenFailedBody {
            get {
                return ResourceManager.GetString("MessageOpenFailedBody", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointDetectedBody {
            get {
                return ResourceManager.GetString("MessagePowerPointDetectedBody", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointDetectedTitle {
            get {
                return ResourceManager.GetString("MessagePowerPointDetectedTitle", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointIncompleteBody {
            get {
                return ResourceManager.GetString("MessagePowerPointIncompleteBody", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointIncompleteTitle {
            get {
                return ResourceManager.GetString("MessagePowerPointIncompleteTitle", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointMismatchBody {
            get {
                return ResourceManager.GetString("MessagePowerPointMismatchBody", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointMismatchTitle {
            get {
                return ResourceManager.GetString("MessagePowerPointMismatchTitle", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointNoShowBody {
            get {
                return ResourceManager.GetString("MessagePowerPointNoShowBody", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointNoShowTitle {
            get {
                return ResourceManager.GetString("MessagePowerPointNoShowTitle", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointNotDetectedBody {
            get {
                return ResourceManager.GetString("MessagePowerPointNotDetectedBody", resourceCulture);
            }
        }
        
        internal static string MessagePowerPointNotDetectedTitle {
            get {
                return ResourceManager.GetString("MessagePowerPointNotDetectedTitle", resourceCulture);
            }
        }
        
        internal static string MessageRemoveQuestionBody {
            get {
                return ResourceManager.GetString("MessageRemoveQuestionBody", resourceCulture);
            }
        }
        
        internal static string MessageRemoveQuestionTitle {
            get {
                return ResourceManager.GetString("MessageRemoveQuestionTitle", resourceCulture);
            }
        }
        
        internal static string MessageSaveChangesOnExitBody {
            get {
                return ResourceManager.GetString("MessageSaveChangesOnExitBody", resourceCulture);
            }
        }
        
        internal static string MessageSaveChangesTitle {
            get {
                return ResourceManager.GetString("MessageSaveChangesTitle", resourceCulture);
            }
        }
        
        internal static string MessageStopBody {
            get {
                return ResourceManager.GetString("MessageStopBody", resourceCulture);
            }
        }
        
        internal static string MessageStopTitle {
            get {
                return ResourceManager.GetString("MessageStopTitle", resourceCulture);
            }
        }
        
        internal static string MessageUnsavedRecordsBody {
            get {
                return ResourceManager.GetString("MessageUnsavedRecordsBody", resourceCulture);
            }
        }
        
        internal static string MessageUnsavedRecordsTitle {
            get {
                return ResourceManager.GetString("MessageUnsavedRecordsTitle", resourceCulture);
            }
        }
        
        internal static string MessageValidationErrorTitle {
            get {
                return ResourceManager.GetString("MessageValidationErrorTitle", resourceCulture);
            }
        }
        
        internal static string MultipleChoiceChoicesAllowed {
            get {
                return ResourceManager.GetString("MultipleChoiceChoicesAllowed", resourceCulture);
            }
        }
        
        internal static string MultipleChoiceQuestionLabel {
            get {
                return ResourceManager.GetString("MultipleChoiceQuestionLabel", resourceCulture);
            }
        }
        
        internal static string NumberEntryQuestionLabel {
            get {
                return ResourceManager.GetString("NumberEntryQuestionLabel", resourceCulture);
            }
        }
        
        internal static string NumberScaleQuestionLabel {
            get {
                return ResourceManager.GetString("NumberScaleQuestionLabel", resourceCulture);
            }
        }
        
        internal static string ParticipantsWindowTitle {
            get {
                return ResourceManager.GetString("ParticipantsWindowTitle", resourceCulture);
            }
        }
        
        internal static string PowerPointAttachLabel {
            get {
                return ResourceManager.GetString("PowerPointAttachLabel", resourceCulture);
            }
        }
        
        internal static string PowerPointAttachToolTip {
            get {
                return ResourceManager.GetString("PowerPointAttachToolTip", resourceCulture);
            }
        }
        
        internal static string PowerPointMismatch {
            get {
                return ResourceManager.GetString("PowerPointMismatch", resourceCulture);
            }
        }
        
        internal static string PowerPointNoAttachLabel {
            get {
                return ResourceManager.GetString("PowerPointNoAttachLabel", resourceCulture);
            }
        }
        
        internal static string PowerPointNotLoaded {
            get {
                return ResourceManager.GetString("PowerPointNotLoaded", resourceCulture);
            }
        }
        
        internal static string PowerPointReady {
            get {
                return ResourceManager.GetString("PowerPointReady", resourceCulture);
            }
        }
        
        internal static string PowerPointShowRunning {
            get {
                return ResourceManager.GetString("PowerPointShowRunning", resourceCulture);
            }
        }
        
        internal static string ProgressCreatingSheet {
            get {
                return ResourceManager.GetString("ProgressCreatingSheet", resourceCulture);
            }
        }
        
        internal static string ProgressCreatingSingleSheet {
            get {
                return ResourceManager.GetString("ProgressCreatingSingleSheet", resourceCulture);
            }
        }
        
        internal static string ProgressCreatingSummary {
            get {
                return ResourceManager.GetString("ProgressCreatingSummary", resourceCulture);
            }
        }
        
        internal static string ProgressImportRow {
            get {
                return ResourceManager.GetString("ProgressImportRow", resourceCulture);
            }
        }
        
        internal static string ProgressLaunchingExcel {
            get {
                return ResourceManager.GetString("ProgressLaunchingExcel", resourceCulture);
            }
        }
        
        internal static string ProgressStartingExcel {
            get {
                return ResourceManager.GetString("ProgressStartingExcel", resourceCulture);
            }
        }
        
        internal static string ProgressXofY {
            get {
                return ResourceManager.GetString("ProgressXofY", resourceCulture);
            }
        }
        
        internal static string RankOrderQuestionLabel {
            get {
                return ResourceManager.GetString("RankOrderQuestionLabel", resourceCulture);
            }
        }
        
        internal static string ReadMeQuestionLabel {
            get {
                return ResourceManager.GetString("ReadMeQuestionLabel", resourceCulture);
            }
        }
        
        internal static string ResultsAnswer {
            get {
                return ResourceManager.GetString("ResultsAnswer", resourceCulture);
            }
        }
        
        internal static string ResultsChoice {
            get {
                return ResourceManager.GetString("ResultsChoice", resourceCulture);
            }
        }
        
        internal static string ResultsCount {
            get {
                return ResourceManager.GetString("ResultsCount", resourceCulture);
            }
        }
        
        internal static string ResultsItem {
            get {
                return ResourceManager.GetString("ResultsItem", resourceCulture);
            }
        }
        
        internal static string ResultsMarks {
            get {
                return ResourceManager.GetString("ResultsMarks", resourceCulture);
            }
        }
        
        internal static string ResultsNumber {
            get {
                return ResourceManager.GetString("ResultsNumber", resourceCulture);
            }
        }
        
        internal static string ResultsNumberOfVotes {
            get {
                return ResourceManager.GetString("ResultsNumberOfVotes", resourceCulture);
            }
        }
        
        internal static string ResultsOtherAnswers {
            get {
                return ResourceManager.GetString("ResultsOtherAnswers", resourceCulture);
            }
        }
        
        internal static string ResultsParticipant {
            get {
                return ResourceManager.GetString("ResultsParticipant", resourceCulture);
            }
        }
        
        internal static string ResultsPhrase {
            get {
                return ResourceManager.GetString("ResultsPhrase", resourceCulture);
            }
        }
        
        internal static string ResultsPosition {
            get {
                return ResourceManager.GetString("ResultsPosition", resourceCulture);
            }
        }
        
        internal static string ResultsText {
            get {
                return ResourceManager.GetString("ResultsText", resourceCulture);
            }
        }
        
        internal static string ResultsWindowTitle {
            get {
                return ResourceManager.GetString("ResultsWindowTitle", resourceCulture);
            }
        }
        
        internal static string TextEntryQuestionLabel {
            get {
                return ResourceManager.GetString("TextEntryQuestionLabel", resourceCulture);
            }
        }
        
        internal static string ValidationErrorAllDifferent {
            get {
                return ResourceManager.GetString("ValidationErrorAllDifferent", resourceCulture);
            }
        }
        
        internal static string ValidationErrorBadCharacters {
            get {
                return ResourceManager.GetString("ValidationErrorBadCharacters", resourceCulture);
            }
        }
        
        internal static string ValidationErrorBadChoices {
            get {
                return ResourceManager.GetString("ValidationErrorBadChoices", resourceCulture);
            }
        }
        
        internal static string ValidationErrorMarksNotZero {
            get {
                return ResourceManager.GetString("ValidationErrorMarksNotZero", resourceCulture);
            }
        }
        
        internal static string ValidationErrorNotBlank {
            get {
                return ResourceManager.GetString("ValidationErrorNotBlank", resourceCulture);
            }
        }
        
        internal static string ValidationErrorNumberScale {
            get {
                return ResourceManager.GetString("ValidationErrorNumberScale", resourceCulture);
            }
        }
        
        internal static string ValidationErrorOneAnswer {
            get {
                return ResourceManager.GetString("ValidationErrorOneAnswer", resourceCulture);
            }
        }
        
        internal static string ValidationErrorQuestionTooLong {
            get {
                return ResourceManager.GetString("ValidationErrorQuestionTooLong", resourceCulture);
            }
        }
        
        internal static string ValidationErrorTwoAnswers {
            get {
                return ResourceManager.GetString("ValidationErrorTwoAnswers", resourceCulture);
            }
        }
        
        internal static string WordpadBack {
            get {
                return ResourceManager.GetString("WordpadBack", resourceCulture);
            }
        }
        
        internal static string WordpadEdit {
            get {
                return ResourceManager.GetString("WordpadEdit", resourceCulture);
            }
        }
        
        internal static string WordpadForename {
            get {
                return ResourceManager.GetString("WordpadForename", resourceCulture);
            }
        }
        
        internal static string WordpadGo {
            get {
                return ResourceManager.GetString("WordpadGo", resourceCulture);
            }
        }
        
        internal static string WordpadNext {
            get {
                return ResourceManager.GetString("WordpadNext", resourceCulture);
            }
        }
        
        internal static string WordpadPickName {
            get {
                return ResourceManager.GetString("WordpadPickName", resourceCulture);
            }
        }
        
        internal static string WordpadRank {
            get {
                return ResourceManager.GetString("WordpadRank", resourceCulture);
            }
        }
        
        internal static string WordpadRestart {
            get {
                return ResourceManager.GetString("WordpadRestart", resourceCulture);
            }
        }
        
        internal static string WordpadSectionComplete {
            get {
                return ResourceManager.GetString("WordpadSectionComplete", resourceCulture);
            }
        }
        
        internal static string WordpadStart {
            get {
                return ResourceManager.GetString("WordpadStart", resourceCulture);
            }
        }
        
        internal static string WordpadSubmit {
            get {
                return ResourceManager.GetString("WordpadSubmit", resourceCulture);
            }
        }
        
        internal static string WordpadSurname {
            get {
                return ResourceManager.GetString("WordpadSurname", resourceCulture);
            }
        }
        
        internal static string WordpadTextName {
            get {
                return ResourceManager.GetString("WordpadTextName", resourceCulture);
            }
        }
        
        internal static string WordpadWait {
            get {
                return ResourceManager.GetString("WordpadWait", resourceCulture);
            }
        }
    }
}
