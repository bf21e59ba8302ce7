/*
 * Turns the asset rows that a module's repository lists for a profile into download jobs, fetches
 * the pending and failed ones in order, and writes each outcome back to its row. The module entry
 * points share Jobs, which builds each file name and page link, and RunAsync, which checks pause
 * and cancellation, holds a central lease for the media's identity and skips media already held
 * elsewhere. TransferAsync settles name clashes, hands the transfer to the video transfer with an
 * atomic-write callback, and turns outcomes and failures into the statuses that Mark writes. A
 * conflict answer given for all holds across calls until BeginExecution clears it.
 */
using System.Net;
using sytaRex.Application;
using sytaRex.Core;
using static sytaRex.Infrastructure.StandaloneMediaDownloadService;

namespace sytaRex.Infrastructure;

/// <summary>
/// Downloads the assets that a run recorded for a profile into the profile's folder under the
/// download base directory, one file at a time, and writes each outcome back to the module's
/// repository. A name already taken in the folder is settled through the file-conflict prompt;
/// video goes through the same progressive/DASH selection as the standalone downloads.
/// </summary>
public sealed class FeedMediaDownloadService
{
    private readonly FeedRepository _feed;
    private readonly ReelsRepository _reels;
    private readonly StoriesRepository _stories;
    private readonly HighlightsRepository _highlights;
    /// <summary>
    /// A cross-module record of media identities, used to hold one download of the same media at a
    /// time and to skip copies.
    /// </summary>
    private readonly CentralMediaDownloads _central;
    private readonly DownloadSettingsService _settings;
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Given the clashing path, it returns an action and whether that action applies to all later
    /// clashes.
    /// </summary>
    private readonly Func<string, CancellationToken, Task<FileConflictDecision>> _resolveFileConflict;
    /// <summary>
    /// Optional; when null, no video observation is made and no context is captured.
    /// </summary>
    private readonly InstagramDiagnosticsRepository? _diagnostics;
    private readonly ILicenseGuard _licenseGuard;
    private readonly MediaVideoTransfer _videoTransfer;
    /// <summary>
    /// Guards _conflictForAll, which DecideConflictAsync reads and writes around an awaited
    /// callback.
    /// </summary>
    private readonly object _conflictSync = new();
    /// <summary>
    /// A decision taken with "apply to all" answers every later conflict of the same execution.
    /// </summary>
    private FileConflictAction? _conflictForAll;

    public FeedMediaDownloadService(FeedRepository feedRepository, DownloadSettingsService settings, HttpClient httpClient,
        Func<string, CancellationToken, Task<FileConflictDecision>> resolveFileConflict, InstagramDiagnosticsRepository? diagnostics = null,
        ILicenseGuard? licenseGuard = null, IMediaVideoMuxer? videoMuxer = null, HttpClient? dashHttpClient = null,
        Func<string, MediaVideoTrack, bool, CancellationToken, Task>? progressiveVideoValidator = null)
    {
        _feed = feedRepository;
        // The other modules' tables live in the same database as the feed.
        _reels = new ReelsRepository(feedRepository.DatabasePath);
        _stories = new StoriesRepository(feedRepository.DatabasePath);
        _highlights = new HighlightsRepository(feedRepository.DatabasePath);
        _central = new CentralMediaDownloads(feedRepository.DatabasePath);
        _settings = settings;
        _httpClient = httpClient;
        _resolveFileConflict = resolveFileConflict;
        _diagnostics = diagnostics;
        _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
        // The muxer defaults to ffmpeg, and DASH requests fall back to the main HTTP client.
        _videoTransfer = new(videoMuxer ?? new FfmpegMediaVideoMuxer(null), dashHttpClient ?? httpClient, progressiveVideoValidator);
    }

    /// <summary>
    /// Called before a Green or Blue run starts: the run's downloads need the download right, and
    /// an "apply to all" answer from an earlier run no longer holds.
    /// </summary>
    public void BeginExecution()
    {
        // Demand throws on refusal, so in that case the remembered answer is not cleared.
        _licenseGuard.Demand(LicensedOperation.Downloads);
        lock (_conflictSync) _conflictForAll = null;
    }

