/*
 * Builds one broadcast that draws a name-picking screen. It holds a small white title at the top
 * left, two doubled horizontal rules across the 160-wide area, a justified text sprite, up and
 * down cursor bitmaps and two cursor palettes. The text sprite and both cursors are exposed as
 * public properties, and both cursors start with the dull palette. The broadcast is handed to
 * AddMainEntryCall only after all drawing steps have been added.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Image;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class PickNameWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        private ResourceReference titleText;
        private ResourceReference brightCursorPalette;
        private ResourceReference dullCursorPalette;

        public ResourceReference UpCursor { get; set; }
        public ResourceReference DownCursor { get; set; }
        public ResourceReference PickText { get; set; }

        public PickNameWordpadInterfaceUnit()
        {
            // Runs before every use of Broadcast in this constructor.
            CreateBroadcasts(1);

            Broadcast.AddCreateText
            (
                titleText = Sprite("nametitle"),
                new WordpadString(Properties.Resources.WordpadPickName, ColourEnum.White, FontSizeEnum.Small, 160, 1, false),
                0, 0, false, TextAlignEnum.Left
            );

            // Each point and terminus pair spans x 0 to 159. Rows 11 and 113 are drawn in the
            // darkest colour, then rows 12 and 114 in the lightest, so each rule is a dark line
            // directly above a light one.
            Broadcast.BeginPolyLine(Sprite("namechrome"), ColourEnum.Darkest);
            Broadcast.AddPolyLinePoint(0, 11);
            Broadcast.AddPolyLineTerminus(159, 11);
            Broadcast.AddPolyLinePoint(0, 113);
            Broadcast.AddPolyLineTerminus(159, 113);
            Broadcast.AddPolyLineColour(ColourEnum.Lightest);
            Broadcast.AddPolyLinePoint(0, 12);
            Broadcast.AddPolyLineTerminus(159, 12);
            Broadcast.AddPolyLinePoint(0, 114);
            Broadcast.AddPolyLineTerminus(159, 114);
            Broadcast.EndPolyLine();

            // Starts with empty text at (10, 54), between the up cursor at y 35 and the down
            // cursor at y 78.
            Broadcast.AddCreateText
            (
                PickText = Sprite("picknametext"),
                new WordpadString(string.Empty, ColourEnum.PreferredAction, FontSizeEnum.Medium, 160, 1, false),
                10, 54, false, TextAlignEnum.Justify
            );

            Broadcast.AddCreateBitmap
            (
                UpCursor = Sprite(null),
                75, 35,
                WordpadInterface.UpCursor.GetBitmap()
            );

            Broadcast.AddCreateBitmap
            (
                DownCursor = Sprite(null),
                75, 78,
                WordpadInterface.DownCursor.GetBitmap()
            );

            Broadcast.AddCreatePalette
            (
                dullCursorPalette = Palette(null),
                WordpadInterface.UpCursor.GetPalette()
            );

            Broadcast.AddCreatePalette
            (
                brightCursorPalette = Palette(null),
                WordpadInterface.DownCursor.GetPalette()
            );

            Broadcast.AddChangePalette(UpCursor, dullCursorPalette);
            Broadcast.AddChangePalette(DownCursor, dullCursorPalette);

            Broadcast.DebugName = "pickName";

            AddMainEntryCall(Broadcast);
        }
    }
}
