/*
 * Tracks one file download from identification to outcome and emits at most one diagnostic record
 * for it. Begin returns null when diagnostics are unavailable or setup throws. Later calls either
 * update the immutable record or keep transfer facts in fields. Finish maps the raw status to a
 * final one, merges those facts, and hands the result to a correlated video observation or queues
 * it in the repository.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

internal sealed class FileDownloadObservation
{
    private readonly InstagramDiagnosticsRepository repository;
    private readonly InstagramDiagnosticsContext context;
    private FileDownloadDiagnostic record;
    /// <summary>
    /// The first Finish sets this to 1. Interlocked.Exchange makes every later or concurrent Finish
    /// return without recording anything.
    /// </summary>
    private int completed;
    private VideoDownloadObservation? video;
    private long? writtenSize;
    private int? responseStatus;
    private string? attemptedMethod;

    private FileDownloadObservation(InstagramDiagnosticsRepository repository, InstagramDiagnosticsContext context,
        FileDownloadDiagnostic record) { this.repository = repository; this.context = context; this.record = record; }

    internal static FileDownloadObservation? Begin(InstagramDiagnosticsRepository? repository, InstagramDiagnosticsContext? context,
        string module, string? profilePk, string? username, string? type, string? publication, string? media, string? asset,
        long row, int? position, string? reference, string? path, string? url)
    {
        if (repository is null || context is null) return null;
        try
        {
            var now = DateTimeOffset.UtcNow; var mediaUrl = DownloadDiagnosticText.MediaReference(url);
            // The planned and selected paths both start as the requested path. The URL observation
            // time is set only when the URL survives MediaReference.
            return new(repository, context, new(Guid.NewGuid().ToString("N"), now, module, profilePk, username, type, publication,
                media, asset, row, position, reference, path, path, null, null, mediaUrl, mediaUrl is null ? null : now, "identified",
                null, null, null, null, null));
        }
        catch { return null; }
    }

    /// <summary>
    /// Ignore takes precedence over cancel, and cancel over overwrite. Otherwise a selected path
    /// that differs ordinally from the planned one counts as a rename, and an unchanged path leaves
    /// the action null.
    /// </summary>
    internal void Target(string? path, bool overwrite, bool ignore, bool cancel) => record = record with { SelectedPath = path,
        ConflictAction = ignore ? "ignore" : cancel ? "cancel" : overwrite ? "overwrite" : !string.Equals(path, record.PlannedPath, StringComparison.Ordinal) ? "rename" : null };

    internal void Correlate(VideoDownloadObservation? video)
    {
        this.video = video;
        // Adopting the video's event id ties this file record to that video's event.
        if (video is not null) record = record with { EventId = video.EventId };
    }
    internal void Existing(string? path) => record = record with { ExistingPath = path };
    internal void Response(int status) { responseStatus = status; attemptedMethod = "progressive"; }
    internal void ProgressiveStarted() => attemptedMethod = "progressive";
    internal void Written(long size) => writtenSize = size;
    internal void Performance(DownloadPerformanceDiagnostic performance) => record = record with { Performance = performance };

    internal void Finish(string status, string? reason, long? size = null, int? http = null, string? method = null,
        bool stateObservation = false)
    {
        if (Interlocked.Exchange(ref completed, 1) != 0) return;
        try
        {
            // For example, success after a rename becomes renamed, and stopped with
            // pause_requested becomes paused while other stops become cancelled. The reason
            // skipped_downloaded_state gives history_completed whatever the status, partial
            // becomes failed, and any other status passes through unchanged.
            var finalStatus = status == "success" ? record.ConflictAction switch { "rename" => "renamed", "overwrite" => "replaced", _ => "downloaded" }
                : status == "stopped" ? reason == "pause_requested" ? "paused" : "cancelled"
                : reason == "skipped_downloaded_state" ? "history_completed" : status == "skipped" && reason == "file_conflict_ignore" ? "ignored"
                : status == "partial" ? "failed" : status;
            var eventId = record.EventId;
            if (stateObservation)
            {
                // A state observation gets a deterministic id: the lowercase hex SHA-256 of
                // session, execution, module, asset row and reason, joined with '|'. Repeating the
                // same state within one execution therefore yields the same id.
                ReadOnlySpan<string?> identity = [context.SessionId, context.ExecutionId, record.Module, record.AssetRowId.ToString(CultureInfo.InvariantCulture), reason];
                eventId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join('|', identity)))).ToLowerInvariant();
            }
            // The final path is kept when the status is success or bytes were written. A written
            // size overrides the size argument, which is used only on success. For dash the HTTP
            // status is dropped on success; otherwise the argument falls back to the last Response
            // status.
            var final = record with { EventId = eventId, Status = finalStatus, Reason = reason,
                FinalPath = status == "success" || writtenSize is not null ? record.SelectedPath : null,
                FileSize = writtenSize ?? (status == "success" ? size : null),
                HttpStatus = method == "dash" ? status == "success" ? null : http : http ?? responseStatus,
                TransferMethod = method ?? attemptedMethod, StateObservation = stateObservation };
            // Exceptions raised while building or handing off the record are swallowed, so Finish
            // does not throw from this block.
            if (video is not null) video.FileResult = final; else repository.QueueFileDownload(final, context);
        }
        catch { }
    }
}
