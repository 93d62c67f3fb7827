/*
 * Compact floating control bar for a running vote. It forwards its buttons to the window manager
 * and its play/pause toggle to the game, and it registers with the game as its view, so game start
 * and end show and hide it. The user cannot close it: closing succeeds only while the window
 * manager is closing all windows, so otherwise the same instance is hidden and shown again.
 * Dragging it with the left button snaps it to a screen edge and switches between a wide
 * horizontal layout and a tall rotated one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    ///     Interaction logic for SmallWindow.xaml
    /// </summary>
    public partial class SmallWindow : Window, IWordvoteView
    {
        public SmallWindow()
        {
            InitializeComponent();

            // Any close request outside a close-all, including the title bar button or Alt+F4, is
            // cancelled.
            Closing += delegate(object sender, System.ComponentModel.CancelEventArgs e)
                           {
                               if (!WordvoteApp.TheWindowManager.IsClosingAll)
                                   e.Cancel = true;
                           };


            MouseDown += delegate(object sender, MouseButtonEventArgs e)
                             {
                                 if (e.LeftButton == MouseButtonState.Pressed)
                                 {
                                     // DragMove returns only when the button is released, so Dock
                                     // sees the final position.
                                     DragMove();
                                     Dock();
                                 }
                             };


            StopButton.Click += delegate { WordvoteApp.TheWindowManager.StopVoting(); };
            ParticipantsButton.Click += delegate { WordvoteApp.TheWindowManager.ShowParticipants(); };
            // The close button asks the window manager to exit rather than closing this window,
            // which the Closing handler would cancel.
            CloseButton.Click += delegate { WordvoteApp.TheWindowManager.TryExit(); };
            ResultsButton.Click += delegate { WordvoteApp.TheWindowManager.ShowResults(); };
            // After each click, copies the toggle's new state into the game; a checked button
            // means playing.
            PlayPauseButton.Click += delegate { WordvoteApp.TheFactory.TheGame.IsPaused = IsPaused; };

            // Set before attaching so the toggle starts in the playing state. Setting it in code
            // raises no Click, so the game's IsPaused is not changed here.
            PlayPauseButton.IsChecked = true;

            WordvoteApp.TheFactory.TheGame.AttachWordvoteView(this);
        }

        public void DisablePanel()
        {
            StartingText.Visibility = Visibility.Visible;
            StatusPanel.Visibility = Visibility.Collapsed;
            ControlPanel.Visibility = Visibility.Collapsed;
        }

        public void EnablePanel()
        {
            StatusPanel.Visibility = Visibility.Visible;
            ControlPanel.Visibility = Visibility.Visible;
            StartingText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The inverse of the toggle: IsChecked true means not paused, and setting it flips the
        /// button without notifying the game.
        /// </summary>
        public bool IsPaused 
        {
            get { return !PlayPauseButton.IsChecked.Value; }
            set { PlayPauseButton.IsChecked = !value; }
        }

        const int dockMargin = 32;
        private void Dock()
        {
            // With its left or right side within 32 px of that edge the window turns vertical and
            // sits 1 px inside the screen; otherwise it stays horizontal and snaps to the top or
            // bottom edge by the same rule.
            if (this.Left < dockMargin)
            {
                IsHorizontal = false;
                this.Left = 1;
            }
            else if (this.Left + this.Width > WordvoteApp.TheWindowManager.ScreenWidth - dockMargin)
            {
                IsHorizontal = false;
                // IsHorizontal is set first, so this uses the new 40 px width. With a screen width
                // of 1920 and Left at 1600, 1600 + 330 = 1930 exceeds 1888, so the window turns
                // vertical and Left becomes 1920 - 1 - 40 = 1879.
                this.Left = WordvoteApp.TheWindowManager.ScreenWidth - 1 - this.Width;
            }
            else
            {
                IsHorizontal = true;
                if (this.Top < dockMargin)
                {
                    this.Top = 1;
                }
                else if (this.Top + this.Height > WordvoteApp.TheWindowManager.ScreenHeight - dockMargin)
                {
                    this.Top = WordvoteApp.TheWindowManager.ScreenHeight - 1 - this.Height;
                }
            }
        }

        private bool isHorizontal = true;
        public bool IsHorizontal
        {
            get { return isHorizontal; }
            set
            {
                // Skipping equal values avoids resetting the size and transform on every drag that
                // stays on the same kind of edge.
                if (value == isHorizontal) return;

                isHorizontal = value;
                if (isHorizontal == true)
                {
                    Width = 330;
                    Height = 40;
                    RotationCanvas.RenderTransform = null;
                }
                else
                {
                    Width = 40;
                    Height = 330;
                    // Rotates the content 90 degrees about the point (5, 12), so the horizontal
                    // layout runs down the tall 40 by 330 window.
                    RotationCanvas.RenderTransform = new System.Windows.Media.RotateTransform(90, 5, 12);
                }
            }
        }


        public void OnGameEventStart()
        {
            DisablePanel();
            Show();
            Activate();
        }

        /// <summary>
        /// Hides instead of closing, since closing is cancelled unless all windows are closing;
        /// OnGameEventStart shows this same instance again.
        /// </summary>
        public void OnGameEventEnd()
        {
            Hide();
        }

        public void OnGameEventProgress(int startedItems, int completedItems)
        {

        }
    }
}
