/*
 * Draws a pie chart of the linked analyser's summary on a canvas. Each row with a positive value
 * becomes a wedge sized by its share of the total. Each wedge gets an optional position label just
 * outside the rim and a category label further out. Redraw builds the summary if it isn't current
 * and fixes the page to 500 by 260, laying it out so that actual sizes are known. It switches to
 * the error view when there is no analyser, no proportional summary or a zero total. ShowError
 * changes visibility only when the state differs from the last one it set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MILATOR.Wordvote.View
{
    partial class PieGraphPage : GraphPage
    {
        public PieGraphPage()
            : base()
        {
            InitializeComponent();
        } // constructor

        private void ShowError(bool isError)
        {
            // lastIsError starts false, so a first call with false changes nothing and leaves both
            // visibilities as they were.
            if (lastIsError == isError)
                return;

            if (isError)
            {
                Canvas.Visibility = System.Windows.Visibility.Hidden;
                Error.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Error.Visibility = System.Windows.Visibility.Hidden;
                Canvas.Visibility = System.Windows.Visibility.Visible;
            } // if-else

            lastIsError = isError;
        } // ShowError method

        public override void Redraw()
        {
            if (LinkedAnalyser == null)
            {
                ShowError(true);
                return;
            } // if
            
            if (!LinkedAnalyser.IsSummaryUpToDate)
                LinkedAnalyser.Build(AnalyserBuildEnum.Summary);

            TopTitle.Text = LinkedAnalyser.Title;
            
            // The size is fixed and layout is forced here so that ActualWidth, ActualHeight and
            // the title's ActualHeight hold real values for the geometry below.
            Width = 500;
            Height = 260;
            Arrange(new Rect(0, 0, Width, Height));
            UpdateLayout();
            
            if (!LinkedAnalyser.IsSummaryAvailable || !LinkedAnalyser.IsSummaryProportional)
            {
                ShowError(true);
                return;
            } // if

            double total = 0;
            foreach (SummaryRow row in LinkedAnalyser.SummaryData)
                total += row.Value;
            // A zero total would make every wedge angle a division by zero.
            if (total == 0)
            {
                ShowError(true);
                return;
            } // if

            ShowError(false);
            
            // The drawing area is the page height minus the title.
            double w = ActualWidth, h = ActualHeight - TopTitle.ActualHeight;
            // The radius is 28% of that height, so h = 230 gives 64.4. An inner radius of 0 makes
            // solid wedges rather than a ring.
            double outerRadius = h * 0.28, innerRadius = 0;
            double angle, rotation = 0;

            // Earlier wedges and labels are removed before each redraw.
            Canvas.Children.Clear();
            for (int s = 0; s < LinkedAnalyser.SummaryData.Count; s++)
            {
                SummaryRow row = LinkedAnalyser.SummaryData[s];

                if (row.Value <= 0)
                    continue;

                // For example, values 3 and 1 give a total of 4, so the wedges are 270 and 90
                // degrees.
                angle = row.Value * 360 / total;
                
                SegmentShape piece = new SegmentShape() {
                    Radius = outerRadius,
                    InnerRadius = innerRadius,
                    CentreX = w * 0.5,
                    CentreY = h * 0.5,
                    WedgeAngle = angle,
                    RotationAngle = rotation,
                    Fill = sliceBrush,
                    Stroke = System.Windows.Media.Brushes.Black
                };
                
                Canvas.Children.Add(piece);

                double labelDistance = outerRadius + 12;

                // The label sits at the wedge's middle angle. Degrees run clockwise from the top,
                // because x adds Sin and y subtracts Cos.
                double labelAngle = rotation + angle / 2;
                
                if (LinkedAnalyser.PositionLabelType != PositionLabelEnum.None)
                {
                    TextBlock number = new TextBlock()
                    {
                        Text = LinkedAnalyser.GetPositionLabel(s),
                        TextAlignment = TextAlignment.Center,
                        Width = 32,
                        FontSize = 16,
                        Foreground = System.Windows.Media.Brushes.LightGray
                    };

                    double x, y;

                    // Subtracting 16 centres the 32-wide block on its anchor point, and
                    // subtracting 10 lifts the text to about its vertical middle.
                    x = w * 0.5 + labelDistance * Math.Sin(labelAngle * Math.PI / 180) - 16;
                    y = h * 0.5 - labelDistance * Math.Cos(labelAngle * Math.PI / 180) - 10;

                    AddChild(number, x, y);
                    
                    // When a position label fills the ring 12 px out, the category label moves out
                    // to 30 px.
                    labelDistance = outerRadius + 30;
                } // if

                {
                    TextBlock label = new TextBlock()
                    {
                        Text = row.Category,
                        TextAlignment = TextAlignment.Center,
                        Width = 160,
                        FontSize = 14
                    };

                    // A fix of -80 centres the 160-wide label. It stays in effect within a degree
                    // of the top and bottom (0 or 180).
                    double x, y, fix = -80;

                    // On the right half, the label is left-aligned and starts at the anchor. For
                    // example, labelAngle 90 puts it at w/2 plus labelDistance.
                    if (labelAngle < 179 && labelAngle > 1)
                    {
                        label.TextAlignment = TextAlignment.Left;
                        fix = 0;
                    } // if

                    // On the left half, the label is right-aligned and ends at the anchor.
                    if (labelAngle > 181 && labelAngle < 359)
                    {
                        label.TextAlignment = TextAlignment.Right;
                        fix = -160;
                    } // if

                    x = w * 0.5 + labelDistance * Math.Sin(labelAngle * Math.PI / 180) + fix;
                    y = h * 0.5 - labelDistance * Math.Cos(labelAngle * Math.PI / 180) - 10;

                    AddChild(label, x, y);
                } // block declaration

                // The next wedge starts where this one ended.
                rotation += angle;
            } // for
        } // Redraw method

        /// <summary>
        /// Adds the element to the canvas with its top-left corner at the given canvas coordinates.
        /// </summary>
        private void AddChild(UIElement child, double x, double y)
        {
            Canvas.Children.Add(child);
            Canvas.SetLeft(child, x);
            Canvas.SetTop(child, y);
        } // AddChild method

        private bool lastIsError;
        private Typeface typeface = new Typeface("HelveticaNeueLT Com 65 Md");
        /// <summary>
        /// One horizontal gradient (angle 0) between two blues, shared by every wedge.
        /// </summary>
        private Brush sliceBrush = new LinearGradientBrush(Color.FromRgb(16, 160, 240), Color.FromRgb(0, 144, 224), 0);
    } // class
}
