/*
 * Represents a voting participant on a Wordpad device, tracking marks, progress and joined,
 * started and loaded flags, each of which raises a property-changed notification only when its
 * value actually changes. It writes itself to a player XML element with optional name and id, an
 * always-present export order, and the device address prefixed "wp2:". Reading accepts those child
 * elements in any order and attaches a device node built from the address. If no address element
 * was read and no node is attached, it attaches a node with address 0 on reaching the closing tag.
 */
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic
{
  public sealed class WordVotePlayer : WordpadPlayer
  {
    public WordVotePlayer() 
    {
      // No order until an identity or EnsureContinuousExportOrder gives one.
      ExportOrder = -1;
    }

    private int marks;
    public int Marks
    {
      get { return marks; }
      set
      {
        // Assigning the current value raises no notification; the other settable properties in
        // this class follow the same guard.
        if (value != marks)
        {
          marks = value;
          NotifyPropertyChanged("Marks");
        }
      }
    }

    private double progress;
    public double Progress
    {
      get { return progress; }
      set
      {
        if (value != progress)
        {
          progress = value;
          NotifyPropertyChanged("Progress");
        }
      }
    }

    //
    // Generic XML support
    //

    public string XmlName { get { return Properties.Xml.PlayerElement; } }

    public string XmlType { get { return null; } }

    public void Write(System.Xml.XmlTextWriter xml)
    {
      xml.WriteStartElement(XmlName);
      if (!string.IsNullOrWhiteSpace(Forename))
      {
        xml.WriteElementString(Properties.Xml.ForenameElement, Forename);
      }
      if (!string.IsNullOrWhiteSpace(Surname))
      {
        xml.WriteElementString(Properties.Xml.SurnameElement, Surname);
      }
      if (!string.IsNullOrWhiteSpace(UniqueId))
      {
        xml.WriteElementString(Properties.Xml.IdElement, UniqueId);
      }
      // The order is written even when it is still -1.
      xml.WriteElementString(Properties.Xml.OrderElement, ExportOrder.ToString());

      // Written as "wp2:" followed by the device's numeric address, which Read splits on the
      // colon.
      xml.WriteElementString(Properties.Xml.MacAddressElement, "wp2:" + WordpadDeviceNode.MacAddress.ToString());
      xml.WriteEndElement();
    }

    public void Read(System.Xml.XmlTextReader xml)
    {
      // Read in all the child element content

      // Only interested in element content
      for (int i = 0; i < 100; i++)
      {
        // Read up to start of next element
        // Returns null when the closing parent tag is reached
        string name = xml.GoToElement(null, XmlName);
        if (name == null)
        {
          // Players read without an address still get a device node, with address 0.
          if (DeviceNode == null)
          {
            AttachDeviceNode(new WordpadDeviceNode(0, 0));
          }
          return;
        }

        string contentAsString = xml.ReadElementContentAsString();

        if (name == Properties.Xml.ForenameElement)
        {
          Forename = contentAsString;
        }
        else if (name == Properties.Xml.SurnameElement)
        {
          Surname = contentAsString;
        }
        else if (name == Properties.Xml.IdElement)
        {
          UniqueId = contentAsString;
        }
        else if (name == Properties.Xml.OrderElement)
        {
          int order;
          // A non-numeric order is ignored and ExportOrder keeps its previous value.
          if (int.TryParse(contentAsString, out order))
          {
            ExportOrder = order;
          }
        }
        else if (name == Properties.Xml.MacAddressElement)
        {
          // "wp2:1234" splits into "wp2" and "1234"; the prefix itself is not checked, and any
          // value without exactly one colon throws.
          string[] split = contentAsString.Split(new char[] { ':' });
          if (split.Length != 2)
            throw new System.Xml.XmlException("invalid mac address format");

          // uint.Parse throws on a non-numeric or out-of-range address.
          AttachDeviceNode(new WordpadDeviceNode(uint.Parse(split[1]), 0));
        }
        else
        {
          throw new System.Xml.XmlException("unexpected element");
        }
      }

      throw new System.Xml.XmlException("cannot find closing element");
    }

    private bool isJoined;
    public override bool IsJoined
    {
      get { return isJoined; }
      set
      {
        if (value != isJoined)
        {
          isJoined = value;
          NotifyPropertyChanged("IsJoined");
        }
      }
    }

    private bool isStarted;
    public override bool IsStarted
    {
      get { return isStarted; }
      set
      {
        if (value != isStarted)
        {
          isStarted = value;
          NotifyPropertyChanged("IsStarted");
        }
      }
    }

    private bool isLoaded;
    public override bool IsLoaded
    {
      get { return isLoaded; }
      set
      {
        if (value != isLoaded)
        {
          isLoaded = value;
          NotifyPropertyChanged("IsLoaded");
        }
      }
    }
  }
}
