/*
 * Progress increment for highlights: counts of verified and newly inserted items.
 */
namespace sytaRex.Infrastructure;

public sealed record HighlightsProgressDelta(int VerifiedItems, int InsertedItems);
