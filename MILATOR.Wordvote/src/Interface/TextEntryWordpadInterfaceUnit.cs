/*
 * Builds the text-entry screen chrome as one broadcast of drawing commands, all assembled in the
 * constructor. It places two icons and draws a black-then-white outline with a vertical track at
 * x=152. It adds scroll-top and scroll-bottom images tied to keys P and N, then creates the count,
 * mode and submit text elements and keeps their references in the three properties. The main entry
 * calls are added last, after all of the chrome.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
  public class TextEntryWordpadInterfaceUnit :WordpadInterfaceUnit
  {
    public ResourceReference TextMode { get; private set; }
    public ResourceReference TextCount { get; private set; }
    public ResourceReference TextSubmit { get; private set; }

    public TextEntryWordpadInterfaceUnit()
       : base()
    {
      // One broadcast is created before any command is added to this.Broadcast.
      this.CreateBroadcasts( 1 );

      this.Broadcast.AddCreateImage( base.Sprite(), base.Palette(), 4, 53, WordpadInterface.TextCountIcon );
      this.Broadcast.AddCreateImage( base.Sprite(), base.Palette(), 40, 53, WordpadInterface.TextSentIcon );

      this.Broadcast.BeginPolyLine( base.Sprite(), ColourEnum.Black );
      this.Broadcast.AddPolyLinePoint( 159, 61 );
      this.Broadcast.AddPolyLinePoint( 0, 61 );
      this.Broadcast.AddPolyLinePoint( 0, 113 );
      this.Broadcast.AddPolyLineTerminus( 159, 113 );
      this.Broadcast.AddPolyLinePoint( 152, 71 );
      this.Broadcast.AddPolyLineTerminus( 152, 107 );
      // Points after this colour switch form a second, white set, drawn at x=159 and again along
      // x=152 from 71 to 107.
      this.Broadcast.AddPolyLineColour( ColourEnum.White );
      this.Broadcast.AddPolyLinePoint( 159, 62 );
      this.Broadcast.AddPolyLinePoint( 159, 62 );
      this.Broadcast.AddPolyLinePoint( 159, 114 );
      this.Broadcast.AddPolyLineTerminus( 159, 114 );
      this.Broadcast.AddPolyLinePoint( 152, 71 );
      this.Broadcast.AddPolyLineTerminus( 152, 107 );
      this.Broadcast.EndPolyLine( );

      this.Broadcast.AddCreateImage( base.Sprite(), base.Palette(), base.Palette(), 152, 63, MILATOR.Response.Wordpad.Interface.WordpadInterface.ScrollTop, KeyEnum.P );
      this.Broadcast.AddCreateImage( base.Sprite(), base.Palette(), base.Palette(), 152, 106, MILATOR.Response.Wordpad.Interface.WordpadInterface.ScrollBottom, KeyEnum.N );

      // Each property keeps the reference passed to its create call, so the count, mode and submit
      // elements can be read after construction.
      this.Broadcast.AddCreateTextCount( TextCount = base.Sprite(), 14, 52 );
      this.Broadcast.AddCreateTextMode( this.TextMode = base.Sprite(), 140, 52 );
      this.Broadcast.AddCreateText( TextSubmit = base.Sprite(), new WordpadString( "0", ColourEnum.Orange, FontSizeEnum.Medium, 160, 1, false ), 50, 52, false, TextAlignEnum.Left );

      this.Broadcast.DebugName = "textingChrome";

      this.AddMainEntryCalls();
    }
  }
}
