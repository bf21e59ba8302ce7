// Stand-in for AvalonEdit's rendering (ICSharpCode.AvalonEdit.Rendering): a text view that draws
// the document in one monospaced font, with background renderers drawn beneath the text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum KnownLayer
    {
        Background,
        Selection,
        Text,
        Caret
    }

    /// <summary>
    /// Draws behind (or above) the text of a view.
    /// </summary>
    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }

        void Draw(TextView textView, DrawingContext drawingContext);
    }

    /// <summary>
    /// Shows a document line by line; every character cell is CharWidth wide and LineHeight high.
    /// </summary>
    public class TextView : FrameworkElement
    {
        private TextDocument document;
        private readonly Typeface typeface = new Typeface("Consolas");
        private const double FontSize = 13;

        public TextView()
        {
            BackgroundRenderers = new ObservableCollection<IBackgroundRenderer>();
            var sample = MakeText("X");
            CharWidth = sample.WidthIncludingTrailingWhitespace;
            LineHeight = sample.Height;
        }

        public IList<IBackgroundRenderer> BackgroundRenderers { get; private set; }

        public double CharWidth { get; private set; }

        public double LineHeight { get; private set; }

        public TextDocument Document
        {
            get { return document; }
            set
            {
                if (document != null)
                    document.Changed -= Document_Changed;
                document = value;
                if (document != null)
                    document.Changed += Document_Changed;
                InvalidateMeasure();
                InvalidateVisual();
            }
        }

        private void Document_Changed(object sender, EventArgs e)
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        /// <summary>
        /// Lines are laid out on every render, so there is nothing to prepare.
        /// </summary>
        public void EnsureVisualLines()
        {
        }

        public void InvalidateLayer(KnownLayer layer)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// The line and column of an offset.
        /// </summary>
        public Point GetLineColumn(int offset)
        {
            string text = document == null ? string.Empty : document.Text;
            offset = Math.Max(0, Math.Min(offset, text.Length));
            int line = 0, lineStart = 0;
            for (int i = 0; i < offset; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                    lineStart = i + 1;
                }
            }
            return new Point(offset - lineStart, line);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            string[] lines = (document == null ? string.Empty : document.Text).Split('\n');
            int longest = 0;
            foreach (var line in lines)
                longest = Math.Max(longest, line.TrimEnd('\r').Length);
            return new Size((longest + 1) * CharWidth, lines.Length * LineHeight);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            foreach (var renderer in BackgroundRenderers)
                if (renderer.Layer == KnownLayer.Background)
                    renderer.Draw(this, drawingContext);

            string[] lines = (document == null ? string.Empty : document.Text).Split('\n');
            for (int i = 0; i < lines.Length; i++)
                drawingContext.DrawText(MakeText(lines[i].TrimEnd('\r')), new Point(0, i * LineHeight));

            foreach (var renderer in BackgroundRenderers)
                if (renderer.Layer != KnownLayer.Background)
                    renderer.Draw(this, drawingContext);
        }

        private FormattedText MakeText(string text)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FontSize, Brushes.Black);
        }
    }

    /// <summary>
    /// Turns a document span into the rectangles it covers in a view, one per line.
    /// </summary>
    public static class BackgroundGeometryBuilder
    {
        public static IEnumerable<Rect> GetRectsForSegment(TextView textView, ISegment segment, bool extendToFullWidthAtLineEnd = false)
        {
            if (textView.Document == null || segment == null)
                yield break;
            string text = textView.Document.Text;
            int start = Math.Max(0, Math.Min(segment.Offset, text.Length));
            int end = Math.Max(start, Math.Min(segment.EndOffset, text.Length));
            while (start < end)
            {
                int lineEnd = text.IndexOf('\n', start);
                int stop = lineEnd < 0 || lineEnd >= end ? end : lineEnd;
                Point from = textView.GetLineColumn(start);
                double width = Math.Max(stop - start, 1) * textView.CharWidth;
                yield return new Rect(from.X * textView.CharWidth, from.Y * textView.LineHeight, width, textView.LineHeight);
                start = stop == lineEnd ? stop + 1 : stop;
            }
        }
    }
}
