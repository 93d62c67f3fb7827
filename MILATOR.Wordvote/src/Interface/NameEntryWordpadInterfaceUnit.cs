/*
 * Builds a single broadcast that creates a centred, small, yellow title sprite from the name
 * resource and a chrome sprite of horizontal rules, and then registers the main entry calls.
 */
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Interface
{
	public class NameEntryWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public NameEntryWordpadInterfaceUnit()
		{
			// Create broadcasts
			CreateBroadcasts(1);

			// Create text
			Broadcast.AddCreateText(			Sprite("nametitle"),
												new WordpadString( Resources.WordpadTextName,
																   ColourEnum.Yellow,
																   FontSizeEnum.Small,
																   160,
																   1, false),
												0,0, false, TextAlignEnum.Centre);

			// Backgrounds, polylines
			Broadcast.BeginPolyLine(			Sprite("namechrome"), ColourEnum.Black );
			// Point and terminus pairs draw black rules across x 0 to 159 at rows 11 and 113, then
			// grey rules one row lower at 12 and 114.
			Broadcast.AddPolyLinePoint(			 0, 11);
			Broadcast.AddPolyLineTerminus(		159, 11);
			Broadcast.AddPolyLinePoint(			 0,113);
			Broadcast.AddPolyLineTerminus(		159,113);
			Broadcast.AddPolyLineColour(		ColourEnum.Grey );
			Broadcast.AddPolyLinePoint(			 0, 12);
			Broadcast.AddPolyLineTerminus(		159, 12);
			Broadcast.AddPolyLinePoint(			 0,114);
			Broadcast.AddPolyLineTerminus(		159,114);
			Broadcast.EndPolyLine();


			// Identify broadcasts
			Broadcast.DebugName = "nameEntry";
			
			// Set main entry call
			AddMainEntryCalls();
		}
	}
}
