/*
 * Holds one player's check-list answer as a flag per subitem of the source item telling whether it
 * was selected. It is written to XML as one choice element per selected subitem holding its
 * 1-based index. Read rebuilds the flag array from those elements and pads it to the item's
 * subitem count. A later record replaces an earlier one when both are check-list records from the
 * same player for the same item.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MILATOR.Wordvote.Toolbox;

using MILATOR.Wordvote.Application;

namespace MILATOR.Wordvote.Logic
{
    internal class CheckListRecord : Record
    {
        ///////////////////////////////////////////////////////////// CANONICAL CONSTRUCTOR

        public CheckListRecord()
        {
        }

        public CheckListRecord(WordVotePlayer player, CheckListItem sourceItem, bool[] selectedSubItems, 
            int delayTime)
        {
            this.Player = player;
            this.SourceItem = sourceItem;
            this.SelectedSubItems = selectedSubItems;
            this.DelayTime = delayTime;
        }

        public bool[] SelectedSubItems { get; private set; }

        ///////////////////////////////////////////////////////////// OVERRIDE METHODS

        public override bool IsReplacement(Record previousRecord)
        {
            if (previousRecord.GetType() != GetType())
            {
                return false;
            }

            var previous = (CheckListRecord)previousRecord;
            return previous.Player == Player && previous.SourceItem == SourceItem;
        }

        public override string ToString()
        {
            string text = string.Empty;
            string[] labels = SourceItem.ChoiceSubitemLabels;

            // Joins the labels of selected subitems with ", "; for example, flags {true, false,
            // true} over labels A, B, C give "A, C".
            for (int i = 0; i < SelectedSubItems.Length; i++)
            {
                if (SelectedSubItems[i])
                {
                    if (text != string.Empty)
                    {
                        text += ", ";
                    }

                    text += labels[i];
                }
            }

            return text;
        }

        ///////////////////////////////////////////////////////////// XML METHODS

        public override string XmlType
        {
            get { return Wordvote.Properties.Xml.CheckListType; }
        }

        protected override void WriteContent(XmlTextWriter xml)
        {
            for (int i = 0; i < SelectedSubItems.Length; i++)
            {
                if (SelectedSubItems[i])
                {
                    // Indexes are written 1-based, so the selection {false, true} writes a single
                    // choice element with value 2.
                    xml.WriteElementString(Wordvote.Properties.Xml.ChoiceElement, (i + 1).ToString());
                }
            }
        }

        public override void Read(XmlTextReader xml)
        {
            var selected = new List<bool>();

            // At most 100 elements are consumed, and a null element name ends the record and
            // finishes the array.
            for (int count = 0; count < 100; count++)
            {
                string element = xml.GoToElement(null, XmlName);

                if (element == null)
                {
                    // Padding with false makes the array exactly the subitem count, so unmentioned
                    // subitems read as unselected.
                    if (selected.Count > SourceItem.Subitems.Count)
                    {
                        throw new XmlException("too many choices");
                    }

                    while (selected.Count < SourceItem.Subitems.Count)
                    {
                        selected.Add(false);
                    }

                    SelectedSubItems = selected.ToArray();
                    return;
                }

                string value = xml.ReadElementContentAsString();

                // Shared record elements are handled by ParseCommonElements first, and any other
                // unknown element name is rejected.
                if (!ParseCommonElements(WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, element, value))
                {
                    if (element == Wordvote.Properties.Xml.ChoiceElement)
                    {
                        // int.Parse throws on non-numeric text, and zero or negative values are
                        // rejected because choices are 1-based.
                        int choice = int.Parse(value);
                        if (choice < 1)
                        {
                            throw new XmlException("invalid data");
                        }

                        // Growing the list up to the choice number lets choices arrive in any
                        // order: with 4 subitems, choices 3 then 1 give {F,F,T}, then {T,F,T}, and
                        // finally {T,F,T,F} after padding.
                        while (selected.Count < choice)
                        {
                            selected.Add(false);
                        }

                        selected[choice - 1] = true;
                    }
                    else
                    {
                        throw new XmlException("unexpected element: <" + element + ">");
                    }
                }
            }
        }
    }
}
