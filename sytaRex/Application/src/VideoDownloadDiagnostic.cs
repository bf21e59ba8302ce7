/*
 * Holds an immutable record of one video download: the progressive and DASH qualities, the chosen
 * method and any fallback, the final status and validated dimensions, and each transfer attempt.
 */
namespace sytaRex.Application;

/// <summary>
/// Record equality compares Attempts by list reference, not by its items.
/// </summary>
public sealed record VideoDownloadDiagnostic(
    string EventId,
    DateTimeOffset RecordedAt,
    string Module,
    string? ProfilePk,
    string? ProfileUsername,
    string? MediaId,
    string? AssetId,
    int? Position,
    string? FileName,
    MediaVideoQuality Progressive,
    MediaVideoQuality Dash,
    bool? DashAvailable,
    string DashAvailability,
    string? PreferredMethod,
    string? InitialMethod,
    string? CompletedMethod,
    bool Fallback,
    string? FallbackDirection,
    string? FallbackReason,
    int? FallbackHttpStatus,
    string Status,
    string? Reason,
    int? HttpStatus,
    long? FileSize,
    int? ValidatedWidth,
    int? ValidatedHeight,
    double? ValidatedFps,
    string FinalValidation,
    IReadOnlyList<VideoTransferAttempt> Attempts)
{
    /// <summary>
    /// Sits outside the positional parameters, so it is set only by an object initializer or a with
    /// expression and is not part of Deconstruct.
    /// </summary>
    public DownloadPerformanceDiagnostic? Performance { get; init; }
}
