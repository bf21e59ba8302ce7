/*
 * Defines sealed records for Instagram story and highlight lookups: story lists, highlight
 * summaries and highlight items, each item carrying one asset; they hold data only, compared by
 * value.
 */
namespace sytaRex.Application;

/// <summary>
/// Omitted optional arguments mean a complete response and an ExplicitEmpty of null, which is
/// distinct from false.
/// </summary>
public sealed record InstagramStoriesResult(
    IReadOnlyList<InstagramStoryItemResult> Items,
    int RawItemCount,
    string Source,
    string? OwnerUsername = null,
    bool ResponseComplete = true,
    bool? ExplicitEmpty = null)
{
    /// <summary>
    /// Defaults to an empty list when no initializer sets it.
    /// </summary>
    public IReadOnlyList<string> UnparsedStoryPks { get; init; } = [];
}

public sealed record InstagramHighlightSummaryResult(
    string HighlightPk,
    string Title,
    string? CoverUrl,
    string? LatestMediaPk,
    int MediaCount,
    bool MediaCountKnown = true);

public sealed record InstagramHighlightsResult(
    IReadOnlyList<InstagramHighlightSummaryResult> Items,
    string Source,
    bool ResponseComplete = true,
    bool? ExplicitEmpty = null);

public sealed record InstagramHighlightAssetResult(
    string AssetId,
    string Type,
    string Url,
    int? Width,
    int? Height,
    int? Bandwidth)
{
    /// <summary>
    /// Init-only and outside the positional constructor, so both stay null unless set in an
    /// initializer.
    /// </summary>
    public MediaVideoSources? VideoSources { get; init; }

    public MediaVideoPlan? VideoPlan { get; init; }
}

public sealed record InstagramHighlightItemResult(
    string MediaPk,
    long TakenAt,
    string MediaType,
    int Position,
    InstagramHighlightAssetResult Asset);
