using System.Linq;
using System.Windows;
using System.Xml;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
    /// <summary>
    /// Record for one free-text answer; it never replaces an earlier answer, so each submission is
    /// kept.
    /// </summary>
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

        public override void Read(XmlTextReader xml)
        {
            // At most 100 child elements are read before giving up with "cannot find element".
            for (int i = 0; i < 100; ++i)
            {
                string goToResult = xml.GoToElement(null, XmlName);
                if (goToResult == null)
                {
                    // End of expected content.
                    return;
                }

                string data = xml.ReadElementContentAsString();

                if (ParseCommonElements(WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, goToResult, data))
                {
                    continue;
                }
                else if (goToResult == Xml.ContentElement)
                {
                    // If several content elements appear, the last one wins; with none,
                    // TextSubmission stays null.
                    TextSubmission = data;
                }
                else
                {
                    throw new XmlException("unexpected element: <" + goToResult + ">");
                }
            }

            throw new XmlException("cannot find element");
        }
    }
}
