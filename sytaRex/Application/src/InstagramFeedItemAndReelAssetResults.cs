/*
 * Immutable result records for one feed item with its assets and one reel asset; optional extras
 * are init-only properties set outside the positional constructor.
 */
namespace sytaRex.Application;

public sealed record InstagramFeedItemResult(
    string MediaPk,
    string Shortcode,
    long TakenAt,
    string MediaType,
    bool IsCarousel,
    string Caption,
    bool IsPinned,
    bool PinStateKnown,
    IReadOnlyList<InstagramFeedAssetResult> Assets)
{
    /// <summary>
    /// Empty unless set in an object initializer, so it is never null by default.
    /// </summary>
    public IReadOnlyList<InstagramFeedMissingAssetResult> MissingAssets { get; init; } = [];
}

public sealed record InstagramReelAssetResult(
    string AssetId,
    string Type,
    string Url,
    int? Width,
    int? Height)
{
    public MediaVideoSources? VideoSources { get; init; }
    public MediaVideoPlan? VideoPlan { get; init; }
}
