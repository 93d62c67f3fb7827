/*
 * Tallies number-scale answers for one linked item into a summary table, with a count per scale
 * position, and a detailed table, with one row per answer and the participant's name. `Build`
 * chooses which tables to rebuild, replaying the stored mode for `LastUsed`. It keeps only records
 * whose source item is the linked item, and it enumerates the shared record list under a lock on
 * that list. Each rebuilt table marks its up-to-date flag.
 */
using System;
using System.Collections.Generic;
using MILATOR.Response.Core;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.View
{
    class NumberScaleAnalyser : Analyser
    {
        #region Public constructors

        public NumberScaleAnalyser()
            : base()
        {
        }

        #endregion Public constructors
        #region Protected methods

        /// <summary>
        /// Rebuilds the summary, the detail table, or both (All). LastUsed replays the previous
        /// mode, so that mode is stored before any building.
        /// </summary>
        protected override void Build(AnalyserBuildEnum buildMode, List<Record> records)
        {
            if (buildMode == AnalyserBuildEnum.LastUsed)
                buildMode = lastUsed;
            lastUsed = buildMode;

            // The changed flag is cleared before the type check, so it is reset even when the next
            // lines throw.
            LinkedItem.HasChanged = false;

            NumberScaleItem sourceItem = LinkedItem as NumberScaleItem;
            // Only a linked `NumberScaleItem` is supported; a null link or any other item type
            // throws.
            if (sourceItem == null)
                throw new InvalidOperationException();

            if (buildMode == AnalyserBuildEnum.All || buildMode == AnalyserBuildEnum.Summary)
            {
                SummaryData = new ObservableList<SummaryRow>();
                SummaryHeader = new string[] { Resources.ResultsPosition, Resources.ResultsCount };
                // Builds one zero-count row per scale position in index order, so a record's
                // `ScaleValue` indexes its row directly. For example, `ScaleCount` 5 gives rows 0
                // to 4, and a record with `ScaleValue` 3 increments row 3. `ScaleValue` must
                // therefore lie in 0 to `ScaleCount` - 1.
                for (int i = 0; i < sourceItem.ScaleCount; i++)
                    SummaryData.Add(new SummaryRow(sourceItem.ValueToString(i), 0));

                // Locking the list itself keeps other code that locks the same list from changing
                // it during enumeration.
                lock (records)
                {
                    foreach (Record record in records)
                    {
                        NumberScaleRecord scaleRecord = record as NumberScaleRecord;
                        // Records of other types, or for other items, are skipped; the item match
                        // is a reference comparison.
                        if (scaleRecord != null && scaleRecord.SourceItem == sourceItem)
                        {
                            SummaryData[scaleRecord.ScaleValue].Value++;
                        }
                    }
                }

                IsSummaryUpToDate = true;
            }

            // With `All`, this section runs in the same call after the summary, passing over the
            // records a second time.
            if (buildMode == AnalyserBuildEnum.Detailed || buildMode == AnalyserBuildEnum.All)
            {
                DetailedData = new ObservableList<DetailedRow>();
                DetailedHeader = new string[] { Resources.ResultsPosition, Resources.ResultsParticipant };

                lock (records)
                {
                    foreach (Record record in records)
                    {
                        NumberScaleRecord numberScaleRecord = record as NumberScaleRecord;
                        if (numberScaleRecord != null && numberScaleRecord.SourceItem == sourceItem)
                        {
                            var row = new DetailedRow();

                            // The position column shows the record's own text form, and the
                            // participant column shows the player's full name.
                            row.Column1 = numberScaleRecord.ToString();
                            row.Column2 = numberScaleRecord.Player.FullName;
                            DetailedData.Add(row);
                        }
                    }
                }

                IsDetailedUpToDate = true;
            }
        }

        #endregion Protected methods
    }
}
