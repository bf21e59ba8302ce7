using System.Text.Json;
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The part every module of a profile run shares: read what Instagram holds and commit it
/// (discover), download what is pending, report both as activity, and turn failures into a
/// result. A download that fails leaves one media_download_incomplete error per module, which the
/// retry reaches; a failed read is recorded under the module with its code.
/// </summary>
internal static class ModuleExecution
{
    /// <summary>
    /// Codes that tell of the session, the bridge or the network rather than of one profile.
    /// </summary>
    internal static bool IsGlobal(string code) => code is "rate_limited" or "network_error" or "bridge_disconnected"
        or "extension_disconnected" or "instagram_tab_not_found" or "not_logged_in" or "session_invalid" or "account_mismatch";

    /// <summary>
    /// Codes after which no profile of the run can be read.
    /// </summary>
    internal static bool IsUnavailable(string code) => code is "not_logged_in" or "session_invalid" or "account_mismatch";

    internal static string Code(Exception error) => error switch
    {
        InstagramProfileException profile => profile.Code,
        InstagramAccountDetectionException detection => detection.Code,
        FeedCursorException or ReelsCursorException => "pagination_inconsistent",
        HttpRequestException or IOException => "network_error",
        _ => "invalid_response"
    };

    /// <param name="discover">Reads and commits; reports (verified, new, highlight title) as it goes and
    /// answers false when it stopped for a pause.</param>
    /// <param name="unresolved">Whether the module still has media that did not download.</param>
    internal static async Task<QueueItemExecutionResult> RunAsync(ExecutionStage stage, Profile profile, ProfileRepository profiles,
        InstagramAccountRepository accounts, ProfileExecutionErrorRepository errors, InstagramDiagnosticsRepository? diagnostics,
        Action<ExecutionActivity>? activity, CancellationToken cancellationToken,
        Func<string, Action<int, int, string?>, Task<bool>> discover, Func<string, Task<FeedDownloadBatchResult>> download,
        Func<bool> unresolved, Action? discoveryFailed = null)
    {
        var module = stage.ToString();
        var accountPk = accounts.GetActive() is { Status: InstagramAccountStatus.Connected, InstagramPk: { Length: > 0 } pk } ? pk : null;
        int verified = 0, inserted = 0, downloaded = 0;
        QueueItemExecutionResult Counted(QueueItemExecutionResult result) => stage switch
        {
            ExecutionStage.Feed => result with { FeedVerified = verified, FeedNew = inserted, FeedDownloaded = downloaded },
            ExecutionStage.Reels => result with { ReelsVerified = verified, ReelsNew = inserted, ReelsDownloaded = downloaded },
            ExecutionStage.Stories => result with { StoriesVerified = verified, StoriesNew = inserted, StoriesDownloaded = downloaded },
            _ => result with { HighlightsVerified = verified, HighlightsNew = inserted, HighlightsDownloaded = downloaded }
        };
        ExecutionActivity Activity(string request, int v, int n, int d, string? title = null) => stage switch
        {
            ExecutionStage.Feed => new(stage, request, FeedVerifiedDelta: v, FeedNewDelta: n, FeedDownloadedDelta: d),
            ExecutionStage.Reels => new(stage, request, ReelsVerifiedDelta: v, ReelsNewDelta: n, ReelsDownloadedDelta: d),
            ExecutionStage.Stories => new(stage, request, StoriesVerifiedDelta: v, StoriesNewDelta: n, StoriesDownloadedDelta: d),
            _ => new(stage, request, HighlightsVerifiedDelta: v, HighlightsNewDelta: n, HighlightsDownloadedDelta: d, CurrentHighlightTitle: title)
        };
        // The run's own numbers go to diagnostics, where a profile's last summary can be rebuilt
        // from; a diagnostics failure never stops the run.
        QueueItemExecutionResult Finish(QueueItemExecutionResult result, string state, int failed = 0)
        {
            try
            {
                diagnostics?.RecordModuleResult(new(Guid.NewGuid().ToString("N"), accountPk, profile.InstagramPk, module, state,
                    result.FailureCode ?? result.LastResponse, DateTimeOffset.UtcNow, null, verified, inserted, null, downloaded, null, failed, null));
            }
            catch { }
            return Counted(result);
        }
        activity?.Invoke(Activity("Get" + module, 0, 0, 0));
        try
        {
            if (accountPk is null)
                throw new InstagramProfileException("not_logged_in", "Selecione uma conta conectada do Instagram.");
            var discovered = await discover(accountPk, (v, n, title) =>
            {
                verified += v;
                inserted += n;
                activity?.Invoke(Activity("Get" + module, v, n, 0, title));
            });
            if (!discovered)
                return Finish(QueueItemExecutionResult.PauseWith("paused"), "paused");
            activity?.Invoke(Activity("Download" + module, 0, 0, 0));
            var batch = await download(accountPk);
            downloaded = batch.DownloadedFiles;
            if (downloaded > 0) activity?.Invoke(Activity("Download" + module, 0, 0, downloaded));
            var now = DateTimeOffset.UtcNow.ToString("O");
            if (batch.Issues.Count > 0)
            {
                // One open error per module: the earlier one is closed and the new one lists every
                // file still missing from this batch.
                errors.AcknowledgeMediaDownloadIncomplete(profile.Id, module, now);
                var statuses = batch.Issues.Select(issue => issue.HttpStatus).Distinct().ToArray();
                errors.Record(profile.Id, module, "media_download_incomplete",
                    $"{batch.Issues.Count} mídia(s) de {module} não foram baixadas.",
                    string.Join(Environment.NewLine, batch.Issues.Select(issue => $"{issue.InstagramUrl} {issue.Message}")),
                    statuses.Length == 1 ? statuses[0] : null, module);
                profiles.ReconcileExecutionErrors(profile.Id);
            }
            else if (!unresolved())
            {
                errors.AcknowledgeMediaDownloadIncomplete(profile.Id, module, now);
            }
            if (batch.PauseRequested)
                return Finish(QueueItemExecutionResult.PauseWith("paused", hadSuccessfulMediaResponse: downloaded > 0), "paused");
            if (batch.ProfileCancelled)
                return Finish(QueueItemExecutionResult.AdvanceWith("download_cancelled", stopCurrentProfile: true,
                    hadSuccessfulMediaResponse: downloaded > 0, failureModule: module, failureCode: "download_cancelled"), "stopped");
            return Finish(QueueItemExecutionResult.AdvanceWith(batch.Issues.Count == 0 ? "ok" : "media_download_incomplete",
                moduleCompletedSuccessfully: batch.Issues.Count == 0, hadSuccessfulMediaResponse: downloaded > 0,
                hadNonGlobalMediaOutcome: batch.Issues.Count > 0, hadMediaAttempt: downloaded + batch.Issues.Count > 0,
                failureModule: batch.Issues.Count == 0 ? null : module,
                failureCode: batch.Issues.Count == 0 ? null : "media_download_incomplete"), "completed", batch.Issues.Count);
        }
        catch (InitialDownloadPausedException)
        {
            return Finish(QueueItemExecutionResult.PauseWith("paused"), "paused");
        }
        catch (Exception error) when (error is not (OperationCanceledException or LicenseAuthorizationException) &&
            error is InvalidOperationException or HttpRequestException or IOException or JsonException)
        {
            if (error is FeedCursorException or ReelsCursorException) discoveryFailed?.Invoke();
            var code = Code(error);
            errors.Record(profile.Id, module, code, error.Message, (error as InstagramProfileException)?.Diagnostic,
                (int?)(error as HttpRequestException)?.StatusCode, "Get" + module);
            profiles.ReconcileExecutionErrors(profile.Id);
            return Finish(QueueItemExecutionResult.AdvanceWith(code, error.Message, stopCurrentProfile: IsGlobal(code),
                hadGlobalFailureCandidate: IsGlobal(code), confirmedExecutionUnavailable: IsUnavailable(code),
                failureModule: module, failureCode: code, failureMessage: error.Message), "failed");
        }
    }

