using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.BracketRenderer
{
    /// <summary>
    /// Finds the bracket that matches the one just before the caret, or else the one at the caret,
    /// counting nested pairs of the same kind. Returns null when there is no bracket there or no
    /// match in the document.
    /// </summary>
    public class EdiBracketSearcher : IBracketSearcher
    {
        private const string OpeningBrackets = "([{";
        private const string ClosingBrackets = ")]}";

        public BracketSearchResult SearchBracket(TextDocument document, int offset)
        {
            if (document == null)
                return null;

            // The character before the caret is tried first, then the one after it.
            foreach (int position in new[] { offset - 1, offset })
            {
                if (position < 0 || position >= document.TextLength)
                    continue;

                char c = document.GetCharAt(position);
                int kind = OpeningBrackets.IndexOf(c);
                if (kind >= 0)
                {
                    int match = FindMatch(document, position, OpeningBrackets[kind], ClosingBrackets[kind], 1);
                    return match < 0 ? null : new BracketSearchResult(position, 1, match, 1);
                }
                kind = ClosingBrackets.IndexOf(c);
                if (kind >= 0)
                {
                    int match = FindMatch(document, position, ClosingBrackets[kind], OpeningBrackets[kind], -1);
                    return match < 0 ? null : new BracketSearchResult(match, 1, position, 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Walks from the bracket at start in the given direction and returns the offset where the
        /// nesting depth returns to zero, or -1.
        /// </summary>
        private static int FindMatch(TextDocument document, int start, char same, char other, int step)
        {
            int depth = 0;
            for (int i = start; i >= 0 && i < document.TextLength; i += step)
            {
                char c = document.GetCharAt(i);
                if (c == same)
                    depth++;
                else if (c == other && --depth == 0)
                    return i;
            }
            return -1;
        }
    }
}
