using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
	/// <summary>
	/// Binds a page's stand-alone behaviour to the press button (the left special button, labelled
	/// Submit), so that the behaviour is uploaded with the page and runs on the handset when the
	/// button is pressed. isReported also sends the key press to the PC.
	/// </summary>
	public class PressButtonSubroutineWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public PressButtonSubroutineWordpadInterfaceUnit(PaintStream behaviour, bool isReported)
		{
			CreateBroadcasts(1);

			Broadcast.AddKeyAction(KeyEnum.Left, behaviour, isReported);

			Broadcast.DebugName = "pressButton";
			AddMainEntryCalls();
		}
	}
}
