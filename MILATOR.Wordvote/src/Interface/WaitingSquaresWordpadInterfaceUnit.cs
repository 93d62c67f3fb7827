/*
 * Builds a waiting indicator as paint broadcast streams. The constructor sets up one broadcast
 * holding a single bar sprite whose colour moves linearly between light blue and yellow, then
 * registers that broadcast as the unit's main entry call. The bar has to be created before the
 * motion that refers to it is added.
 */
using MILATOR.Response.Wordpad;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class WaitingSquaresWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public WaitingSquaresWordpadInterfaceUnit()
        {
            // Sets up the single broadcast first, because every step below writes into
            // `Broadcast`.
            CreateBroadcasts(1);
            // One sprite reference is shared by the rectangle and the colour motion, so both steps
            // act on the same bar.
            ResourceReference bar = Sprite();

            // Creates the bar in yellow. It must exist in the stream before the motion below
            // refers to it.
            Broadcast.AddCreateRectangle(bar, 45, 68, 70, 1, ColourEnum.Yellow, false);
            // Animates the bar's colour linearly from light blue to yellow.
            Broadcast.AddMotionColour(bar, ColourEnum.LightBlue, ColourEnum.Yellow,MotionColourEnum.Linear,0);
            Broadcast.DebugName = "waitingSquares1";
            // Registered last, so the stream is complete when it becomes the main entry call.
            AddMainEntryCall(Broadcast);
        }
        
        private void OldMethod()
        {
            CreateBroadcasts(6);
            PaintStream mainStream = Broadcasts[0];
            mainStream.DebugName = "waitingSquares";
            AddMainEntryCall(mainStream);
            ResourceReference[] sprites = AddSprites(5);
            const byte numSquares = 5;
            for (byte square = 0; square < numSquares; square++)
            {
                byte nextSq = (byte) ((square + 1)%numSquares);
                byte prevSq = (byte) ((square + numSquares - 1)%numSquares);
                ResourceReference to = sprites[square];
                ResourceReference from = sprites[prevSq];
                mainStream.AddCreateRectangle(to, 50 + 12*nextSq, 70, 8, 8, ColourEnum.Blue, false);
                PaintStream animStream = Broadcasts[square + 1];
                animStream.AddChangeColour(from, ColourEnum.Blue);
                animStream.AddChangeColour(to, ColourEnum.Yellow);
                animStream.AddUpdate(from);
                animStream.AddUpdate(to);
                animStream.AddMotionWait(2, Broadcasts[nextSq + 1]);
                animStream.DebugName = "waitingAnim" + square;
            }

            mainStream.AddCall(Broadcasts[1]);
        }
    }
}
