/*
 * Moves an XmlTextReader forward to the next wanted element and returns its name. It returns null
 * when the closing element or the end of input comes first.
 */
using System.Xml;

namespace MILATOR.Wordvote.Toolbox
{
    static class XmlExtensions
    {
        public static string GoToElement(this XmlTextReader xml, string elementToFind, string closingElement)
        {
            // An empty element has no children and no end tag to wait for, so a reader sitting on
            // it returns null without reading.
            if (closingElement == xml.Name && xml.IsEmptyElement)
            {
                return null;
            }

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    // A null elementToFind matches the first element of any name.
                    if (xml.Name == elementToFind || elementToFind == null)
                    {
                        return xml.Name;
                    }
                }

                if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (closingElement != null && xml.Name == closingElement)
                    {
                        return null;
                    }
                }
            }

            // Input ran out before a match or the closing element.
            return null;
        }
    }
}
