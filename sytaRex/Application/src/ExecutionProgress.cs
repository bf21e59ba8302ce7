/*
 * Carries an immutable snapshot of a run's progress: status, mode, stage, the current profile and
 * its position, and per-run counters for feed, reels, stories and highlights.
 */
namespace sytaRex.Application;

/// <summary>
/// As a positional record it compares by value and is updated through with-expressions; every
/// parameter after Remaining is optional and defaults to null or zero.
/// </summary>
public sealed record ExecutionProgress(
    ExecutionStatus State,
    ExecutionMode? Mode,
    ExecutionStage Stage,
    long? CurrentProfileId,
    string CurrentUsername,
    int CurrentIndex,
    int Total,
    int Remaining,
    string? Request = null,
    string? LastResponse = null,
    string? Message = null,
    int FeedVerifiedThisRun = 0,
    int FeedNewThisRun = 0,
    int FeedDownloadedThisRun = 0,
    int ReelsVerifiedThisRun = 0,
    int ReelsNewThisRun = 0,
    int ReelsDownloadedThisRun = 0,
    int StoriesVerifiedThisRun = 0,
    int StoriesNewThisRun = 0,
    int StoriesDownloadedThisRun = 0,
    int HighlightsVerifiedThisRun = 0,
    int HighlightsNewThisRun = 0,
    int HighlightsDownloadedThisRun = 0,
    int NewThisSession = 0,
    IReadOnlyList<long>? QueueProfileIds = null,
    IReadOnlyList<ExecutionWarning>? Warnings = null,
    long? ProfileDeltaId = null,
    int CompletedWorkUnits = 0,
    int TotalWorkUnits = 0,
    string? CurrentHighlightTitle = null,
    string? LicenseInterruptionCode = null
);
