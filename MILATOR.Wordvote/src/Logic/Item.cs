/*
 * Base class for quiz items: it holds the common question and PowerPoint attachment properties, an
 * optional list of child subitems, and the validation, analysis and export members that each item
 * type must supply. Subclasses fill the Properties array in their own constructors. Write and Read
 * walk that array, so it defines both which values are saved and which XML tags are accepted on
 * load. Subitems exist only when ChildType names a type, and Read creates children of that type
 * through reflection.
 */
using System;
using MILATOR.Wordvote.Properties;
using System.Xml;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Logic
{
    internal abstract class Item : IExcelExportable
    {
        private int fileIndex;
        protected Property questionProperty = new Property(Xml.QuestionProperty, typeof(string), string.Empty);
        protected Property powerPointProperty = new Property(Xml.PowerPointProperty, typeof(PowerPointAttachment), null);
        /// <summary>
        /// Left null by this class; each subclass assigns it after the base constructor has run.
        /// </summary>
        protected Property[] Properties;

        /// <summary>
        /// ChildType is virtual, so the subclass override answers here even though the subclass
        /// constructor has not yet run. Items whose ChildType is null keep Subitems null, and new
        /// items start marked as changed.
        /// </summary>
        protected Item()
        {
            if (ChildType != null)
                Subitems = new ObservableList<Subitem>();
            HasChanged = true;
        }

        public ObservableList<Subitem> Subitems { get; private set; }

        public abstract void TestForErrors();
        public abstract Type LinkedAnalyserType { get; }
        public abstract Type LinkedQuestionControlType { get; }

        /// <summary>
        /// Assigns the raw element text to the first property whose XmlTag equals the element name.
        /// Returns false when nothing matches or no properties are set, so that Read can report the
        /// tag.
        /// </summary>
        private bool ParseElement(string element, string value)
        {
            if (Properties == null)
                return false;
            foreach (Property prop in Properties)
            {
                if (prop.XmlTag == element)
                {
                    prop.Value = value;
                    return true;
                }
            }
            return false;
        }

        public int FileIndex { get { return fileIndex; } set { fileIndex = value; } }
        public abstract string XmlType { get; }
        protected virtual Type ChildType { get { return null; } }
        public bool HasChanged { get; set; }
        public PowerPointAttachment PowerPointAttachment 
        {
            get { return (PowerPointAttachment)powerPointProperty.Value; }
            set { powerPointProperty.Value = value; }
        }
        public virtual bool IsSubmitRequired { get { return true; } }
        public string Question { get { return (string)questionProperty.Value; } set { questionProperty.Value = value; } }
        public abstract string QuestionTitle { get; }
        /// <summary>
        /// Null when there is no attachment or the attachment has no Id; otherwise the Id as text.
        /// </summary>
        public string SafePowerPointAttachmentId
        {
            get
            {
                if (PowerPointAttachment == null)
                    return null;
                else
                    return PowerPointAttachment.Id != null ? PowerPointAttachment.Id.ToString() : null;
            }
        }
        public string ErrorReport { get; protected set; }
        /// <summary>
        /// Throws InvalidOperationException if any subitem is not a ChoiceSubitem, so this only
        /// works on items whose children are all choices.
        /// </summary>
        public string[] ChoiceSubitemLabels
        {
            get
            {
                string[] labels = new string[Subitems.Count];
                for (int i = 0; i < Subitems.Count; i++)
                {
                    ChoiceSubitem choiceSubitem = Subitems[i] as ChoiceSubitem;
                    if (choiceSubitem == null)
                        throw new InvalidOperationException();
                    else
                        labels[i] = choiceSubitem.Label;
                }
                return labels;
            }
        }
        public string XmlName { get { return Xml.ItemElement; } }
        public abstract int ChoiceCount { get; }
        public abstract int MarkableChoiceCount { get; }
        public abstract bool IsExcelGraphable { get; }

        /// <summary>
        /// Writes one element carrying the type attribute, then each non-null property as a child
        /// element holding its ToString text, then each subitem in list order. Null properties are
        /// left out entirely, so on reading they keep their defaults.
        /// </summary>
        public void Write(XmlTextWriter xml)
        {
            xml.WriteStartElement(XmlName);
            xml.WriteAttributeString(Xml.TypeAttribute, XmlType);
            if (Properties != null)
            {
                foreach (Property prop in Properties)
                {
                    if (prop.Value != null)
                        xml.WriteElementString(prop.XmlTag, prop.Value.ToString());
                }
            }
            if (Subitems != null)
            {
                foreach (Subitem subitem in Subitems)
                    subitem.Write(xml);
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// Reads child elements until GoToElement returns null, stopping after at most 100
        /// elements. Existing subitems are cleared first, so reading replaces the list rather than
        /// appending to it.
        /// </summary>
        public void Read(XmlTextReader xml)
        {
            if (Subitems != null)
                Subitems.Clear();
            for (int safetyLimit = 0; safetyLimit < 100; safetyLimit++)
            {
                string element = xml.GoToElement(null, XmlName);
                if (element == null)
                    break;
                else if (element == Xml.SubitemElement)
                {
                    if (Subitems == null || ChildType == null)
                        throw new XmlException("unexpected child element");
                    // The subitem is added to the list before it reads its own content.
                    Subitem subitem = (Subitem)Activator.CreateInstance(ChildType);
                    Subitems.Add(subitem);
                    subitem.Read(xml);
                }
                else
                {
                    string value = xml.ReadElementContentAsString();
                    // Any element that matches neither a subitem nor a property aborts the load
                    // with an XmlException.
                    if (!ParseElement(element, value))
                        throw new XmlException("element <" + element + "> not recognised");
                }
            }
        }

        /// <summary>
        /// Gives a default numbered label: index 0 with a title of "Answer" gives "Answer 1".
        /// </summary>
        public virtual string GetAnswerLabel(int index)
        {
            return AnswerTitle + " " + (index + 1).ToString();
        }

        /// <summary>
        /// Takes the first character of AnswerTitle plus the one-based number, so index 2 with a
        /// title of "Answer" gives "A3".
        /// </summary>
        public virtual string GetAnswerShortLabel(int index)
        {
            return AnswerTitle.Substring(0, 1) + (index + 1).ToString();
        }

        public abstract string AnswerTitle { get; }

        /// <summary>
        /// Whether sum mode is a number or a percentage.
        /// </summary>
        public abstract SumModeEnum ResponseDetailMode { get; }

        /// <summary>
        /// These bonus members throw NotSupportedException unless a subclass overrides them;
        /// IsBonusColumn defaults to false.
        /// </summary>
        public virtual bool IsBonusColumn { get { return false; } }
        public virtual bool IsBonusAwarded(Record[] records) { throw new NotSupportedException(); }
        public virtual int GetBonusMarks() { throw new NotSupportedException(); }
        public virtual string GetBonusLabel() { throw new NotSupportedException(); }
        public virtual string GetBonusShortLabel() { throw new NotSupportedException(); }

        public abstract int GetMarkScheme(int answerIndex);
        public abstract string GetResponseDetail(Record[] records, int answerIndex);

        /// <summary>
        /// Only the first record's delay time is reported, and no records give an empty string.
        /// </summary>
        public virtual string GetDelayTimeDetail(Record[] records)
        {
            if (records == null || records.Length == 0)
                return string.Empty;
            else
                return records[0].DelayTime.ToString();
        }
    }
}
