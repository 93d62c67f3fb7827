using System;
using System.Windows;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.View
{
    public partial class ParticipantsWindow : IWordvoteView
    {
        /// <summary>
        /// Kept between imports so a new import can dispose the previous importer before it
        /// replaces it.
        /// </summary>
        private ParticipantsImporter participantsImporter;
        private ParticipantsMainPage mainPage;

        /// <summary>
        /// Set while a vote runs, from the start event until the end event. It overrides every
        /// enable rule below, so nothing changes the participant setup mid-vote.
        /// </summary>
        private bool disableAllNameOptions;

        #region Constructor

        public ParticipantsWindow()
        {
            // Created before InitializeComponent because NavigateHome, called at the end of the
            // constructor, navigates the frame to this page and sets its buttons.
            this.mainPage = new ParticipantsMainPage();

            InitializeComponent();

            // Reject closes and cancel events: send them to the Hide function instead.
            Closing += (sender, e) => {

                // Check that we have NOT been instructed by our owner to close all of our windows.
                if (!WordvoteApp.TheWindowManager.IsClosingAll) {

                    // .. if so, then cancel the Close event and Hide instead:-

                    e.Cancel = true;
                    // The window is hidden and reused rather than destroyed, so its register and
                    // save-status handlers stay attached for the life of the app.
                    Hide();
                }
            };

            // Handle the dragging of the header:-

            this.MouseDown += (sender, e) => { if (e.LeftButton == MouseButtonState.Pressed) { DragMove(); } };

            this.CloseButton.Click += (sender, e) => { HideAndCancel(); };

            this.ImportButton.Click += (sender, e) => { Import(); };

            this.ClearButton.Click += (sender, e) => { ClearParticipants(); };

            WordvoteApp.TheRegister.Players.CollectionChanged += (sender, e) => {

                // While a vote runs, Clear must stay disabled, so register changes are not allowed
                // to re-enable it.
                if (!disableAllNameOptions) {

                    // 27/03/15: ONLY enable the button if we have at least [1] name loaded
                    bool isAvailable = WordvoteApp.TheRegister.Players.Count > 0 || WordvoteApp.TheRegister.Identities.Count > 0;

                    // Only writes when the value actually changes, so repeated collection events
                    // cause no redundant property updates.
                    if (isAvailable != this.ClearButton.IsEnabled) {
                        this.ClearButton.IsEnabled = isAvailable;
                    }
                }
            };

            // Save-status changes are marshalled to the main thread because UpdateIdentities
            // touches UI elements. The identities handler below calls it directly.
            WordvoteApp.TheApplication.SavedStatusChanged += 
                
                (sender, e) => 

                    ThreadManager.DispatchToMain(() =>

                        this.UpdateIdentities()
                    );

            WordvoteApp.TheRegister.Identities.CollectionChanged += 
                
                (sender, e) =>

                    this.UpdateIdentities();


            // Set the Main Content of the window to eb the mainPage
            NavigateHome();

            // Attach this instance to the game
            WordvoteApp.TheFactory.TheGame.AttachWordvoteView(this);
        }

        #endregion




        #region Locals: Buttons

        /// <summary>
        /// Starts the import process via the <see cref="ParticipantsImporter"/>
        /// </summary>
        private void Import()
        {
            // Disposing the previous importer stops an earlier Return handler from navigating home
            // once this new import is under way.
            if (this.participantsImporter != null) {
                this.participantsImporter.Dispose();
            }

            this.participantsImporter = new ParticipantsImporter();

            // The importer uses this window's frame for its pages, so Return must navigate home to
            // bring the main page back.
            this.participantsImporter.Frame = this.Frame;
            this.participantsImporter.Return += ((sender, e) => {

                // If the import was successful, then have the entry mode changed, if one is available

                if (e.Result) {
                    this.UpdateNameEntryMode();
                }

                NavigateHome();
            });

            this.Heading.Text = Properties.Resources.ImportParticipantsHeading;

            // Import and Clear are hidden while the importer owns the frame. NavigateHome shows
            // them again.
            this.ClearButton.Visibility = Visibility.Collapsed;
            this.ImportButton.Visibility = Visibility.Collapsed;

            SetIcon(@"importIcon.png");

            this.participantsImporter.Import();
        }

        /// <summary>
        /// Sets the icon that will show in the corner of the window.
        /// </summary>
        /// <param name="icon">The path of the icon within the Wordvote assembly</param>
        private void SetIcon(string icon)
        {
            // Example: "importIcon.png" resolves to View/Icons/importIcon.png inside the Wordvote
            // assembly. A missing file only shows up when the image is loaded.
            var uriSource = new Uri("pack://application:,,,/Wordvote;component/View/Icons/" + icon);
            var bitmapImage = new System.Windows.Media.Imaging.BitmapImage(uriSource);

            this.CornerIcon.Source = bitmapImage;
        }

        /// <summary>
        /// Clears the player register having prompted the user to check that they really
        /// want to.
        /// </summary>
        private void ClearParticipants()
        {
            // Are we looking at the main application?

            bool isMainApp = WordvoteApp.ActiveGame == WordvoteApp.TheFactory.TheGame;

            // Clearing is refused outright when the active game is the main factory game, instead
            // of being silently ignored.
            if (isMainApp) {
                throw new InvalidOperationException();
            }


            // If there is nothing to clear, no confirmation prompt is shown.
            if (WordvoteApp.TheRegister.Players.Count == 0 && WordvoteApp.TheRegister.Identities.Count == 0) {
                return;
            }

            if (WordvoteApp.TheWindowManager.PromptBox(Properties.Resources.MessageClearParticipantsTitle, Properties.Resources.MessageClearParticipantsBody, PromptTypeEnum.YesNo) == PromptReturnEnum.No) {
                return;
            }

            // The game is reset before the register is cleared, so the game never works against
            // players that no longer exist.
            WordvoteApp.TheFactory.TheGame.Reset();
            WordvoteApp.TheRegister.Clear();
            this.UpdateNameEntryMode();
        }

        #endregion




        #region Locals

        private void UpdateIdentities()
        { 
            if(WordvoteApp.TheRegister.HasIdentities) {

                string content = WordvoteApp.TheRegister.Identities.Count.ToString();

                // Example: 12 identities with unsaved changes are shown as "12*".
                if (!WordvoteApp.TheApplication.IsIdentitiesSaved) {
                    content += "*";
                }

                this.ImportCount.Text = content;
                this.ImportPanel.Visibility = Visibility.Visible;
            }
            else {
                // The panel is Hidden rather than Collapsed, so the header buttons keep their
                // positions.
                this.ImportPanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Switch the main view to be the required page soon as possible
        /// </summary>
        public void NavigateHome()
        {
            Heading.Text = Properties.Resources.ParticipantsWindowTitle;

            this.ClearButton.Visibility = Visibility.Visible;
            this.ImportButton.Visibility = Visibility.Visible;

            SetIcon(@"participantsLargeIcon.png");

            // Every route back to the main page, whether close, import return, or vote start/end,
            // passes through here, so the name options are always refreshed on return.
            this.Frame.Navigate(this.mainPage);

            UpdateNameOptions();
        }

        private void HideAndCancel()
        {
            NavigateHome();
            Hide();
        }

        /// <summary>
        /// Called to select one of the four name entry modes to be the default, based on the
        /// current player/identity registered.
        /// </summary>
        public void UpdateNameEntryMode()
        {
            // The mode is applied through the dispatcher, so the radio buttons are set on the UI
            // thread after the current work has finished.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {

                WordvoteApp.TheFactory.NameEntryMode = WordvoteApp.TheRegister.DefaultNameEntryMode;

                // Modes other than these four leave every radio button unchanged.
                switch (WordvoteApp.TheFactory.NameEntryMode) {

                case NameEntryEnum.Anonymous:
                    this.mainPage.AnonymousButton.IsChecked = true;
                    break;

                case NameEntryEnum.TextEntry:
                    this.mainPage.TextEntryButton.IsChecked = true;
                    break;

                case NameEntryEnum.PickById:
                    this.mainPage.PickByIdButton.IsChecked = true;
                    break;

                case NameEntryEnum.PickByName:
                    this.mainPage.PickByNameButton.IsChecked = true;
                    break;
                }
            }));
        }

        /// <summary>
        /// Called to update the disabled news of all available name entry buttons on the main page.
        /// </summary>
        public void UpdateNameOptions()
        {
            if (this.disableAllNameOptions)
            {
                mainPage.TextEntryButton.IsEnabled = false;
                mainPage.AnonymousButton.IsEnabled = false;
                mainPage.PickByNameButton.IsEnabled = false;
                mainPage.PickByIdButton.IsEnabled = false;
                ClearButton.IsEnabled = false;
                ImportButton.IsEnabled = false;
            }
            else
            {
                bool hasIds = WordvoteApp.TheRegister.HasIdentitiesWithId;
                bool hasNames = WordvoteApp.TheRegister.HasIdentitiesWithName;

                this.mainPage.TextEntryButton.IsEnabled = true;
                this.mainPage.AnonymousButton.IsEnabled = true;

                // Pick-by-name and pick-by-id are only offered when the register holds identities
                // with that field. Text entry and anonymous entry are always available.
                this.mainPage.PickByNameButton.IsEnabled = hasNames;
                this.mainPage.PickByIdButton.IsEnabled = hasIds;

                // 27/03/15: ONLY enable the button if we have at least [1] name loaded
                this.ClearButton.IsEnabled = WordvoteApp.TheRegister.Players.Count > 0 || WordvoteApp.TheRegister.Identities.Count > 0;
                this.ImportButton.IsEnabled = true;
            }
        }
        #endregion




        #region IWordvoteView event methods
        /// <summary>
        /// The disable flag is set before NavigateHome so the refresh it triggers locks every
        /// option.
        /// </summary>
        public void OnGameEventStart()
        {
            // 04/04/15: Hide the window if the operator presses the button to reshow
            //           a vote that is running.
            this.Hide();

            // 12/04/15: Disable all of the name options when the start signal is received.
            this.disableAllNameOptions = true;

            NavigateHome();
        }

        public void OnGameEventEnd()
        {
            // 12/04/15: Re-enable the name options when the end signal is received.
            this.disableAllNameOptions = false;

            NavigateHome();
        }

        public void OnGameEventProgress(int startedItems, int completedItems)
        {
            
        }

        #endregion
    }
}
