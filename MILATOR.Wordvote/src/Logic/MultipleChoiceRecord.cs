/*
 * Stores one player's multiple-choice answer as a flag for each subitem and caches its mark. The
 * mark is computed in the full constructor, or at the end of Read, which rebuilds the flags from
 * 1-based choice elements that WriteContent emits only for selected subitems. A newer record from
 * the same player for the same item replaces the older one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
    /// <summary>
    /// Record for one player's answer to a multiple-choice item; the mark is computed once, when
    /// the record is made or read, and cached.
    /// </summary>
    internal class MultipleChoiceRecord : Record
    {
        /// <summary>
        /// Set by the constructor or by Read, so Marks is never null for this record type.
        /// </summary>
        private int marks;

        public MultipleChoiceRecord ()
        {
            // Only created when reading from file
        }

        public MultipleChoiceRecord (WordVotePlayer player, MultipleChoiceItem sourceItem, bool[] selectedSubItems, int delayTime)
        {
            Player = player;
            SourceItem = sourceItem;
            SelectedSubItems = selectedSubItems;
            DelayTime = delayTime;
            marks = sourceItem.Mark(selectedSubItems);
        }

        /// <summary>
        /// Indicates which sub-items were selected by the player.
        /// </summary>
        public bool[] SelectedSubItems { get; private set; }

        /// <summary>
        /// Overridded to only return true if the player has already chosen this multiple-choice item.
        /// </summary>
        public override bool IsReplacement (Record previousRecord)
        {
            // Exact type comparison, so a record of any other type is never replaced.
            if (previousRecord.GetType() != this.GetType())
            {
                return false;
            }

            MultipleChoiceRecord previous = (MultipleChoiceRecord)previousRecord;
            return (previous.Player == Player && previous.SourceItem == SourceItem);
        }

        public override int? Marks
        {
            get
            {
                return marks;
            }
        }

        /// <summary>
        /// Provides a textual representation of the choices.
        /// </summary>
        public override string ToString()
        {
            // Joins the labels of the selected subitems by position; with flags [false, true,
            // true] and labels A, B, C the result is "B, C". No selection gives an empty string.
            string text = string.Empty;
            string[] labels = SourceItem.ChoiceSubitemLabels;

            for (int i = 0; i < SelectedSubItems.Length; ++i)
            {
                if (SelectedSubItems[i])
                {
                    if (text != string.Empty)
                    {
                        // Pretty formatting for multiple answers.
                        text += ", ";
                    }

                    text += labels[i];
                }
            }

            return text;
        }

        public override string XmlType
        {
            get
            {
                return Xml.MultipleChoiceType;
            }
        }

        protected override void WriteContent(XmlTextWriter xml)
        {
            for (int i = 0; i < SelectedSubItems.Length; ++i)
            {
                if (SelectedSubItems[i])
                {
                    // Choices are written 1-based; Read subtracts 1.
                    xml.WriteElementString(Xml.ChoiceElement, (i + 1).ToString());
                }
            }
        }

        /// <summary>
        /// Reads at most 100 elements. Each choice element grows the list with false up to that
        /// choice and then sets it. At the end the list is padded to the subitem count, or rejected
        /// if it is longer. Example: choices 2 and 4 with 5 subitems give [false, true, false,
        /// true, false]. SourceItem must already be set by a common element when the end is
        /// reached.
        /// </summary>
        public override void Read (XmlTextReader xml)
        {
            List<bool> selectedSubItems = new List<bool>();

            for (int i = 0; i < 100; ++i)
            {
                string element = xml.GoToElement(null, XmlName);
                if (element == null)
                {
                    // End of expected content.
                    if (selectedSubItems.Count > SourceItem.Subitems.Count)
                    {
                        throw new XmlException("too many choices");
                    }

                    for (; selectedSubItems.Count < SourceItem.Subitems.Count; selectedSubItems.Add(false))
                    {

                    }
                    SelectedSubItems = selectedSubItems.ToArray();
                    // SourceItem has the base type, so it is cast to reach Mark.
                    marks = ((MultipleChoiceItem)SourceItem).Mark(SelectedSubItems);
                    return;
                }

                string value = xml.ReadElementContentAsString();

                if (ParseCommonElements (WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, element, value))
                {
                    continue;
                }
                else if (element == Xml.ChoiceElement)
                {
                    // int.Parse throws on text that is not a number; 0 or below is rejected
                    // because choices start at 1.
                    int choice = int.Parse(value);
                    if (choice < 1)
                    {
                        throw new XmlException("invalid data");
                    }

                    for (; selectedSubItems.Count < choice; selectedSubItems.Add(false))
                    {
                        // Add all extra options.
                    }
                    selectedSubItems[choice - 1] = true;
                }
                else
                {
                    throw new XmlException("unexpected element: <" + element + ">");
                }
            }
        }
    }
}
