/*
 * Hosts the results view: one analyser per quiz item, shown as a bar, pie or table graph page
 * inside a Frame. The analysers are rebuilt whenever the quiz item collection changes.
 * `AnalyserIndex` clamps the selection and passes the chosen analyser to the current graph, which
 * redraws. The close button and the window's close action only hide the window unless the window
 * manager is closing everything. The window registers itself with the game as a view and hides
 * when a game starts.
 */
using System.Windows;
using System.Windows.Input;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.View
{
    public partial class ResultsWindow : IWordvoteView
    {
        public enum GraphDisplayTypeEnum
        {
            None,
            Bar,
            Pie,
            Table
        }

        /// <summary>
        /// This starts as `None`, so the constructor's `SetGraph(Bar)` passes the "already
        /// selected" check.
        /// </summary>
        private GraphDisplayTypeEnum displayType;

        /// <summary>
        /// -1 means nothing is selected. The setter returns to -1 whenever the analyser list is
        /// empty.
        /// </summary>
        private int analyserIndex = -1;
        private Analyser activeAnalyser;
        /// <summary>
        /// Holds one entry per quiz item, in item order, so the index of an entry matches the
        /// item's position.
        /// </summary>
        private readonly System.Collections.Generic.List<Analyser> analysers = new System.Collections.Generic.List<Analyser>();
        private GraphPage currentGraph;
        private ResultsExporter resultsExporter;

        public ResultsWindow()
        {
            InitializeComponent();

            Closing += (sender, e) =>
                {
                    // This will hide the window if triggered by the close button
                    // Will continue to close it when the window manager exits with the app
                    if (!Application.WordvoteApp.TheWindowManager.IsClosingAll)
                    {
                        e.Cancel = true;
                        Hide();
                    }
                };

            MouseDown += (sender, e) =>
                {
                    if (e.LeftButton == MouseButtonState.Pressed) DragMove();
                };

            // The setter clamps the index, so Previous on the first item and Next on the last item
            // stay where they are.
            PreviousButton.Click += (sender, e) => AnalyserIndex = AnalyserIndex - 1;

            NextButton.Click += (sender, e) => AnalyserIndex = AnalyserIndex + 1;

            Closed += (sender, e) =>
                {
                    if (currentGraph != null) currentGraph.StopUpdating();
                };

            MaximizeButton.Click += (sender, e) => ToggleFullScreen();

            CloseButton.Click += (sender, e) => HideAndCancel();

            ExportButton.Click += (sender, e) => Export();

            BarButton.Click += (sender, e) => SetGraph(GraphDisplayTypeEnum.Bar);
            PieButton.Click += (sender, e) => SetGraph(GraphDisplayTypeEnum.Pie);
            TableButton.Click += (sender, e) => SetGraph(GraphDisplayTypeEnum.Table);

            ObservableList<Item> quizItems = Application.WordvoteApp.TheFactory.TheQuiz.Items;
            // Any change to the quiz items rebuilds every analyser and reselects the current
            // index.
            quizItems.CollectionChanged += (sender, e) => CreateAnalysersFromQuiz();

            SetGraph(GraphDisplayTypeEnum.Bar);

            // After this registration, the game-event methods at the end of this class respond to
            // game start, end and progress.
            Application.WordvoteApp.TheFactory.TheGame.AttachWordvoteView(this);
        }

        public void ToggleFullScreen()
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Stops updates on the outgoing page first, so two pages never update at once. The new
        /// page is then linked to the active analyser, sized to the window, navigated to, redrawn
        /// and started.
        /// </summary>
        private void SetGraph(GraphDisplayTypeEnum newDisplayType)
        {
            // If already selected just exit
            if (displayType == newDisplayType) return;

            // Stop any updates on the old graph
            if (currentGraph != null) currentGraph.StopUpdating();

            displayType = newDisplayType;
            switch (newDisplayType)
            {
                case GraphDisplayTypeEnum.Bar:
                    currentGraph = new BarGraphPage();
                    break;
                case GraphDisplayTypeEnum.Pie:
                    currentGraph = new PieGraphPage();
                    break;
                case GraphDisplayTypeEnum.Table:
                    currentGraph = new TableGraphPage();
                    break;
            }
            currentGraph.LinkedAnalyser = ActiveAnalyser;
            currentGraph.Width = Width;
            currentGraph.Height = Height - 32;

            NavigateHome();

            // Redraw and start updates for the new graph
            currentGraph.Redraw();
            currentGraph.StartUpdating();
        }

        private void SetIcon(string icon)
        {
            var url = new System.Uri("pack://application:,,,/Wordvote;component/View/Icons/" + icon);
            var bitmapImage = new System.Windows.Media.Imaging.BitmapImage(url);
            CornerIcon.Source = bitmapImage;
        }

        private void NavigateHome()
        {
            ToolBar.Visibility = Visibility.Visible;
            Frame.Navigate(currentGraph);
            Heading.Text = Properties.Resources.ResultsWindowTitle;
            SetIcon("resultsButton.png");
        }

        public int AnalyserIndex
        {
            get { return analyserIndex; }
            set
            {
                // Clamping example: with 3 analysers, 5 becomes 2 and -1 becomes 0. With none, the
                // value first becomes 0 and then Count - 1 = -1, so `ActiveAnalyser` becomes null.
                analyserIndex = value;

                // Clamp the value to upper and lower values in the list
                if (analyserIndex < 0) analyserIndex = 0;
                if (analyserIndex >= analysers.Count) analyserIndex = analysers.Count - 1;

                // Fetch the current analyser if not set to -1
                ActiveAnalyser = analyserIndex == -1 ? null : analysers[analyserIndex];

                UpdatePosition();
            }
        }

        private Analyser ActiveAnalyser
        {
            get { return activeAnalyser; }
            set
            {
                activeAnalyser = value;
                // Redraws only when the analyser actually changes, so a clamped Next or Previous
                // that reselects the same one costs no redraw.
                if (currentGraph != null && currentGraph.LinkedAnalyser != value)
                {
                    currentGraph.LinkedAnalyser = value;
                    currentGraph.Redraw();
                }
            }
        }

        public void CreateAnalysersFromQuiz()
        {
            var quiz = Application.WordvoteApp.TheFactory.TheQuiz;

            // Clear current list
            analysers.Clear();

            // Loop through the quiz items and create a list of analysers for each type
            foreach (var item in quiz.Items)
            {
                Analyser newAnalyser = null;
                // Items without an analyser type get a null entry instead of being skipped, which
                // keeps indices aligned with quiz items. The graph may then be linked to null.
                if (item.LinkedAnalyserType != null)
                {
                    // Create a new instance and build it
                    newAnalyser = (Analyser)System.Activator.CreateInstance(item.LinkedAnalyserType);
                    newAnalyser.LinkedItem = item;
                    newAnalyser.Build(AnalyserBuildEnum.All);
                }
                analysers.Add(newAnalyser);
            }

            // Check our position with new list and index
            AnalyserIndex = analyserIndex;

            // An explicit redraw is needed because the `ActiveAnalyser` setter skips redrawing
            // when the reference is unchanged, for example null before and after.
            if (currentGraph != null) currentGraph.Redraw();
        }

        /// <summary>
        /// Returns the Frame to the graph page before hiding, so a reopened window shows the graph
        /// rather than the export page.
        /// </summary>
        private void HideAndCancel()
        {
            NavigateHome();
            Hide();
        }

        /// <summary>
        /// Each export builds a new exporter that navigates the shared Frame. Its `Return` event
        /// restores the toolbar, heading and icon through `NavigateHome`.
        /// </summary>
        private void Export()
        {
            resultsExporter = new ResultsExporter { Frame = Frame };
            resultsExporter.Return += (sender, e) => NavigateHome();
            Heading.Text = Properties.Resources.ExportHeading;
            ToolBar.Visibility = Visibility.Collapsed;
            SetIcon("exportIcon.png");
            resultsExporter.Export();
        }

        private void UpdatePosition()
        {
            var quiz = Application.WordvoteApp.TheFactory.TheQuiz;

            // If there is no quiz or no items show '-'
            if (quiz == null || quiz.Items.Count == 0)
            {
                PositionLabel.Text = "-";
                return;
            }

            // Shows the 1-based position against the quiz item count. For example, index 1 with 4
            // items gives 2 of 4.
            PositionLabel.Text = string.Format(Properties.Resources.ProgressXofY, analyserIndex + 1, quiz.Items.Count);
        }

        /// <summary>
        /// Starting a game hides the results window and returns it to the graph page.
        /// </summary>
        public void OnGameEventStart()
        {
            HideAndCancel();
        }

        /// <summary>
        /// Game end and progress events leave the window unchanged.
        /// </summary>
        public void OnGameEventEnd()
        {
        }

        public void OnGameEventProgress(int startedItems, int completedItems)
        {
        }
    }
}
