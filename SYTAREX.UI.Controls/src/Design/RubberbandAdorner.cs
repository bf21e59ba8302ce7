using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls.Design
{
    /// <summary>
    /// The selection rectangle drawn while the mouse is dragged over empty canvas. It captures the
    /// mouse; on release it selects every item that lies wholly inside the rectangle and removes
    /// itself.
    /// </summary>
    public class RubberbandAdorner : Adorner
    {
        private readonly DesignerCanvas canvas;
        private readonly Point? startPoint;
        private Point? endPoint;
        private readonly Pen pen;

        public RubberbandAdorner(DesignerCanvas canvas, Point? dragStartPoint)
            : base(canvas)
        {
            this.canvas = canvas;
            startPoint = dragStartPoint;
            pen = new Pen(Brushes.LightSlateGray, 1) { DashStyle = new DashStyle(new double[] { 2 }, 1) };
        }

        /// <summary>
        /// Moving with the left button up releases the capture instead of extending the band, so
        /// the capture does not stay held if the button was released somewhere else.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                    CaptureMouse();
                // Adorner coordinates are those of the adorned canvas, so the band and the item
                // bounds from TransformToAncestor(canvas) are in the same space.
                endPoint = e.GetPosition(this);
                UpdateSelection();
                InvalidateVisual();
            }
            else if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
                ReleaseMouseCapture();
            // Taking itself out of the layer ends the drag. The null check covers a canvas that no
            // longer has an adorner layer.
            AdornerLayer.GetAdornerLayer(canvas)?.Remove(this);
            e.Handled = true;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // A transparent fill keeps the whole area hit-testable for the mouse events.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            // Until the first move with the button down, endPoint is null and only the hit-test
            // fill is drawn.
            if (startPoint.HasValue && endPoint.HasValue)
                dc.DrawRectangle(Brushes.Transparent, pen, new Rect(startPoint.Value, endPoint.Value));
        }

        private void UpdateSelection()
        {
            // This needs a non-null start point. It is called only after endPoint has been set.
            var rubberBand = new Rect(startPoint.Value, endPoint.Value);
            foreach (var item in canvas.GetChildren())
            {
                Rect bounds = item.TransformToAncestor(canvas).TransformBounds(new Rect(0, 0, item.ActualWidth, item.ActualHeight));
                // Contains(Rect) needs the whole bounds inside the band, so items that are only
                // partly covered are deselected. Every child is reassigned on each move.
                item.IsSelected = rubberBand.Contains(bounds);
            }
            // This fires once per mouse move, not once per item.
            canvas.InformSelectionChanged();
        }
    }
}
