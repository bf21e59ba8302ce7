/*
 * Collects per-stage times, sizes and a validation result for one download, then snapshots them,
 * with the total time since construction, into a DownloadPerformanceDiagnostic.
 */
using System.Diagnostics;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

internal sealed class DownloadPerformanceMeasurement
{
    internal static int ActiveTransfers;
    private int activeAtStart;
    private readonly long started;
    internal double? VideoMs, AudioMs, ProgressiveMs, ProgressiveValidationMs, MuxWaitMs, MuxMs, ValidationMs, DecodeMs;
    internal string? ProgressiveValidationResult;
    internal long? VideoBytes, AudioBytes, ProgressiveBytes;
    /// <summary>
    /// The start timestamp is taken here, so the total that Finish reports runs from construction.
    /// </summary>
    public DownloadPerformanceMeasurement(int activeAtStart) { this.activeAtStart = activeAtStart; started = Stopwatch.GetTimestamp(); }
    internal DownloadPerformanceDiagnostic Finish() => new(Elapsed(started), activeAtStart, VideoMs, VideoBytes, AudioMs, AudioBytes, ProgressiveMs, ProgressiveBytes, MuxWaitMs, MuxMs, ValidationMs, DecodeMs) { ProgressiveValidationMs = ProgressiveValidationMs, ProgressiveValidationResult = ProgressiveValidationResult };
    /// <summary>
    /// Expects a raw Stopwatch.GetTimestamp value, not a DateTime, and returns milliseconds.
    /// </summary>
    internal static double Elapsed(long start) => Stopwatch.GetElapsedTime(start).TotalMilliseconds;
}
