/*
 * Small WPF visual-tree helpers: an upward search for the nearest ancestor of a given type, a
 * depth-first downward search for the first TabPanel, and a deep copy of an element made by saving
 * it to XAML and loading it back. Dimension holds size values, and its maximums default to
 * unbounded.
 */
using System.IO;
using System.Xml;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

namespace MILATOR.Wordvote.View
{
	internal class Dimension
	{
		public double Height;
		public double MinHeight;
		public double MaxHeight = double.PositiveInfinity;
		public double Width;
		public double MinWidth;
		public double MaxWidth = double.PositiveInfinity;
	}

	internal class Helper
	{
		public static T FindParentControl<T>(DependencyObject outerDepObj) where T : DependencyObject
		{
			// The starting object is never tested itself; the search begins at its visual parent
			// and returns null once the root is passed.
			DependencyObject dObj = VisualTreeHelper.GetParent(outerDepObj);

			if (dObj == null) return null;

			if (dObj is T)
				return dObj as T;

			while ((dObj = VisualTreeHelper.GetParent(dObj)) != null)
			{
				if (dObj is T)
					return dObj as T;
			}

			return null;
		}

		static public TabPanel FindVirtualizingTabPanel(Visual visual)
		{
			if (visual == null)
				return null;

			// The search is depth-first, so each child's whole subtree is searched before its next
			// sibling and the first TabPanel in that order wins. Children that are not Visuals are
			// skipped.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); ++i)
			{
				Visual candidate = VisualTreeHelper.GetChild(visual, i) as Visual;

				if (candidate == null)
					continue;

				if (candidate is TabPanel)
					return (TabPanel)(candidate);

				TabPanel panel = FindVirtualizingTabPanel(candidate);

				if (panel != null)
					return panel;
			}

			return null;
		}

		// http://stackoverflow.com/questions/5043985/wpf-deep-clone-ui-element
		public static object CloneElement(object elementToClone)
		{
			// The clone is a new object tree loaded from the serialized XAML, so it shares no
			// instances with the source.
			string xaml = XamlWriter.Save(elementToClone);
			StringReader stringReader = new StringReader(xaml);
			XmlReader xmlReader = new XmlTextReader(stringReader);
			return XamlReader.Load(xmlReader);
		}
	}
}
