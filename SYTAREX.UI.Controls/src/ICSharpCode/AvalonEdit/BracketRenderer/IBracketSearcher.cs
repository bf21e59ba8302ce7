/*
 * Contract for finding a bracket result in a text document at an offset.
 */
namespace ICSharpCode.AvalonEdit.BracketRenderer
{
    public interface IBracketSearcher
    {
        BracketSearchResult SearchBracket(ICSharpCode.AvalonEdit.Document.TextDocument document, int offset);
    }
}
