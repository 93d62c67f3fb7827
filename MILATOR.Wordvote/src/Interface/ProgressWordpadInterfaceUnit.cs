/*
 * Builds a wordpad unit with two broadcasts. The first draws a white rectangle and a purple
 * progress bar that is given the second broadcast, and the second makes app report 0. The unit is
 * flagged as broadcast priority and entered through the first broadcast.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class ProgressWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public override bool IsBroadcastPriority
        {
            get
            {
                return true;
            }
        }

        public ProgressWordpadInterfaceUnit()
        {
            CreateBroadcasts(2);

            Broadcasts[0].AddCreateRectangle(
                Sprite(null),
                18, 61, 124, 5,
                ColourEnum.White, false);

            Broadcasts[0].AddCreateProgressBar(
                Sprite(null),
                20, 63, 140, 63,
                ColourEnum.Purple, true,
                Broadcasts[1]);

            Broadcasts[1].AddAppReport(0);

            Broadcasts[0].DebugName = "progressBar";
            Broadcasts[1].DebugName = "progressSubmit";

            AddMainEntryCall(Broadcast);
        }
    }
}
