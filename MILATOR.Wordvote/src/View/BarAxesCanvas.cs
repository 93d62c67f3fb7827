/*
 * WPF canvas that draws bar chart axes into a single DrawingVisual: a rotated vertical title, a
 * vertical axis with ticks from 0 to TickCount, and one slot per data label with an optional
 * position label beneath it. Draw must be called after Width, Height, Typeface, DataLabels,
 * TickCount and VerticalAxisTitle are set, because every length and text size is derived from
 * them. Draw also publishes the inner plot rectangle through the Inner* properties. The visual is
 * shown through the VisualChildrenCount and GetVisualChild overrides.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace MILATOR.Wordvote.View
{
    class BarAxesCanvas : Canvas
    {

        private DrawingVisual visual;
        private double categoryWidth, axisTextPadding,
            categoryLetterTextSize, axisTitleTextSize,
            longTickLength, shortTickLength, axisLabelGap;
        private string[] dataLabels;
        private CultureInfo cultureInfo;
        private int tickCount;
        private PositionLabelEnum positionLabelType;
        private string verticalAxisTitle;
        private Pen axisPen, ticksPen;

        public BarAxesCanvas()
            : base()
        {
            // All FormattedText measurements and tick numbers use this fixed culture.
            cultureInfo = new CultureInfo("en-us");
            visual = new DrawingVisual();
            // Registering the visual as both a visual and a logical child, together with the
            // overrides below, lets WPF render it.
            this.AddVisualChild(visual);
            this.AddLogicalChild(visual);
        }

        public PositionLabelEnum PositionLabelType
        {
            get { return positionLabelType; }
            set { positionLabelType = value;}
        }

        public int TickCount
        {
            get { return tickCount; }
            set { tickCount = value;}
        }

        public string VerticalAxisTitle
        {
            get { return verticalAxisTitle; }
            set { verticalAxisTitle = value;  }
        }

        public string[] DataLabels
        {
            get { return dataLabels; }
            set { dataLabels = value; }
        }

        public double InnerWidth { get; private set; }
        public double InnerHeight { get; private set; }
        public double InnerLeft { get; private set; }
        public double InnerRight { get; private set; }
        public double InnerTop { get; private set; }
        public double InnerBottom { get; private set; }


        public Typeface Typeface{get;set;}

        public void Draw()
        {
            // Lengths scale with Width and text sizes with Height. For example, at 800x400 the
            // long tick is 10, the short tick is about 6.7, the gap and padding are 16, title text
            // is 20 and letter text is 25.
            longTickLength = this.Width / 80;
            shortTickLength = this.Width / 120;
            axisLabelGap = this.Width / 50;
            axisTextPadding = this.Width / 50;
            axisTitleTextSize = this.Height / 20;
            categoryLetterTextSize = this.Height / 16;

            axisPen = new Pen(Brushes.LightSlateGray, 2.0);
            ticksPen = new Pen(Brushes.LightSlateGray, 1.0);


            string ticks;
            // Sample tick text with as many zeros as the largest tick number has digits (TickCount
            // 150 gives "000"). Its Height feeds into the left margin.
            if (TickCount > 99) ticks = "000";
            else if (TickCount > 9) ticks = "00";
            else ticks = "0";
            var ticksText = new FormattedText(ticks, cultureInfo, FlowDirection.RightToLeft, Typeface, axisTitleTextSize, Brushes.White);
            var letterText = new FormattedText("A", cultureInfo, FlowDirection.LeftToRight, Typeface, categoryLetterTextSize, Brushes.White);

            double maxPositionWidth = 1.0, maxLabelWidth = 1.0;
            // Provisional left edge, used only to fit text sizes; it is recomputed once the real
            // title text is measured.
            InnerLeft = axisTextPadding * 2 + axisTitleTextSize * 1.5 + longTickLength + ticksText.Height + axisLabelGap;
            // The rightmost sixteenth of the width is left as margin.
            InnerRight = this.Width * 15 / 16;
            InnerWidth = InnerRight - InnerLeft;
            InnerTop = 0;
            // Width per category, used here only to decide whether text must shrink.
            double categoryWidth = InnerWidth / dataLabels.Length;
            for (int i = 0; i < dataLabels.Length; i++)
            {
                FormattedText posText = new FormattedText(Analyser.GetPositionLabel(PositionLabelType, i), cultureInfo, FlowDirection.LeftToRight, Typeface, categoryLetterTextSize, Brushes.LightGray);
                if (posText.Width > maxPositionWidth) maxPositionWidth = posText.Width;

                FormattedText labelText = new FormattedText(dataLabels[i], cultureInfo, FlowDirection.LeftToRight, Typeface, axisTitleTextSize, Brushes.White);
                if (labelText.Width > maxLabelWidth) maxLabelWidth = labelText.Width;
            }

            // Scales position text so the widest label fits; a 50-wide slot with a 100-wide label
            // halves the size.
            if (maxPositionWidth > categoryWidth)
                categoryLetterTextSize *= (categoryWidth / maxPositionWidth);
            if (maxLabelWidth > categoryWidth)
            {
                // Label text shrinks to no less than 75%; anything still too wide is clipped to
                // one line when drawn.
                double labelSquash = Math.Max(categoryWidth / maxLabelWidth, 0.75);
                axisTitleTextSize *= labelSquash;
            }
            // The bottom band reserves 1.5 lines of label text plus two paddings, and another 1.5
            // lines when position labels are shown.
            InnerBottom = this.Height - (axisTitleTextSize * 1.5 + axisTextPadding * 2);
            if (PositionLabelType != PositionLabelEnum.None)
                InnerBottom -= categoryLetterTextSize * 1.5;

            InnerHeight = InnerBottom - InnerTop;

            using (DrawingContext dc = visual.RenderOpen())
            {
                FormattedText axisText = new FormattedText(VerticalAxisTitle, cultureInfo, FlowDirection.LeftToRight, Typeface, axisTitleTextSize, Brushes.White);
                double x = axisTextPadding;
                // Rotating -90 degrees about (x, y) makes the text run upward from y. Placing y at
                // the vertical middle plus half the text width centres the title.
                double y = (InnerTop + InnerBottom + axisText.Width) / 2;
                dc.PushTransform(new RotateTransform(-90.0, x, y));
                dc.DrawText(axisText, new Point(x, y));
                dc.Pop();

                // Final left edge, using the measured title height (its horizontal extent once
                // rotated) instead of the 1.5-times-size estimate.
                InnerLeft = axisTextPadding * 2 + axisText.Height + longTickLength + ticksText.Height + axisLabelGap;
                InnerWidth = InnerRight - InnerLeft;

                //vertical axis line
                dc.DrawLine(axisPen, new Point(InnerLeft, InnerTop - longTickLength), new Point(InnerLeft, InnerBottom));

                // For example, with InnerHeight 300 and tickCount 20, 15 pixels per unit gives a
                // labelled step of 5; times 10 that is 150, giving an unlabelled step of 1.
                int bigTickStep = GetScaleStep(this.InnerHeight, tickCount, true);
                int smallTickStep = GetScaleStep(this.InnerHeight, tickCount, false);

                //vertical ticks
                for (int tick = 0; tick <= tickCount; tick++)
                {
                    // Tick 0 sits on InnerBottom and tick tickCount on InnerTop.
                    double y2 = (InnerBottom - (InnerHeight * tick / tickCount));
                    // Big ticks are tested first, so a value that is a multiple of both steps gets
                    // the long, numbered tick.
                    if ((tick % bigTickStep) == 0)
                    {
                        FormattedText tickText = new FormattedText(tick.ToString(), cultureInfo, FlowDirection.RightToLeft, Typeface, axisTitleTextSize, Brushes.LightGray);
                        dc.DrawLine(ticksPen, new Point(InnerLeft, y2), new Point(InnerLeft - longTickLength, y2));
                        // Right-to-left flow draws the number to the left of the origin, so
                        // numbers line up at their right edge, a gap away from the axis.
                        dc.DrawText(tickText, new Point(InnerLeft - axisLabelGap, y2 - axisTitleTextSize / 2));
                    }
                    else if ((tick % smallTickStep) == 0)
                    {
                        dc.DrawLine(ticksPen, new Point(InnerLeft, y2), new Point(InnerLeft - shortTickLength, y2));

                    }
                }

                // Recomputed from the final InnerWidth, so slots match the drawn axis.
                categoryWidth = InnerWidth / dataLabels.Length;
                for (int i = 0; i < dataLabels.Length; i++)
                {
                    double x2 = InnerLeft + categoryWidth * i;
                    double positionLabelHeight = 0;
                    if (PositionLabelType != PositionLabelEnum.None)
                    {
                        FormattedText posText = new FormattedText(Analyser.GetPositionLabel(PositionLabelType, i), cultureInfo, FlowDirection.LeftToRight, Typeface, categoryLetterTextSize, Brushes.LightGray);
                        // A single label that is still wider than its slot is redrawn smaller to
                        // fit exactly.
                        if (posText.Width > categoryWidth)
                            posText = new FormattedText(Analyser.GetPositionLabel(PositionLabelType, i), cultureInfo, FlowDirection.LeftToRight, Typeface, categoryLetterTextSize * categoryWidth / posText.Width, Brushes.LightGray);
                        dc.DrawText(posText, new Point(x2 + (categoryWidth - posText.Width) / 2, InnerBottom + shortTickLength));
                        positionLabelHeight = posText.Height;
                    }
                    FormattedText labelText = new FormattedText(dataLabels[i], cultureInfo, FlowDirection.LeftToRight, Typeface, axisTitleTextSize, Brushes.White);
                    // Each label is clipped to one line within its slot and centred in it.
                    labelText.MaxTextWidth = categoryWidth;
                    labelText.MaxLineCount = 1;
                    dc.DrawText(labelText, new Point(x2 + (categoryWidth - labelText.Width) / 2, InnerBottom + longTickLength + positionLabelHeight));
                }

                //horizontal axes lines
                dc.DrawLine(axisPen, new Point(InnerRight + longTickLength, InnerBottom), new Point(InnerLeft - longTickLength, InnerBottom));
                // dataLabels.Length + 1 separator ticks are drawn: one at each end and one between
                // every pair of categories.
                for (int i = 0; i <= dataLabels.Length; i++)
                {
                    double x2 = InnerLeft + InnerWidth * i / dataLabels.Length;
                    dc.DrawLine(axisPen, new Point(x2, InnerBottom), new Point(x2, InnerBottom + longTickLength));

                }
            }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visual;
        }

        /// <summary>
        /// Maps pixels per unit to a tick step of 1, 2, 5, 10, 20, 50 or 100. The division is an
        /// integer division, so 3.9 pixels per unit with labels counts as 3 and gives 20.
        /// </summary>
        private int GetScaleStep(double drawingHeight, int maxValue, bool isLabelled)
        {
            int quotient = (int)drawingHeight / maxValue;
            // Unlabelled ticks may be ten times denser, so their pixels per unit are scaled up by
            // 10.
            if (!isLabelled) quotient *= 10;
            if (quotient < 1) return 100;
            if (quotient < 2) return 50;
            if (quotient < 5) return 20;
            if (quotient < 10) return 10;
            if (quotient < 25) return 5;
            if (quotient < 50) return 2;

            return 1;
        }

    }
}
