/*
 * Builds a wordpad interface unit that shows read-me text as a list, along with a "position of
 * total" progress label. The constructor wraps the text in a WordpadString and uses its
 * DataStreamCount as the list length. It then creates 1 + listSize broadcasts, fills Broadcasts[1]
 * onward with one item each, and registers the list broadcast as the main entry call.
 */
using System;
using MILATOR.Wordvote.Application;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface;

namespace MILATOR.Wordvote.Interface
{
    public class ContentForReadMeWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public ResourceReference[] Items { get; private set; }
        public ResourceReference List { get; private set; }

        public ContentForReadMeWordpadInterfaceUnit(ReadMeWordpadInterfaceUnit readMeFrame, int progressPosition, int progressTotal, string readMeText)
        {
            WordpadString readMeString = new WordpadString(readMeText, ColourEnum.Black, FontSizeEnum.Medium, 145, 99, true);
            // Each data stream of the wrapped text becomes one list item.
            int listSize = readMeString.DataStreamCount;
            // At most six rows are visible. For example, 10 streams give 6 displayed rows and a
            // scrollbar, while 4 streams give 4 rows and no scrollbar.
            int listDisplayedItems = Math.Min(6, listSize);

            CreateBroadcasts(1 + listSize);
            bool useScrollbar = listSize > listDisplayedItems;
            Broadcast.AddCreateList(List = Sprite(null), 6, 26, 145, listDisplayedItems, listSize, Broadcasts[1], useScrollbar ? ListEnum.LargeScrollbar : ListEnum.NoScrollbar, KeyEnum.TextItem, false,
                1, 154, 28, 157, 104, ColourEnum.White, true);
            // Items is always sized 6, but only the first listDisplayedItems slots are filled; the
            // rest stay null.
            Items = new ResourceReference[6];
            for (int index = 0; index < listDisplayedItems; index++)
                 Items[index] = Sprite("item" + index);
            if (useScrollbar) Broadcast.AddListSelect(0);

            // The position is shown one-based, so position 0 of 5 reads "1 of 5".
            Broadcast.AddChangeText(readMeFrame.ProgressText, new WordpadString((progressPosition + 1).ToString() + " of " + progressTotal.ToString(), ColourEnum.DarkGray, FontSizeEnum.Small, 160, 1, false));
        
            for (int index = 0; index < listSize; index++)
            {
                // The same readMeString is added to every item broadcast.
                Broadcasts[index + 1].AddListItem(readMeString, false);
                Broadcasts[index + 1].DebugName = "readMeItem" + index;
            }

            if (useScrollbar)
            {
                // The list map, with one black-on-white entry per item, is built only when the
                // scrollbar is used.
                Broadcast.BeginListMap();
                for (int index = 0; index < listSize; index++)
                    Broadcast.AddListMap(1, ColourEnum.Black, ColourEnum.White);
                   
                Broadcast.EndListMap();
            }

            Broadcast.DebugName = "readMeList";
            AddMainEntryCall(Broadcast);

        }
    }

}
