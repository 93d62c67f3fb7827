/*
 * Builds the detailed and summary tables for an open-ended item from a shared list of records.
 * Build turns LastUsed into the mode remembered from the previous call. It then fills the detailed
 * table, the summary table or both. The detailed table gets one row per matching response with the
 * participant's name. The summary keeps up to eight of the most frequent responses, grouped by
 * their stripped, ending-removed form. Both passes lock the record list while reading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MILATOR.Response.Core;
using MILATOR.Response.View;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.View
{
    class OpenEndedAnalyser : Analyser
    {
        // CONSTRUCTORS

        public OpenEndedAnalyser()
        {
        } // constructor

        // METHODS

        protected override void Build(
            AnalyserBuildEnum buildMode, List<Record> records)
        {
            // STANDARD INITIALISATION AND VERIFICATION

            if (buildMode == AnalyserBuildEnum.LastUsed)
                buildMode = lastUsed;

            // The mode is remembered so that later LastUsed builds repeat it.
            lastUsed = buildMode;

            LinkedItem.HasChanged = false;

            OpenEndedItem analysedItem = LinkedItem as OpenEndedItem;

            // Only open-ended items can be analysed. Any other item type raises
            // InvalidOperationException.
            if (analysedItem == null)
                throw (new InvalidOperationException());

            // DETAILED BUILD

            if (buildMode == AnalyserBuildEnum.Detailed
             || buildMode == AnalyserBuildEnum.All)
            {
                // A fresh list is made on every build, so rows from an earlier build are never
                // kept.
                DetailedData = new ObservableList<DetailedRow>();

                // The first column is headed as a number or as text, depending on whether the item
                // is numeric.
                DetailedHeader = new string[] {
                    analysedItem.IsNumeric ? Properties.Resources.ResultsNumber : Properties.Resources.ResultsText,
                    Properties.Resources.ResultsParticipant
                };

                // Reading under a lock on the list means any code that locks the same list cannot
                // change it during this pass.
                lock (records)
                {
                    foreach (Record record in records)
                    {
                        OpenEndedRecord openEndedRecord = record as OpenEndedRecord;

                        // Records of other types, or answers to other items, are skipped.
                        if (openEndedRecord == null
                         || openEndedRecord.SourceItem != analysedItem)
                            continue;

                        DetailedRow row = new DetailedRow();
                        row.Column1 = openEndedRecord.ToString();
                        row.Column2 = openEndedRecord.Player.FullName;

                        DetailedData.Add(row);
                    } // foreach
                } // lock

                IsDetailedUpToDate = true;
            } // if

            // SUMMARY BUILD

            if (buildMode == AnalyserBuildEnum.All
             || buildMode == AnalyserBuildEnum.Summary)
            {
                List<StemHelper> pile = new List<StemHelper>();

                lock (records)
                {
                    foreach (Record record in records)
                    {
                        OpenEndedRecord openEndedRecord = record as OpenEndedRecord;

                        if (openEndedRecord == null
                         || openEndedRecord.SourceItem != analysedItem)
                            continue;

                        // Responses are grouped by the stemmed form. The stripped form of the
                        // first response in a group is the text the summary shows.
                        string strippedResponse = stemmer.StripDown(openEndedRecord.TextSubmission);
                        string stemmedResponse = stemmer.RemoveEnding(strippedResponse);

                        // This is a linear search by exact string equality on the stemmed form.
                        StemHelper option = pile.Find((StemHelper s) => s.Stemmed.Equals(stemmedResponse));
                        
                        if (option == null)
                        {
                            pile.Add(new StemHelper(strippedResponse, stemmedResponse));
                        }
                        else
                        {
                            // Later matches only add to the count and keep the first response's
                            // displayed text.
                            option.Count += 1;
                        } // if-else
                    } // foreach
                } // lock

                // The sort is by count, highest first. List.Sort is not stable, so groups with
                // equal counts may come out in any order.
                pile.Sort((StemHelper s1, StemHelper s2) => s2.Count.CompareTo(s1.Count));

                // For example, 12 distinct groups give 8 summary rows, while 3 groups give 3.
                int size = Math.Min(8, pile.Count);

                // With no matching responses the summary is empty.
                SummaryData = new ObservableList<SummaryRow>();

                SummaryHeader = new string[] {
                    Properties.Resources.ResultsPhrase, Properties.Resources.ResultsCount};

                for (int i = 0; i < size; i++)
                {
                    SummaryData.Add(new SummaryRow(pile[i].Clean, pile[i].Count));
                } // for

                IsSummaryUpToDate = true;
            } // if
        } // Build method

        /// <summary>
        /// One group of responses that share a stemmed form, with how many responses fell into it.
        /// </summary>
        private class StemHelper
        {
            public StemHelper(string clean, string stemmed)
            {
                // The count starts at 1 for the response that created the group.
                this.Count = 1;
                this.Clean = clean;
                this.Stemmed = stemmed;
            } // constructor

            public int Count;
            public string Clean;
            public string Stemmed;
        } // class

        // VARIABLES

        private static Stemmer stemmer = new Stemmer();
    } // class
}
