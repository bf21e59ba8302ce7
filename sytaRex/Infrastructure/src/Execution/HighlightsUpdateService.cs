/*
 * Supplies ModuleExecution.RunAsync with this module's discovery, its download call and its test
 * for unresolved assets, while RunAsync handles the account check, activity, error recording and
 * the download step. Discovery reads the tray once and loads the saved scan states. It then asks
 * the bridge for item details one group at a time and commits each highlight as soon as its
 * group's details arrive. A pause is honoured only between groups, so a group already requested is
 * committed in full before discovery returns false and RunAsync skips the download.
 */
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The Highlights module of a profile run: reads the tray through the bridge, then the items of
/// each highlight three at a time, chooses what to read again from what the last scan saved, and
/// commits each highlight through HighlightsRepository before downloading the pending assets.
/// </summary>
public sealed class HighlightsUpdateService(ProfileRepository profiles, InstagramAccountRepository accounts, IBrowserBridge bridge,
    HighlightsRepository highlights, FeedMediaDownloadService downloads, ProfileExecutionErrorRepository errors,
    InstagramDiagnosticsRepository? diagnostics = null)
{
    /// <summary>
    /// Tray entries per GetHighlightItemsBatchAsync call; with 7 highlights, Chunk yields groups of
    /// 3, 3 and 1, so three bridge requests.
    /// </summary>
    private const int HighlightsPerRequest = 3;
    private readonly ProfileRepository _profiles = profiles;
    private readonly InstagramAccountRepository _accounts = accounts;
    private readonly IBrowserBridge _bridge = bridge;
    private readonly HighlightsRepository _highlights = highlights;
    private readonly FeedMediaDownloadService _downloads = downloads;
    private readonly ProfileExecutionErrorRepository _errors = errors;
    private readonly InstagramDiagnosticsRepository? _diagnostics = diagnostics;

    /// <summary>
    /// No discoveryFailed callback is passed. An asset counts as unresolved while its status is
    /// pending, failed or refresh_required, and while any is, a clean download batch leaves the
    /// module's media_download_incomplete error open.
    /// </summary>
    internal Task<QueueItemExecutionResult> ExecuteAsync(Profile profile, CancellationToken cancellationToken,
        Func<bool> pauseRequested, Action<ExecutionActivity>? activity) =>
        ModuleExecution.RunAsync(ExecutionStage.Highlights, profile, _profiles, _accounts, _errors, _diagnostics,
            activity, cancellationToken,
            (accountPk, counted) => DiscoverAsync(profile, accountPk, counted, cancellationToken, pauseRequested),
            _ => _downloads.DownloadHighlightsAsync(profile, cancellationToken, pauseRequested),
            () => _highlights.ListAssetsForDownload(profile.Id).Any(asset => asset.DownloadStatus is "pending" or "failed" or "refresh_required"));

    private async Task<bool> DiscoverAsync(Profile profile, string accountPk, Action<int, int, string?> counted,
        CancellationToken cancellationToken, Func<bool> pauseRequested)
    {
        var tray = await _bridge.GetHighlightsAsync(profile.InstagramPk, accountPk, cancellationToken);
        InstagramMediaHistoryValidation.ValidateHighlightsTray(tray);
        var previous = _highlights.LoadScanStates(profile.Id);
        foreach (var batch in tray.Items.Chunk(HighlightsPerRequest))
        {
            if (pauseRequested()) return false;
            cancellationToken.ThrowIfCancellationRequested();
            var details = await _bridge.GetHighlightItemsBatchAsync(
                [.. batch.Select(summary => new InstagramHighlightItemsRequest(summary.HighlightPk, summary.Title))], accountPk, cancellationToken);
            foreach (var summary in batch)
            {
                // Each requested highlight must appear exactly once in the group's answer: a
                // missing one throws the probe error, and SingleOrDefault throws on a duplicate
                // pk, so either ends discovery.
                var detail = details.SingleOrDefault(item => item.HighlightPk == summary.HighlightPk)
                    ?? throw new InstagramProfileException("instagram_probe_failed", "O lote de Highlights não trouxe o destaque pedido.");
                // saved stays null for a highlight the last scan did not save.
                previous.TryGetValue(summary.HighlightPk, out var saved);
                var decision = HighlightScanPlanner.Decide(summary, saved, metadataPending: false);
                var commit = _highlights.Persist(profile.Id, summary, detail,
                    HighlightScanPlanner.SelectItems(detail.Items, summary, saved, decision));
                counted(commit.VerifiedItems, commit.InsertedItems, summary.Title);
            }
        }
        return true;
    }
}
