using System;
using System.Windows;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Exports a simple tab-separated summary of the data to the clipboard,
    /// suitable for pasting into Excel.
    /// </summary>
    class ClipboardSummaryExportFormat : SummaryExportFormat
    {
        public override ExportFormatEnum Format
        {
            get { return ExportFormatEnum.Clipboard; }
        }
        
        public override void Export(Item item, int questionIndex)
        {
            try
            {
                // Tabs make each field land in its own column when pasted into a spreadsheet.
                Clipboard.SetText(GetSummaryOutput(item, "\t")); 
            }
            catch(Exception)
            {
                // Any failure, from building the summary or from a clipboard held by another
                // process, shows a prompt instead of propagating.
                ErrorPrompt();
            }            
        }
    }
}
