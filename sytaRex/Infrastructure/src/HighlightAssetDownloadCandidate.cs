/*
 * One highlight media asset queued for download: its row, highlight and media identity, type,
 * optional URL, download state and path, with optional video plan and sources.
 */
using Microsoft.Data.Sqlite;
using sytaRex.Application;
using System.Text.Json;

namespace sytaRex.Infrastructure;

public sealed record HighlightAssetDownloadCandidate(
    long AssetRowId,
    string HighlightPk,
    string HighlightTitle,
    string MediaPk,
    long TakenAt,
    string Type,
    string? Url,
    string DownloadStatus,
    string? DownloadPath)
{
    public MediaVideoPlan? VideoPlan { get; init; }
    public MediaVideoSources? VideoSources { get; init; }
}
