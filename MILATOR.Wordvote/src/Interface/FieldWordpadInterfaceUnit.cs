using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
	/// <summary>
	/// One labelled one-line entry box of the name entry screen; the forename sits above the
	/// surname. Only the field that has the cursor gets the cursor and the text mode indicator;
	/// the other one has neither (TextCursor and TextMode are null).
	/// </summary>
	public class FieldWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public ResourceReference Rectangle { get; private set; }
		public ResourceReference TextBox { get; private set; }
		public ResourceReference TextCursor { get; private set; }
		public ResourceReference TextMode { get; private set; }

		public FieldWordpadInterfaceUnit(string label, FieldEnum field, bool hasCursor)
		{
			CreateBroadcasts(1);

			// The fields share the area between the rules at y 12 and 113, 48 pixels each.
			int top = field == FieldEnum.Forename ? 16 : 64;

			Broadcast.AddCreateText(Sprite("fieldlabel"),
				new WordpadString(label, ColourEnum.White, FontSizeEnum.Small, 160, 1, false),
				4, top, false, TextAlignEnum.Left);
			if (hasCursor)
			{
				Broadcast.AddCreateTextMode(TextMode = Sprite("fieldmode"), 140, top);
			}

			// The frame turns grey when the names are locked.
			Broadcast.AddCreateRectangle(Rectangle = Sprite("fieldframe"), 2, top + 12, 156, 30, ColourEnum.LightBlue, false);

			TextBox = Textbox();
			if (hasCursor)
			{
				TextCursor = Cursor();
			}
			Broadcast.AddCreateTextbox(TextBox, FontSizeEnum.Normal, 6, top + 17, 148, 20, false, false,
				MILATOR.Response.Wordpad.Interface.Font.FontHelper.IsExtendedAllowed, default(PaintStream.TextboxDefaultEnum));

			Broadcast.DebugName = field == FieldEnum.Forename ? "forenameField" : "surnameField";
			AddMainEntryCalls();
		}
	}
}
