/*
 * Records for one page of feed results and for per-item scan entries; trailing constructor
 * parameters have defaults, so callers can omit them.
 */
namespace sytaRex.Application;

public sealed record InstagramFeedPageResult(
    IReadOnlyList<InstagramFeedItemResult> Items,
    int RawItemCount,
    bool HasMore,
    string? NextCursor,
    string Source,
    string? Diagnostic = null,
    IReadOnlyList<InstagramFeedScanItemResult>? ScanItems = null,
    bool ResponseComplete = true,
    bool? ExplicitEmpty = null)
{
    /// <summary>
    /// Init-only, kept apart from Items, and empty unless set.
    /// </summary>
    public IReadOnlyList<InstagramFeedItemResult> ReelItems { get; init; } = [];
}

public sealed record InstagramFeedScanItemResult(
    string MediaPk,
    bool IsPinned,
    bool PinStateKnown,
    bool IsFeedItem);
