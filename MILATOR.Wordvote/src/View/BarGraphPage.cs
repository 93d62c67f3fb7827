/*
 * Draws a bar chart of the linked analyser's summary onto the page's canvas. Redraw rebuilds a
 * stale summary, forces a 500×260 layout, then shows either the error element or the canvas
 * through ShowError. When data is available, it clears the canvas, has a BarAxesCanvas draw the
 * axes and labels, and places one rectangle per summary row inside the axes' inner area.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MILATOR.Wordvote.View
{
    internal partial class BarGraphPage : GraphPage
    {
        private bool lastIsError = false;

        private Typeface typeface = new Typeface("HelveticaNeueLT Com 65 Md");

        private Brush barBrush = new LinearGradientBrush(Color.FromRgb(16, 160, 240), Color.FromRgb(0, 144, 224), 0.0);

        public BarGraphPage()
        {
            InitializeComponent();
        }

        private void ShowError(bool isError)
        {
            // Remembers the last state so repeated calls with the same value leave visibility
            // untouched.
            if (this.lastIsError == isError)
            {
                return;
            }

            if (isError)
            {
                Canvas.Visibility = System.Windows.Visibility.Hidden;
                this.Error.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.Error.Visibility = System.Windows.Visibility.Hidden;
                this.Canvas.Visibility = System.Windows.Visibility.Visible;
            }

            this.lastIsError = isError;
        }

        public override void Redraw()
        {
            if(LinkedAnalyser == null)
            {
                ShowError(true);
                return;
            }

            if(!LinkedAnalyser.IsSummaryUpToDate)
            {
                LinkedAnalyser.Build(AnalyserBuildEnum.Summary);
            }

            this.TopTitle.Text = LinkedAnalyser.Title;

            // Force update to layout
            this.Width = 500;
            this.Height = 260;
            // Arranging and updating layout here makes ActualWidth, ActualHeight and
            // TopTitle.ActualHeight valid below, even if the page is not on screen.
            this.Arrange(new Rect(0, 0, this.Width, this.Height));
            this.UpdateLayout();


            if(!LinkedAnalyser.IsSummaryAvailable)
            {
                ShowError(true);
                return;
            }

            ShowError(false);
            
            double width = this.ActualWidth;
            double height = this.ActualHeight;

            Canvas.Children.Clear();

            // Starting at 1 keeps the divisor for bar heights non-zero; if every row is 0, all
            // bars get height 0 and TickCount is 1.
            int maxValue = 1;
            foreach(SummaryRow row in LinkedAnalyser.SummaryData)
            {
                if(row.Value > maxValue)
                {
                    maxValue = row.Value;
                }
            }


            BarAxesCanvas graph = new BarAxesCanvas();

            graph.Width = width;
            graph.Height = height - TopTitle.ActualHeight;

            graph.VerticalAxisTitle = LinkedAnalyser.VerticalAxesTitle;
            graph.DataLabels = LinkedAnalyser.SummaryCategories;

            graph.TickCount = maxValue;
            graph.Typeface = typeface;
            graph.PositionLabelType = LinkedAnalyser.PositionLabelType;

            graph.Draw();

            // Each row gets an equal slot, with a margin on both sides of its bar. With InnerWidth
            // 400 and 4 rows, boundary is 100, leftMargin is min(8, 20) = 8 and barWidth is 84.
            double boundary = graph.InnerWidth / LinkedAnalyser.SummaryData.Count;
            double leftMargin = Math.Min(graph.InnerWidth / 50, boundary / 5);
            double barWidth = boundary - 2 * leftMargin;

            for (int i = 0; i < LinkedAnalyser.SummaryData.Count; i++)
            {
                var x = graph.InnerLeft + leftMargin + graph.InnerWidth * i / LinkedAnalyser.SummaryData.Count;

                // Scales each value against the largest, so a value of 3 with maxValue 6 fills
                // half of InnerHeight.
                var barHeight = graph.InnerHeight * LinkedAnalyser.SummaryData[i].Value / maxValue;

                var barRectangle = new Rectangle()
                {
                    Width = barWidth,
                    Height = barHeight,
                    Fill = barBrush,
                    Stroke = null
                };

                // The top is InnerBottom minus the height, so bars rise from the bottom axis.
                AddChild(barRectangle, x, graph.InnerBottom - barHeight);
            }

            // The axes are added after the bars, so they render above them.
            Canvas.Children.Add(graph);
        }

        private void AddChild(UIElement child, double x, double y)
        {
            Canvas.Children.Add(child);

            Canvas.SetLeft(child, x);
            Canvas.SetTop(child, y);
        }
    }
}
