using System.Xml;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Logic
{
	/// <summary>
	/// An abstract element of xml that appears inside a sublist or score list in
	/// an item's list and defines the contents of that list item.
	/// </summary>
	public abstract class Subitem
	{
		#region Member variables
		protected Property[] Properties = null;
		
		/// <summary>
		/// The XML tag that identifies the type of this object.
		/// </summary>
		public abstract string XmlType { get; }

        /// <summary>
        /// The content of this subitem.
        /// </summary>
        protected string Content { get; set; }
		#endregion

		/// <summary>
		/// The element containing this tag
		/// </summary>
		public string XmlName
		{
			get
			{
				return Xml.SubitemElement;
			}
		}

		/// <summary>
		/// Writes this object to XML.
		/// </summary>
		/// <param name="xml">Where to write xml.</param>
		public void Write(XmlTextWriter xml)
		{
			// The type attribute is always written. Properties are written only when they differ
			// from their defaults, and Read restores a missing attribute to its default, so values
			// survive a round trip.
			xml.WriteStartElement(XmlName);
			xml.WriteAttributeString(Xml.TypeAttribute, XmlType);

			if(Properties!=null)
				foreach(Property property in Properties)
					if(!property.IsDefault)
						xml.WriteAttributeString
						(
							property.XmlTag,
							property.Value.ToString()
						);			

			// The content goes out as element text after all the attributes.
			xml.WriteString(Content);
			xml.WriteEndElement();
		}
		
		/// <summary>
		/// Reads in this object from XML. The reader must be positioned at the open tag of
		/// the object to read.
		/// </summary>
		/// <param name="xml">Where to read xml</param>
		public void Read(XmlTextReader xml)
		{
			if(Properties!=null)
			{
				string attributeValue;

				foreach(Property property in Properties)
				{
					attributeValue = xml.GetAttribute(property.XmlTag);

					// A missing attribute resets the value to its default rather than keeping an
					// earlier one. Otherwise it is stored as the attribute string.
					if(attributeValue==null)
						property.Value = property.DefaultValue;
					else
						property.Value = attributeValue;
				}
			}

			// Attributes must be read before this call, because it consumes the element and moves
			// the reader past its end tag.
			Content = xml.ReadElementContentAsString();
		}
	}
}
