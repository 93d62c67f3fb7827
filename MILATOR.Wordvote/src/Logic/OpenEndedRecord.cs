/*
 * Stores one player's free-text answer to an open-ended item and writes it to and reads it from
 * XML as a single content element beside the common record elements. A newer record never replaces
 * an older one, so every submission is kept.
 */
using System.Linq;
using System.Windows;
using System.Xml;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
    internal class OpenEndedRecord : Record
    {
        public OpenEndedRecord ()
        {
            // Only created when reading from file
        }

        public OpenEndedRecord (WordVotePlayer player, OpenEndedItem sourceItem, string textSubmission, int delayTime)
        {
            Player = player;
            SourceItem = sourceItem;
            TextSubmission = textSubmission;
            DelayTime = delayTime;
        }

        /// <summary>
        /// Null when the source item is not an OpenEndedItem.
        /// </summary>
        public OpenEndedItem TextSourceItem
        {
            get
            {
                return SourceItem as OpenEndedItem;
            }
        }

        public string TextSubmission { get; private set; }

        public override string ToString()
        {
            return TextSubmission;
        }

        /// <summary>
        /// Overridded to only return false as replacing an open-ended record is not allowed.
        /// </summary>
        public override bool IsReplacement(Record previousRecord)
        {
            return false;
        }

        public override string XmlType
        {
            get
            {
                return Xml.OpenEndedType;
            }
        }

        protected override void WriteContent(XmlTextWriter xml)
        {
            xml.WriteElementString(Xml.ContentElement, TextSubmission);
        }

        /// <summary>
        /// Reads at most 100 elements and throws when the end is not reached by then. A file
        /// without a content element leaves TextSubmission null; repeated content elements keep the
        /// last one.
        /// </summary>
        public override void Read(XmlTextReader xml)
        {
            for (int i = 0; i < 100; ++i)
            {
                string element = xml.GoToElement(null, XmlName);
                if (element == null)
                {
                    // End of expected content.
                    return;
                }

                string value = xml.ReadElementContentAsString();

                if (ParseCommonElements(WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, element, value))
                {
                    continue;
                }
                else if (element == Xml.ContentElement)
                {
                    TextSubmission = value;
                }
                else
                {
                    throw new XmlException("unexpected element: <" + element + ">");
                }
            }

            throw new XmlException("cannot find element");
        }
    }
}
