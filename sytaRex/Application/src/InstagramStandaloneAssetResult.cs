/*
 * Record describing one asset by type, URL, position and optional dimensions; video sources and
 * plan are set only through object initializers.
 */
namespace sytaRex.Application;

public sealed record InstagramStandaloneAssetResult(
    string? AssetId,
    string Type,
    string Url,
    int Position,
    int? Width,
    int? Height)
{
    public MediaVideoSources VideoSources { get; init; }
    public MediaVideoPlan VideoPlan { get; init; }
}
