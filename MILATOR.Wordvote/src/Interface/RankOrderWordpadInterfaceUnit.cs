/*
 * Builds a rank-order interface unit from two broadcasts. The unit's Broadcast draws scroll-up and
 * scroll-down images bound to the arrow keys and a two-colour polyline frame. Enter on it passes
 * control to Broadcasts[1], which returns all textbox content and locks keys. The main entry call
 * goes through Broadcast.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Interface;

namespace MILATOR.Wordvote.Interface
{
	public class RankOrderWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public RankOrderWordpadInterfaceUnit()
		{
			// Two broadcasts are created here because Broadcasts[1] is used below as the Enter
			// target.
			CreateBroadcasts(2);

			Broadcast.AddCreateImage(Sprite("scrollUp"), Palette(), Palette(), 152, 53, WordpadInterface.ScrollTop, KeyEnum.ArrowUp);
			Broadcast.AddCreateImage(Sprite("scrollDown"), Palette(), Palette(), 152, 106, WordpadInterface.ScrollBottom, KeyEnum.ArrowDown);
			// Each terminus ends one run of points. The dark runs trace the frame and a separate
			// vertical segment at x 152, and the gray runs start one row lower.
			Broadcast.BeginPolyLine(Sprite("rankOrderChrome"), ColourEnum.Dark);
			Broadcast.AddPolyLinePoint(159, 51);
			Broadcast.AddPolyLinePoint(0, 51);
			Broadcast.AddPolyLinePoint(0, 113);
			Broadcast.AddPolyLineTerminus(159, 113);
			Broadcast.AddPolyLinePoint(152, 61);
			Broadcast.AddPolyLineTerminus(152, 107);
			Broadcast.AddPolyLineColour(ColourEnum.Gray);
			Broadcast.AddPolyLinePoint(159, 52);
			Broadcast.AddPolyLinePoint(159, 52);
			Broadcast.AddPolyLinePoint(159, 114);
			Broadcast.AddPolyLineTerminus(159, 114);
			Broadcast.AddPolyLinePoint(152, 61);
			Broadcast.AddPolyLineTerminus(152, 107);
			Broadcast.EndPolyLine();

			Broadcast.AddKeyAction(KeyEnum.Enter, Broadcasts[1], true);

			Broadcasts[1].AddTextboxReturnAll();
			Broadcasts[1].AddKeyLock();

			Broadcast.DebugName = "rankOrder";
			Broadcasts[1].DebugName = "rankOrderSelect";

			// The main entry call goes through Broadcast, so Broadcasts[1] is only reached through
			// Enter.
			AddMainEntryCall(Broadcast);
		}
	}
}
