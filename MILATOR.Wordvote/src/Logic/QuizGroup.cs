/*
 * Holds a quiz as an ordered list of items plus a PowerPoint attachment id, and reads and writes
 * it as one XML group element. Writing emits the type attribute and any non-default properties as
 * attributes, then each item, renumbering FileIndex from 1. Reading restores the properties from
 * attributes and rebuilds Items from the child item elements, choosing each item's class by
 * matching its type attribute against the allowed child types. FindItemFromFileIndex relies on
 * that 1-based numbering.
 */
using System;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
  internal class QuizGroup
  {
    public const string StaticXmlType = "quiz";
    public string XmlType { get { return StaticXmlType; } }

    public Property[] Properties { get; protected set; }

    protected Type[] AllowedChildTypes { get { return allowedChildTypes; } }

    /// <summary>
    /// Defaults to Guid.Empty, so with no attachment set it is left out when writing.
    /// </summary>
    protected Property powerPointProperty = new Property(Wordvote.Properties.Xml.PowerPointProperty, typeof(Guid), Guid.Empty);

    public QuizGroup()
    {
      Items = new ObservableList<Item>();
      Properties = new Property[]{powerPointProperty};
    }

    public Guid PowerPointAttachmentId
    {
      get { return (Guid)powerPointProperty.Value; }
      set { powerPointProperty.Value = value; }
    }

    public Item FindItemFromFileIndex(int fileIndex)
    {
      // FileIndex is 1-based: 1 returns Items[0], and 0 or anything above Count returns null.
      fileIndex--;
      if (fileIndex < 0 || fileIndex >= Items.Count) return null;
      return Items[fileIndex];
    }

    public ObservableList<Item> Items { get; private set; }

    //
    // Generic XML parsing mechanism
    //

    public string XmlName { get { return Wordvote.Properties.Xml.GroupElement; } }

    public void Write(System.Xml.XmlTextWriter xml)
    {
      int fileIndex = 1;

      xml.WriteStartElement(XmlName);

      xml.WriteAttributeString(Wordvote.Properties.Xml.TypeAttribute, XmlType);

      if (Properties != null)
      {
        foreach (var property in Properties)
        {
          // Properties still at their default are not written, and Read restores them from
          // DefaultValue when the attribute is absent.
          if (!property.IsDefault)
          {
            xml.WriteAttributeString(property.XmlTag, property.Value.ToString());
          }
        }
      }

      foreach (Item item in Items)
      {
        // Indices are reassigned on every write, so after saving they match list position plus
        // one.
        item.FileIndex = fileIndex++;
        item.Write(xml);
      }

      xml.WriteEndElement();
    }

    public void Read(System.Xml.XmlTextReader xml)
    {
      string value;

      if (Properties != null)
      {
        foreach (var property in Properties)
        {
          value = xml.GetAttribute(property.XmlTag);
          // A missing attribute resets the property to its default rather than keeping the value
          // held before the read.
          if (value == null) property.Value = property.DefaultValue;
          else property.Value = value;
        }
      }

      // Now read in all the child element content in sequence
 
      Items.Clear();

      // Create internal templates

      Item[] templates = new Item[AllowedChildTypes.Length];
      // One throwaway instance per allowed type is created only to read its XmlType for matching.
      int count = 0;
      foreach (var type in AllowedChildTypes)
      {
        templates[count++] = (Item)Activator.CreateInstance(type);
      }

      // Only interested in element content, however many items the quiz holds
      while (true)
      {
        // Read up to start of next element
        // Returns null when the closing parent tag is reached
        string name = xml.GoToElement(null, XmlName);
        // The loop ends only at the group's closing tag; it has no cap on the number of items.
        if (name == null) return;

        if (name == Wordvote.Properties.Xml.ItemElement)
        {
          string type = xml.GetAttribute(Wordvote.Properties.Xml.TypeAttribute);
          bool foundIt = false;
          foreach (var template in templates)
          {
            if (template.XmlType == type)
            {
              // A fresh instance of the matched type is created, added, given its position as
              // FileIndex, and only then reads its own content.
              Item item = (Item)Activator.CreateInstance(template.GetType());
              Items.Add(item);
              item.FileIndex = Items.Count;
              item.Read(xml);
              foundIt = true;
              break;
            }
          }
          // Items added before an unknown type or unexpected element is hit stay in Items when the
          // exception is thrown.
          if (!foundIt) throw new System.Xml.XmlException("unknown item type");
        }
        else
        {
          throw new System.Xml.XmlException("unexpected group property");
        }
      }
    }

    // Definitions

    private static readonly Type[] allowedChildTypes = new Type[] { typeof(MultipleChoiceItem),
                                                                    typeof(NumberScaleItem), 
                                                                    typeof(OpenEndedItem),
                                                                    typeof(AcceptedAnswerItem),
                                                                    typeof(RankOrderItem),
                                                                    typeof(CheckListItem),
                                                                    typeof(ReadMeItem) };
  }
}
