/*
 * Turns the stored records for one accepted-answer item into result tables: a detailed table
 * listing each answer with its mark and participant, and a summary table counting answers per
 * choice. Build resolves LastUsed to the previously requested mode and clears the item's changed
 * flag. It then fills whichever tables the mode asks for and marks each up to date. Records of
 * other types or belonging to other items are skipped, and the records list is locked while it is
 * iterated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
  internal class AcceptedAnswerAnalyser :Analyser
  {
    public AcceptedAnswerAnalyser( )
      : base( )
    {
    }

    private class StemHelper
    {
      public int Count;
      public string Clean;
      public string Stemmed;

      /// <summary>
      /// A new helper starts with Count at 1, covering the occurrence that created it.
      /// </summary>
      public StemHelper( string clean, string stemmed )
      {
        this.Count = 1;
        this.Clean = clean;
        this.Stemmed = stemmed;
      }
    }

    protected override void Build( AnalyserBuildEnum buildMode, List<Record> records )
    {
      if ( buildMode == AnalyserBuildEnum.LastUsed )
        buildMode = this.lastUsed;
      this.lastUsed = buildMode;

      // Cleared before the type check, so it stays cleared even when the cast below fails and an
      // exception is thrown.
      this.LinkedItem.HasChanged = false;

      AcceptedAnswerItem item = this.LinkedItem as AcceptedAnswerItem;
      if ( item == null )
        throw new InvalidOperationException( );

      if ( buildMode == AnalyserBuildEnum.Detailed || buildMode == AnalyserBuildEnum.All )
      {
        this.DetailedData = new ObservableList<DetailedRow>( );
        this.DetailedHeader = new string[ ] { MILATOR.Wordvote.Properties.Resources.ResultsAnswer + " (" + MILATOR.Wordvote.Properties.Resources.ResultsMarks + ")", MILATOR.Wordvote.Properties.Resources.ResultsParticipant };

        lock ( records )
        {
          foreach ( Record record in records )
          {
            AcceptedAnswerRecord answerRecord = record as AcceptedAnswerRecord;
            if ( answerRecord != null && answerRecord.SourceItem == this.LinkedItem )
            {
              DetailedRow row = new DetailedRow( );
              row.Column1 = answerRecord.ToString( ) + " (" + item.Mark( answerRecord.TextSubmission ).ToString( ) + ")";
              row.Column2 = answerRecord.Player.FullName;
              this.DetailedData.Add( row );
            }
          }
        }
        this.IsDetailedUpToDate = true;
      }

      if ( buildMode == AnalyserBuildEnum.Summary || buildMode == AnalyserBuildEnum.All )
      {
        this.SummaryData = new ObservableList<SummaryRow>( );
        this.SummaryHeader = new string[ ] { MILATOR.Wordvote.Properties.Resources.ResultsChoice, MILATOR.Wordvote.Properties.Resources.ResultsCount };

        // Rows 0 to Subitems.Count-1 follow the subitem order, and the extra row at index
        // Subitems.Count collects answers that match no subitem.
        foreach ( ChoiceSubitem subitem in item.Subitems )
          this.SummaryData.Add( new SummaryRow( subitem.Label, 0 ) );
        this.SummaryData.Add( new SummaryRow( MILATOR.Wordvote.Properties.Resources.ResultsOtherAnswers, 0 ) );

        lock ( records )
        {
          foreach ( Record record in records )
          {
            AcceptedAnswerRecord answerRecord = record as AcceptedAnswerRecord;
            if ( answerRecord != null && answerRecord.SourceItem == this.LinkedItem )
            {
              int? markIndex = item.GetMarkIndex( answerRecord.TextSubmission );
              // A null mark index falls into the trailing row: with three subitems, a null index
              // adds 1 to row 3, the other-answers row.
              this.SummaryData[ markIndex != null ? (int)markIndex : item.Subitems.Count ].Value += 1;
            }
          }
        }
        this.IsSummaryUpToDate = true;
      }
    }
  }
}
