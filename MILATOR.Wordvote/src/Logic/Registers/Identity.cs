/*
 * One imported person in the register: name parts, an optional ID and an import order, plus search
 * and assignment state that Register's searches read and write. Write emits an identity element
 * containing only the non-blank name and ID parts and always the order, and Read parses the same
 * child elements back.
 */
using System;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using System.Xml;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic.Registers
{
	public class Identity
	{
		public const string StaticXmlName = "identity";

		public int ImportOrder { get; set; }
		public string Forename { get; set; }
		public string Surname { get; set; }
		public string UniqueId { get; set; }

		public string DisplayName
		{
			get
			{
				// Joins the parts with a single space, so a missing part leaves a leading or
				// trailing space.
				return Forename + " " + Surname;
			}
		}

		public int SearchScore { get; set; }
		public WordVotePlayer TakenBy { get; set; }
		public bool IsTaken { get; set; }

		public bool HasName()
		{
			// True when either part is non-blank, so a forename alone is enough.
			return !String.IsNullOrWhiteSpace(Forename) || !String.IsNullOrWhiteSpace(Surname);
		}
		public bool HasId()
		{
			return !String.IsNullOrWhiteSpace(UniqueId);
		}

		public string XmlName
		{
			get { return StaticXmlName; }
		}

		public string XmlType
		{
			get { return null; }
		}

		/// <summary>
		/// SearchScore, TakenBy and IsTaken are not written, so they do not survive a save and
		/// reload.
		/// </summary>
		public void Write(XmlTextWriter xml)
		{
			xml.WriteStartElement(XmlName);
			if (!String.IsNullOrWhiteSpace(Forename))
			{
				xml.WriteElementString("forename", Forename);
			}
			if (!String.IsNullOrWhiteSpace(Surname))
			{
				xml.WriteElementString("surname", Surname);
			}
			if (!String.IsNullOrWhiteSpace(UniqueId))
			{
				xml.WriteElementString("id", UniqueId);
			}
			xml.WriteElementString("order", ImportOrder.ToString());
			xml.WriteEndElement();
		}

		public void Read(XmlTextReader xml)
		{
			// Reads at most 100 child elements and stops when GoToElement returns null. Any
			// unknown element name throws XmlException.
			for (int i = 0; i < 100; ++i)
			{
				string element = xml.GoToElement(null, XmlName);
				switch (element)
				{
					case null:
						return;
					case "forename":
						Forename = xml.ReadElementContentAsString();
						break;
					case "surname":
						Surname = xml.ReadElementContentAsString();
						break;
					case "id":
						UniqueId = xml.ReadElementContentAsString();
						break;
					case "order":
						int order;
						// A non-numeric order is ignored, leaving ImportOrder unchanged.
						if (Int32.TryParse(xml.ReadElementContentAsString(), out order))
						{
							ImportOrder = order;
						}
						break;
					default:
						throw new XmlException("unexpected element");
				}
			}
		}

	}
}
