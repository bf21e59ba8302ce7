/*
 * Immutable records carrying feed scan progress, per-asset download candidates and page commit
 * results, plus an exception for cursor failures.
 */
using sytaRex.Application;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed record FeedScanState(
    string Cursor,
    string Source,
    int PagesProcessed,
    bool DownloadBackfillActive = false,
    bool DiscoveryCompleted = false);

public sealed record FeedAssetDownloadCandidate(
    long AssetRowId,
    string MediaPk,
    string Shortcode,
    string AssetId,
    int Position,
    string Type,
    string Url,
    string DownloadStatus,
    string DownloadPath,
    bool IsCarousel,
    string DownloadError)
{
    /// <summary>
    /// Init-only and outside the positional constructor, so this stays null unless set in an object
    /// initializer or with-expression.
    /// </summary>
    public MediaVideoPlan? VideoPlan { get; init; }
    public MediaVideoSources? VideoSources { get; init; }
}

public sealed record FeedPageCommitResult(
    int VerifiedPosts,
    int InsertedPosts,
    int TotalPosts,
    bool Completed,
    bool AnchorMatched,
    string NextCursor)
{
    public bool HistoryOverlapMatched { get; init; }
    internal string? PaginationDiagnostic { get; init; }
}

/// <summary>
/// Derives from InvalidOperationException, so handlers catching that base type also catch it.
/// </summary>
public sealed class FeedCursorException(string message) : InvalidOperationException(message);