    /// <summary>
    /// Only stories use the refresh list, so the feed, reels and highlights entry points drop it.
    /// </summary>
    internal async Task<FeedDownloadBatchResult> DownloadFeedAsync(Profile profile, CancellationToken cancellationToken, Func<bool>? pauseRequested = null)
        => (await RunAsync(profile, Jobs(profile, DownloadModule.Feed), cancellationToken, pauseRequested)).Batch;

    internal async Task<FeedDownloadBatchResult> DownloadReelsAsync(Profile profile, CancellationToken cancellationToken, Func<bool>? pauseRequested = null)
        => (await RunAsync(profile, Jobs(profile, DownloadModule.Reels), cancellationToken, pauseRequested)).Batch;

    internal async Task<FeedDownloadBatchResult> DownloadHighlightsAsync(Profile profile, CancellationToken cancellationToken, Func<bool>? pauseRequested = null)
        => (await RunAsync(profile, Jobs(profile, DownloadModule.Highlights), cancellationToken, pauseRequested)).Batch;

    /// <summary>
    /// A story whose link answers 403, 404 or 410 has expired its URL rather than failed: it is
    /// marked refresh_required and named in RefreshRequiredStoryPks so the caller can read it again.
    /// </summary>
    internal async Task<StoryDownloadBatchResult> DownloadStoriesAsync(Profile profile, CancellationToken cancellationToken, Func<bool>? pauseRequested = null)
    {
        // Story identifiers whose links expired come back beside the batch counts.
        var (batch, refresh) = await RunAsync(profile, Jobs(profile, DownloadModule.Stories), cancellationToken, pauseRequested);
        return new(batch.DownloadedFiles, batch.PauseRequested, refresh, batch.ProfileCancelled) { Issues = batch.Issues };
    }

    /// <summary>
    /// Downloads the one asset a retry refreshed. Its callers demand the download right for the
    /// profile before they refresh the asset.
    /// </summary>
    internal async Task<FeedDownloadBatchResult> DownloadRetryAssetAsync(Profile profile, DownloadModule module, long assetRowId, CancellationToken cancellationToken)
        => (await RunAsync(profile, Jobs(profile, module).Where(job => job.Row == assetRowId), cancellationToken, null)).Batch;

    /// <summary>
    /// One asset row from any module in a common shape: Row is the asset row id, Status its stored
    /// download state, and RecordedPath the path stored when it was last downloaded.
    /// </summary>
    private sealed record Job(DownloadModule Module, long Row, string Status, string? RecordedPath, string Type, string Url,
        string FileName, string MediaPk, string AssetId, string? Reference, int? Position, bool IsCarousel, string InstagramUrl,
        MediaVideoPlan? Plan, MediaVideoSources? Sources);

    /// <summary>
    /// Skipped comes from an ignored conflict, Cancelled from a cancel answer, and RefreshRequired
    /// from an expired story link.
    /// </summary>
    private enum Outcome { Downloaded, Skipped, Cancelled, Failed, RefreshRequired }

