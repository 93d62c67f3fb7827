/*
 * A draggable main window whose buttons pass each click to the `WordvoteApp` window manager or
 * application. It keeps three buttons' enabled states in step with shared app state: Start follows
 * the quiz item count and device availability, Save follows the saved flag, and Results follows
 * the item count. The constructor registers the window as a listener with the device manager, the
 * game and the application. The window then hides when a game starts and comes back when it ends.
 * Its native handle is captured once `Loaded` fires, so WinForms code can use it as an owner.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MILATOR.Wordvote.View.Windows;
using MILATOR.Wordvote.Application;
using MILATOR.Response.Wordpad.Device;
using System.Windows.Interop;
using System.Windows.Threading;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Interaction logic for BigWindow.xaml
    /// </summary>
    public partial class BigWindow : DeviceChangeWindow, IWordvoteView, System.Windows.Forms.IWin32Window, IWordpadStatusListener
    {
        #region Private fields

        /// <summary>
        /// Backs the `IWin32Window.Handle` property; it holds `IntPtr.Zero` until the `Loaded`
        /// handler stores the real HWND.
        /// </summary>
        private IntPtr win32Handle;

        #endregion Private fields

        #region Public constructors

        public BigWindow()
        {
            InitializeComponent();
            // Any close request is cancelled unless the window manager reports `IsClosingAll`, so
            // closing must go through `TryExit` on the custom close button.
            Closing += delegate(object sender, System.ComponentModel.CancelEventArgs e)
            {
                if (!WordvoteApp.TheWindowManager.IsClosingAll)
                {
                    // block user from closing the game by the close button
                    e.Cancel = true;
                }            
            };
            // A left-button press anywhere on the window drags it; the pressed check matters
            // because `DragMove` throws when the left button is not down.
            MouseDown += delegate(object sender, MouseButtonEventArgs e)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                    DragMove();
            };
            CloseButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheWindowManager.TryExit();            
            };
            StartButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheWindowManager.StartVoting();
            };
            ParticipantsButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheWindowManager.ShowParticipants();
            };
            QuestionsButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheWindowManager.ShowQuestions();
            };
            ResultsButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheWindowManager.ShowResults();
            };
            OpenButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheApplication.OnFileOpen();
            };
            SaveButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheApplication.OnFileSave();
            };
            SettingsButton.Click += delegate(object sender, RoutedEventArgs e)
            {
                WordvoteApp.TheWindowManager.ShowSettings();
            };

            // The Start state depends on the item count and on device availability, so it is
            // recomputed both here and in `OnWordpadStatusChanged`.
            WordvoteApp.TheFactory.TheQuiz.Items.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                UpdateStartButton();
            };

            // The update is posted through `Dispatcher.BeginInvoke`, so it runs later on the
            // window's thread, whatever thread raised the event.
            WordvoteApp.TheApplication.SavedStatusChanged += delegate(object sender, System.EventArgs e) {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    SaveButton.IsEnabled = !(WordvoteApp.TheApplication.IsSaved);
                }));
            };

            // Results is enabled only while the quiz has at least one item; the assignment is
            // skipped when the state already matches.
            WordvoteApp.TheFactory.TheQuiz.Items.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                bool shouldBeEnabled = WordvoteApp.TheFactory.TheQuiz.Items.Count > 0;
                if (shouldBeEnabled != ResultsButton.IsEnabled)
                    ResultsButton.IsEnabled = shouldBeEnabled;
            };

            Loaded += delegate(object sender, RoutedEventArgs e)
            {
                win32Handle = new WindowInteropHelper(this).Handle;
            };

            // The window itself is passed as the device status listener, the game view, the
            // application listener and the device change listener, so all of these callbacks
            // arrive here from construction on.
            WordvoteApp.TheDeviceManager.AttachDeviceStatusListener(this);
            WordvoteApp.TheFactory.TheGame.AttachWordvoteView(this);
            WordvoteApp.TheApplication.AttachToListeners(this);
            AttachDeviceChangeListener(WordvoteApp.TheDeviceManager);

        }

        #endregion Public constructors



        #region Private methods

        /// <summary>
        /// Start is enabled only when the quiz has items and the device manager reports available;
        /// for example, 3 items with no available device leaves it disabled. Both values are read
        /// when the posted delegate runs, not when it is queued, so callers on any thread can use
        /// this method.
        /// </summary>
        private void UpdateStartButton()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
            {
                StartButton.IsEnabled = WordvoteApp.TheFactory.TheQuiz.Items.Count > 0 &&
                    WordvoteApp.TheDeviceManager.IsAvailable;
            }));

        }

        #endregion Private methods
        #region IWordvoteView Members

        /// <summary>
        /// The window stays hidden for the whole game and is shown and activated again in
        /// `OnGameEventEnd`.
        /// </summary>
        public void OnGameEventStart()
        {
            Hide();
        }

        public void OnGameEventEnd()
        {
            Show();
            Activate();
        }
        #endregion
        #region IWordvoteView Members
        /// <summary>
        /// Progress notifications are accepted but ignored by this view.
        /// </summary>
        public void OnGameEventProgress(int startedItems, int completedItems)
        {
        }
        #endregion
        #region IWin32Window Members

        public IntPtr Handle
        {
            get { return win32Handle; }
        }

        #endregion
        #region IWordpadStatusListener Members

        /// <summary>
        /// Only a change in availability triggers an update; a status change that leaves
        /// availability the same is ignored.
        /// </summary>
        public void OnWordpadStatusChanged(WordpadDevice device, WordpadStatusEnum oldStatus, WordpadStatusEnum newStatus, bool wasAvailable, bool isAvailable)
        {
            if (isAvailable != wasAvailable)
                UpdateStartButton();
        }

        #endregion
    }
}