    /// <summary>
    /// Pages a Feed or Reels scan from its saved position to the boundary that commit reports.
    /// Without a new-movements cutoff, a profile added with an initial-download limit reads only
    /// the media its window holds (pages read to choose them are not asked for again), and the scan
    /// stops once it is past that window.
    /// </summary>
    /// <param name="commit">Commits one page under the cutoff, telling whether the initial window's
    /// boundary is passed; answers (verified, inserted, completed, next cursor).</param>
    internal static async Task<bool> PageAsync<TPage>(InitialProfileDownloads initialDownloads, long profileId, string module,
        string? cursor, string? source, NewMovementsModuleCutoff? cutoff, Func<string?, string?, Task<TPage>> fetch,
        Func<TPage, string?, InitialPage> describe, Func<TPage, string> sourceOf,
        Func<TPage, NewMovementsModuleCutoff?, bool, (int Verified, int Inserted, bool Completed, string? Next)> commit,
        Action<int, int, string?> counted, CancellationToken cancellationToken, Func<bool> pauseRequested)
    {
        var cache = new Dictionary<string, TPage>(StringComparer.Ordinal);
        InitialDownloadWindow? window = null;
        if (cutoff is null)
        {
            window = await initialDownloads.PreparePagedAsync(profileId, module, fetch, describe, cache, cancellationToken, pauseRequested);
            if (window is not null) cutoff = NewMovementsModuleCutoff.ForWindow(window);
        }
        var boundary = new InitialScanBoundary();
        while (true)
        {
            if (pauseRequested()) return false;
            cancellationToken.ThrowIfCancellationRequested();
            var page = cache.Remove(cursor ?? "", out var cached) ? cached : await fetch(cursor, source);
            var pastWindow = window is not null && boundary.Observe(describe(page, source).Media, window.OldestEligibleTime);
            var (verified, inserted, completed, next) = commit(page, cutoff, pastWindow);
            counted(verified, inserted, null);
            if (completed) return true;
            cursor = next;
            source = sourceOf(page);
        }
    }
}
