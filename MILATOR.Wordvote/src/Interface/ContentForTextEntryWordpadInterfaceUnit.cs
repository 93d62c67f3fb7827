using System;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
  /// <summary>
  /// The text box of one text entry question, inside the frame of TextEntryWordpadInterfaceUnit:
  /// as many lines as the character limit needs (up to four), and the submission limit shown
  /// after the submission counter, for example "/3".
  /// </summary>
  public class ContentForTextEntryWordpadInterfaceUnit : WordpadInterfaceUnit
  {
    private const int CharactersPerLine = 24;
    private const int LineHeight = 12;

    public ResourceReference TextBox { get; private set; }
    public ResourceReference TextCursor { get; private set; }

    public ContentForTextEntryWordpadInterfaceUnit( int characterLimit, int submissionLimit )
    {
      this.CreateBroadcasts( 1 );

      // For example 30 characters take two lines and 200 are capped at the four that fit.
      int lines = Math.Max( 1, Math.Min( 4, ( characterLimit + CharactersPerLine - 1 ) / CharactersPerLine ) );

      this.TextBox = base.Textbox();
      this.TextCursor = base.Cursor();
      // The box fills the frame between x 1 and the scroll track at x 152.
      this.Broadcast.AddCreateTextbox( this.TextBox, FontSizeEnum.Normal, 3, 64, 147, lines * LineHeight, false, lines > 1,
        MILATOR.Response.Wordpad.Interface.Font.FontHelper.IsExtendedAllowed, default( PaintStream.TextboxDefaultEnum ) );

      this.Broadcast.AddCreateText( base.Sprite(), new WordpadString( "/" + submissionLimit, ColourEnum.Orange, FontSizeEnum.Medium, 160, 1, false ), 64, 52, false, TextAlignEnum.Left );

      this.Broadcast.DebugName = "textEntryContent";
      this.AddMainEntryCalls();
    }
  }
}
