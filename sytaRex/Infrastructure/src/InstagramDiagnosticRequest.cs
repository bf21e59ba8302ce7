/*
 * Immutable record of one Instagram request's diagnostics: source and bridge identifiers, target,
 * endpoint, start time, duration, HTTP status, outcome, fallback details and item counts.
 */
namespace sytaRex.Infrastructure;

/// <summary>
/// As a positional record, two instances are equal only when all twenty-two fields match.
/// </summary>
public sealed record InstagramDiagnosticRequest(
    string SourceEventId,
    long SourceSequence,
    string BridgeRequestId,
    string AccountInstagramPk,
    string TargetProfilePk,
    string TargetUsername,
    string Module,
    string Operation,
    string Endpoint,
    string Method,
    string StartedAt,
    long DurationMs,
    int? HttpStatus,
    string Outcome,
    string FunctionalResult,
    string RetryAfter,
    int Concurrency,
    bool IsFallback,
    string FallbackFromOperation,
    int? ItemsCount,
    int? MissingAssetsCount,
    string Detail);
