/*
 * Records for a standalone download: assets to fetch, each asset's file path and identity, and
 * counts of downloaded versus already existing files in a folder.
 */
using sytaRex.Application;

namespace sytaRex.Infrastructure;

public sealed record StandaloneAsset(
    string Id,
    string Type,
    string Url,
    int Position)
{
    /// <summary>
    /// Video fields can be set only through an object initializer, not the positional constructor.
    /// </summary>
    public MediaVideoSources VideoSources { get; init; }

    public MediaVideoPlan VideoPlan { get; init; }
}

public sealed record StandaloneDownloadResult(
    int Downloaded,
    int Existing,
    string FolderPath);

internal sealed record StandaloneDownloadFile(
    StandaloneAsset Asset,
    string Identity,
    string Path,
    string? InstagramUrl = null);
