using System;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Exports the item's summary as comma-separated text; any failure is reported through the
    /// error prompt, not rethrown.
    /// </summary>
    class CsvLogExportFormat : SummaryExportFormat
    {
        public override ExportFormatEnum Format
        {
            get { return ExportFormatEnum.Csv; }
        }

        public override void Export(Item item, int questionIndex)
        {
            try
            {               
                // The question index is ignored; the summary covers the whole item.
                string summary = GetSummaryOutput(item, ",");
                SaveCsv(summary);
            }
            catch (Exception)
            {
                ErrorPrompt();
            }
        }
    }
}
