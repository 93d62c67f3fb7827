/*
 * Builds, in a single broadcast, the frame around a read-me view. It draws a light-grey header
 * rectangle, an initially empty right-aligned text exposed as ProgressText, and scroll-top and
 * scroll-bottom images tied to keys. It finishes with a polyline outline drawn first in black and
 * then in white.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class ReadMeWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public ReadMeWordpadInterfaceUnit()
        {
            CreateBroadcasts(1);

            Broadcast.AddCreateRectangle(Border = Sprite(), 0, 0, ListWidth, 16, ColourEnum.LightGrey, false);
            // Starts with an empty string; the sprite is exposed as ProgressText.
            Broadcast.AddCreateText(ProgressText = Sprite(), new WordpadString("", ColourEnum.DarkGrey, FontSizeEnum.Size1, ListWidth, 1, false),
                                    0, 4, false, TextAlignEnum.Right);
            // The image at the top is bound to RangeFastDown, and the one at the bottom below to
            // RangeFastUp.
            Broadcast.AddCreateImage(Sprite(), Palette(), Palette(), ListWidth - 8, 19,
                                     WordpadInterface.ScrollTop, KeyEnum.RangeFastDown);
            Broadcast.AddCreateImage(Sprite(), Palette(), Palette(), ListWidth - 8, 106,
                                     WordpadInterface.ScrollBottom, KeyEnum.RangeFastUp);

            // Each terminus ends a run of points: the black pass draws the top, left and bottom
            // edges (y 17 to 113) and a vertical line at ListWidth - 8 between the two scroll
            // images.
            Broadcast.BeginPolyLine(Sprite(), ColourEnum.Black);
              Broadcast.AddPolyLinePoint(ListWidth - 1, 17);
              Broadcast.AddPolyLinePoint(0 + 0, 17);
              Broadcast.AddPolyLinePoint(0 + 0, 113);
              Broadcast.AddPolyLineTerminus(ListWidth - 1, 113);
              Broadcast.AddPolyLinePoint(ListWidth - 8, 27);
              Broadcast.AddPolyLineTerminus(ListWidth - 8, 107);
              // The white pass repeats the right-hand and scroll lines one pixel lower, from y 18
              // to 114.
              Broadcast.AddPolyLineColour( ColourEnum.White);
              Broadcast.AddPolyLinePoint(ListWidth - 1, 18);
              Broadcast.AddPolyLinePoint(ListWidth - 1, 18);
              Broadcast.AddPolyLinePoint(ListWidth - 1, 114);
              Broadcast.AddPolyLineTerminus(ListWidth - 1, 114);
              Broadcast.AddPolyLinePoint(ListWidth - 8, 27);
              Broadcast.AddPolyLineTerminus(ListWidth - 8, 107);
            Broadcast.EndPolyLine();

            Broadcast.DebugName = "readMeFrame";
            AddMainEntryCalls();
        }

        public ResourceReference Border { get; private set; }
        public ResourceReference ProgressText { get; private set; }
    }
}
