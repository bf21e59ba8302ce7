using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.BracketRenderer
{
    /// <summary>
    /// Shades the bracket pair of the last search result; a null result shades nothing.
    /// </summary>
    public class BracketHighlightRenderer : IBackgroundRenderer
    {
        private BracketSearchResult result;
        /// <summary>
        /// Alpha 0x40 (about a quarter opacity) lets the bracket text show through.
        /// </summary>
        private readonly Brush backgroundBrush = new SolidColorBrush(Color.FromArgb(0x40, 0x00, 0x80, 0xFF));
        private readonly TextView textView;

        public BracketHighlightRenderer(TextView textView)
        {
            this.textView = textView;
        }

        public KnownLayer Layer
        {
            // Drawn in the selection layer, which lies below the text.
            get { return KnownLayer.Selection; }
        }

        public void SetHighlight(BracketSearchResult result)
        {
            // An unchanged result skips the redraw. A new one invalidates the layer so Draw runs
            // again.
            if (this.result != result)
            {
                this.result = result;
                textView.InvalidateLayer(Layer);
            }
        }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (result == null)
                return;

            // Visual lines must exist before offsets can be mapped to rectangles.
            textView.EnsureVisualLines();
            var opening = new TextSegment() { StartOffset = result.OpeningBracketOffset, Length = result.OpeningBracketLength };
            var closing = new TextSegment() { StartOffset = result.ClosingBracketOffset, Length = result.ClosingBracketLength };
            foreach (var segment in new[] { opening, closing })
            {
                // A segment can yield several rectangles, or none when it is scrolled out of view.
                foreach (var rect in BackgroundGeometryBuilder.GetRectsForSegment(textView, segment))
                {
                    drawingContext.DrawRectangle(backgroundBrush, null, rect);
                }
            }
        }
    }
}
