/*
 * Holds one integer scale value per player and scale item. It serialises that value as a single
 * content element and reads it back alongside the common record elements. IsReplacement matches
 * records of the same type, player and item.
 */
using System.Xml;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
    /// <summary>
    /// A scale value recorded when a pupil presses the submit key on a scale question
    /// </summary>
    class NumberScaleRecord : Record
    {
        /// <summary>
        /// The value of a handset's placement on the question scale
        /// </summary>
        public int ScaleValue { get; private set; }

        /// <summary>
        /// Leaves ScaleValue at 0 and the other properties at their defaults; Read fills them from
        /// XML.
        /// </summary>
        public NumberScaleRecord()
        {
        }

        public NumberScaleRecord(WordVotePlayer player, NumberScaleItem sourceItem, int scaleValue, int delayTime)
        {
            Player = player;
            SourceItem = sourceItem;
            ScaleValue = scaleValue;
            DelayTime = delayTime;
        }

        /// <summary>
        /// A convenience mirror of the parent record's SourceItem property but cast to a specific subtype
        /// </summary>
        public NumberScaleItem ScaleSourceItem
        {
            get { return SourceItem as NumberScaleItem; }
        }

        /// <summary>
        /// True only for another NumberScaleRecord whose Player and SourceItem compare equal with
        /// ==. Records of another type never match, even for the same player and item.
        /// </summary>
        public override bool IsReplacement(Record previousRecord)
        {
            if (previousRecord.GetType() != GetType())
            {
                return false;
            }

            var previous = (NumberScaleRecord)previousRecord;
            return previous.Player == Player && previous.SourceItem == SourceItem;
        }

        /// <summary>
        /// Returns an empty string when SourceItem is null or not a NumberScaleItem. Otherwise the
        /// item formats the value.
        /// </summary>
        public override string ToString()
        {
            var numberSourceItem = SourceItem as NumberScaleItem;
            if (numberSourceItem == null)
            {
                return string.Empty;
            }
            return numberSourceItem.ValueToString(ScaleValue);
        }

        public override string XmlType
        {
            get { return Xml.NumberScaleType; }
        }

        protected override void WriteContent(XmlTextWriter xml)
        {
            // Writes ScaleValue as a decimal string, which Read turns back with int.Parse.
            xml.WriteElementString(Xml.ContentElement, ScaleValue.ToString());
        }

        public override void Read(XmlTextReader xml)
        {
            // Reads at most 100 elements. If the closing XmlName element has not been reached by
            // then, it throws.
            for (var safe = 0; safe < 100; safe++)
            {
                // A null element name accepts any next element. Null is returned once the closing
                // XmlName element (or an empty one) is reached, which ends the read normally.
                var currentElement = xml.GoToElement(null, XmlName);
                if (currentElement == null)
                {
                    return;
                }

                var content = xml.ReadElementContentAsString();

                if (ParseCommonElements(WordvoteApp.TheRegister, WordvoteApp.TheFactory.TheQuiz, currentElement, content))
                {
                    // it was a common element
                }
                else if (currentElement == Xml.ContentElement)
                {
                    // Content "7" gives ScaleValue 7. Text that is not an integer makes int.Parse
                    // throw.
                    ScaleValue = int.Parse(content);
                }
                else
                {
                    throw new XmlException("unexpected element: <" + currentElement + ">");
                }
            }
            throw new XmlException("cannot find element");
        }
    }
}
