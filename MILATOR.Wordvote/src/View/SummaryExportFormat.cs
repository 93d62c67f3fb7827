/*
 * Turns an item's analyser summary into two-column delimited text and exports it as CSV with a
 * comma delimiter. The base class builds the text, while the CSV subclass supplies the delimiter,
 * saves the result and turns any failure into an error prompt.
 */
using System;
using System.Text;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
  internal abstract class SummaryExportFormat : ExportFormat
  {
    public override ExportModeEnum Mode { get { return ExportModeEnum.Summary; } }
    public override bool CanExportItem { get { return true; } }

    protected string GetSummaryOutput(Logic.Item item, string delimiter)
    {
      // Items without a linked analyser type produce an empty string rather than an error.
      if (item.LinkedAnalyserType == null) return string.Empty;

      // Activator.CreateInstance needs a public parameterless constructor on the linked type. The
      // analyser must be linked and built before its summary fields are read.
      var analyser = (Analyser)Activator.CreateInstance(item.LinkedAnalyserType);
      analyser.LinkedItem = item;
      analyser.Build(AnalyserBuildEnum.Summary);
      var sb = new StringBuilder();

      // Header
      sb.AppendLine("\"" + DoubleTextQualifiers(analyser.SummaryHeader[0]) + "\"" + delimiter + "\"" + DoubleTextQualifiers(analyser.SummaryHeader[1]) + "\"");


      // Data
      foreach (var row in analyser.SummaryData)
      {
        // Every field is wrapped in double quotes. The category passes through
        // DoubleTextQualifiers, but the value is written with ToString alone.
        sb.AppendLine("\"" + DoubleTextQualifiers(row.Category) + "\"" + delimiter + "\"" + row.Value.ToString() + "\"");
      }

      return sb.ToString();
    }

  }

  internal class CsvSummaryExportFormat : SummaryExportFormat
  {
    public override ExportFormatEnum Format { get { return ExportFormatEnum.Csv; } }

    public override void Export(Item item, int questionIndex)
    {
      try
      {
        var data = GetSummaryOutput(item, ",");
        SaveCsv(data);
      }
      catch (Exception)
      {
        // Any exception from building or saving ends in this prompt instead of propagating.
        ErrorPrompt();
      }
    }
  }
}
