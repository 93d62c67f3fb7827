/*
 * Draws a 3-pixel black line on the adorner layer over a target element. The line runs along the
 * element's top or bottom edge when the separator is horizontal, and along its left or right edge
 * otherwise. The constructor adds the adorner to the layer at once, so each instance stays shown
 * until Detach removes it. IsInFirstHalf can be changed afterwards, but nothing here redraws the
 * line, so a change only shows the next time the adorner renders.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// The drop marker of a dragged tab: a bar along the near (first half) or far edge of the
    /// target. It adds itself to the layer; Detach takes it off.
    /// </summary>
    internal class InsertionAdorner : Adorner
    {
        private static readonly Pen pen = CreatePen();

        private readonly bool isSeparatorHorizontal;
        private readonly AdornerLayer layer;

        public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer layer)
            : base(adornedElement)
        {
            this.isSeparatorHorizontal = isSeparatorHorizontal;
            this.IsInFirstHalf = isInFirstHalf;
            this.layer = layer;
            // Hit testing is off, so the marker does not take mouse input from the elements
            // beneath it during the drag.
            this.IsHitTestVisible = false;
            this.layer.Add(this);
        }

        public bool IsInFirstHalf { get; set; }

        public void Detach()
        {
            layer.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;
            Point start, end;
            if (isSeparatorHorizontal)
            {
                double y = IsInFirstHalf ? 0 : size.Height;
                start = new Point(0, y);
                end = new Point(size.Width, y);
            }
            else
            {
                double x = IsInFirstHalf ? 0 : size.Width;
                start = new Point(x, 0);
                end = new Point(x, size.Height);
            }
            drawingContext.DrawLine(pen, start, end);
        }

        private static Pen CreatePen()
        {
            var result = new Pen(Brushes.Black, 3);
            // Freezing makes the shared static pen unchangeable and usable across threads.
            result.Freeze();
            return result;
        }
    }
}
