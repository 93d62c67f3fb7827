/*
 * Copies an item's log to the system clipboard as tab-delimited text. Any exception while building
 * or copying the log is reported through ErrorPrompt instead of propagating.
 */
using System;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    class ClipboardLogExportFormat : LogExportFormat
    {
        #region ExportFormat overrides

        public override ExportFormatEnum Format
        {
            get { return ExportFormatEnum.Clipboard; }
        }

        public override void Export(Logic.Item item, int questionIndex)
        {
            try
            {
                System.Windows.Clipboard.SetText(GetLogOutput(item, "\t"));
            }
            catch (Exception)
            {
                ErrorPrompt();
            }
        }
        #endregion
    }
}
