/*
 * Runs the Reels module by handing ModuleExecution.RunAsync four callbacks: discovery, download, a
 * check for unresolved assets and scan abandonment. Discovery resumes a scan record kept by
 * ReelsRepository. If that scan has already finished, it returns at once. Otherwise
 * ModuleExecution.PageAsync pages through the bridge from the saved cursor and source, and each
 * page is committed by ReelsRepository.PersistPage. The download callback fetches reels through
 * FeedMediaDownloadService and then lets ReelsRepository close the download backfill.
 */
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The Reels module of a profile run: pages the profile's reels through the bridge from the saved
/// scan position, commits each page through ReelsRepository until a boundary, then downloads the
/// pending videos. The new-movements cutoff and the initial-download window apply as for the Feed.
/// </summary>
public sealed class ReelsUpdateService(ProfileRepository profiles, InstagramAccountRepository accounts, IBrowserBridge bridge,
    ReelsRepository reels, FeedMediaDownloadService downloads, ProfileExecutionErrorRepository errors,
    InstagramDiagnosticsRepository? diagnostics = null)
{
    private readonly ProfileRepository _profiles = profiles;
    private readonly InstagramAccountRepository _accounts = accounts;
    private readonly IBrowserBridge _bridge = bridge;
    private readonly ReelsRepository _reels = reels;
    private readonly FeedMediaDownloadService _downloads = downloads;
    private readonly ProfileExecutionErrorRepository _errors = errors;
    private readonly InstagramDiagnosticsRepository? _diagnostics = diagnostics;

    /// <summary>
    /// The task from ModuleExecution.RunAsync is returned directly. The unresolved-assets check and
    /// AbandonScan are passed as callbacks, so when they run is decided inside RunAsync, not here.
    /// </summary>
    internal Task<QueueItemExecutionResult> ExecuteAsync(Profile profile, CancellationToken cancellationToken,
        Func<bool> pauseRequested, Action<ExecutionActivity>? activity) =>
        ModuleExecution.RunAsync(ExecutionStage.Reels, profile, _profiles, _accounts, _errors, _diagnostics,
            activity, cancellationToken,
            (accountPk, counted) => DiscoverAsync(profile, accountPk, counted, cancellationToken, pauseRequested),
            async _ =>
            {
                var batch = await _downloads.DownloadReelsAsync(profile, cancellationToken, pauseRequested);
                // This runs after every download batch, including one stopped by a pause. The
                // repository decides from the pending assets it still holds whether the backfill
                // is finished.
                _reels.CompleteDownloadBackfillIfNoPending(profile.Id);
                return batch;
            },
            () => _reels.HasUnresolvedAssets(profile.Id),
            () => _reels.AbandonScan(profile.Id));

    private async Task<bool> DiscoverAsync(Profile profile, string accountPk, Action<int, int, string?> counted,
        CancellationToken cancellationToken, Func<bool> pauseRequested)
    {
        // GetOrStartScan yields the profile's saved scan or a new one. A run interrupted while
        // paging therefore resumes from scan.Cursor and scan.Source rather than from the first
        // page.
        var scan = _reels.GetOrStartScan(profile.Id);
        // A finished scan reports success without calling the bridge.
        if (scan.DiscoveryCompleted) return true;
        return await ModuleExecution.PageAsync(_reels.InitialDownloads, profile.Id, "reel", scan.Cursor, scan.Source,
            _reels.GetNewMovementsCutoff(profile.Id),
            (cursor, source) => _bridge.GetReelsPageAsync(profile.InstagramPk, accountPk, cursor, source, cancellationToken),
            InitialProfileDownloads.DescribeReels, page => page.Source,
            (page, cutoff, pastWindow) =>
            {
                // The false argument is passed to PersistPage as it stands, while cutoff and
                // pastWindow come from PageAsync for each page. Completed and NextCursor in the
                // returned tuple tell PageAsync whether to stop and where to continue.
                var result = _reels.PersistPage(profile.Id, page, false, cutoff, pastWindow);
                return (result.VerifiedReels, result.InsertedReels, result.Completed, result.NextCursor);
            },
            counted, cancellationToken, pauseRequested);
    }
}
