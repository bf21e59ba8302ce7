using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Checkpoint of a Reels scan as GetOrStartScan hands it to the run: where to resume, whether
/// assets are still waiting, and the highest asset id when the scan began.
/// </summary>
public sealed record ReelsScanState(
    string? Cursor,
    string? Source,
    int PagesProcessed,
    bool DownloadBackfillActive,
    long ScanStartMaxAssetId,
    bool DiscoveryCompleted);

public sealed record ReelsPageCommitResult(
    int VerifiedReels,
    int InsertedReels,
    int TotalReels,
    bool Completed,
    bool AnchorMatched,
    string? NextCursor)
{
    /// <summary>
    /// Set only through an object initializer; stays false when omitted.
    /// </summary>
    public bool HistoryOverlapMatched { get; init; }
}

/// <summary>
/// A reel asset still to be downloaded, keyed by its database row.
/// </summary>
public sealed record ReelAssetDownloadCandidate(
    long AssetRowId,
    string MediaPk,
    string Shortcode,
    int Position,
    string Type,
    string Url,
    string DownloadStatus,
    string? DownloadPath)
{
    public MediaVideoPlan? VideoPlan { get; init; }
    public MediaVideoSources? VideoSources { get; init; }
    /// <summary>
    /// True when the asset's metadata was written after the latest Reels history run began.
    /// </summary>
    public bool MetadataUpdatedInCurrentScan { get; init; }
}

/// <summary>
/// Derives from InvalidOperationException like FeedCursorException, so handlers of that base type
/// also catch Reels cursor errors.
/// </summary>
public sealed class ReelsCursorException(string message) : InvalidOperationException(message);
