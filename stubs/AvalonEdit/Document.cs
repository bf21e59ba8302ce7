// Stand-in for AvalonEdit's document types (ICSharpCode.AvalonEdit.Document): the text an editor
// shows, and offset spans within it.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A span of a document, as start offset and length.
    /// </summary>
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
        int EndOffset { get; }
    }

    /// <summary>
    /// A span whose start and length the caller sets.
    /// </summary>
    public class TextSegment : ISegment
    {
        public int StartOffset { get; set; }
        public int Length { get; set; }
        public int EndOffset { get { return StartOffset + Length; } }
        int ISegment.Offset { get { return StartOffset; } }
    }

    /// <summary>
    /// The text of an editor; Changed is raised after every change.
    /// </summary>
    public class TextDocument
    {
        private string text = string.Empty;

        public TextDocument()
        {
        }

        public TextDocument(string text)
        {
            this.text = text ?? string.Empty;
        }

        public event EventHandler Changed;

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public int TextLength { get { return text.Length; } }

        public char GetCharAt(int offset)
        {
            return text[offset];
        }

        public void Insert(int offset, string value)
        {
            Text = text.Insert(offset, value);
        }

        public void Remove(int offset, int length)
        {
            Text = text.Remove(offset, length);
        }
    }
}
