/*
 * Shows the wait message from the resources, centred in a 160-wide string at y 55, in a single
 * broadcast, then adds the main entry calls.
 */
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface.Pages;

namespace MILATOR.Wordvote.Interface
{
    public class PleaseWaitWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public PleaseWaitWordpadInterfaceUnit()
        {
            this.CreateBroadcasts(1);
            Broadcast.AddCreateText(Sprite(), new WordpadString(Resources.WordpadWait, ColourEnum.Colour3, FontSizeEnum.Size0, 160, 1, false), 0, 55, false, TextAlignEnum.Center);
            Broadcast.DebugName = "pleaseWait";

            AddMainEntryCalls();
        }
    }
}
