using System.Text.Json;

namespace sytaRex.Infrastructure;

/// <summary>
/// The loaded Companion build and the emitter instance that signs its events; either is null
/// while the bridge has not reported it.
/// </summary>
public sealed record InstagramExtensionIdentity(string? ExtensionBuildId, string? EmitterInstanceId);

/// <summary>
/// Sent to the Companion for one read-only compatibility run: the target profile, the account the
/// run must be made from, an absolute deadline in Unix milliseconds and the request budget.
/// </summary>
public sealed record InstagramCompatibilityRequest(
    string CompatibilityRunId,
    string TargetProfilePk,
    string TargetUsername,
    string ExpectedAccountPk,
    long DeadlineUnixMs,
    int RequestBudget);

/// <summary>
/// The bridge end that InstagramCompatibilityService runs a probe through; the reply is the
/// Companion's JSON answer.
/// </summary>
public interface IInstagramCompatibilityBridge
{
    bool IsConnected { get; }
    InstagramExtensionIdentity ExtensionIdentity { get; }
    Task<JsonElement> RunCompatibilityAsync(InstagramCompatibilityRequest request, CancellationToken cancellationToken);
}

/// <summary>
/// One module of a compatibility report. Coverage and Details are already allowlisted copies.
/// </summary>
public sealed record InstagramCompatibilityModule(
    string Module,
    string Status,
    string Reason,
    JsonElement Coverage,
    string? Operation,
    string? Endpoint,
    string? DocId,
    int? HttpStatus,
    int? ItemsCount,
    JsonElement? Details,
    string TransportState,
    string IntegrityState);

/// <summary>
/// RequestCount is null when some requests may have been sent but none were proven.
/// </summary>
public sealed record InstagramCompatibilityReport(
    string CompatibilityRunId,
    DateTimeOffset StartedAt,
    long DurationMs,
    int? RequestCount,
    string StopReason,
    string? TargetProfilePk,
    InstagramExtensionIdentity Extension,
    string IntegrityState,
    IReadOnlyList<InstagramCompatibilityModule> Modules,
    IReadOnlyList<JsonElement> Events)
{
    public JsonElement? DeliveryEvidence { get; init; }
}

/// <summary>
/// How far the diagnostic events written by this session are shown to have reached the database.
/// </summary>
public sealed record InstagramDiagnosticIntegrity(
    string State,
    long ReceivedEvents,
    long PersistedEvents,
    long FailedWrites,
    long PendingWrites,
    long EmitterCount,
    bool MissingEmitterIdentity,
    bool WaitTimedOut,
    string Evidence);

public enum InstagramDiagnosticsExportScope { Full, LastExecution }
