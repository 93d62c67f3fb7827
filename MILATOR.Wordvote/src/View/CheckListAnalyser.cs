/*
 * Tallies check-list answers for one question into two tables: a summary with a count for each
 * choice, and a detailed list with one row per answer, showing its text and the participant's
 * name. The build mode picks which tables are rebuilt. Each rebuilt table is replaced by a new
 * list, and its up-to-date flag is set so the base class can tell which parts are current.
 */
using System;
using System.Collections.Generic;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
	class CheckListAnalyser : Analyser
	{
		public CheckListAnalyser()
		{
		}

		protected override void Build(AnalyserBuildEnum buildMode, List<Record> records)
		{
			// LastUsed repeats the previous mode, which is stored so IsUpToDate knows which parts
			// to check.
			if (buildMode == AnalyserBuildEnum.LastUsed)
			{
				buildMode = lastUsed;
			}
			lastUsed = buildMode;
			LinkedItem.HasChanged = false;
			CheckListItem checkListItem = LinkedItem as CheckListItem;
			// Any other linked item type throws here, after lastUsed and HasChanged have already
			// been updated.
			if (checkListItem == null)
			{
				throw new InvalidOperationException();
			}
			if (buildMode == AnalyserBuildEnum.All || buildMode == AnalyserBuildEnum.Summary)
			{
				SummaryData = new MILATOR.Wordvote.Toolbox.ObservableList<SummaryRow>();
				SummaryHeader = new string[] { Resources.ResultsItem, Resources.ResultsCount };
				foreach (ChoiceSubitem subitem in checkListItem.Subitems)
				{
					// Rows are seeded at zero in subitem order, so unpicked choices still appear.
					// For example, with three subitems and selections [true, false, true] and
					// [true, true, false], the counts become 2, 1 and 1.
					SummaryData.Add(new SummaryRow(subitem.Label, 0));
				}
				lock (records)
				{
					CheckListRecord checkListRecord;
					foreach (Record record in records)
					{
						checkListRecord = record as CheckListRecord;
						if (checkListRecord != null)
						{
							// Records from other questions are in the same list and are skipped by
							// reference comparison.
							if (checkListRecord.SourceItem == checkListItem)
							{
								for (int i = 0; i < checkListRecord.SelectedSubItems.Length; ++i)
								{
									if (checkListRecord.SelectedSubItems[i])
									{
										// Selections are matched to rows by position, so a
										// record's array must not be longer than Subitems or this
										// indexes out of range.
										SummaryData[i].Value += 1;
									}
								}
							}
						}
					}
				}
				IsSummaryUpToDate = true;
			}
			if (buildMode == AnalyserBuildEnum.All || buildMode == AnalyserBuildEnum.Detailed)
			{
				DetailedData = new MILATOR.Wordvote.Toolbox.ObservableList<DetailedRow>();
				// Unlike the summary header, this header uses fixed text rather than resource
				// strings.
				DetailedHeader = new string[] { "Items", "Participant" };
				lock (records)
				{
					CheckListRecord checkListRecord;
					DetailedRow row;
					foreach (Record record in records)
					{
						checkListRecord = record as CheckListRecord;
						if (checkListRecord != null)
						{
							if (checkListRecord.SourceItem == checkListItem)
							{
								row = new DetailedRow();
								row.Column1 = checkListRecord.ToString();
								row.Column2 = checkListRecord.Player.FullName;
								DetailedData.Add(row);
							}
						}
					}
				}
				IsDetailedUpToDate = true;
			}
		}
	}

	/// <summary>
	/// Value has a public setter so the builder can increment counts in place.
	/// </summary>
	public class SummaryRow
	{
		public SummaryRow(string category, int value)
		{
			Category = category;
			Value = value;
		}

		public string Category { get; set; }
		public int Value { get; set; }
	}

	public class DetailedRow
	{
		public string Column1 { get; set; }
		public string Column2 { get; set; }
	}
}
