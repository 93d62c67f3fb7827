/*
 * Status bar control showing the counts of questions, participants and submissions. A "*" is
 * appended when SaveStatus is on and that data is unsaved, and "×" replaces the participant count
 * when no handsets are available. The constructor subscribes to collection changes, the
 * application's saved-status event, device status and game progress. Saved-status, device and
 * progress callbacks go through Dispatcher.BeginInvoke before setting properties. Each setter
 * stores its value and refreshes its text block only when the value actually changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.View
{
    public partial class StatusPanel : UserControl, IWordvoteView, IWordpadStatusListener
    {

        /// <summary>
        /// Defaults to true; when false, no unsaved marker is ever shown.
        /// </summary>
        public static readonly DependencyProperty SaveStatusProperty = DependencyProperty.Register("SaveStatus",
            typeof(bool), typeof(StatusPanel), new UIPropertyMetadata(true));

        private int questionCount;
        private int participantsCount;
        private bool isHandsetsConnected;
        private int submissionsCount;

        /// <summary>
        /// Everything starts as saved, so no marker shows before the first saved-status event.
        /// </summary>
        private bool isQuestionSaved = true;
        private bool isParticipantsSaved = true;
        private bool isSubmissionsSaved = true;

        public StatusPanel()
        {
            InitializeComponent();

            // Collection changes set the counts directly, without going through the Dispatcher.
            WordvoteApp.TheRegister.Players.CollectionChanged += delegate{
                ParticipantsCount = WordvoteApp.TheRegister.Players.Count;
            };
            WordvoteApp.TheFactory.TheQuiz.Items.CollectionChanged += delegate{
                QuestionCount = WordvoteApp.TheFactory.TheQuiz.Items.Count;
            };
            WordvoteApp.TheApplication.SavedStatusChanged += delegate {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
                    IsQuestionSaved = WordvoteApp.TheApplication.IsQuizSaved;
                    // Participants count as saved only when both players and identities are saved.
                    IsParticipantsSaved = WordvoteApp.TheApplication.IsPlayersSaved && WordvoteApp.TheApplication.IsIdentitiesSaved;
                    IsSubmissionsSaved = WordvoteApp.TheApplication.IsRecordsSaved;
                }));

            };
            // Registers this panel for device status callbacks and game progress events.
            WordvoteApp.TheDeviceManager.AttachDeviceStatusListener(this);
            WordvoteApp.TheFactory.TheGame.AttachWordvoteView(this);
        }

        public bool SaveStatus
        {
            get { return (bool)GetValue(SaveStatusProperty); }
            set { SetValue(SaveStatusProperty, value); }
        }

        public bool IsQuestionSaved
        {
            set {
                if (isQuestionSaved != value)
                {
                    isQuestionSaved = value;
                    // The flag is stored even when SaveStatus is false; the text is refreshed here
                    // only when the marker can appear.
                    if(SaveStatus) UpdateQuestion();
                }
            }
        }
        public int QuestionCount
        {
            set { if (questionCount != value) { questionCount = value; UpdateQuestion();} }
        }

        private void UpdateQuestion()
        {
            string text = questionCount.ToString();
            // For example, 12 questions with unsaved changes read "12*".
            if (SaveStatus && !isQuestionSaved) text += "*";
            QuestionsText.Text = text;
        }

        public bool IsParticipantsSaved
        {
            set
            {
                if (isParticipantsSaved != value) 
                { 
                    isParticipantsSaved = value; 
                    if(SaveStatus) UpdateParticipants(); 
                }
            }
        }
        public int ParticipantsCount
        {
            set { if (participantsCount != value) { participantsCount = value; UpdateParticipants(); } }
        }

        public bool IsHandsetsConnected
        {
            get { return isHandsetsConnected; }
            // Connection state also drives the participants text, so changing it refreshes that
            // text.
            set { if (isHandsetsConnected != value) { isHandsetsConnected = value; UpdateParticipants(); } }
        }

        private void UpdateParticipants()
        {
            // Without handsets the text is "×" whatever the count or saved state.
            if (IsHandsetsConnected)
            {
                string text = participantsCount.ToString();
                if (SaveStatus && !isParticipantsSaved) text += "*";
                ParticipantsText.Text = text;
            }
            else ParticipantsText.Text = "×";
        }

        public bool IsSubmissionsSaved
        {
            set
            {
                if (isSubmissionsSaved != value) 
                {
                    isSubmissionsSaved = value; 
                    if(SaveStatus) UpdateSubmissions(); 
                }
            }
        }
        public int SubmissionsCount
        {
            set
            {
                if (submissionsCount != value) 
                { 
                    submissionsCount = value; 
                    UpdateSubmissions(); 
                }
            }
        }

        private void UpdateSubmissions()
        {
            string text = submissionsCount.ToString();
            if (SaveStatus && !isSubmissionsSaved) text += "*";
  
            SubmissionsText.Text = text;
        }

        private void UpdateHandsetsConnected()
        {
            // Queues an update only when the cached state differs; the queued action reads
            // IsAvailable again when it runs.
            if (IsHandsetsConnected != WordvoteApp.TheDeviceManager.IsAvailable)
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                IsHandsetsConnected = WordvoteApp.TheDeviceManager.IsAvailable));
        }

        #region IWordvoteView Members

        public void OnGameEventProgress(int startedItems, int completedItems)
        {
            // The completed count becomes the submission count; startedItems is not used.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => 
                SubmissionsCount = completedItems));
        }

        public void OnGameEventStart()
        {
        }

        public void OnGameEventEnd()
        {
        }

        #endregion

        #region IWordpadStatusListener Members

        public void OnWordpadStatusChanged(WordpadDevice device, WordpadStatusEnum oldStatus, WordpadStatusEnum newStatus, bool wasAvailable, bool isAvailable)
        {
            // Status changes that do not flip availability are ignored.
            if (isAvailable != wasAvailable)
                UpdateHandsetsConnected();
        }

        #endregion
    }
}
