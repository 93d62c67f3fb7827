/*
 * Builds a fixed 160 by 50 question panel as one broadcast of drawing commands: an unfilled white
 * border, a red progress line near the top, a filled yellow band, and two bold black text lines
 * over the band. Each shape's handle is kept in a property that only this constructor sets, so
 * page content can target it later. All texts start empty.
 */
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class QuestionPanelWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public QuestionPanelWordpadInterfaceUnit()
            : base()
        {
            // All the Add calls below go through Broadcast, so it is created first.
            CreateBroadcasts(1);

            Broadcast.AddCreateRectangle(Border = Sprite(null), 0, 0, 160, 50, Response.Wordpad.Interface.ColourEnum.white, false);

            Broadcast.AddCreateText(
                ProgressText = Sprite(null),
                new Response.Wordpad.Interface.WordpadString("", Response.Wordpad.Interface.ColourEnum.red, Response.Wordpad.Interface.FontSizeEnum.normal, 160, 1, false),
                    0, 4, false, Response.Wordpad.Interface.TextAlignEnum.centre);


            // Inset one pixel inside the border, covering x 1 to 159 and y 18 to 48, which leaves
            // the top 18 rows for the progress line.
            Broadcast.AddCreateRectangle(Background = Sprite(null), 1, 18, 158, 30, Response.Wordpad.Interface.ColourEnum.yellow, true);

            Broadcast.AddCreateText(
                TopText = Sprite(null),
                new Response.Wordpad.Interface.WordpadString("", Response.Wordpad.Interface.ColourEnum.black, Response.Wordpad.Interface.FontSizeEnum.bold, 160, 1, false),
                    0, 18, false, Response.Wordpad.Interface.TextAlignEnum.centre);

            // Sits 15 rows below the top text at y 18, so both lines fall inside the yellow band.
            Broadcast.AddCreateText(
                BottomText = Sprite(null),
                new Response.Wordpad.Interface.WordpadString("", Response.Wordpad.Interface.ColourEnum.black, Response.Wordpad.Interface.FontSizeEnum.bold, 160, 1, false),
                    0, 33, false, Response.Wordpad.Interface.TextAlignEnum.centre);

            Broadcast.DebugName = "questionPanel";

            AddMainEntryCalls();
        }

        public Response.Wordpad.Interface.ResourceReference Border { get; private set; }
        public Response.Wordpad.Interface.ResourceReference ProgressText { get; private set; }
        public Response.Wordpad.Interface.ResourceReference TopText { get; private set; }
        public Response.Wordpad.Interface.ResourceReference Background { get; private set; }
        public Response.Wordpad.Interface.ResourceReference BottomText { get; private set; }
    }
}
