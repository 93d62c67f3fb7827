using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Interface
{
	/// <summary>
	/// Search screen of the lobby: a title, one entry box for the name or the ID, and the Go
	/// (right) button that sends the typed text.
	/// </summary>
	public class SearchNameWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public ResourceReference TextBox { get; private set; }

		public SearchNameWordpadInterfaceUnit(SearchNameEnum mode)
		{
			// Two broadcasts: the screen and the send step run by the Go button.
			CreateBroadcasts(2);

			string title = mode == SearchNameEnum.Id ? Resources.ExportId : Resources.WordpadTextName;
			Broadcast.AddCreateText(Sprite("searchtitle"),
				new WordpadString(title, ColourEnum.Yellow, FontSizeEnum.Small, 160, 1, false),
				0, 0, false, TextAlignEnum.Centre);

			// The same rules as the other lobby screens, at y 11/12 and 113/114.
			Broadcast.BeginPolyLine(Sprite("searchchrome"), ColourEnum.Black);
			Broadcast.AddPolyLinePoint(0, 11);
			Broadcast.AddPolyLineTerminus(159, 11);
			Broadcast.AddPolyLinePoint(0, 113);
			Broadcast.AddPolyLineTerminus(159, 113);
			Broadcast.AddPolyLineColour(ColourEnum.Grey);
			Broadcast.AddPolyLinePoint(0, 12);
			Broadcast.AddPolyLineTerminus(159, 12);
			Broadcast.AddPolyLinePoint(0, 114);
			Broadcast.AddPolyLineTerminus(159, 114);
			Broadcast.EndPolyLine();

			Broadcast.AddCreateTextMode(Sprite("searchmode"), 140, 40);
			Broadcast.AddCreateRectangle(Sprite("searchframe"), 2, 52, 156, 30, ColourEnum.LightBlue, false);
			TextBox = Textbox();
			// The box's text cursor.
			Cursor();
			Broadcast.AddCreateTextbox(TextBox, FontSizeEnum.Normal, 6, 57, 148, 20, false, false,
				MILATOR.Response.Wordpad.Interface.Font.FontHelper.IsExtendedAllowed, default(PaintStream.TextboxDefaultEnum));

			// An empty box sends nothing.
			Broadcast.AddKeyAction(KeyEnum.Right, Broadcasts[1], false);
			Broadcasts[1].AddTextboxCondition(TextBox, true);
			Broadcasts[1].AddTextboxReturnAll();

			Broadcast.DebugName = "searchName";
			Broadcasts[1].DebugName = "searchNameGo";

			AddMainEntryCall(Broadcast);
		}
	}
}
