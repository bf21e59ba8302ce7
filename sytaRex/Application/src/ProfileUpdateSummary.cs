/*
 * Records one profile run's timing, outcome, metrics snapshot, error count (default 0) and
 * recovered flag.
 */
namespace sytaRex.Application;

public sealed record ProfileUpdateSummary(
    long ProfileId,
    Guid RunId,
    DateTimeOffset StartedAt,
    DateTimeOffset? FinishedAt,
    long? DurationMs,
    string Outcome,
    ProfileUpdateMetrics Progress,
    int? ErrorCount = 0,
    bool Recovered = false);
