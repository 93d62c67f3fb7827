using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
	/// <summary>
	/// Frame of the choice list shared by multiple-choice and check-list pages: outline, scroll
	/// arrows, and the Submit (left) button returning the list. The list itself is made by
	/// ContentForMultipleChoiceWordpadInterfaceUnit inside this frame.
	/// </summary>
	public class MultipleChoiceWordpadInterfaceUnit : WordpadInterfaceUnit
	{
		public MultipleChoiceWordpadInterfaceUnit()
		{
			// Two broadcasts: the frame and the submit step its key action runs.
			CreateBroadcasts(2);

			// The arrows sit at both ends of the list's scroll bar (x 154 to 157, y 62 to 104).
			Broadcast.AddCreateImage(Sprite("choiceScrollUp"), Palette(), Palette(), ListWidth - 8, 53, WordpadInterface.ScrollTop, KeyEnum.ArrowUp);
			Broadcast.AddCreateImage(Sprite("choiceScrollDown"), Palette(), Palette(), ListWidth - 8, 106, WordpadInterface.ScrollBottom, KeyEnum.ArrowDown);
			Broadcast.BeginPolyLine(Sprite("choiceChrome"), ColourEnum.Dark);
			Broadcast.AddPolyLinePoint(159, 51);
			Broadcast.AddPolyLinePoint(0, 51);
			Broadcast.AddPolyLinePoint(0, 113);
			Broadcast.AddPolyLineTerminus(159, 113);
			Broadcast.AddPolyLinePoint(152, 61);
			Broadcast.AddPolyLineTerminus(152, 107);
			Broadcast.AddPolyLineColour(ColourEnum.Gray);
			Broadcast.AddPolyLinePoint(159, 52);
			Broadcast.AddPolyLinePoint(159, 114);
			Broadcast.AddPolyLineTerminus(0, 114);
			Broadcast.EndPolyLine();

			// Submit sends the checks, which arrive as ProcessListChecks; the keys stay free so
			// that a pupil can change the answer and submit again.
			Broadcast.AddKeyAction(KeyEnum.Left, Broadcasts[1], true);
			Broadcasts[1].AddTextboxReturnAll();

			Broadcast.DebugName = "multipleChoice";
			Broadcasts[1].DebugName = "multipleChoiceSubmit";

			AddMainEntryCall(Broadcast);
		}
	}
}
