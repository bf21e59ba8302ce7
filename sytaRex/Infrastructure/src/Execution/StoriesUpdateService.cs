/*
 * Runs the Stories module through ModuleExecution.RunAsync with a discovery step, a download step
 * and a pending check. Discovery opens a run in StoriesRepository, reads all active stories in one
 * bridge call, persists them under that run id and reports verified and inserted counts. If the
 * read or the commit throws, the run is ended as Interrupted or Failed and the error is rethrown.
 * Downloading makes one pass, re-reads each story that pass flagged for refresh, then makes a
 * second pass and merges both results.
 */
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The Stories module of a profile run: reads the active stories through the bridge, commits them
/// through StoriesRepository under one discovery run, and downloads them. A story whose link has
/// expired is read again once; one that is gone is marked expired.
/// </summary>
public sealed class StoriesUpdateService(ProfileRepository profiles, InstagramAccountRepository accounts, IBrowserBridge bridge,
    StoriesRepository stories, FeedMediaDownloadService downloads, ProfileExecutionErrorRepository errors,
    InstagramDiagnosticsRepository? diagnostics = null)
{
    private readonly ProfileRepository _profiles = profiles;
    private readonly InstagramAccountRepository _accounts = accounts;
    private readonly IBrowserBridge _bridge = bridge;
    private readonly StoriesRepository _stories = stories;
    private readonly FeedMediaDownloadService _downloads = downloads;
    private readonly ProfileExecutionErrorRepository _errors = errors;
    private readonly InstagramDiagnosticsRepository? _diagnostics = diagnostics;

    internal Task<QueueItemExecutionResult> ExecuteAsync(Profile profile, CancellationToken cancellationToken,
        Func<bool> pauseRequested, Action<ExecutionActivity>? activity) =>
        ModuleExecution.RunAsync(ExecutionStage.Stories, profile, _profiles, _accounts, _errors, _diagnostics,
            activity, cancellationToken,
            async (accountPk, counted) =>
            {
                // The run id goes to Persist. If the read or the commit throws, it also goes to
                // EndDiscovery.
                var runId = _stories.StartDiscovery(profile.Id);
                try
                {
                    var result = await _bridge.GetStoriesAsync(profile.InstagramPk, accountPk, cancellationToken);
                    var commit = _stories.Persist(profile.Id, result, runId);
                    counted(commit.VerifiedStories, commit.InsertedStories, null);
                    return true;
                }
                catch (Exception error)
                {
                    // OperationCanceledException, and any type derived from it such as
                    // TaskCanceledException, marks the run Interrupted. Every other error marks it
                    // Failed, with the code that ModuleExecution.Code derives from the exception.
                    _stories.EndDiscovery(runId, error is OperationCanceledException ? MediaHistoryRunStatus.Interrupted : MediaHistoryRunStatus.Failed,
                        ModuleExecution.Code(error));
                    // Rethrowing lets RunAsync handle the error as well; this catch only closes
                    // the run record.
                    throw;
                }
            },
            accountPk => DownloadAsync(profile, accountPk, cancellationToken, pauseRequested),
            () => _stories.ListAssetsForDownload(profile.Id).Any(asset => asset.DownloadStatus is "pending" or "failed" or "refresh_required"));

    private async Task<FeedDownloadBatchResult> DownloadAsync(Profile profile, string accountPk, CancellationToken cancellationToken,
        Func<bool> pauseRequested)
    {
        var batch = await _downloads.DownloadStoriesAsync(profile, cancellationToken, pauseRequested);
        // No refresh happens when no story needs one, or when the first pass stopped for a pause
        // or a profile cancellation. In those cases the result is rebuilt from the first batch
        // alone.
        if (batch.RefreshRequiredStoryPks.Count == 0 || batch.PauseRequested || batch.ProfileCancelled)
            return new(batch.DownloadedFiles, batch.PauseRequested, batch.ProfileCancelled) { Issues = batch.Issues };
        foreach (var storyPk in batch.RefreshRequiredStoryPks)
        {
            try
            {
                // Each flagged story is read once more. A reply without an asset means the story
                // is no longer available, so it is marked expired instead of refreshed.
                var story = await _bridge.GetStoryMediaAsync(storyPk, accountPk, profile.InstagramPk, cancellationToken);
                if (story.Asset is null) _stories.MarkStoryExpired(profile.Id, storyPk, "Story não está mais disponível no Instagram.");
                else _stories.RefreshAsset(profile.Id, story);
            }
            catch (InstagramProfileException error)
            {
                // An InstagramProfileException marks only this story expired, using the error's
                // message, and the loop moves on. Other exception types leave the loop and
                // propagate.
                _stories.MarkStoryExpired(profile.Id, storyPk, error.Message);
            }
        }
        // The second pass picks up the refreshed assets. Its pause and cancel flags replace those
        // of the first pass, while file counts add up (3 from the first pass plus 1 from the
        // second gives 4) and issues are joined with the first pass's issues first.
        var again = await _downloads.DownloadStoriesAsync(profile, cancellationToken, pauseRequested);
        return new(batch.DownloadedFiles + again.DownloadedFiles, again.PauseRequested, again.ProfileCancelled)
        {
            Issues = [.. batch.Issues, .. again.Issues]
        };
    }
}
