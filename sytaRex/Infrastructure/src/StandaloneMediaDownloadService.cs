/*
 * Downloads standalone image and video assets into one directory, naming each file from the owner,
 * prefix, identity and position, and only while the license guard allows it. DownloadAsync builds
 * the target file list and passes it to DownloadFilesAsync. That method runs the items in parallel
 * under a per-path lock and a transfer-slot semaphore shared by every call on this instance. It
 * skips non-empty existing files and records diagnostics for each item. Bytes move through the
 * video transfer helper, which calls back into DownloadAtomicAsync to stream into a ".part" file
 * and then move it into place.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>Serviço público para baixar mídia baseada em URL (stories, reels, posts).</summary>
public sealed class StandaloneMediaDownloadService
{
    private DownloadSettingsService _settings;
    private HttpClient _httpClient;
    private InstagramDiagnosticsRepository? _diagnostics;
    internal const int MaxConcurrentDownloads = 20;
    /// <summary>
    /// Shared by every call on this instance, so no more than 20 transfers run at once even when
    /// several batches overlap, whatever concurrency each call requests.
    /// </summary>
    private readonly SemaphoreSlim _transferSlots = new(MaxConcurrentDownloads);
    /// <summary>
    /// Maps a final path, compared case-insensitively, to the completion source of the worker
    /// currently handling it, so two items targeting the same file run one after the other.
    /// </summary>
    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, TaskCompletionSource> _activePaths = new(StringComparer.OrdinalIgnoreCase);
    private readonly ILicenseGuard _licenseGuard;
    private readonly MediaVideoTransfer _videoTransfer;

    public StandaloneMediaDownloadService(DownloadSettingsService settings, HttpClient httpClient, ILicenseGuard? licenseGuard = null, InstagramDiagnosticsRepository? diagnostics = null, IMediaVideoMuxer? videoMuxer = null, HttpClient? dashHttpClient = null, Func<string, MediaVideoTrack, bool, CancellationToken, Task>? progressiveVideoValidator = null)
    {
        _settings = settings;
        _httpClient = httpClient;
        _diagnostics = diagnostics;
        _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
        _videoTransfer = new(videoMuxer ?? new FfmpegMediaVideoMuxer(null), dashHttpClient, progressiveVideoValidator);
    }

    /// <summary>
    /// Baixa itens de mídia independentes.
    /// </summary>
    public async Task<StandaloneDownloadResult> DownloadAsync(string ownerUsername, string prefix, string identity, IReadOnlyList<StandaloneAsset> assets, CancellationToken cancellationToken, string? profilePk = null, Action<StandaloneAsset, string>? progressiveValidationFailed = null)
    {
        var root = _settings.GetStandaloneDownloadDirectory();
        var owner = SafeOwner(ownerUsername);
        var files = assets.Select(asset =>
        {
            // Any type other than "video" (case-insensitive) is saved as jpg.
            var ext = string.Equals(asset.Type, "video", StringComparison.OrdinalIgnoreCase) ? "mp4" : "jpg";
            // The suffix appears only in batches of two or more; Position 0 gives "_01" and
            // Position 9 gives "_10", so owner "@user", prefix "STORY", identity "123" becomes
            // "user_STORY_123_01.mp4".
            var suffix = assets.Count > 1 ? $"_{asset.Position + 1:00}" : string.Empty;
            return new StandaloneDownloadFile(asset, identity, Path.Combine(root, $"{owner}_{SafeSegment(prefix)}_{SafeSegment(identity)}{suffix}.{ext}"), null);
        }).ToArray();
        return await DownloadFilesAsync(ownerUsername, prefix, root, files, MaxConcurrentDownloads, cancellationToken, profilePk, progressiveValidationFailed);
    }

    internal string ProfileDownloadRoot => _settings.GetDownloadBaseDirectory();

    internal async Task<StandaloneDownloadResult> DownloadFilesAsync(string ownerUsername, string prefix, string root, IReadOnlyList<StandaloneDownloadFile> files, int concurrency, CancellationToken cancellationToken, string? profilePk, Action<StandaloneAsset, string>? progressiveValidationFailed = null, Action<StandaloneDownloadFile, Exception>? failureObserved = null)
    {
        // Checking before the directory is created means a refused call leaves nothing on disk;
        // each item checks again once it holds a slot.
        DemandDownload(profilePk);
        Directory.CreateDirectory(root);
        var owner = SafeOwner(ownerUsername);
        var downloaded = 0;
        var existing = 0;
        InstagramDiagnosticsContext? context = null;
        // A failure to capture diagnostics context is swallowed, so it never blocks downloading.
        try { context = _diagnostics?.CaptureContext(); } catch { }
        ExceptionDispatchInfo? failure = null;

        await Parallel.ForEachAsync(files, new ParallelOptions { MaxDegreeOfParallelism = concurrency, CancellationToken = cancellationToken }, async (download, token) =>
        {
            var (asset, identity, finalPath, _) = download;
            var ownPath = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            // TryAdd fails while another worker owns the path; this worker waits for that owner to
            // finish, then retries. If the owner was removed between TryAdd and TryGetValue, the
            // loop simply retries.
            while (!_activePaths.TryAdd(finalPath, ownPath))
            {
                if (_activePaths.TryGetValue(finalPath, out var existingPath))
                    await existingPath.Task.WaitAsync(token);
            }
            try
            {
                // The slot is taken after the path lock and released in the inner finally, before
                // the path entry is removed.
                await _transferSlots.WaitAsync(token);
                try
                {
                DemandDownload(profilePk);
                // Videos use the supplied plan or build one from their sources and URL; other
                // assets pass a null plan to the transfer helper.
                var plan = asset.Type == "video" ? asset.VideoPlan ?? VideoSourceSelection.CreatePlan(asset.VideoSources, asset.Url) : null;
                var captureMethod = prefix switch
                {
                    "REEL" => "StandaloneReels",
                    "POST" => "StandaloneFeed",
                    "STORY" => "StandaloneStories",
                    "HIGHLIGHT" => "StandaloneHighlights",
                    _ => "Standalone"
                };
                var video = VideoDownloadObservation.Begin(_diagnostics, context, asset.Type, captureMethod, profilePk, ownerUsername, identity, asset.Id, asset.Position, finalPath, plan, asset.VideoSources, asset.Url);
                var file = FileDownloadObservation.Begin(_diagnostics, context, captureMethod, profilePk, ownerUsername ?? owner, asset.Type, identity, identity, asset.Id, 0, asset.Position, null, finalPath, asset.Url);
                file?.Correlate(video);
                try
                {
                    // Only a non-empty file counts as existing; a zero-length file is downloaded
                    // again and overwritten, since overwrite is passed as true.
                    if (File.Exists(finalPath) && new FileInfo(finalPath).Length > 0)
                    {
                        Interlocked.Increment(ref existing);
                        file?.Existing(finalPath);
                        file?.Finish("skipped", "file_already_exists");
                        video?.Finish("existing", "file_already_exists");
                    }
                    else
                    {
                        var bytes = await _videoTransfer.DownloadAsync(asset.Url, plan!, finalPath, true, token, (url, output, overwrite, transferToken, validate) => DownloadAtomicAsync(_httpClient, url, output, overwrite, transferToken, validate), video, file, asset.VideoSources);
                        Interlocked.Increment(ref downloaded);
                        file?.Written(bytes);
                        file?.Finish("success", "downloaded", bytes, null, video?.CompletedMethod ?? "progressive");
                        video?.Finish("completed");
                    }
                }
                catch (OperationCanceledException ex) when (token.IsCancellationRequested)
                {
                    file?.Finish("cancelled", "cancellation");
                    video?.Finish("cancelled", null, ex);
                    throw;
                }
                catch (Exception ex)
                {
                    // A status code is recorded only when the failure is an HttpRequestException
                    // that carries one.
                    file?.Finish("failed", ex is ProgressiveVideoValidationException ? "progressive_validation_failed" : "transfer_failed", null, (int?)((ex as HttpRequestException)?.StatusCode));
                    video?.Finish("failed", null, ex);
                    if (ex is ProgressiveVideoValidationException r) progressiveValidationFailed?.Invoke(asset, r.Code);
                    // License failures propagate and end the whole loop. Other failures go to
                    // failureObserved when one is given; otherwise only the first captured failure
                    // is kept and rethrown after every item finishes.
                    if (ex is LicenseAuthorizationException) throw;
                    if (failureObserved is not null) { failureObserved(download, ex); }
                    else { Interlocked.CompareExchange(ref failure, ExceptionDispatchInfo.Capture(ex), null); }
                }
                }
                finally { _transferSlots.Release(); }
            }
            finally
            {
                // The entry is removed before the completion source is signalled, so a waiter that
                // wakes and retries TryAdd can succeed.
                _activePaths.TryRemove(finalPath, out _);
                ownPath.TrySetResult();
            }
        });
        failure?.Throw();
        return new StandaloneDownloadResult(downloaded, existing, root);
    }

    private void DemandDownload(string? profilePk)
    {
        _licenseGuard.Demand(LicensedOperation.DownloadMedia, profilePk);
        var status = _licenseGuard.Status;
        // On the Trial plan the profile key must be non-blank, contain only ASCII digits and match
        // TrialProfilePk exactly; for example, "12a" or a different number throws
        // trial_profile_mismatch.
        if (status.Plan == "Trial" && (string.IsNullOrWhiteSpace(profilePk) || profilePk.Any(c => c is < '0' or > '9') || !string.Equals(profilePk, status.TrialProfilePk, StringComparison.Ordinal)))
            throw new LicenseAuthorizationException("trial_profile_mismatch");
    }

    internal static async Task<long> DownloadAtomicAsync(HttpClient httpClient, string url, string finalPath, bool overwriteFinal, CancellationToken cancellationToken, MediaVideoTransfer.ValidatePart? validate)
    {
        // Any leftover part file is deleted first, because the FileStream below uses
        // FileMode.CreateNew and would fail if the file already existed.
        var part = finalPath + ".part";
        if (File.Exists(part)) File.Delete(part);
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Referrer = new("https://www.instagram.com/");
            request.Headers.Accept.ParseAdd("*/*");
            // ResponseHeadersRead lets the status and range headers be checked before any of the
            // body is streamed.
            using var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            response.EnsureSuccessStatusCode();
            // REEL-3: progressivo nunca trata Range aceito nem byte-range parcial
            // como arquivo completo. Aborte antes do download do corpo.
            if (validate is not null && (response.StatusCode == HttpStatusCode.PartialContent || response.Content.Headers.ContentRange is not null))
                throw new ProgressiveVideoValidationException("length_mismatch");
            await using (var input = await response.Content.ReadAsStreamAsync(cancellationToken))
            await using (var output = new FileStream(part, FileMode.CreateNew, FileAccess.Write, FileShare.None, 128 * 1024, FileOptions.Asynchronous | FileOptions.SequentialScan))
            {
                await input.CopyToAsync(output, cancellationToken);
                await output.FlushAsync(cancellationToken);
            }
            var size = new FileInfo(part).Length;
            // With a validator, the part file's size and the declared Content-Length are handed to
            // it. Without one, only an empty body is rejected.
            if (validate is not null)
            {
                await validate(part, size, response.Content.Headers.ContentLength, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
            }
            else if (size <= 0) throw new IOException("O arquivo recebido ficou vazio.");
            // The final path is written only after the full copy succeeds. On any exception, the
            // finally block removes the part file.
            File.Move(part, finalPath, overwriteFinal);
            return size;
        }
        finally { if (File.Exists(part)) File.Delete(part); }
    }

    private static string SafeOwner(string owner)
        => string.IsNullOrWhiteSpace(owner) ? "_unknown" : SafeSegment(owner.Trim().TrimStart('@'));

    internal static string SafeSegment(string value)
    {
        // Invalid file-name characters and control characters become '_' and trailing dots are
        // trimmed, so "a/b." becomes "a_b". A result that ends up blank becomes "_", and anything
        // longer than 100 characters is cut to its first 100.
        var safe = new string(value.Trim().Select(c => Path.GetInvalidFileNameChars().Contains(c) || char.IsControl(c) ? '_' : c).ToArray()).TrimEnd('.');
        if (string.IsNullOrWhiteSpace(safe)) return "_";
        return safe.Length <= 100 ? safe : safe[..100];
    }
}