    private IEnumerable<Job> Jobs(Profile profile, DownloadModule module)
    {
        // The normalized username leads every file name.
        var user = InstagramUsernameInput.Normalize(profile.Username);
        // Only the "video" type gets mp4; every other type is saved as jpg.
        static string Extension(string type) => type == "video" ? "mp4" : "jpg";
        // A carousel post image at Position 1 is named user_POST_, the cleaned shortcode, then
        // _02.jpg; a reel gets a suffix only when its Position is above 0. Stories are named by
        // story pk and highlights by both pks. Reels take MediaPk + ":video" as the asset id, and
        // a null highlight URL becomes empty.
        return module switch
        {
            DownloadModule.Feed => _feed.ListAssetsForDownload(profile.Id).Select(a => new Job(module, a.AssetRowId, a.DownloadStatus,
                a.DownloadPath, a.Type, a.Url, $"{user}_POST_{SafeSegment(a.Shortcode)}{(a.IsCarousel ? $"_{a.Position + 1:00}" : "")}.{Extension(a.Type)}",
                a.MediaPk, a.AssetId, a.Shortcode, a.Position, a.IsCarousel, $"https://www.instagram.com/p/{a.Shortcode}/", a.VideoPlan, a.VideoSources)),
            DownloadModule.Reels => _reels.ListAssetsForDownload(profile.Id).Select(a => new Job(module, a.AssetRowId, a.DownloadStatus,
                a.DownloadPath, a.Type, a.Url, $"{user}_REEL_{SafeSegment(a.Shortcode)}{(a.Position > 0 ? $"_{a.Position + 1:00}" : "")}.{Extension(a.Type)}",
                a.MediaPk, a.MediaPk + ":video", a.Shortcode, a.Position, false, $"https://www.instagram.com/reel/{a.Shortcode}/", a.VideoPlan, a.VideoSources)),
            DownloadModule.Stories => _stories.ListAssetsForDownload(profile.Id).Select(a => new Job(module, a.AssetRowId, a.DownloadStatus,
                a.DownloadPath, a.Type, a.Url, $"{user}_STORY_{SafeSegment(a.StoryPk)}.{Extension(a.Type)}", a.StoryPk, a.StoryPk, null, null, false,
                $"https://www.instagram.com/stories/{profile.Username}/{a.StoryPk}/", a.VideoPlan, a.VideoSources)),
            _ => _highlights.ListAssetsForDownload(profile.Id).Select(a => new Job(module, a.AssetRowId, a.DownloadStatus,
                a.DownloadPath, a.Type, a.Url ?? "", $"{user}_HIGHLIGHT_{SafeSegment(a.HighlightPk)}_{SafeSegment(a.MediaPk)}.{Extension(a.Type)}",
                a.MediaPk, a.MediaPk, a.HighlightPk, null, false,
                $"https://www.instagram.com/stories/highlights/{a.HighlightPk}/?story_media_id={a.MediaPk}", a.VideoPlan, a.VideoSources))
        };
    }

    private async Task<(FeedDownloadBatchResult Batch, IReadOnlyList<string> Refresh)> RunAsync(Profile profile, IEnumerable<Job> jobs,
        CancellationToken cancellationToken, Func<bool>? pauseRequested)
    {
        // The folder is resolved once per batch and only created when a transfer starts.
        var folder = ProfileFolder(profile.Username);
        InstagramDiagnosticsContext? context = null;
        // A failed context capture is ignored and null is passed on.
        try { context = _diagnostics?.CaptureContext(); } catch { }
        var downloaded = 0;
        var issues = new List<MediaDownloadIssue>();
        var refresh = new List<string>();
        // Only pending and failed assets are fetched: downloaded and ignored ones are settled, and
        // a refresh_required or expired one needs a new link first.
        foreach (var job in jobs.Where(job => job.Status is "pending" or "failed").ToArray())
        {
            // Pause is checked before each job; the batch returns flagged as paused with the count
            // so far, and the jobs left keep their status.
            if (pauseRequested?.Invoke() == true)
                return (new(downloaded, true) { Issues = issues }, refresh);
            // Cancellation between jobs leaves this method as an exception rather than a result.
            cancellationToken.ThrowIfCancellationRequested();
            var pk = _central.FindIdentity(job.Module, job.Row);
            // The lease stays held for the rest of the iteration, transfer included, so two
            // downloads of the same identity do not run at once.
            using var lease = await _central.AcquireAsync(pk, cancellationToken);
            // The same media downloaded earlier under another module or profile is recorded as a
            // skip instead of a second copy.
            if (_central.AvoidDownload(job.Module, job.Row, pk)) continue;
            // Only a Cancel answer to a conflict ends the batch early, marking it
            // profile-cancelled.
            var (outcome, issue) = await TransferAsync(profile, folder, job, context, cancellationToken);
            if (outcome == Outcome.Downloaded) downloaded++;
            else if (outcome == Outcome.Cancelled) return (new(downloaded, false, true) { Issues = issues }, refresh);
            else if (outcome == Outcome.RefreshRequired) refresh.Add(job.MediaPk);
            // Issues come only from transfer failures, expired stories included.
            if (issue is not null) issues.Add(issue);
        }
        return (new(downloaded, false) { Issues = issues }, refresh);
    }

