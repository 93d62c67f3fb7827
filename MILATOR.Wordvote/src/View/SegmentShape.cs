/*
 * Builds the outline of a pie wedge or ring segment from six double dependency properties, each
 * defaulting to 0. DefiningGeometry reads these properties on every call and returns a frozen
 * geometry. For a full turn or more, that geometry is two even-odd circles. Otherwise it is a
 * closed path: out from the inner start point to the outer circle, clockwise along the outer arc,
 * back in to the inner radius, and for a ring, counterclockwise along the inner arc. GetPoint
 * turns each angle and radius into screen coordinates around the centre.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// A pie wedge, or a ring segment when InnerRadius is above 0. Angles are in degrees, measured
    /// clockwise from twelve o'clock: RotationAngle is where the wedge starts and WedgeAngle its
    /// size.
    /// </summary>
    internal class SegmentShape : Shape
    {
        public static readonly DependencyProperty RadiusProperty = Register("Radius");
        public static readonly DependencyProperty InnerRadiusProperty = Register("InnerRadius");
        public static readonly DependencyProperty CentreXProperty = Register("CentreX");
        public static readonly DependencyProperty CentreYProperty = Register("CentreY");
        public static readonly DependencyProperty WedgeAngleProperty = Register("WedgeAngle");
        public static readonly DependencyProperty RotationAngleProperty = Register("RotationAngle");

        private static DependencyProperty Register(string name)
        {
            // Both AffectsMeasure and AffectsRender are set, so a change to any of these values
            // also recomputes layout.
            return DependencyProperty.Register(name, typeof(double), typeof(SegmentShape),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        }

        public double Radius { get { return (double)GetValue(RadiusProperty); } set { SetValue(RadiusProperty, value); } }
        public double InnerRadius { get { return (double)GetValue(InnerRadiusProperty); } set { SetValue(InnerRadiusProperty, value); } }
        public double CentreX { get { return (double)GetValue(CentreXProperty); } set { SetValue(CentreXProperty, value); } }
        public double CentreY { get { return (double)GetValue(CentreYProperty); } set { SetValue(CentreYProperty, value); } }
        public double WedgeAngle { get { return (double)GetValue(WedgeAngleProperty); } set { SetValue(WedgeAngleProperty, value); } }
        public double RotationAngle { get { return (double)GetValue(RotationAngleProperty); } set { SetValue(RotationAngleProperty, value); } }

        protected override Geometry DefiningGeometry
        {
            get
            {
                Point centre = new Point(CentreX, CentreY);

                // A full turn has the same start and end point, which an arc cannot draw.
                if (WedgeAngle >= 360)
                {
                    // EvenOdd leaves the area inside the inner circle unfilled, which gives a
                    // ring; without an inner circle the whole disc is filled.
                    var group = new GeometryGroup() { FillRule = FillRule.EvenOdd };
                    group.Children.Add(new EllipseGeometry(centre, Radius, Radius));
                    if (InnerRadius > 0)
                        group.Children.Add(new EllipseGeometry(centre, InnerRadius, InnerRadius));
                    return group;
                }

                double startAngle = RotationAngle;
                double endAngle = RotationAngle + WedgeAngle;
                // ArcTo needs this flag to choose between the two arcs that join the end points: a
                // 270-degree wedge sets it, a 90-degree wedge does not.
                bool isLargeArc = WedgeAngle > 180;

                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    // With InnerRadius 0 this point is the centre, so the path is a plain wedge
                    // whose last line returns to the centre.
                    context.BeginFigure(GetPoint(startAngle, InnerRadius), true, true);
                    context.LineTo(GetPoint(startAngle, Radius), true, true);
                    context.ArcTo(GetPoint(endAngle, Radius), new Size(Radius, Radius), 0, isLargeArc, SweepDirection.Clockwise, true, true);
                    context.LineTo(GetPoint(endAngle, InnerRadius), true, true);
                    if (InnerRadius > 0)
                        context.ArcTo(GetPoint(startAngle, InnerRadius), new Size(InnerRadius, InnerRadius), 0, isLargeArc, SweepDirection.Counterclockwise, true, true);
                }
                // Freezing makes the returned geometry unchangeable.
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Screen y grows downward, so twelve o'clock is minus cos.
        /// </summary>
        private Point GetPoint(double angle, double radius)
        {
            double radians = angle * Math.PI / 180;
            // Example: centre (50, 50), radius 10 and angle 90 give (60, 50), at three o'clock;
            // angle 0 gives (50, 40).
            return new Point(CentreX + radius * Math.Sin(radians), CentreY - radius * Math.Cos(radians));
        }
    }
}
