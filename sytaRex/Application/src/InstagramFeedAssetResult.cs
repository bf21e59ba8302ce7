/*
 * Describes one feed asset with optional dimensions, position and video data, and a record for an
 * asset missing at a known position.
 */
using System.Text.Json;
using sytaRex.Core;

namespace sytaRex.Application;

public sealed record InstagramFeedAssetResult(
    string AssetId,
    string Type,
    string Url,
    int? Width,
    int? Height)
{
    public int? Position { get; init; }
    public MediaVideoSources? VideoSources { get; init; }
    public MediaVideoPlan? VideoPlan { get; init; }
}

public sealed record InstagramFeedMissingAssetResult(
    int Position,
    string? AssetId,
    string? Type);
