/*
 * Immutable records for video: candidate sources, resolved tracks, a plan pairing a video track
 * with an optional audio track, and a quality description whose fields are all optional.
 */
namespace sytaRex.Application;

public sealed record MediaVideoRepresentation(string Url, int Width, int Height, long? Bitrate = null, double? Fps = null, string? Codec = null);

public sealed record MediaVideoSources(
    IReadOnlyList<MediaVideoRepresentation> Progressive,
    IReadOnlyList<string> DashManifests,
    bool? HasAudio = null);

/// <summary>
/// Unlike a representation, a track's bitrate and frame rate cannot be null, and it adds a duration
/// in seconds.
/// </summary>
public sealed record MediaVideoTrack(string Url, int Width, int Height, long Bitrate, double Fps, string? Codec, double DurationSeconds);

public sealed record MediaVideoPlan(MediaVideoTrack Video, MediaVideoTrack? Audio, bool PreferDash, bool AudioRequired = true);

public sealed record MediaVideoQuality(int? Width, int? Height, double? Fps, long? Bitrate, string? Codec);
