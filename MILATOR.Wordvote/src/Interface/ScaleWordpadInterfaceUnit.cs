/*
 * Builds the paint streams for a slider scale question. The main stream draws a framed graph area,
 * two cursor bitmaps, and an up-arrow image. It also binds the Left, Right and Space keys. Space
 * runs a second stream that carries the grid report. The sprite and palette references are kept in
 * properties so other code can address them after construction.
 */
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
    /// <summary>
    /// Resource and broadcast registration for the slider question scale
    /// </summary>
    public class ScaleWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        /// <summary>
        /// Passed to both the Left and the Right key actions as the palette that follows
        /// dullCursorPalette.
        /// </summary>
        public ResourceReference brightCursorPalette { get; private set; }

        public ResourceReference dullCursorPalette { get; private set; }

        public ResourceReference upArrow { get; private set; }

        public ResourceReference leftCursor { get; private set; }

        public ResourceReference rightCursor { get; private set; }

        public ScaleWordpadInterfaceUnit()
        {
            #region Graph

            // Broadcast is used as the main drawing stream, and Broadcasts[1] as the submit report
            // that Space triggers.
            CreateBroadcasts(2);

            // In Palette1, closes a rectangle from (0,51) to (158,113), ending back at its
            // starting corner.
            Broadcast.BeginPolyLine(Sprite(), ColourEnum.Palette1);
            Broadcast.AddPolyLinePoint(0, 51);
            Broadcast.AddPolyLinePoint(158, 51);

            Broadcast.AddPolyLinePoint(158, 113);
            Broadcast.AddPolyLinePoint(0, 113);
            Broadcast.AddPolyLineTerminus(0, 51);

            // In Palette0, traces the left and top edges one pixel inside the rectangle, then the
            // right and bottom edges one pixel outside it.
            Broadcast.AddPolyLineColour(ColourEnum.Palette0);

            Broadcast.AddPolyLinePoint(1, 112);
            Broadcast.AddPolyLinePoint(1, 52);
            Broadcast.AddPolyLineTerminus(157, 52);

            Broadcast.AddPolyLinePoint(159, 51);
            Broadcast.AddPolyLinePoint(159, 114);
            Broadcast.AddPolyLineTerminus(0, 114);

            Broadcast.EndPolyLine();

            #endregion

            // Both cursors sit at y 100, at x 3 (left) and x 148 (right).
            Broadcast.AddCreateBitmap(leftCursor = Sprite(), 3, 100, WordpadInterface.LeftCursor.GetBitmap());
            Broadcast.AddCreateBitmap(rightCursor = Sprite(), 148, 100, WordpadInterface.RightCursor.GetBitmap());

            Broadcast.AddCreatePalette(dullCursorPalette = Palette(), WordpadInterface.LeftCursor.GetPalette());
            Broadcast.AddCreatePalette(brightCursorPalette = Palette(), WordpadInterface.RightCursor.GetAlternativePalette());

            // Both cursors start in the dull palette, whatever palette their bitmaps came with.
            Broadcast.AddChangePalette(leftCursor, dullCursorPalette);
            Broadcast.AddChangePalette(rightCursor, dullCursorPalette);

            Broadcast.AddKeyAction(KeyEnum.Left, leftCursor, dullCursorPalette, brightCursorPalette);
            Broadcast.AddKeyAction(KeyEnum.Right, rightCursor, dullCursorPalette, brightCursorPalette);

            Broadcast.AddCreateImage(upArrow = Sprite(), Palette(), 76, 85, WordpadInterface.BlueUpArrow);
            Broadcast.AddKeyAction(KeyEnum.Space, Broadcasts[1], false);

            Broadcast.DebugName = "opinionScale";

            Broadcasts[1].AddGridReport();
            Broadcasts[1].DebugName = "scaleSubmit";

            AddMainEntryCall(Broadcast);
        }

        /// <summary>
        /// The broadcast to carry the node's grid reading when the node presses space
        /// </summary>
        /// <param name="index">The stack member of the node whose pressing space will trigger this report</param>
        /// <returns>A Wordpad paint stream set</returns>
        public PaintStream GetSubmitReport(int index)
        {
            // Offset by one, so index 0 returns Broadcasts[1], the stream holding the grid report.
            return Broadcasts[index + 1];
        }
    }
}