    private async Task<(Outcome, MediaDownloadIssue?)> TransferAsync(Profile profile, string folder, Job job,
        InstagramDiagnosticsContext? context, CancellationToken cancellationToken)
    {
        // The planned path may change below if the name is already taken.
        var path = Path.Combine(folder, job.FileName);
        var file = FileDownloadObservation.Begin(_diagnostics, context, job.Module.ToString(), profile.InstagramPk, profile.Username,
            job.Type, job.Reference, job.MediaPk, job.AssetId, job.Row, job.Position, job.Reference, path, job.Url);
        // Video observation exists only with diagnostics; either observation may be null, hence
        // the null-conditional calls.
        var video = _diagnostics is null ? null : VideoDownloadObservation.Begin(_diagnostics, context, job.Type, job.Module.ToString(),
            profile.InstagramPk, profile.Username, job.MediaPk, job.AssetId, job.Position, path, job.Plan, job.Sources, job.Url);
        file?.Correlate(video);
        // A file this asset wrote before is replaced; any other file of that name is a conflict.
        var overwrite = File.Exists(path) && string.Equals(job.RecordedPath, path, StringComparison.OrdinalIgnoreCase);
        // Any other file at the name needs a decision before anything is written.
        if (File.Exists(path) && !overwrite)
        {
            file?.Existing(path);
            var decision = await DecideConflictAsync(path, cancellationToken);
            switch (decision.Action)
            {
                case FileConflictAction.Ignore:
                    // Marking the row ignored takes it out of later batches, which fetch only
                    // pending and failed rows.
                    Mark(job, "ignored", null, 0, null);
                    file?.Target(path, false, true, false);
                    file?.Finish("skipped", "file_conflict_ignore");
                    video?.Finish("existing", "file_conflict_ignore");
                    return (Outcome.Skipped, null);
                case FileConflictAction.Cancel:
                    // The row's status is left unchanged, so the asset is tried again in a later
                    // run.
                    file?.Target(path, false, false, true);
                    file?.Finish("stopped", "file_conflict_cancel");
                    video?.Finish("cancelled", "file_conflict_cancel");
                    return (Outcome.Cancelled, null);
                case FileConflictAction.Overwrite:
                    overwrite = true;
                    break;
                default:
                    // Any other answer keeps both files by writing under the first free numbered
                    // name.
                    path = FreeName(path);
                    break;
            }
            file?.Target(path, overwrite, false, false);
        }
        try
        {
            Directory.CreateDirectory(folder);
            // For video, the stored plan is used or one is built from the sources; other types
            // pass no plan. The callback writes atomically and replaces only when overwrite is
            // set.
            var bytes = await _videoTransfer.DownloadAsync(job.Url, job.Type == "video" ? job.Plan ?? VideoSourceSelection.CreatePlan(job.Sources!, job.Url) : null!,
                path, overwrite, cancellationToken,
                (url, output, replace, token, validate) => DownloadAtomicAsync(_httpClient, url, output, replace, token, validate),
                video, file, job.Sources);
            Mark(job, "downloaded", path, bytes, null);
            file?.Written(bytes);
            // The method is reported as progressive unless the video observation recorded another.
            file?.Finish("success", "downloaded", bytes, null, video?.CompletedMethod ?? "progressive");
            video?.Finish("completed");
            return (Outcome.Downloaded, null);
        }
        catch (OperationCanceledException error) when (cancellationToken.IsCancellationRequested)
        {
            file?.Finish("cancelled", "cancellation");
            video?.Finish("cancelled", null, error);
            throw;
        }
        catch (Exception error) when (error is HttpRequestException or IOException or OperationCanceledException or UnauthorizedAccessException)
        {
            // Non-HTTP errors have no status, and the message then carries the exception text.
            var status = (error as HttpRequestException)?.StatusCode;
            var message = status is { } code ? $"HTTP {(int)code} ({code}) ao baixar a mídia." : "Falha ao baixar a mídia: " + error.Message;
            // Only stories treat 403, 404 or 410 as an expired link; feed, reels and highlights
            // record those as plain failures.
            var expired = job.Module == DownloadModule.Stories && status is HttpStatusCode.Forbidden or HttpStatusCode.NotFound or HttpStatusCode.Gone;
            // A failed row is fetched again by the next batch, while a refresh_required one waits
            // for a new link.
            Mark(job, expired ? "refresh_required" : "failed", null, 0, message);
            // A progressive video validation failure is reported apart from other transfer
            // failures.
            file?.Finish("failed", error is ProgressiveVideoValidationException ? "progressive_validation_failed" : "transfer_failed", null, (int?)status);
            video?.Finish("failed", null, error);
            return (expired ? Outcome.RefreshRequired : Outcome.Failed, new MediaDownloadIssue("media_download_failed", message, job.InstagramUrl,
                job.Row, job.Position, job.Type, (int?)status, job.IsCarousel, message));
        }
    }

