/*
 * Turns the stored records for one multiple-choice item into a summary table of selections per
 * choice and a detailed table of each participant's answer and marks. Build resolves LastUsed to
 * the previous mode, clears the item's changed flag and sets letter or number labelling from the
 * item. It then fills the tables the mode requests and marks each up to date. Records of other
 * types or other items are skipped, and the records list is locked while it is iterated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
  internal class MultipleChoiceAnalyser :Analyser
  {
    public MultipleChoiceAnalyser( )
      : base( )
    {
    }

    protected override void Build( AnalyserBuildEnum buildMode, List<Record> records )
    {
      if ( buildMode == AnalyserBuildEnum.LastUsed )
        buildMode = this.lastUsed;
      this.lastUsed = buildMode;

      this.LinkedItem.HasChanged = false;

      MultipleChoiceItem item = this.LinkedItem as MultipleChoiceItem;
      if ( item == null )
        throw new InvalidOperationException( );

      this.PositionLabelType = item.IsAbcLabelled ? PositionLabelEnum.Alphabetic : PositionLabelEnum.Numeric;

      if ( buildMode == AnalyserBuildEnum.Summary || buildMode == AnalyserBuildEnum.All )
      {
        this.SummaryData = new ObservableList<SummaryRow>( );
        this.SummaryHeader = new string[ ] { MILATOR.Wordvote.Properties.Resources.ResultsChoice, MILATOR.Wordvote.Properties.Resources.ResultsCount };

        foreach ( ChoiceSubitem subitem in item.Subitems )
          this.SummaryData.Add( new SummaryRow( subitem.Label, 0 ) );

        lock ( records )
        {
          foreach ( Record record in records )
          {
            MultipleChoiceRecord selectionRecord = record as MultipleChoiceRecord;
            if ( selectionRecord != null && selectionRecord.SourceItem == this.LinkedItem )
            {
              // SelectedSubItems is read by position against the summary rows, so index i must
              // correspond to subitem i; selections [true, false, true] add 1 to rows 0 and 2.
              for ( int i = 0; i < selectionRecord.SelectedSubItems.Length; ++i )
              {
                if ( selectionRecord.SelectedSubItems[ i ] )
                {
                  // One record can add to several rows, so the column total can exceed the number
                  // of records.
                  this.SummaryData[ i ].Value += 1;
                }
              }
            }
          }
        }
        this.IsSummaryUpToDate = true;
      }

      if ( buildMode == AnalyserBuildEnum.Detailed || buildMode == AnalyserBuildEnum.All )
      {
        this.DetailedData = new ObservableList<DetailedRow>( );
        this.DetailedHeader = new string[ ] { MILATOR.Wordvote.Properties.Resources.ResultsChoice, MILATOR.Wordvote.Properties.Resources.ResultsParticipant };

        lock ( records )
        {
          foreach ( Record record in records )
          {
            MultipleChoiceRecord selectionRecord = record as MultipleChoiceRecord;
            if ( selectionRecord != null && selectionRecord.SourceItem == this.LinkedItem )
            {
              DetailedRow row = new DetailedRow( );
              row.Column1 = selectionRecord.ToString( ) + " (" + selectionRecord.Marks.ToString( ) + ")";
              row.Column2 = selectionRecord.Player.FullName;
              this.DetailedData.Add( row );
            }
          }
        }
        this.IsDetailedUpToDate = true;
      }

    }
  }
}
