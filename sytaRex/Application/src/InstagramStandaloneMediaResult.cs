/*
 * Record of a standalone media item and its assets; owner and coauthor details are init-only
 * extras outside the constructor.
 */
namespace sytaRex.Application;

public sealed record InstagramStandaloneMediaResult(
    string? MediaPk,
    string Shortcode,
    string? OwnerUsername,
    string MediaType,
    IReadOnlyList<InstagramStandaloneAssetResult> Assets)
{
    public string? OwnerPk { get; init; }
    public bool OwnerIdentityInvalid { get; init; }
    /// <summary>
    /// Stays null unless an initializer sets it, so readers must check.
    /// </summary>
    public IReadOnlyList<string> ConfirmedCoauthorPks { get; init; }
    public bool CoauthorIdentityInvalid { get; init; }
}
