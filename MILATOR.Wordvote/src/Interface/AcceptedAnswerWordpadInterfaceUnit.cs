using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
	/// <summary>
	/// Entry box for accepted-answer questions: a framed free-text box with the sent icon and the
	/// text mode indicator. The page's submit behaviour returns the text and turns the box white.
	/// </summary>
	public class AcceptedAnswerWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public AcceptedAnswerWordpadInterfaceUnit()
		{
			CreateBroadcasts(1);

			Broadcast.AddCreateImage(Sprite(), Palette(), 10, 53, WordpadInterface.TextSentIcon);

			// The same bevelled box as the number entry: the outline, then a highlight inside and
			// a shadow outside.
			Broadcast.BeginPolyLine(Sprite(), ColourEnum.Colour2);
			Broadcast.AddPolyLinePoint(0, 61);
			Broadcast.AddPolyLinePoint(158, 61);
			Broadcast.AddPolyLinePoint(158, 113);
			Broadcast.AddPolyLinePoint(0, 113);
			Broadcast.AddPolyLineTerminus(0, 61);
			Broadcast.AddPolyLineColour(ColourEnum.ReserveColour1);
			Broadcast.AddPolyLinePoint(1, 112);
			Broadcast.AddPolyLinePoint(1, 62);
			Broadcast.AddPolyLineTerminus(157, 62);
			Broadcast.AddPolyLinePoint(159, 61);
			Broadcast.AddPolyLinePoint(159, 114);
			Broadcast.AddPolyLineTerminus(0, 114);
			Broadcast.EndPolyLine();

			Broadcast.AddCreateTextMode(Sprite(), 140, 52);

			// Three lines of free text.
			TextBox = Textbox();
			TextCursor = Cursor();
			Broadcast.AddCreateTextbox(TextBox, FontSizeEnum.Normal, 4, 65, 150, 44, false, true,
				MILATOR.Response.Wordpad.Interface.Font.FontHelper.IsExtendedAllowed, default(PaintStream.TextboxDefaultEnum));
			Broadcast.DebugName = "acceptedAnswer";

			AddMainEntryCalls();
		}

		public ResourceReference TextCursor { get; private set; }
		public ResourceReference TextBox { get; private set; }
	}
}
