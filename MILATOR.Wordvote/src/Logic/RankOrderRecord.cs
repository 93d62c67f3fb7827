/*
 * Holds one player's ranked order for a rank-order item, stored as zero-based subitem indices,
 * together with the marks that order earns. A record is either built whole by the constructor or
 * created empty and filled by Read, which rebuilds the same array from the XML that WriteContent
 * produces. A newer record replaces an older one when both are rank-order records for the same
 * player and item.
 */
using System.Xml;

using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
	internal class RankOrderRecord : Record
	{
		public RankOrderRecord()
		{
		}

		public RankOrderRecord(WordVotePlayer player, RankOrderItem sourceItem, int[] rankedSubItems, int delayTime)
		{
			Player = player;
			SourceItem = sourceItem;
			RankedSubitems = rankedSubItems;
			DelayTime = delayTime;

			// Marks are computed once, from the ranked order given here or read in Read.
			marks = sourceItem.Mark(rankedSubItems);
		}

		public int[] RankedSubitems { get; private set; }

		public override bool IsReplacement(Record previousRecord)
		{
			// Runtime types are compared exactly, so a record of a derived type never replaces
			// this one, nor the reverse.
			if (previousRecord.GetType() != GetType())
				return false;

			RankOrderRecord rankOrderRecord = (RankOrderRecord)previousRecord;
			return (rankOrderRecord.Player == Player && rankOrderRecord.SourceItem == SourceItem);
		}

		override public int? Marks { get { return marks; } }
		private int marks;

		public bool IsAllCorrect
		{
			get
			{
				// The ranking counts as correct only when position i holds subitem i: {0,1,2}
				// passes, while {0,2,1} fails at i = 1. An empty array counts as correct.
				for (int i = 0; i < RankedSubitems.Length; ++i)
				{
					if (RankedSubitems[i] != i)
						return false;
				}

				return true;
			}
		}

		override public string ToString()
		{
			string text = string.Empty;
			string[] labels = SourceItem.ChoiceSubitemLabels;

			for (int i = 0; i < RankedSubitems.Length; ++i)
			{
				if (i != 0)
					text += ", ";

				text += labels[RankedSubitems[i]];
			}

			return text;
		}

		protected override void WriteContent(XmlTextWriter xml)
		{
			// Indices are written one-based, so {2,0,1} is stored as ranks 3, 1, 2; Read subtracts
			// 1 to restore them.
			for (int i = 0; i < RankedSubitems.Length; ++i)
				xml.WriteElementString(Xml.RankElement, (RankedSubitems[i] + 1).ToString());
		}

		public override string XmlType { get { return Xml.RankOrderType; } }

		public override void Read(XmlTextReader xml)
		{
			var ranks = new System.Collections.Generic.List<int>();

			// At most 100 elements are read; hitting the limit without reaching the end throws.
			for (int i = 0; i < 100; ++i)
			{
				string name = xml.GoToElement(null, XmlName);

				if (name == null)
				{
					// The end of the record is reached here, and the number of ranks read must
					// equal the item's subitem count before marks are recomputed.
					if (ranks.Count != SourceItem.Subitems.Count)
						throw new XmlException("wrong number of rank subitems");

					RankedSubitems = ranks.ToArray();
					marks = ((RankOrderItem)SourceItem).Mark(RankedSubitems);
					return;
				}

				string content = xml.ReadElementContentAsString();

				// Elements shared by all records are consumed first, so only the remaining ones
				// must be rank elements.
				if (ParseCommonElements(WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, name, content))
					continue;

				if (name == Xml.RankElement)
				{
					// A stored rank of 0 or less becomes a negative index and is rejected;
					// non-numeric content makes int.Parse throw.
					int rank = int.Parse(content) - 1;
					if (rank < 0)
						throw new XmlException("invalid data");

					ranks.Add(rank);
				}
				else
					throw new XmlException("unexpected element: <" + name + ">");
			}

			throw new XmlException("cannot find element");
		}
	}
}