    private async Task<FileConflictDecision> DecideConflictAsync(string path, CancellationToken cancellationToken)
    {
        // A remembered answer is returned flagged as apply-to-all, without calling the resolver
        // again.
        lock (_conflictSync)
            if (_conflictForAll is { } remembered) return new(remembered, true);
        // The resolver is awaited outside the lock, since a lock cannot be held across an await.
        var decision = await _resolveFileConflict(path, cancellationToken);
        if (decision.ApplyToAll)
            lock (_conflictSync) _conflictForAll = decision.Action;
        return decision;
    }

    private void Mark(Job job, string status, string? path, long size, string? error)
    {
        // Any module other than Feed, Reels or Stories falls to the highlights repository, and any
        // status other than those matched marks the row failed with the error text.
        switch (job.Module, status)
        {
            case (DownloadModule.Feed, "downloaded"): _feed.MarkAssetDownloaded(job.Row, path!, size); break;
            case (DownloadModule.Feed, "ignored"): _feed.MarkAssetIgnored(job.Row); break;
            case (DownloadModule.Feed, _): _feed.MarkAssetFailed(job.Row, error!); break;
            case (DownloadModule.Reels, "downloaded"): _reels.MarkAssetDownloaded(job.Row, path!, size); break;
            case (DownloadModule.Reels, "ignored"): _reels.MarkAssetIgnored(job.Row); break;
            case (DownloadModule.Reels, _): _reels.MarkAssetFailed(job.Row, error!); break;
            case (DownloadModule.Stories, "downloaded"): _stories.MarkAssetDownloaded(job.Row, path!, size); break;
            case (DownloadModule.Stories, "ignored"): _stories.MarkAssetIgnored(job.Row); break;
            case (DownloadModule.Stories, "refresh_required"): _stories.MarkAssetRefreshRequired(job.Row, error!); break;
            case (DownloadModule.Stories, _): _stories.MarkAssetFailed(job.Row, error!); break;
            case (_, "downloaded"): _highlights.MarkAssetDownloaded(job.Row, path!, size); break;
            case (_, "ignored"): _highlights.MarkAssetIgnored(job.Row); break;
            default: _highlights.MarkAssetFailed(job.Row, error!); break;
        }
    }

    /// <summary>
    /// The profile folder is the normalized username under the download base directory, the same
    /// folder the gallery lists and "open folder" shows.
    /// </summary>
    private string ProfileFolder(string username) =>
        Path.Combine(Path.GetFullPath(_settings.GetDownloadBaseDirectory()), InstagramUsernameInput.Normalize(username));

    /// <summary>
    /// "name.jpg" becomes "name (1).jpg", then "name (2).jpg", until a free name is found.
    /// </summary>
    private static string FreeName(string path)
    {
        // The path always comes from Path.Combine with the profile folder, so a directory is
        // present.
        var directory = Path.GetDirectoryName(path)!;
        var stem = Path.GetFileNameWithoutExtension(path);
        var extension = Path.GetExtension(path);
        // There is no upper bound: with name.jpg and name (1).jpg taken, the first free name is
        // name (2).jpg.
        for (var index = 1; ; index++)
        {
            var candidate = Path.Combine(directory, $"{stem} ({index}){extension}");
            if (!File.Exists(candidate)) return candidate;
        }
    }
}
