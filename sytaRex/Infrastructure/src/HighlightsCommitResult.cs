/*
 * Counts from committing highlight items: verified, newly inserted, and already known.
 */
namespace sytaRex.Infrastructure;

public sealed record HighlightsCommitResult(
    int VerifiedItems,
    int InsertedItems,
    int KnownItems);
