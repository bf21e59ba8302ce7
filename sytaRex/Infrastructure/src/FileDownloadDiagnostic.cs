/*
 * An immutable snapshot of one file download event, holding its identity, its planned and actual
 * paths, its outcome and its transfer details. Observation code updates it through with-copies,
 * and Performance can be attached after construction.
 */
using sytaRex.Application;

namespace sytaRex.Infrastructure;

internal sealed record FileDownloadDiagnostic(
    string EventId, DateTimeOffset RecordedAt, string Module, string? ProfilePk, string? Username,
    string? MediaType, string? PublicationId, string? MediaId, string? AssetId, long AssetRowId,
    int? Position, string? Reference, string? PlannedPath, string? SelectedPath, string? FinalPath,
    string? ExistingPath, string? MediaUrl, DateTimeOffset? UrlObservedAt, string Status, string? Reason,
    string? ConflictAction, long? FileSize, int? HttpStatus, string? TransferMethod,
    bool StateObservation = false)
{
    public DownloadPerformanceDiagnostic? Performance { get; init; }
}
