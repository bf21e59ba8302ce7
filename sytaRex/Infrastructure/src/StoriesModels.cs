/*
 * Declares immutable records for story data: asset download candidates, per-asset diagnostic
 * snapshots and the three counts returned by a stories commit.
 */
using System.Text.Json;
using Microsoft.Data.Sqlite;
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

public sealed record StoryAssetDownloadCandidate(
    long AssetRowId,
    string StoryPk,
    long ExpiringAt,
    string Type,
    string Url,
    string DownloadStatus,
    string DownloadPath)
{
    /// <summary>
    /// These init-only properties sit outside the positional list, so they are set by object
    /// initializer, stay null when not set, and are left out of Deconstruct.
    /// </summary>
    public MediaVideoPlan? VideoPlan { get; init; }
    public MediaVideoSources? VideoSources { get; init; }
}

public sealed record StoryDiagnosticAssetSnapshot(
    long AssetRowId,
    string StoryPk,
    string AssetId,
    string DownloadStatus,
    string DownloadPath);

public sealed record StoriesCommitResult(
    int VerifiedStories,
    int InsertedStories,
    int ActiveStories);
