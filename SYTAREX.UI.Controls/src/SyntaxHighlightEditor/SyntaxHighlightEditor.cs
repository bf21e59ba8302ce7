/*
 * Extends TextEditor with shading for error ranges and highlighting of matching brackets.
 * OnApplyTemplate creates both background renderers and subscribes to caret moves. Before that,
 * the error methods do nothing. Each error change invalidates the background layer so the view
 * repaints with the new ranges. Each caret move runs a bracket search at the caret offset and
 * passes the result to the bracket renderer.
 */
using System;
using System.Windows;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.BracketRenderer;
using System.Windows.Media;
using Microsoft.Win32;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Document;


namespace SyntaxHighlightEditor
{
    public class SyntaxHighlightEditor : TextEditor
    {
        private BracketHighlightRenderer mBracketRenderer;
        private EdiBracketSearcher FindBrackets;

        HighlightErrors mErrorsRenderer;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.mErrorsRenderer = new HighlightErrors(this, Brushes.LightSalmon);
            TextArea.TextView.BackgroundRenderers.Add(mErrorsRenderer);

            mBracketRenderer = new BracketHighlightRenderer(this.TextArea.TextView);
            TextArea.TextView.BackgroundRenderers.Add(mBracketRenderer);
            // Subscribed only after mBracketRenderer exists, because the handler uses it.
            TextArea.Caret.PositionChanged += Caret_PositionChanged;
        }

        public void ClearAllErrors()
        {
            // Stays null until the template has been applied.
            if (mErrorsRenderer != null)
            {
                mErrorsRenderer.ClearAll();
                this.TextArea.TextView.InvalidateLayer(KnownLayer.Background);
            }
        }

        public void AddErrorLocation(int start, int length)
        {
            if (mErrorsRenderer != null)
            {
                mErrorsRenderer.AddLocation(start, length);
                this.TextArea.TextView.InvalidateLayer(KnownLayer.Background);
            }
        }

        void Caret_PositionChanged(object sender, EventArgs e)
        {
            // Any exception from the search or the renderer is discarded here and never leaves the
            // caret event.
            try
            {
                HighlightBrackets(sender, e);
            }
            catch
            {
            }
        }

        void HighlightBrackets(object sender, EventArgs e)
        {
            // The searcher is created lazily on the first caret move and then reused.
            if (FindBrackets == null)
                FindBrackets = new EdiBracketSearcher();

            var result = FindBrackets.SearchBracket(Document, TextArea.Caret.Offset);
            mBracketRenderer.SetHighlight(result);
        }

    }
}
