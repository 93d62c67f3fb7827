/*
 * Builds a display unit for entering a number, in one broadcast: an icon, a framed box drawn as
 * polylines, a fixed "=" sign, a "0" text sprite, and a one-line numeric textbox, then adds the
 * main entry calls. The references for the text mode, the submitted text, the textbox and the
 * cursor are kept in properties that the constructor sets once.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Logic.Registers;

namespace MILATOR.Wordvote.Interface
{
	public class NumberEntryWordpadInterfaceUnit : WordpadInterfaceUnit
	{
        public NumberEntryWordpadInterfaceUnit()
        {
            // One broadcast is created, and every drawing step below is appended to Broadcast in
            // this order.
            this.CreateBroadcasts(1);
            
            //icon
            Broadcast.AddCreateImage(Sprite(), Palette(), 10, 53, WordpadInterface.TextSentIcon);

            //box
            Broadcast.BeginPolyLine(Sprite(), ColourEnum.Colour2);
            // The outer rectangle runs from (0,61) to (158,113), 158 wide and 52 high, and closes
            // back at its starting point.
            Broadcast.AddPolyLinePoint(0, 61);
            Broadcast.AddPolyLinePoint(158, 61);
            Broadcast.AddPolyLinePoint(158, 113);
            Broadcast.AddPolyLinePoint(0,  113);
            Broadcast.AddPolyLineTerminus(0, 61);

            // The colour changes for an inner edge one pixel inside the left and top sides, from
            // (1,112) up to (1,62) and across to (157,62).
            Broadcast.AddPolyLineColour(ColourEnum.ReserveColour1);
            Broadcast.AddPolyLinePoint(1,  112);
            Broadcast.AddPolyLinePoint(1,  62);
            Broadcast.AddPolyLineTerminus(157, 62);

            // A second edge in the same colour runs one pixel outside the right and bottom sides,
            // from (159,61) down to (159,114) and back to x 0.
            Broadcast.AddPolyLinePoint(159, 61);
            Broadcast.AddPolyLinePoint(159, 114);
            Broadcast.AddPolyLineTerminus(0, 114);
            Broadcast.EndPolyLine();

            //text
            Broadcast.AddCreateTextMode(TextMode = Sprite(), 140, 52);
            // The "=" sits at x 8 on row y 79, just left of the textbox that starts at x 22 on the
            // same row.
            Broadcast.AddCreateText(Sprite(), new WordpadString("=", ColourEnum.Colour2, FontSizeEnum.Size9, 160, 1, false), 8, 79, false, TextAlignEnum.Left);
            // TextSubmit starts as "0" at (20,52), on the same row as the text mode sprite at
            // (140,52).
            Broadcast.AddCreateText(TextSubmit = Sprite(), new WordpadString("0", ColourEnum.Colour3, FontSizeEnum.Size0, 160, 1, false), 20, 52, false, TextAlignEnum.Left);

            //the hidden textbox
            TextBox = Textbox();
            TextCursor = Cursor();
            // The textbox is 123 by 50 at (22,79), over the box drawn above, and is set to
            // one-line numeric input.
            Broadcast.AddCreateTextbox(TextBox, FontSizeEnum.Size9, 22, 79, 123, 50, true, false, MILATOR.Response.Wordpad.Interface.Font.FontHelper.IsExtendedAllowed, PaintStream.TextboxDefaultEnum.OneLineNumeric);
            Broadcast.DebugName = "numberentry";

            // Runs after all the create calls, so the entry calls follow the drawing in the
            // broadcast.
            AddMainEntryCalls();
        }

        public ResourceReference TextCursor { get; private set; }
        public ResourceReference TextBox { get; private set; }
        public ResourceReference TextMode { get; private set; }
        public ResourceReference TextSubmit { get; private set; }
    }
}
