/*
 * Runs one queue item. PrepareExecutionAsync reads and checks the profile and may return a result
 * that ends the item at once. Otherwise the four module services run in a fixed order and their
 * results are folded into one total. The loop stops at the first module that stops the profile or
 * does not advance the checkpoint, and FinishExecution runs only when the final total advances.
 */
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// Runs one queue item: the profile stage, then Feed, Reels, Stories and Highlights in that order
/// for the modules the run asked for. A pause inside a module keeps the item where it is, and a
/// resumed item starts again at the module it paused in.
/// </summary>
public sealed class ProfileExecutionService(ProfileUpdateService profileUpdate, FeedUpdateService feed, ReelsUpdateService reels,
    StoriesUpdateService stories, HighlightsUpdateService highlights)
{
    public async Task<QueueItemExecutionResult> ExecuteAsync(QueueItem item, CancellationToken cancellationToken, Func<bool> pauseRequested,
        Action<ExecutionActivity>? activityChanged, ExecutionStage? resumeStage, UpdateModules modules)
    {
        activityChanged?.Invoke(new(ExecutionStage.Profile, "GetProfile"));
        var (profile, stop) = await profileUpdate.PrepareExecutionAsync(item, cancellationToken);
        // When stop is null, PrepareExecutionAsync returns the reread profile, which the ! below
        // takes as present.
        if (stop is not null) return stop;
        return await ExecuteModulesAsync(profile!, cancellationToken, pauseRequested, activityChanged, resumeStage, modules);
    }

    /// <summary>
    /// What follows the profile stage, once the profile is read and the run's rights for it hold.
    /// </summary>
    internal async Task<QueueItemExecutionResult> ExecuteModulesAsync(Profile profile, CancellationToken cancellationToken,
        Func<bool> pauseRequested, Action<ExecutionActivity>? activityChanged, ExecutionStage? resumeStage, UpdateModules modules)
    {
        (ExecutionStage Stage, UpdateModules Flag, Func<Task<QueueItemExecutionResult>> Run)[] steps =
        [
            (ExecutionStage.Feed, UpdateModules.Feed, () => feed.ExecuteAsync(profile, cancellationToken, pauseRequested, activityChanged)),
            (ExecutionStage.Reels, UpdateModules.Reels, () => reels.ExecuteAsync(profile, cancellationToken, pauseRequested, activityChanged)),
            (ExecutionStage.Stories, UpdateModules.Stories, () => stories.ExecuteAsync(profile, cancellationToken, pauseRequested, activityChanged)),
            (ExecutionStage.Highlights, UpdateModules.Highlights, () => highlights.ExecuteAsync(profile, cancellationToken, pauseRequested, activityChanged)),
        ];
        // Only a module stage resumes; any other stage runs the item from its first module.
        var from = resumeStage is ExecutionStage.Feed or ExecutionStage.Reels or ExecutionStage.Stories or ExecutionStage.Highlights
            ? resumeStage.Value : ExecutionStage.Feed;
        // The seed is a successful advance with zero counts, so an item with no selected module,
        // or one resumed past every selected module, still returns ok.
        var total = QueueItemExecutionResult.AdvanceWith("ok", moduleCompletedSuccessfully: true);
        foreach (var (stage, flag, run) in steps)
        {
            // Compares the enum values, so a resumed item skips every step whose stage is below
            // the resume stage, and a module missing from the flags is skipped at any stage.
            if (!modules.HasFlag(flag) || stage < from) continue;
            // Checked before each module, so a pause between modules keeps the counts merged so
            // far.
            if (pauseRequested())
                return Merge(total, QueueItemExecutionResult.PauseWith("paused"));
            var result = await run();
            total = Merge(total, result);
            // A non-global read failure or a media_download_incomplete result leaves
            // stopCurrentProfile false and does not end the loop by itself. A global code such as
            // network_error, or a cancelled download, sets it and ends the loop.
            if (!result.AdvanceCheckpoint || result.StopCurrentProfile) break;
        }
        // The flag comes from the last merged result, so a total ending in a result that does not
        // advance skips FinishExecution.
        if (total.AdvanceCheckpoint) profileUpdate.FinishExecution(profile.Id);
        return total;
    }

    /// <summary>
    /// Counts add up and the Had flags OR together. AdvanceCheckpoint, LastResponse and
    /// StopCurrentProfile come from the latest result, while the failure fields keep the first one
    /// set. For example, Feed ending with media_download_incomplete and then Reels with
    /// network_error reports Feed as the failure module, with Reels deciding the checkpoint and the
    /// stop.
    /// </summary>
    private static QueueItemExecutionResult Merge(QueueItemExecutionResult total, QueueItemExecutionResult next) => total with
    {
        AdvanceCheckpoint = next.AdvanceCheckpoint,
        LastResponse = next.LastResponse,
        Message = next.Message ?? total.Message,
        FeedVerified = total.FeedVerified + next.FeedVerified,
        FeedNew = total.FeedNew + next.FeedNew,
        FeedDownloaded = total.FeedDownloaded + next.FeedDownloaded,
        ReelsVerified = total.ReelsVerified + next.ReelsVerified,
        ReelsNew = total.ReelsNew + next.ReelsNew,
        ReelsDownloaded = total.ReelsDownloaded + next.ReelsDownloaded,
        StoriesVerified = total.StoriesVerified + next.StoriesVerified,
        StoriesNew = total.StoriesNew + next.StoriesNew,
        StoriesDownloaded = total.StoriesDownloaded + next.StoriesDownloaded,
        HighlightsVerified = total.HighlightsVerified + next.HighlightsVerified,
        HighlightsNew = total.HighlightsNew + next.HighlightsNew,
        HighlightsDownloaded = total.HighlightsDownloaded + next.HighlightsDownloaded,
        StopCurrentProfile = next.StopCurrentProfile,
        ModuleCompletedSuccessfully = total.ModuleCompletedSuccessfully && next.ModuleCompletedSuccessfully,
        HadSuccessfulMediaResponse = total.HadSuccessfulMediaResponse || next.HadSuccessfulMediaResponse,
        HadGlobalFailureCandidate = total.HadGlobalFailureCandidate || next.HadGlobalFailureCandidate,
        HadNonGlobalMediaOutcome = total.HadNonGlobalMediaOutcome || next.HadNonGlobalMediaOutcome,
        HadMediaAttempt = total.HadMediaAttempt || next.HadMediaAttempt,
        ConfirmedExecutionUnavailable = total.ConfirmedExecutionUnavailable || next.ConfirmedExecutionUnavailable,
        FailureModule = total.FailureModule ?? next.FailureModule,
        FailureCode = total.FailureCode ?? next.FailureCode,
        FailureMessage = total.FailureMessage ?? next.FailureMessage,
        LicenseInterruptionCode = next.LicenseInterruptionCode ?? total.LicenseInterruptionCode
    };
}
