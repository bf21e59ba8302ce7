/*
 * Carries a snapshot of an ExecutionProgress: the request and last response text, a message, and
 * counts of feed, reel, story and highlight items verified, new and downloaded during the current
 * run.
 */
namespace sytaRex.Application;

public sealed record ProfileUpdateMetrics(
    string? Request,
    string? LastResponse,
    string? Message,
    int? FeedVerifiedThisRun,
    int? FeedNewThisRun,
    int? FeedDownloadedThisRun,
    int? ReelsVerifiedThisRun,
    int? ReelsNewThisRun,
    int? ReelsDownloadedThisRun,
    int? StoriesVerifiedThisRun,
    int? StoriesNewThisRun,
    int? StoriesDownloadedThisRun,
    int? HighlightsVerifiedThisRun,
    int? HighlightsNewThisRun,
    int? HighlightsDownloadedThisRun)
{
    /// <summary>
    /// Copies all fifteen progress values by position, in the record's parameter order; since the
    /// twelve counts share the type int?, a reordering on either side would compile yet silently
    /// swap counts.
    /// </summary>
    internal static ProfileUpdateMetrics From(ExecutionProgress progress) =>
        new(
            progress.Request,
            progress.LastResponse,
            progress.Message,
            progress.FeedVerifiedThisRun,
            progress.FeedNewThisRun,
            progress.FeedDownloadedThisRun,
            progress.ReelsVerifiedThisRun,
            progress.ReelsNewThisRun,
            progress.ReelsDownloadedThisRun,
            progress.StoriesVerifiedThisRun,
            progress.StoriesNewThisRun,
            progress.StoriesDownloadedThisRun,
            progress.HighlightsVerifiedThisRun,
            progress.HighlightsNewThisRun,
            progress.HighlightsDownloadedThisRun);
}
