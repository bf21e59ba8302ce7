/*
 * Paints shaded rectangles behind stored text ranges in an AvalonEdit view. Callers add ranges
 * with AddLocation or drop them all with ClearAll. The text view calls Draw while painting its
 * background layer, and Draw turns each range into rectangles on the visual lines. Neither
 * AddLocation nor ClearAll requests a redraw, so the caller must invalidate the layer.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using System.Collections.Generic;
using System.Windows.Media;

namespace SyntaxHighlightEditor
{
    public class HighlightErrors : IBackgroundRenderer
    {
        private List<TextSegment> locations = new List<TextSegment>();

        private TextEditor mEditor;

        public HighlightErrors(TextEditor editor, SolidColorBrush highlightBackgroundColorBrush = null)
        {
            mEditor = editor;
            // Only the color of a passed brush is kept. Without one, a gray with a very low alpha
            // is used.
            BackgroundColorBrush = new SolidColorBrush((highlightBackgroundColorBrush == null) ? Color.FromArgb(0x10, 128, 128, 128) : highlightBackgroundColorBrush.Color);
        }

        public KnownLayer Layer
        {
            get { return KnownLayer.Background; }
        }

        public SolidColorBrush BackgroundColorBrush { get; set; }


        public void ClearAll()
        {
            // Swaps in a new empty list rather than clearing the old one.
            locations = new List<TextSegment>();
        }

        public void AddLocation(int start, int length)
        {
            var s = new TextSegment() { StartOffset = start, Length = length };
            locations.Add(s);
        }


        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (mEditor.Document == null)
                return;

            // GetRectsForSegment measures against the visual lines, so they must be built first.
            textView.EnsureVisualLines();
            foreach (var item in locations)
            {
                foreach (var rect in BackgroundGeometryBuilder.GetRectsForSegment(textView, item))
                {
                    // A fresh brush is made from the current BackgroundColorBrush color on every
                    // draw, so a changed property shows on the next repaint.
                    drawingContext.DrawRectangle(new SolidColorBrush(this.BackgroundColorBrush.Color), null, rect);
                }
            }
        }



    }
}
