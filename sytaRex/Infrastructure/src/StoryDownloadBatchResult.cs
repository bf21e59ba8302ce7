/*
 * Immutable outcome of a story download batch: downloaded file count, pause and cancel flags,
 * stories needing refresh, and issues.
 */
using System.Collections.Concurrent;
using System.Net.Http;
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed record StoryDownloadBatchResult(
    int DownloadedFiles,
    bool PauseRequested,
    IReadOnlyList<string> RefreshRequiredStoryPks,
    bool ProfileCancelled = false)
{
    public string? LicenseInterruptionCode { get; init; }

    /// <summary>
    /// Left uninitialized, it is an empty array, so callers can enumerate it without a null check.
    /// </summary>
    public IReadOnlyList<MediaDownloadIssue> Issues { get; init; } = Array.Empty<MediaDownloadIssue>();
}
