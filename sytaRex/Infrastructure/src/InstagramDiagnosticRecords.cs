/*
 * Defines two immutable records of Instagram diagnostics: one per processing stage, with paging
 * and asset counts, and one per module result with totals.
 */
namespace sytaRex.Infrastructure;

/// <summary>
/// Nullable counts and flags keep unreported values null rather than zero or false; the three
/// init-only properties are set with an object initializer at construction.
/// </summary>
public sealed record InstagramDiagnosticStageRecord(
    string SourceEventId,
    string? AccountInstagramPk,
    string? TargetProfilePk,
    string Module,
    string StageName,
    string StageStatus,
    string? ReasonCode,
    DateTimeOffset RecordedAt,
    long? DurationMs,
    int? PageNumber,
    bool? CursorPresent,
    bool? HasMore,
    int? ItemsReceived,
    int? AssetsIdentified,
    int? AssetsMissing)
{
    /// <summary>Optional; null when the source exposes no per-item identifier.</summary>
    public string? MediaPk { get; init; }

    /// <summary>Optional; null when the source exposes no per-item identifier.</summary>
    public string? Shortcode { get; init; }

    /// <summary>Accepted verbatim for correlation.</summary>
    public string? DownloadState { get; init; }
}

/// <summary>
/// Starts with the same four identifying fields as the stage record; every total is nullable
/// likewise.
/// </summary>
public sealed record InstagramDiagnosticModuleResultRecord(
    string SourceEventId,
    string? AccountInstagramPk,
    string? TargetProfilePk,
    string Module,
    string? FinalState,
    string? EndReason,
    DateTimeOffset RecordedAt,
    int? PagesProcessed,
    int? ItemsVerified,
    int? ItemsNew,
    int? AssetsExpected,
    int? FilesDownloaded,
    int? FilesExisting,
    int? FilesFailed,
    int? FilesPending);
