using System.Runtime.CompilerServices;
using sytaRex.Infrastructure;

namespace sytaRex.Infrastructure
{
    /// <summary>
    /// A rectangle of the import progress bar, in physical pixels: the filled part, with the whole
    /// track as TargetBounds.
    /// </summary>
    public sealed record ProgressVisualBounds(double X, double Y, double Width, double Height)
    {
        public double Right => X + Width;
        public double Bottom => Y + Height;
        public bool IsValid => double.IsFinite(X) && double.IsFinite(Y) && double.IsFinite(Width) && double.IsFinite(Height)
            && Width >= 0 && Height >= 0;
        public ProgressVisualBounds? TargetBounds { get; init; }
    }
}

namespace sytaRex.Desktop
{
    /// <summary>
    /// One progress message of a list import as the page reads it (the names are the page's).
    /// </summary>
    public sealed record UnifiedImportProgressSnapshot(
        string command, string phase, string id, string? kind, string? username, string? mediaId, string? title, string detail,
        int currentProgress, int totalProgress, bool priority, bool success, bool exhausted, bool failed, bool backoff,
        string? next, string? nextProfile, string? nextHighlight, string? nextPost, int indexProgress, bool done, int total,
        int failures, string failuresText, double textZoom, string? failureSummary, string? accessSummary, bool accessWarning,
        ProgressVisualBounds Bounds);

    internal static class UnifiedImportProgressSnapshots
    {
        private const double TrackWidth = 320, TrackHeight = 6;
        /// <summary>
        /// Failures counted per import pass; each pass has its own item dictionary.
        /// </summary>
        private static readonly ConditionalWeakTable<object, StrongBox<int>> Failures = new();

        extension(UnifiedImportProgress progress)
        {
            /// <summary>
            /// The NativeUiText key that names the failures: the session itself (not logged in,
            /// another account, Companion gone) or single items.
            /// </summary>
            public string PhysicalFailureReasonKey => UnifiedImportService.IsGlobalFailure(progress.ItemResult?.State)
                ? "importFailureSession" : "importFailureItems";

            /// <summary>
            /// Null while no item is current. Items are taken in the request's order; the bar is
            /// scaled to physical pixels and filled by the share of completed items.
            /// </summary>
            public UnifiedImportProgressSnapshot? ToSnapshot(double scale, IReadOnlyDictionary<string, UnifiedImportRequestItem> items,
                string failureReasonText, double textZoom = 1)
            {
                if (progress.CurrentItemId is not { } id) return null;
                items.TryGetValue(id, out var item);
                var ordered = items.Values.ToArray();
                var index = Array.FindIndex(ordered, candidate => candidate.Id == id);
                var following = index < 0 ? [] : ordered[(index + 1)..];
                var result = progress.ItemResult;
                var failed = result is not null && (result.FailureCode is not null || result.State == "ERROR");
                var accessWarning = UnifiedImportService.IsGlobalFailure(result?.State);
                var counter = Failures.GetValue(items, _ => new StrongBox<int>());
                var failures = failed ? Interlocked.Increment(ref counter.Value) : Volatile.Read(ref counter.Value);
                var track = new ProgressVisualBounds(0, 0, TrackWidth * scale, TrackHeight * scale);
                var share = progress.TotalSelected <= 0 ? 0 : Math.Clamp((double)progress.Completed / progress.TotalSelected, 0, 1);
                return new UnifiedImportProgressSnapshot(
                    "unifiedImport.progress", progress.CurrentStage ?? string.Empty, id, item?.Kind, item?.Username, item?.MediaId,
                    progress.CurrentLabel, result?.Result ?? progress.ItemState, progress.Completed, progress.TotalSelected,
                    accessWarning, result is not null && !failed, following.Length == 0, failed, result?.State == "RATE_LIMITED",
                    following.FirstOrDefault()?.Id, following.FirstOrDefault(next => next.Kind == "PROFILE")?.Username,
                    following.FirstOrDefault(next => next.Kind == "HIGHLIGHT")?.HighlightId,
                    following.FirstOrDefault(next => next.Kind is "POST" or "REEL")?.Shortcode, index + 1,
                    progress.Completed >= progress.TotalSelected, items.Count, failures,
                    failures == 0 ? string.Empty : $"{failureReasonText}: {failures}", textZoom,
                    failed ? result!.FailureCode ?? result.State : null, accessWarning ? result!.Result : null, accessWarning,
                    new ProgressVisualBounds(0, 0, track.Width * share, track.Height) { TargetBounds = track });
            }
        }
    }
}
