/*
 * Event argument types for tab events: one carries a TabItem, one carries settable content for a
 * new tab, and one is a cancellable variant that carries a TabItem.
 */
using System;
using System.Windows.Controls;

namespace MILATOR.Wordvote.View
{
    public class TabItemEventArgs : EventArgs
    {
        public TabItem TabItem { get; private set; }

        public TabItemEventArgs(TabItem item)
        {
            this.TabItem = item;
        }
    }

    public class NewTabItemEventArgs : EventArgs
    {
        public object Content { get; set; }
    }

    public class TabItemCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        public TabItem TabItem { get; private set; }

        public TabItemCancelEventArgs(TabItem item)
        {
            this.TabItem = item;
        }
    }
}
