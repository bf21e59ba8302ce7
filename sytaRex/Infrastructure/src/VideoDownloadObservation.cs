/*
 * Builds one diagnostic record for each video download and queues it with the Instagram
 * diagnostics repository when the download ends. VideoDiagnosticMetadata is a process-wide,
 * lock-guarded cache of the quality received per allowed media URL, and Begin consults it to fill
 * in the progressive quality. A caller starts with Begin, reports DASH availability, pairs each
 * BeginMethod with MethodSucceeded or MethodFailed, may record a fallback, and ends with Finish.
 * Each reporting call replaces the immutable record with an updated copy. Errors inside Remember,
 * Find, Begin and Finish are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using sytaRex.Application;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace sytaRex.Infrastructure;

internal static class VideoDiagnosticMetadata
{
    /// <summary>
    /// Maximum number of cached entries; beyond it, keys are evicted oldest-inserted first.
    /// </summary>
    private const int Capacity = 8192;
    private static readonly object Sync = new();
    private static readonly Dictionary<string, (MediaVideoQuality Quality, DateTimeOffset Seen)> Values = new();
    /// <summary>
    /// Holds each key once, in first-insert order; remembering a URL again updates its value and
    /// time but not its position, so eviction follows first insertion, not last use.
    /// </summary>
    private static readonly Queue<string> Order = new();

    private static string? Key(string url)
    {
        if (!VideoSourceSelection.IsAllowedMediaUrl(url)) return null;
        // Only URLs that pass IsAllowedMediaUrl get a key; the cache stores the hex SHA-256 of the
        // URL's UTF-8 bytes instead of the URL itself.
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url)));
    }

    internal static void Remember(string url, MediaVideoRepresentation received)
    {
        try
        {
            var key = Key(url);
            if (key is null) return;
            // A width or height of zero or less becomes null; fps, bitrate and codec are kept as
            // received.
            var quality = new MediaVideoQuality(
                received.Width > 0 ? received.Width : null,
                received.Height > 0 ? received.Height : null,
                received.Fps,
                received.Bitrate,
                received.Codec);
            lock (Sync)
            {
                if (!Values.ContainsKey(key)) Order.Enqueue(key);
                // Enqueueing only new keys keeps Order free of duplicates, so the eviction loop
                // removes one entry per overflow: adding key 8193 drops the oldest and brings the
                // count back to 8192.
                Values[key] = (quality, DateTimeOffset.UtcNow);
                while (Values.Count > Capacity && Order.TryDequeue(out var oldest)) Values.Remove(oldest);
            }
        }
        catch
        {
        }
    }

    internal static MediaVideoQuality? Find(string? url)
    {
        try
        {
            var key = url is null ? null : Key(url);
            if (key is null) return null;
            lock (Sync)
            {
                // Entries older than 30 minutes count as absent but stay in the cache until
                // evicted; a value remembered 31 minutes ago returns null.
                return Values.TryGetValue(key, out var value) &&
                       value.Seen >= DateTimeOffset.UtcNow.AddMinutes(-30)
                    ? value.Quality
                    : null;
            }
        }
        catch
        {
            return null;
        }
    }
}

/// <summary>
/// Accumulates a single VideoDownloadDiagnostic and the list of transfer attempts for one download,
/// and queues them once through Finish.
/// </summary>
internal sealed class VideoDownloadObservation
{
    private readonly InstagramDiagnosticsRepository repository;
    private readonly InstagramDiagnosticsContext context;
    private readonly List<VideoTransferAttempt> attempts = new();
    private VideoDownloadDiagnostic record;
    /// <summary>
    /// Starts at 0; Finish swaps it to 1 atomically, so only the first Finish call queues a record.
    /// </summary>
    private int completed;
    internal string EventId => record.EventId;
    internal string? CompletedMethod => record.CompletedMethod;
    /// <summary>
    /// Reflects the last attempt only and is null when no attempt was recorded or that attempt had
    /// no status.
    /// </summary>
    internal int? HttpStatus => attempts.LastOrDefault()?.HttpStatus;
    internal string? LastAttemptMethod => attempts.LastOrDefault()?.Method;
    internal FileDownloadDiagnostic? FileResult { get; set; }

    private VideoDownloadObservation(
        InstagramDiagnosticsRepository repository,
        InstagramDiagnosticsContext context,
        string module,
        string profilePk,
        string? username,
        string media,
        string asset,
        int? position,
        string? path,
        MediaVideoPlan? plan)
    {
        this.repository = repository;
        this.context = context;
        // The record starts as pending with a new N-format GUID and UTC start time, and keeps only
        // the file name of path. Without a plan, DASH is marked unavailable with reason
        // metadata_missing_invalid_or_unusable; with a plan, availability stays null and
        // not_evaluated until Available or Unavailable is called. Plan fps or bitrate of zero or
        // less becomes null.
        record = new VideoDownloadDiagnostic(
            Guid.NewGuid().ToString("N"),
            DateTimeOffset.UtcNow,
            module,
            profilePk,
            username,
            media,
            asset,
            position,
            path is null ? null : Path.GetFileName(path),
            null,
            plan is null ? null : new MediaVideoQuality(plan.Video.Width, plan.Video.Height, plan.Video.Fps > 0 ? plan.Video.Fps : null, plan.Video.Bitrate > 0 ? plan.Video.Bitrate : null, plan.Video.Codec),
            plan is null ? false : null,
            plan is null ? "metadata_missing_invalid_or_unusable" : "not_evaluated",
            plan?.PreferDash == true ? "dash" : "progressive",
            null, null, false, null, null, null,
            "pending", null, null, null, null, null, null,
            "not_measured",
            attempts);
    }

    public static VideoDownloadObservation? Begin(
        InstagramDiagnosticsRepository repository,
        InstagramDiagnosticsContext? context,
        string type,
        string module,
        string profilePk,
        string? username,
        string media,
        string asset,
        int? position,
        string? path,
        MediaVideoPlan? plan,
        MediaVideoSources? sources = null,
        string? progressiveUrl = null)
    {
        // Returns null for a null repository or for any type other than video.
        if (repository is null || type != "video") return null;
        try
        {
            // An invalid plan is treated as missing, so the record reports absent metadata instead
            // of unusable values.
            plan = VideoSourceSelection.IsValidPlan(plan) ? plan : null;
            // When no context is passed, one is captured from the repository at this moment.
            var value = new VideoDownloadObservation(repository, context ?? repository.CaptureContext(), module, profilePk, username, media, asset, position, path, plan);
            // Progressive quality first comes from the cache (only if seen within 30 minutes). A
            // source whose URL equals progressiveUrl then overrides it.
            value.record = value.record with { Progressive = VideoDiagnosticMetadata.Find(progressiveUrl) };
            var selectedProgressive = sources?.Progressive?.FirstOrDefault(
                value => value.Url == progressiveUrl);
            if (selectedProgressive is not null)
            {
                value.record = value.record with
                {
                    Progressive = new MediaVideoQuality(
                        selectedProgressive.Width > 0 ? selectedProgressive.Width : null,
                        selectedProgressive.Height > 0 ? selectedProgressive.Height : null,
                        selectedProgressive.Fps,
                        selectedProgressive.Bitrate,
                        selectedProgressive.Codec)
                };
            }
            return value;
        }
        catch
        {
            return null;
        }
    }

    internal void Performance(DownloadPerformanceDiagnostic performance) =>
        record = record with { Performance = performance };

    public void Available()
    {
        record = record with { DashAvailable = true, DashAvailability = "compatible" };
    }

    public void Unavailable(string reason)
    {
        record = record with { DashAvailable = false, DashAvailability = reason };
    }

    public void FileName(string? path)
    {
        record = record with { FileName = Path.GetFileName(path) };
    }

    public void BeginMethod(string method)
    {
        // InitialMethod keeps only the first method ever begun, while each call appends a new
        // attempted entry.
        record = record with { InitialMethod = record.InitialMethod ?? method };
        attempts.Add(new VideoTransferAttempt(method, "attempted"));
    }

    public void MethodSucceeded(string method, long size, MediaVideoPlan? validatedPlan)
    {
        // Replaces the last attempt, so this needs a preceding BeginMethod; with an empty list,
        // the ^1 index throws.
        attempts[^1] = new VideoTransferAttempt(method, "completed");
        // FinalValidation reads ffmpeg_streams_packets_decode only when a validated plan is
        // supplied, and ValidatedFps is always cleared here.
        record = record with
        {
            CompletedMethod = method,
            FileSize = size,
            ValidatedWidth = validatedPlan?.Video.Width,
            ValidatedHeight = validatedPlan?.Video.Height,
            ValidatedFps = null,
            FinalValidation = validatedPlan is null ? "not_measured" : "ffmpeg_streams_packets_decode"
        };
    }

    public void MethodFailed(string method, Exception error)
    {
        // Cancellation is recorded as cancelled rather than failed, and the HTTP status is set
        // only for an HttpRequestException that carries a status code.
        attempts[^1] = new VideoTransferAttempt(method, error is OperationCanceledException ? "cancelled" : "failed", Failure(error), Http(error));
        record = record with { HttpStatus = Http(error) };
    }

    public void FallbackTo(string direction, Exception error)
    {
        // Records the fallback on the record only; the attempt list is left unchanged.
        record = record with { Fallback = true, FallbackDirection = direction, FallbackReason = Failure(error), FallbackHttpStatus = Http(error) };
    }

    public void Finish(string status, string? reason = null, Exception? error = null)
    {
        if (Interlocked.Exchange(ref completed, 1) != 0) return;
        try
        {
            // Only the exact status "completed" keeps the method, size and validation fields. Any
            // other status clears them and resets FinalValidation to not_measured, and HttpStatus
            // comes from the error or, without one, from the last attempt.
            var succeeded = status == "completed";
            repository.QueueVideoDownload(record with
            {
                Status = status,
                Reason = error is null ? reason : Failure(error),
                HttpStatus = succeeded ? null : error is null ? HttpStatus : Http(error),
                CompletedMethod = succeeded ? record.CompletedMethod : null,
                FileSize = succeeded ? record.FileSize : null,
                ValidatedWidth = succeeded ? record.ValidatedWidth : null,
                ValidatedHeight = succeeded ? record.ValidatedHeight : null,
                ValidatedFps = succeeded ? record.ValidatedFps : null,
                FinalValidation = succeeded ? record.FinalValidation : "not_measured",
                Attempts = attempts.ToArray()
            }, context, FileResult);
        }
        catch
        {
        }
    }

    /// <summary>
    /// An HttpRequestException with StatusCode 404 yields 404; any other exception, or one without
    /// a status, yields null.
    /// </summary>
    private static int? Http(Exception error) => error is HttpRequestException { StatusCode: { } statusCode } ? (int)statusCode : null;

    /// <summary>
    /// The first matching arm wins, so a 403 HttpRequestException maps to http_403 before the
    /// network_error arm, and derived cancellation exceptions map to cancellation.
    /// </summary>
    private static string Failure(Exception error) => error switch
    {
        OperationCanceledException => "cancellation",
        DashMuxFailureException => "dash_mux_validation_failed",
        HttpRequestException { StatusCode: { } status } => $"http_{(int)status}",
        HttpRequestException => "network_error",
        UnauthorizedAccessException => "permission_error",
        ProgressiveVideoValidationException => "progressive_validation_failed",
        IOException => "io_error",
        LicenseAuthorizationException => "license_denied",
        _ => "unexpected_error"
    };
}
