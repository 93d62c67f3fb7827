using MILATOR.Response.Wordpad.Game;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Logic
{
    using System.Xml;

    using MILATOR.Wordvote.Toolbox;

    /// <summary>
    /// A small record for storing an answer submitted by a player
    /// </summary>
    internal class AcceptedAnswerRecord : Record
    {
        /// <summary>
        /// The number of marks awarded
        /// </summary>
        private int marks;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcceptedAnswerRecord"/> class
        /// </summary>
        public AcceptedAnswerRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcceptedAnswerRecord"/> class
        /// </summary>
        /// <param name="player">
        /// The player recording this action
        /// </param>
        /// <param name="sourceItem">
        /// The tiem being recorded
        /// </param>
        /// <param name="textSubmission">
        /// The text submitted
        /// </param>
        /// <param name="delayTime">
        /// The time delay in recording the action
        /// </param>
        public AcceptedAnswerRecord(WordVotePlayer player, AcceptedAnswerItem sourceItem, string textSubmission, int delayTime)
        {
            this.Player = player;
            this.SourceItem = sourceItem;
            this.TextSubmission = textSubmission;
            this.DelayTime = delayTime;
            // The mark is computed once from the submitted text, here or at the end of Read.
            this.marks = sourceItem.Mark(textSubmission);
        }

        /// <summary>
        /// Gets the accepted answer source item
        /// </summary>
        public AcceptedAnswerItem AcceptedAnswerSourceItem
        {
            // Yields null when SourceItem is some other item type.
            get { return this.SourceItem as AcceptedAnswerItem; }
        }

        /// <summary>
        /// Gets the text submitted 
        /// </summary>
        public string TextSubmission { get; private set; }

        /// <summary>
        /// Is this a replacement answer
        /// </summary>
        /// <param name="previousRecord">
        /// The previous record
        /// </param>
        /// <returns>
        /// Returns true if this record is a replacement for a previous record
        /// </returns>
        public override bool IsReplacement(Record previousRecord)
        {
            // Exact type match, so a derived record type never counts as replacing this one, and
            // this one never replaces it.
            if (previousRecord.GetType() != this.GetType())
            {
                return false;
            }

            var previous = previousRecord as AcceptedAnswerRecord;

            // Reference equality: an answer replaces an earlier one only for the same player and
            // the same item.
            return previous.Player == this.Player && previous.SourceItem == this.SourceItem;
        }

        /// <summary>
        /// Gets the marks
        /// </summary>
        public override int? Marks
        {
            get { return this.marks; }
        }

        /// <summary>
        /// Return string representation
        /// </summary>
        /// <returns>
        /// The string
        /// </returns>
        public override string ToString()
        {
            return this.TextSubmission;
        }

        /// <summary>
        /// Gets XML type
        /// </summary>
        public override string XmlType
        {
            get
            {
                return Xml.AcceptedAnswerType;
            }
        }

        /// <summary>
        /// Write this instance
        /// </summary>
        /// <param name="xml">
        /// The XML.
        /// </param>
        protected override void WriteContent(XmlTextWriter xml)
        {
            xml.WriteElementString(Xml.ContentElement, this.TextSubmission);
        }

        /// <summary>
        /// Reads the XML from the file into memory
        /// </summary>
        /// <param name="xml">
        /// The XML file
        /// </param>
        public override void Read(XmlTextReader xml)
        {
            // Caps the loop at 100 elements so a malformed file cannot spin forever; reaching the
            // cap throws below.
            for (int i = 0; i < 100; i++)
            {
                string element = xml.GoToElement(null, XmlName);
                if (element == null)
                {
                    // A null element means the closing tag was reached, which is the normal way
                    // out.
                    this.marks = this.AcceptedAnswerSourceItem.Mark(this.TextSubmission);
                    return;
                }

                string value = xml.ReadElementContentAsString();

                // Shared record fields are consumed first; only the content element is specific to
                // this type.
                if (ParseCommonElements(WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, element, value))
                {
                    continue;
                }

                if (element == Xml.ContentElement)
                {
                    this.TextSubmission = value;
                }
                else
                {
                    // Any element that is neither shared nor content makes the whole read fail.
                    throw new XmlException("unexpected element: <" + element + ">");
                }
            }

            throw new XmlException("cannot find element");
        }
    }
}
