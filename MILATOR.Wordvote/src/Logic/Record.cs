/*
 * Base for a saved record that ties a player and a source item to an optional delay, and that is
 * written to and read from XML. Write produces the record element with the subclass's type
 * attribute, then the subclass content, then the common player, delay and source children.
 * ParseCommonElements is the reading side for those common children. It is protected, so only
 * derived classes call it, one element at a time.
 */
using System;
using System.Xml;
using MILATOR.Response.Core;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Logic
{
    abstract class Record
    {
        #region API

        public WordVotePlayer Player { get; protected set; }
        public Item SourceItem { get; protected set; }
        public int DelayTime { get; protected set; }

        //Attempt to advertise the marks (only applied if this type actually awards marks)
        public virtual int? Marks => null;

        public string XmlName => Xml.RecordElement;

        public abstract bool IsReplacement(Record previousRecord);

        public void Write(XmlTextWriter xml)
        {
            xml.WriteStartElement(XmlName);

                xml.WriteAttributeString(Xml.TypeAttribute, XmlType);
                WriteContent(xml);
                xml.WriteElementString(Xml.PlayerElement, Player.ChipId.ToString());
                // A zero delay is left out, and a record read without it keeps DelayTime at its
                // default of 0.
                if (DelayTime != 0)
                {
                    xml.WriteElementString(Xml.DelayElement, DelayTime.ToString());
                }
                xml.WriteElementString(Xml.SourceElement, SourceItem.FileIndex.ToString());

            xml.WriteEndElement();
        }

        public abstract string XmlType { get; }
        public abstract void Read(XmlTextReader xml);
        protected abstract void WriteContent(XmlTextWriter xml);

        protected bool ParseCommonElements(Register theRegister, QuizGroup activeGroup, string elementName, string content)
        {            
            if (elementName == Xml.PlayerElement)
            {
                // Non-numeric content throws from int.Parse rather than as an XmlException; only a
                // failed lookup throws XmlException.
                int playerIndex = int.Parse(content);
                Player = theRegister.FindPlayerFromFileIndex(playerIndex);
                if (Player == null)
                {
                    throw new XmlException("player lookup failed");
                }

                return true;
            }

            if (elementName == Xml.DelayElement)
            {
                DelayTime = int.Parse(content);
                return true;
            }

            if (elementName == Xml.SourceElement)
            {
                Int32 fileIndex = int.Parse(content);

                SourceItem = activeGroup.FindItemFromFileIndex(fileIndex);
                if (SourceItem == null)
                {
                    throw new XmlException("item lookup failed");
                }

                return true;
            }

            // False means the element is not a common one, which leaves it to the caller.
            return false;
        }

        #endregion
    }
}
