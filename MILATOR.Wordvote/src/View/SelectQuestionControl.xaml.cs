/*
 * A picker control whose eight buttons each add one question type through the window passed to the
 * constructor, one button per Add method.
 */
using System.Windows.Controls;
using MILATOR.Wordvote.Application;

namespace MILATOR.Wordvote.View
{
	/// <summary>
	/// Interaction logic for SelectQuestionControl.xaml
	/// </summary>
	partial class SelectQuestionControl : UserControl 
	{
		QuestionsWindow parentWindow;

		public SelectQuestionControl(QuestionsWindow parentWindow)
		{
			// InitializeComponent must run first, since it creates the named buttons that the
			// handlers below are attached to.
			this.InitializeComponent();
			this.parentWindow = parentWindow;

            // Handlers capture the constructor parameter, which is the same window stored in
            // parentWindow.
            MultipleChoiceButton.Click += (sender, e) =>
            {
                parentWindow.AddMultipleChoiceQuestion();
            };
            TextEntryButton.Click += (sender, e) =>
            {
                parentWindow.AddTextEntryQuestion();
            };
            NumberScaleButton.Click += (sender, e) =>
            {
                parentWindow.AddNumberScaleQuestion();
            };
            AcceptedAnswerButton.Click += (sender, e) =>
            {
                parentWindow.AddAcceptedAnswerQuestion();
            };
            NumberEntryButton.Click += (sender, e) =>
            {
                parentWindow.AddNumberEntryQuestion();
            };
            RankOrderButton.Click += (sender, e) =>
            {
                parentWindow.AddRankOrderQuestion();
            };
            CheckListButton.Click += (sender, e) =>
            {
                parentWindow.AddCheckListQuestion();
            };
            ReadMeButton.Click += (sender, e) =>
            {
                parentWindow.AddReadMeQuestion();
            };
		}



	}
}
