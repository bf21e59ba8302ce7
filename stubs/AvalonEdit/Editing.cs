// Stand-in for AvalonEdit's editing area (ICSharpCode.AvalonEdit.Editing): the caret and the area
// that takes typed text, arrow keys and Backspace into the document.
using System;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// The insertion point; PositionChanged is raised whenever Offset changes.
    /// </summary>
    public class Caret
    {
        private int offset;

        public event EventHandler PositionChanged;

        public int Offset
        {
            get { return offset; }
            set
            {
                if (offset == value)
                    return;
                offset = value;
                PositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Shows the text view and edits the document at the caret.
    /// </summary>
    public class TextArea : ContentControl
    {
        public TextArea()
        {
            Caret = new Caret();
            TextView = new TextView();
            Content = TextView;
            Focusable = true;
            Caret.PositionChanged += (s, e) => TextView.InvalidateVisual();
        }

        public Caret Caret { get; private set; }

        public TextView TextView { get; private set; }

        public TextDocument Document
        {
            get { return TextView.Document; }
            set
            {
                TextView.Document = value;
                Caret.Offset = 0;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (Document == null || string.IsNullOrEmpty(e.Text) || e.Text == "\b")
                return;
            string text = e.Text == "\r" ? Environment.NewLine : e.Text;
            Document.Insert(Caret.Offset, text);
            Caret.Offset += text.Length;
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Document == null)
                return;
            switch (e.Key)
            {
                case Key.Left:
                    Caret.Offset = Math.Max(0, Caret.Offset - 1);
                    e.Handled = true;
                    break;
                case Key.Right:
                    Caret.Offset = Math.Min(Document.TextLength, Caret.Offset + 1);
                    e.Handled = true;
                    break;
                case Key.Back:
                    if (Caret.Offset > 0)
                    {
                        Caret.Offset--;
                        Document.Remove(Caret.Offset, 1);
                    }
                    e.Handled = true;
                    break;
            }
        }
    }
}
