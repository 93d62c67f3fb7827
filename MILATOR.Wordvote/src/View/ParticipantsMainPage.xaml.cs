/*
 * Shows the register's players in the participant list and lets four buttons choose how names are
 * entered; each click sets the factory's NameEntryMode to its matching value, and nothing else
 * changes here.
 */
using System.Windows;
using System.Windows.Controls;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic.Registers;

namespace MILATOR.Wordvote.View
{
  public partial class ParticipantsMainPage : Page
  {
    public ParticipantsMainPage( )
    {
      this.InitializeComponent( );
      this.ParticipantList.ItemsSource = WordvoteApp.TheRegister.Players;
      this.AnonymousButton.Click += ( sender, e ) => { WordvoteApp.TheFactory.NameEntryMode = NameEntryEnum.Anonymous; };
      this.TextEntryButton.Click += ( sender, e ) => { WordvoteApp.TheFactory.NameEntryMode = NameEntryEnum.TextEntry; };
      this.PickByNameButton.Click += ( sender, e ) => { WordvoteApp.TheFactory.NameEntryMode = NameEntryEnum.PickByName; };
      this.PickByIdButton.Click += ( sender, e ) => { WordvoteApp.TheFactory.NameEntryMode = NameEntryEnum.PickById; };
    }
  }
}
