/*
 * Coalesces execution progress updates into one overwritable pending snapshot and sends it through
 * a caller-supplied publish delegate, one publication at a time. Start ties progress callbacks to
 * a generation number that exists only once the start delegate has returned an accepted result,
 * while PublishCurrentAsync forces an immediate publish for the current generation. Both go
 * through PublishAsync, which rereads the current snapshot, collects profile ids to announce,
 * throttles unchanged running updates and sends one message per dirty profile. A newer generation
 * or a boundary change mid-send abandons the send and leaves the remaining ids dirty for the next
 * call.
 */
using sytaRex.Application;

namespace sytaRex.Desktop;

/// <summary>一次采集期间始终只保留一条可覆盖的进度状态。</summary>
internal sealed class ExecutionProgressPublication
{
    private readonly TimeProvider _clock;
    private readonly TimeSpan _interval;
    /// <summary>
    /// Serializes PublishAsync so the state fields below are changed by one publication at a time.
    /// </summary>
    private readonly SemaphoreSlim _publication = new(1, 1);
    /// <summary>
    /// Profile ids still waiting to go out as a ProfileDeltaId; an id leaves only after its publish
    /// succeeds.
    /// </summary>
    private readonly HashSet<long> _dirtyProfiles = [];
    private long _generation;
    /// <summary>
    /// -1 means no generation observed yet; accepted generations start at 1.
    /// </summary>
    private long _observedGeneration = -1;
    /// <summary>
    /// Generation whose final non-running state was published; later non-forced callbacks for it
    /// are ignored.
    /// </summary>
    private long _closedGeneration = -1;
    private long _lastTimestamp;
    private ExecutionProgress? _lastPublished;
    private ExecutionProgress? _pending;

    public ExecutionProgressPublication(
        TimeProvider? clock = null,
        TimeSpan? interval = null)
    {
        _clock = clock ?? TimeProvider.System;
        _interval = interval ?? TimeSpan.FromMilliseconds(250);
    }

    public StartExecutionResult Start(
        Func<Func<ExecutionProgress, Task>, StartExecutionResult> start,
        Func<ExecutionProgress> readCurrent,
        Func<ExecutionProgress, Func<bool>, Task<bool>> publish)
    {
        // Callbacks may fire inside start before its result is known, so they wait here for the
        // generation; RunContinuationsAsynchronously keeps them from running inline inside
        // SetResult.
        var accepted = new TaskCompletionSource<long>(
            TaskCreationOptions.RunContinuationsAsynchronously);
        try
        {
            var result = start(async progress =>
            {
                var generation = await accepted.Task.ConfigureAwait(false);
                if (generation < 0)
                    return;
                await PublishAsync(
                    progress, generation,
                    readCurrent, publish, false, true).ConfigureAwait(false);
            });
            // Only accepted runs advance the generation; a rejected run resolves waiting callbacks
            // to -1 so they publish nothing.
            accepted.SetResult(
                result.Accepted
                    ? Interlocked.Increment(ref _generation)
                    : -1);
            return result;
        }
        catch
        {
            // Releases callbacks already waiting when start throws.
            accepted.TrySetResult(-1);
            throw;
        }
    }

    public Task PublishCurrentAsync(
        ExecutionProgress signal,
        Func<ExecutionProgress> readCurrent,
        Func<ExecutionProgress, Func<bool>, Task<bool>> publish,
        bool includeProfileDelta = true)
        => PublishAsync(
            signal, Interlocked.Read(ref _generation),
            readCurrent, publish, true, includeProfileDelta);

    private async Task PublishAsync(
        ExecutionProgress signal,
        long generation,
        Func<ExecutionProgress> readCurrent,
        Func<ExecutionProgress, Func<bool>, Task<bool>> publish,
        bool force,
        bool includeProfileDelta)
    {
        await _publication.WaitAsync().ConfigureAwait(false);
        try
        {
            // A stale generation never publishes, and a closed generation only lets forced calls
            // through.
            if (generation != Interlocked.Read(ref _generation)
                || !force && _closedGeneration == generation)
                return;
            // The first publish of a new generation discards the previous generation's snapshots.
            if (_observedGeneration != generation)
            {
                _observedGeneration = generation;
                _lastPublished = null;
                _pending = null;
            }
            _pending = readCurrent();
            if (signal.ProfileDeltaId is { } inputDelta)
                _dirtyProfiles.Add(inputDelta);
            if (signal.CurrentProfileId is { } inputCurrent)
                _dirtyProfiles.Add(inputCurrent);
            if (_pending.ProfileDeltaId is { } deltaId)
                _dirtyProfiles.Add(deltaId);
            if (_pending.CurrentProfileId is { } currentId)
                _dirtyProfiles.Add(currentId);
            var boundaryChanged = _lastPublished is null
                || !SameBoundary(_lastPublished, _pending);
            // With the 250 ms default, a Running snapshot with an unchanged boundary and no signal
            // delta arriving 100 ms after the last publish is dropped; the same update at 300 ms
            // is sent.
            if (!force && !boundaryChanged
                && signal.ProfileDeltaId is null
                && _pending.State is ExecutionStatus.Running
                && _clock.GetElapsedTime(_lastTimestamp,
                    _clock.GetTimestamp()) < _interval)
                return;
            // With nothing dirty, or deltas excluded, exactly one message with a null
            // ProfileDeltaId is sent.
            var profileDeltas = includeProfileDelta && _dirtyProfiles.Count > 0
                ? _dirtyProfiles.Select(id => (long?)id).ToArray()
                : [null];
            var latest = _pending;
            foreach (var profileId in profileDeltas)
            {
                // The predicate lets publish recheck validity later; a false result or a changed
                // boundary stops here without updating _lastPublished, so unsent ids retry on the
                // next call.
                if (generation != Interlocked.Read(ref _generation)
                    || !SameBoundary(latest, readCurrent())
                    || !await publish(
                            latest with { ProfileDeltaId = profileId },
                            () => generation
                                    == Interlocked.Read(ref _generation)
                                && SameBoundary(
                                    latest, readCurrent())
                                ).ConfigureAwait(false))
                    return;
                // When deltas are excluded, ids stay dirty for a later call that includes them.
                if (includeProfileDelta && profileId is { } acknowledged)
                    _dirtyProfiles.Remove(acknowledged);
            }
            _lastPublished = latest;
            _pending = null;
            _lastTimestamp = _clock.GetTimestamp();
            // Only a publish that carried profile deltas can close a finished generation.
            if (includeProfileDelta && latest.State is not ExecutionStatus.Running)
                _closedGeneration = generation;
        }
        finally
        {
            _publication.Release();
        }
    }

    /// <summary>计数之外的所有突变都必须独立刷新。</summary>
    private static bool SameBoundary(
        ExecutionProgress left,
        ExecutionProgress right)
        => left.State == right.State
        && left.Mode == right.Mode
        && left.Stage == right.Stage
        && left.CurrentProfileId == right.CurrentProfileId
        && left.CurrentIndex == right.CurrentIndex
        && left.CurrentUsername == right.CurrentUsername
        && left.Total == right.Total
        && left.Request == right.Request
        && left.LastResponse == right.LastResponse
        && left.Message == right.Message
        && left.CurrentHighlightTitle == right.CurrentHighlightTitle
        && left.LicenseInterruptionCode == right.LicenseInterruptionCode
        && (left.Warnings ?? Array.Empty<ExecutionWarning>()).SequenceEqual(
            right.Warnings ?? Array.Empty<ExecutionWarning>());
}
