using System;
using System.Collections.Generic;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
  /// <summary>
  /// Turns the records of one rank-order item into a table of how many participants put each
  /// subitem in its own place (row i is subitem i, whose place is the i-th rank) and a
  /// per-participant table.
  /// </summary>
  internal class RankOrderAnalyser : Analyser
  {
    public RankOrderAnalyser( )
      : base( )
    {
    }

    /// <summary>
    /// A participant can place several subitems correctly, so the counts are not shares of one
    /// whole and no pie is drawn.
    /// </summary>
    public override bool IsSummaryProportional
    {
      get { return false; }
    }

    protected override void Build( AnalyserBuildEnum buildMode, List<Record> records )
    {
      if ( buildMode == AnalyserBuildEnum.LastUsed )
        buildMode = this.lastUsed;
      this.lastUsed = buildMode;

      this.LinkedItem.HasChanged = false;

      RankOrderItem item = this.LinkedItem as RankOrderItem;
      if ( item == null )
        throw new InvalidOperationException( );

      this.PositionLabelType = PositionLabelEnum.Ranked;

      if ( buildMode == AnalyserBuildEnum.Summary || buildMode == AnalyserBuildEnum.All )
      {
        this.SummaryData = new ObservableList<SummaryRow>( );
        this.SummaryHeader = new string[ ] { Resources.ResultsItem, Resources.ResultsCount };

        foreach ( ChoiceSubitem subitem in item.Subitems )
          this.SummaryData.Add( new SummaryRow( subitem.Label, 0 ) );

        lock ( records )
        {
          foreach ( Record record in records )
          {
            RankOrderRecord rankRecord = record as RankOrderRecord;
            if ( rankRecord != null && rankRecord.SourceItem == this.LinkedItem )
            {
              // Position i holds the subitem ranked i-th; it is in its place when that is subitem i.
              for ( int i = 0; i < rankRecord.RankedSubitems.Length && i < this.SummaryData.Count; ++i )
              {
                if ( rankRecord.RankedSubitems[ i ] == i )
                  this.SummaryData[ i ].Value += 1;
              }
            }
          }
        }
        this.IsSummaryUpToDate = true;
      }

      if ( buildMode == AnalyserBuildEnum.Detailed || buildMode == AnalyserBuildEnum.All )
      {
        this.DetailedData = new ObservableList<DetailedRow>( );
        this.DetailedHeader = new string[ ] { Resources.ResultsItem, Resources.ResultsParticipant };

        lock ( records )
        {
          foreach ( Record record in records )
          {
            RankOrderRecord rankRecord = record as RankOrderRecord;
            if ( rankRecord != null && rankRecord.SourceItem == this.LinkedItem )
            {
              // The ranked labels in order, then the marks in brackets, for example "B, A, C (0)".
              DetailedRow row = new DetailedRow( );
              row.Column1 = rankRecord.ToString( ) + " (" + rankRecord.Marks.ToString( ) + ")";
              row.Column2 = rankRecord.Player.FullName;
              this.DetailedData.Add( row );
            }
          }
        }
        this.IsDetailedUpToDate = true;
      }
    }
  }
}
