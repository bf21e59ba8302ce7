/*
 * Carries the outcome of running one queue item, plus a separate record for an auto-pause notice.
 * The outcome holds a checkpoint decision, the last response text, verified, new and downloaded
 * counts for feed, reels, stories and highlights, outcome flags, and optional failure details.
 * Callers build it through the two factory methods, which differ only in the checkpoint flag and
 * in whether the stop-profile flag can be set. The two init-only properties sit outside the
 * constructor, so they are set afterwards with an object initializer or a `with` expression.
 */
namespace sytaRex.Application;

/// <summary>
/// Positional record with value equality. Every counter defaults to 0, every flag to false and
/// every optional string to null, so a caller passes only the values it has.
/// </summary>
public sealed record QueueItemExecutionResult(
    bool AdvanceCheckpoint,
    string LastResponse,
    string? Message = null,
    int FeedVerified = 0,
    int FeedNew = 0,
    int FeedDownloaded = 0,
    int ReelsVerified = 0,
    int ReelsNew = 0,
    int ReelsDownloaded = 0,
    int StoriesVerified = 0,
    int StoriesNew = 0,
    int StoriesDownloaded = 0,
    int HighlightsVerified = 0,
    int HighlightsNew = 0,
    int HighlightsDownloaded = 0,
    bool StopCurrentProfile = false,
    bool ModuleCompletedSuccessfully = false,
    bool HadSuccessfulMediaResponse = false,
    bool HadGlobalFailureCandidate = false,
    bool HadNonGlobalMediaOutcome = false,
    bool HadMediaAttempt = false,
    bool ConfirmedExecutionUnavailable = false,
    string? FailureModule = null,
    string? FailureCode = null,
    string? FailureMessage = null)
{
    /// <summary>
    /// Not a constructor parameter, so neither factory sets it. It stays false unless set in an
    /// initializer or a `with` copy.
    /// </summary>
    public bool CanRunStoriesAfterBaseline { get; init; }

    /// <summary>
    /// Like the property above, it stays null unless assigned after construction.
    /// </summary>
    public string? LicenseInterruptionCode { get; init; }

    /// <summary>
    /// Forces AdvanceCheckpoint to true and passes each argument on in constructor order. For
    /// example, AdvanceWith("ok", feedNew: 3) gives a result with FeedNew 3 and all other counts 0.
    /// </summary>
    public static QueueItemExecutionResult AdvanceWith(
        string response,
        string? message = null,
        int feedVerified = 0,
        int feedNew = 0,
        int feedDownloaded = 0,
        int reelsVerified = 0,
        int reelsNew = 0,
        int reelsDownloaded = 0,
        int storiesVerified = 0,
        int storiesNew = 0,
        int storiesDownloaded = 0,
        int highlightsVerified = 0,
        int highlightsNew = 0,
        int highlightsDownloaded = 0,
        bool stopCurrentProfile = false,
        bool moduleCompletedSuccessfully = false,
        bool hadSuccessfulMediaResponse = false,
        bool hadGlobalFailureCandidate = false,
        bool hadNonGlobalMediaOutcome = false,
        bool hadMediaAttempt = false,
        bool confirmedExecutionUnavailable = false,
        string? failureModule = null,
        string? failureCode = null,
        string? failureMessage = null)
        => new(
            true,
            response,
            message,
            feedVerified,
            feedNew,
            feedDownloaded,
            reelsVerified,
            reelsNew,
            reelsDownloaded,
            storiesVerified,
            storiesNew,
            storiesDownloaded,
            highlightsVerified,
            highlightsNew,
            highlightsDownloaded,
            stopCurrentProfile,
            moduleCompletedSuccessfully,
            hadSuccessfulMediaResponse,
            hadGlobalFailureCandidate,
            hadNonGlobalMediaOutcome,
            hadMediaAttempt,
            confirmedExecutionUnavailable,
            failureModule,
            failureCode,
            failureMessage);

    /// <summary>
    /// Forces AdvanceCheckpoint to false. It has no stopCurrentProfile parameter and always passes
    /// false, so a paused result never stops the current profile through this path.
    /// </summary>
    public static QueueItemExecutionResult PauseWith(
        string response,
        string? message = null,
        int feedVerified = 0,
        int feedNew = 0,
        int feedDownloaded = 0,
        int reelsVerified = 0,
        int reelsNew = 0,
        int reelsDownloaded = 0,
        int storiesVerified = 0,
        int storiesNew = 0,
        int storiesDownloaded = 0,
        int highlightsVerified = 0,
        int highlightsNew = 0,
        int highlightsDownloaded = 0,
        bool moduleCompletedSuccessfully = false,
        bool hadSuccessfulMediaResponse = false,
        bool hadGlobalFailureCandidate = false,
        bool hadNonGlobalMediaOutcome = false,
        bool hadMediaAttempt = false,
        bool confirmedExecutionUnavailable = false,
        string? failureModule = null,
        string? failureCode = null,
        string? failureMessage = null)
        => new(
            false,
            response,
            message,
            feedVerified,
            feedNew,
            feedDownloaded,
            reelsVerified,
            reelsNew,
            reelsDownloaded,
            storiesVerified,
            storiesNew,
            storiesDownloaded,
            highlightsVerified,
            highlightsNew,
            highlightsDownloaded,
            false,
            moduleCompletedSuccessfully,
            hadSuccessfulMediaResponse,
            hadGlobalFailureCandidate,
            hadNonGlobalMediaOutcome,
            hadMediaAttempt,
            confirmedExecutionUnavailable,
            failureModule,
            failureCode,
            failureMessage);
}

/// <summary>
/// Immutable notice naming the profile, the module and the failure code and message, with a count
/// of consecutive profiles.
/// </summary>
public sealed record ExecutionAutoPauseNotification(
    long ProfileId,
    string Username,
    string Module,
    string Code,
    string Message,
    int ConsecutiveProfiles);
