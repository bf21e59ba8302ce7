using System.Windows;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.BracketRenderer
{
    /// <summary>
    /// Contains the result of the bracket highlighting search.
    /// </summary>
    public class BracketSearchResult
    {
        /// <summary>
        /// There is no validation. Offsets are document offsets, and separate lengths allow
        /// brackets longer than one character.
        /// </summary>
        public BracketSearchResult(int openingBracketOffset, int openingBracketLength, int closingBracketOffset, int closingBracketLength)
        {
            OpeningBracketOffset = openingBracketOffset;
            OpeningBracketLength = openingBracketLength;
            ClosingBracketOffset = closingBracketOffset;
            ClosingBracketLength = closingBracketLength;
        }

        /// <summary>
        /// Start offset of the opening bracket.
        /// </summary>
        public int OpeningBracketOffset { get; private set; }

        /// <summary>
        /// Length of the opening bracket.
        /// </summary>
        public int OpeningBracketLength { get; private set; }

        /// <summary>
        /// Start offset of the closing bracket.
        /// </summary>
        public int ClosingBracketOffset { get; private set; }

        /// <summary>
        /// Length of the closing bracket.
        /// </summary>
        public int ClosingBracketLength { get; private set; }
    }

    /// <summary>
    /// Empty bracket searcher. (Always returns null)
    /// </summary>
    public class DefaultBracketSearcher : IBracketSearcher
    {
        /// <summary>
        /// The searcher holds no state, so one shared instance can serve every editor.
        /// </summary>
        public static readonly DefaultBracketSearcher DefaultInstance = new DefaultBracketSearcher();
        /// <summary>
        /// A null result means no bracket pair was found. Anything using an IBracketSearcher has to
        /// treat null as "nothing to highlight".
        /// </summary>
        public BracketSearchResult SearchBracket(TextDocument document, int offset)
        {
            return null;
        }
    }
}
