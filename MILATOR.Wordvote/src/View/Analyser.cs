/*
 * The base for result views of one quiz item. Subclasses implement the protected Build to fill the
 * summary and detailed rows and headers from the game's records. The constructor hooks quiz and
 * record change events that clear the freshness flags, and IsUpToDate reports those flags for the
 * last build mode. The public Build holds the records lock while the subclass reads.
 */
using System;
using System.Collections.Generic;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.View
{
	abstract class Analyser
	{
		protected AnalyserBuildEnum lastUsed;

		protected abstract void Build(AnalyserBuildEnum buildMode, List<Record> records);

		protected Analyser()
		{
			// Any change to the quiz items marks the data stale; a records change does so only
			// when LinkedItem reports HasChanged, so LinkedItem must be set once records start
			// changing.
			Application.WordvoteApp.TheFactory.TheQuiz.Items.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				IsUpToDate = false;
			};

			Application.WordvoteApp.TheFactory.TheGame.Records.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				if (LinkedItem.HasChanged)
				{
					IsUpToDate = false;
				}
			};
		}

		public void Build(AnalyserBuildEnum buildMode)
		{
			lock (Application.WordvoteApp.TheFactory.TheGame.Records)
			{
				Build(buildMode, Application.WordvoteApp.TheFactory.TheGame.Records);
			}
		}

		public string Title
		{
			get
			{
				if (LinkedItem == null)
				{
					return string.Empty;
				}
				return LinkedItem.Question;
			}
		}

		public static string GetPositionLabel(PositionLabelEnum type, int index)
		{
			switch (type)
			{
				case PositionLabelEnum.None:
					return string.Empty;
				case PositionLabelEnum.Numeric:
					return (index + 1).ToString();
				case PositionLabelEnum.Alphabetic:
					// 0 gives "A" and 2 gives "C"; any unlisted enum value throws
					// NotImplementedException.
					return ((char)('A' + index)).ToString();
				case PositionLabelEnum.Ranked:
					return IntExtensions.FormatAsRank(index);
				default:
					throw new NotImplementedException();
			}
		}

		public virtual string VerticalAxesTitle
		{
			get { return Properties.Resources.ResultsNumberOfVotes; }
		}

		public string GetPositionLabel(int index)
		{
			return GetPositionLabel(PositionLabelType, index);
		}

		public virtual bool IsSummaryProportional
		{
			get { return true; }
		}

		public bool IsSummaryAvailable
		{
			get
			{
				// A summary counts as available only with exactly two header columns and at least
				// one row.
				return SummaryData != null && SummaryData.Count > 0 && SummaryHeader.Length == 2;
			}
		}

		public bool IsDetailedAvailable
		{
			get
			{
				return DetailedHeader != null && DetailedHeader.Length > 0 && DetailedData != null && DetailedData.Count > 0;
			}
		}

		public bool IsDetailedUpToDate { get; set; }
		public bool IsSummaryUpToDate { get; set; }

		public bool IsUpToDate
		{
			get
			{
				// lastUsed chooses which flags matter; any other value counts as up to date.
				switch (lastUsed)
				{
					case AnalyserBuildEnum.All:
						return IsSummaryUpToDate && IsDetailedUpToDate;
					case AnalyserBuildEnum.Detailed:
						return IsDetailedUpToDate;
					case AnalyserBuildEnum.Summary:
						return IsSummaryUpToDate;
					default:
						return true;
				}
			}
			// The assigned value is ignored: even assigning true clears both flags.
			set
			{
				IsSummaryUpToDate = false;
				IsDetailedUpToDate = false;
			}
		}

		public PositionLabelEnum PositionLabelType { get; set; }

		public string[] SummaryCategories
		{
			get
			{
				// One category per summary row, in row order; null when there is no summary data.
				if (SummaryData == null)
				{
					return null;
				}
				List<string> categories = new List<string>(SummaryData.Count);
				foreach (SummaryRow row in SummaryData)
				{
					categories.Add(row.Category);
				}
				return categories.ToArray();
			}
		}

		public ObservableList<SummaryRow> SummaryData { get; protected set; }
		public ObservableList<DetailedRow> DetailedData { get; protected set; }

		public string[] SummaryHeader { get; protected set; }
		public string[] DetailedHeader { get; protected set; }

		public Item LinkedItem { get; set; }

	}
}
