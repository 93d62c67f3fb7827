/*
 * Creates one broadcast holding 32 empty text resources, indices 0 to 31, each offset by (0, 32),
 * and registers it as the unit's main entry call.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
	public class DummyContentWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public DummyContentWordpadInterfaceUnit() : base()
		{
			base.CreateBroadcasts(1);
			for (int i = 0; i < 32; i++)
			{
				ResourceReference dummyText = new ResourceReference(i, null);			
				dummyText.ApplyOffset(0, 32);

                this.Broadcast.AddCreateText(dummyText, new WordpadString(""), 0, 0);
			}

            base.AddMainEntryCall(this.Broadcast);
		}
	}
}
