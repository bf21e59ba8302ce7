/*
 * Records passed between the media exclusion repository and its callers: a listed candidate item,
 * the result of excluding one, and the identities that a reel retry or another media retry has
 * been checked against.
 */
namespace sytaRex.Infrastructure;

public sealed record RemovableMediaCandidate(
    string Module, string ContainerPk, string MediaPk, string? AssetKey,
    string? Shortcode, int? Position, string MediaType, bool IsCarousel,
    string InstagramUrl, string? Failure, int? HttpStatus)
{
    /// <summary>
    /// Defaults to true; the repository's candidate listing clears it only for Feed items whose
    /// asset is not yet identified.
    /// </summary>
    public bool CanRetry { get; init; } = true;
}

public sealed record MediaExclusionResult(
    long ProfileId, string Request, bool HasRemainingForRequest);

public sealed record ValidatedReelRetry(
    long ErrorId, long ProfileId, string ProfilePk,
    string MediaPk, string Shortcode);

public sealed record ValidatedOtherMediaRetry(
    long ErrorId, long ProfileId, string ProfilePk,
    string Module, string ContainerPk, string MediaPk,
    string AssetKey, long AssetRowId, int Position,
    string MediaType, string Shortcode, bool IsCarousel,
    string? HighlightTitle);
