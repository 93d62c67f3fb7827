using System;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Exports the item's per-participant log as comma-separated text; any failure is reported
    /// through the error prompt, not rethrown.
    /// </summary>
    class CsvLogExportFormat : LogExportFormat
    {
        public override ExportFormatEnum Format
        {
            get { return ExportFormatEnum.Csv; }
        }

        public override void Export(Item item, int questionIndex)
        {
            try
            {               
                // The question index is ignored; the log covers the whole item.
                SaveCsv(GetLogOutput(item, ","));
            }
            catch (Exception)
            {
                ErrorPrompt();
            }
        }
    }
}
