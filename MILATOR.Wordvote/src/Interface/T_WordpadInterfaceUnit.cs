/*
 * Creates one broadcast and registers it as a main entry call without adding drawing steps or
 * setting Example.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class T_WordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public T_WordpadInterfaceUnit()
        {
            this.CreateBroadcasts(1);
            this.AddMainEntryCalls();
        }

        public ResourceReference Example { get; private set; }
    }
}
