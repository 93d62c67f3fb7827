/*
 * A base for log exports of single items: it builds two-column delimited text from the detailed
 * output of the item's analyser, and subclasses deliver that text.
 */
using System;
using System.Text;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    abstract class LogExportFormat : ExportFormat
    {
        public override ExportModeEnum Mode
        {
            get { return ExportModeEnum.Log; }
        }

        public override bool CanExportItem
        {
            get { return true; }
        }

        /// <summary>
        /// Creates a fresh analyser of the item's linked type and builds its detailed view; an item
        /// without an analyser gives an empty string. Each line holds two quoted values, so with
        /// "\t" the header line is quote, value, quote, tab, quote, value, quote. One such line
        /// follows for each detailed row, and each value passes through DoubleTextQualifiers first.
        /// </summary>
        protected string GetLogOutput(Logic.Item item, string delimiter)
        {
            if (item.LinkedAnalyserType == null)
                return string.Empty;
            Analyser analyser = (Analyser)Activator.CreateInstance(item.LinkedAnalyserType);
            analyser.LinkedItem = item;
            analyser.Build(AnalyserBuildEnum.Detailed);
            StringBuilder log = new StringBuilder();
            log.AppendLine("\"" + DoubleTextQualifiers(analyser.DetailedHeader[0]) + "\"" + delimiter + "\"" + DoubleTextQualifiers(analyser.DetailedHeader[1]) + "\"");
            foreach (DetailedRow row in analyser.DetailedData)
            {
                log.AppendLine("\"" + DoubleTextQualifiers(row.Column1) + "\"" + delimiter + "\"" + DoubleTextQualifiers(row.Column2) + "\"");
            }
            return log.ToString();
        }
    }
}
