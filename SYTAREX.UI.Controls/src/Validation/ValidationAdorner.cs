/*
 * Marks a control that failed validation by outlining it in red and replacing its tooltip with the
 * error messages, one per line. The previous tooltip is kept so that Disconnect can put it back
 * when ValidationHelper removes the adorner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SYTAREX.UI.Controls.Validation
{
    public class ValidationAdorner : Adorner
    {

        /// <summary>
        /// Null when the adorned element doesn't implement IValidationUIElement. In that case the
        /// constructor stops early and leaves the tooltip untouched.
        /// </summary>
        private IValidationUIElement element;
        private object originalToolTip;

        public ValidationAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            this.element = adornedElement as IValidationUIElement;
            if (this.element == null)
            {
                return;
            }
            FrameworkElement fe = adornedElement as FrameworkElement;
            if (fe == null) { return; }
            //save orginal tooltip
            this.originalToolTip = fe.ToolTip;
            if (this.originalToolTip != null)
            {
                ToolTipService.SetToolTip(fe, null);
            }
            ToolTip toolTip = new ToolTip();

            string errors = string.Empty;
            // Joins the messages with newlines, so ["Required", "Too long"] becomes "Required\nToo
            // long". An empty list gives an empty tooltip.
            foreach (string s in this.element.ValidationErrors)
            {
                if (!string.IsNullOrEmpty(errors)) { errors += "\n"; }
                errors += s;
            }
            toolTip.Content = errors;
            fe.ToolTip = null;
            fe.ToolTip = errors;
        }

        /// <summary>
        /// Restores the tooltip saved by the constructor, or clears it when there was none.
        /// RemoveValidation calls this before it takes the adorner out of the layer.
        /// </summary>
        public void Disconnect()
        {
            FrameworkElement fe = this.element as FrameworkElement;
            if(fe!=null)
            {
                ToolTipService.SetToolTip(fe, null);
                if(this.originalToolTip !=null)
                {
                    ToolTipService.SetToolTip(fe,this.originalToolTip);
                }
            }
        }

        /// <summary>
        /// Draws the four edges separately at the element's current actual size, so the outline
        /// follows the element's bounds on each render.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            FrameworkElement element = this.AdornedElement as FrameworkElement;
            double AdornedElementHeight = element.ActualHeight;
            double AdornedElementWidth = element.ActualWidth;

            Rect adornedElementRect = new Rect(0, 0, AdornedElementWidth, AdornedElementHeight);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Transparent);
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Red), 1.5);

            drawingContext.DrawLine(renderPen, adornedElementRect.TopLeft, adornedElementRect.TopRight);
            drawingContext.DrawLine(renderPen, adornedElementRect.TopRight, adornedElementRect.BottomRight);
            drawingContext.DrawLine(renderPen, adornedElementRect.BottomLeft, adornedElementRect.BottomRight);
            drawingContext.DrawLine(renderPen, adornedElementRect.TopLeft, adornedElementRect.BottomLeft);
            base.OnRender(drawingContext);
        }
    }
}
