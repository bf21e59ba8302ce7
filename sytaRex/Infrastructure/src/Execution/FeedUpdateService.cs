using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The Feed module of a profile run: pages the profile's posts through the bridge from where the
/// last scan stopped, commits each page through FeedRepository until a boundary, then downloads the
/// assets still pending. New-movements profiles read only what their baseline did not hold, and a
/// profile added with an initial-download limit reads only the posts inside it.
/// </summary>
public sealed class FeedUpdateService(ProfileRepository profiles, InstagramAccountRepository accounts, IBrowserBridge bridge,
    FeedRepository feed, FeedMediaDownloadService downloads, ProfileExecutionErrorRepository errors,
    InstagramDiagnosticsRepository? diagnostics = null)
{
    private readonly ProfileRepository _profiles = profiles;
    private readonly InstagramAccountRepository _accounts = accounts;
    private readonly IBrowserBridge _bridge = bridge;
    private readonly FeedRepository _feed = feed;
    private readonly FeedMediaDownloadService _downloads = downloads;
    private readonly ProfileExecutionErrorRepository _errors = errors;
    private readonly InstagramDiagnosticsRepository? _diagnostics = diagnostics;

    internal Task<QueueItemExecutionResult> ExecuteAsync(Profile profile, CancellationToken cancellationToken,
        Func<bool> pauseRequested, Action<ExecutionActivity>? activity) =>
        ModuleExecution.RunAsync(ExecutionStage.Feed, profile, _profiles, _accounts, _errors, _diagnostics,
            activity, cancellationToken,
            (accountPk, counted) => DiscoverAsync(profile, accountPk, counted, cancellationToken, pauseRequested),
            async _ =>
            {
                var batch = await _downloads.DownloadFeedAsync(profile, cancellationToken, pauseRequested);
                _feed.CompleteDownloadBackfillIfNoPending(profile.Id);
                return batch;
            },
            () => _feed.ListUnresolvedShortcodes(profile.Id).Count > 0,
            () => _feed.AbandonScan(profile.Id));

    private async Task<bool> DiscoverAsync(Profile profile, string accountPk, Action<int, int, string?> counted,
        CancellationToken cancellationToken, Func<bool> pauseRequested)
    {
        var scan = _feed.GetOrStartScan(profile.Id);
        // The last run reached its boundary and stopped before downloading: only downloads remain.
        if (scan.DiscoveryCompleted) return true;
        return await ModuleExecution.PageAsync(_feed.InitialDownloads, profile.Id, "feed", scan.Cursor, scan.Source,
            _feed.GetNewMovementsCutoff(profile.Id),
            (cursor, source) => _bridge.GetFeedPageAsync(profile.InstagramPk, profile.Username, accountPk, cursor, source, cancellationToken),
            InitialProfileDownloads.DescribeFeed, page => page.Source,
            (page, cutoff, pastWindow) =>
            {
                var result = _feed.PersistPage(profile.Id, page, cutoff, false, pastWindow);
                return (result.VerifiedPosts, result.InsertedPosts, result.Completed, result.NextCursor);
            },
            counted, cancellationToken, pauseRequested);
    }
}
