/*
 * Drives a queue of profiles through the injected executor on a background task and keeps the
 * checkpoint store in step, so a run can pause, resume at its saved index, or be dropped. Start
 * and Continue check and set state under _sync, then Begin swaps the cancellation source and
 * launches RunAsync. RunAsync walks the items, calls the executor, feeds its activity callbacks
 * into OnActivity, and writes each next index to the checkpoint. Every progress change goes
 * through Update, which replaces the shared ExecutionProgress under the lock and hands the new
 * value to the last registered handler without waiting. Summaries and diagnostics never interrupt
 * the run.
 */
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Runs a planned Green or Blue queue one profile at a time in the background. The checkpoint
/// keeps the queue and the next position, so a paused run - or one the app was closed in - goes on
/// from there; a stop ends the run and drops it. Every change of state is handed to the caller's
/// progress handler as the current ExecutionProgress.
/// </summary>
public sealed class ExecutionQueueService
{
    /// <summary>
    /// Profiles in a row that failed on the session, the bridge or the network before the run
    /// pauses on its own.
    /// </summary>
    internal const int AutoPauseAfterProfiles = 3;
    /// <summary>
    /// Holds mode, modules, queue, next index and status: created by Start, moved forward after
    /// each finished profile and on pause, and deleted on completion, stop or discard.
    /// </summary>
    private readonly IExecutionCheckpointStore _checkpoints;
    /// <summary>
    /// Runs one profile with the chosen modules, the run's token and an activity callback; its
    /// result decides whether the checkpoint advances, pauses or auto-pauses.
    /// </summary>
    private readonly Func<QueueItem, UpdateModules, CancellationToken, Action<ExecutionActivity>, Task<QueueItemExecutionResult>> _execute;
    /// <summary>
    /// Awaited only when the run pauses itself after repeated or confirmed failures.
    /// </summary>
    private readonly Func<ExecutionAutoPauseNotification, Task> _autoPaused;
    private readonly Action<ExecutionQueueDiagnosticEvent> _diagnostic;
    private readonly ILicenseGuard _licenseGuard;
    /// <summary>
    /// Applied to each item just before it runs; the default returns the item unchanged.
    /// </summary>
    private readonly Func<QueueItem, QueueItem> _refreshItem;
    private readonly Action<ProfileUpdateSummary> _saveSummary;
    /// <summary>
    /// Guards _progress, _run, _stop and _publish, which the caller's thread and the background run
    /// both touch.
    /// </summary>
    private readonly object _sync = new();
    /// <summary>
    /// Idle with zero counts until a start, or until the constructor turns a saved checkpoint into
    /// a paused state.
    /// </summary>
    private ExecutionProgress _progress = new(ExecutionStatus.Idle, null, ExecutionStage.Idle, null, "", 0, 0, 0);
    /// <summary>
    /// The background run; a completed task stays here, so "active" is always tested as IsCompleted
    /// false rather than as non-null.
    /// </summary>
    private Task? _run;
    private CancellationTokenSource? _stop;
    /// <summary>
    /// The handler from the latest Start or Continue; it stays null until the first one, so the
    /// paused state built in the constructor is not published.
    /// </summary>
    private Func<ExecutionProgress, Task>? _publish;
    /// <summary>
    /// Renewed by Begin for each start or continue, so the diagnostics and summaries of one run
    /// share an id; the constructor's discard diagnostic carries the initial value.
    /// </summary>
    private Guid _runId = Guid.NewGuid();
    /// <summary>
    /// Volatile because RequestPause sets it under the lock while the run loop and Pause read and
    /// clear it without the lock.
    /// </summary>
    private volatile bool _pauseRequested;

    public ExecutionQueueService(IExecutionCheckpointStore checkpoints,
        Func<QueueItem, UpdateModules, CancellationToken, Action<ExecutionActivity>, Task<QueueItemExecutionResult>> execute,
        Func<ExecutionAutoPauseNotification, Task> autoPaused, Action<ExecutionQueueDiagnosticEvent> diagnostic,
        ILicenseGuard? licenseGuard = null, Func<QueueItem, QueueItem>? refreshItem = null, Action<ProfileUpdateSummary>? saveSummary = null)
    {
        _checkpoints = checkpoints;
        _execute = execute;
        _autoPaused = autoPaused;
        _diagnostic = diagnostic;
        _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
        _refreshItem = refreshItem ?? (item => item);
        _saveSummary = saveSummary ?? (_ => { });
        ExecutionCheckpoint? saved;
        // A load that throws InvalidOperationException counts as an unreadable checkpoint and is
        // deleted, so the next start begins clean; any other exception leaves the constructor.
        try { saved = _checkpoints.Load(); }
        catch (InvalidOperationException) { saved = null; _checkpoints.Delete(); }
        // With nothing saved the service stays Idle.
        if (saved is null) return;
        // A checkpoint whose queue lost a profile, or that has nothing left, is not resumed.
        if (saved.HasMissingProfiles || saved.NextIndex >= saved.Items.Count)
        {
            _checkpoints.Delete();
            // The reason records which of the two discard conditions held.
            Diagnostic("CHECKPOINT_DISCARDED", "discarded", saved.HasMissingProfiles ? "missing_profiles" : "nothing_left", "");
            return;
        }
        // A run that was still running when the app closed is offered as paused.
        _progress = Paused(_progress with { Mode = saved.Mode, QueueProfileIds = [.. saved.Items.Select(item => item.ProfileId)] },
            saved.Items, saved.NextIndex, ExecutionStage.Paused);
    }

    /// <summary>
    /// A paused run has already finished its task, so this is false while paused.
    /// </summary>
    public bool IsActive { get { lock (_sync) return _run is { IsCompleted: false }; } }

    /// <summary>
    /// A flag that was set just before the run finished is not reported once the task has
    /// completed.
    /// </summary>
    public bool PauseRequested => _pauseRequested && IsActive;

    public ExecutionProgress CurrentProgress { get { lock (_sync) return _progress; } }

    /// <summary>
    /// A run needs the update right; a refusal comes back with the licence code as the error.
    /// </summary>
    public StartExecutionResult TryStart(IReadOnlyList<QueueItem> queue, ExecutionMode mode, Func<ExecutionProgress, Task> progressChanged,
        UpdateModules modules = UpdateModules.All)
    {
        // A refusal arrives as LicenseAuthorizationException and becomes a failed result with its
        // code; any other exception from Demand propagates.
        try { _licenseGuard.Demand(LicensedOperation.UpdateExecution); }
        catch (LicenseAuthorizationException error) { return new(false, error.Code, "licensing"); }
        return Start(queue, mode, progressChanged, modules);
    }

    /// <summary>
    /// Goes on with the paused run from its checkpoint, under the same licence demand as a start.
    /// </summary>
    public StartExecutionResult TryContinue(Func<ExecutionProgress, Task> progressChanged)
    {
        try { _licenseGuard.Demand(LicensedOperation.UpdateExecution); }
        catch (LicenseAuthorizationException error) { return new(false, error.Code, "licensing"); }
        return Continue(progressChanged);
    }

    /// <summary>
    /// The run pauses at the next page, file or profile boundary and keeps its checkpoint.
    /// </summary>
    public StartExecutionResult RequestPause()
    {
        lock (_sync)
        {
            // Refused when there is no task or the task has finished, which includes the paused
            // state.
            if (_run is not { IsCompleted: false }) return new(false, "Não há execução em andamento.");
            // RunAsync checks this before each profile; Pause and Begin clear it.
            _pauseRequested = true;
        }
        return new(true);
    }

    /// <summary>
    /// Ends the running or paused run and drops its checkpoint. The state stays Running until the
    /// current step has stopped.
    /// </summary>
    public async Task<StartExecutionResult> StopAsync(Func<ExecutionProgress, Task> progressChanged)
    {
        Task? run;
        lock (_sync)
        {
            // The task is captured and cancelled under the same lock, so a concurrent Begin cannot
            // swap _stop between the two steps.
            run = _run is { IsCompleted: false } active ? active : null;
            _stop?.Cancel();
        }
        if (run is not null)
        {
            // Waiting lets RunAsync's cancellation handler delete the checkpoint and set
            // Idle/Interrupted before the state is read below; RunAsync handles its own failures,
            // so anything thrown here is ignored.
            try { await run; } catch { }
        }
        // A paused run, or one that paused just before the stop reached it, loses its checkpoint.
        lock (_sync)
        {
            // Paused here means either no task was running, or the run paused itself before it saw
            // the cancellation.
            if (_progress.State == ExecutionStatus.Paused)
            {
                _checkpoints.Delete();
                _progress = _progress with { State = ExecutionStatus.Idle, Stage = ExecutionStage.Interrupted, LicenseInterruptionCode = null };
            }
            else if (run is null) return new(false, "Não há execução para parar.");
        }
        // When a task was running and reached its cancellation handler, that handler already wrote
        // QUEUE_STOPPED.
        if (run is null) Diagnostic("QUEUE_STOPPED", "stopped", "stop_requested", "");
        // The handler passed to this call is awaited directly, unlike the fire-and-forget
        // publishing in Update.
        await progressChanged(CurrentProgress);
        return new(true);
    }

    internal StartExecutionResult Start(IReadOnlyList<QueueItem> queue, ExecutionMode mode, Func<ExecutionProgress, Task> progressChanged,
        UpdateModules modules)
    {
        lock (_sync)
        {
            if (_run is { IsCompleted: false }) return new(false, "Já existe uma execução em andamento.");
            if (queue.Count == 0) return new(false, "A fila de execução está vazia.");
            // Flags outside All are masked off, so at least one known module must remain; Feed
            // alone passes.
            if ((modules & UpdateModules.All) == UpdateModules.None) return new(false, "Selecione pelo menos um módulo para atualizar.");
            // The checkpoint is written before the task launches, so a close during the first
            // profile still finds it on the next construction.
            _checkpoints.Create(mode, queue, modules);
            // Counts start from zero, but NewThisSession carries over from earlier runs so that it
            // spans the whole session.
            _progress = new(ExecutionStatus.Running, mode, ExecutionStage.Profile, null, "", 0, queue.Count, queue.Count,
                NewThisSession: _progress.NewThisSession, QueueProfileIds: [.. queue.Select(item => item.ProfileId)]);
            // Begin runs inside the lock, so a second Start waiting on the lock sees _run already
            // set and is refused.
            Begin(queue, modules, 0, progressChanged, resume: false);
        }
        return new(true);
    }

    internal StartExecutionResult Continue(Func<ExecutionProgress, Task> progressChanged)
    {
        lock (_sync)
        {
            if (_run is { IsCompleted: false }) return new(false, "Já existe uma execução em andamento.");
            // This load is not guarded, so an unreadable checkpoint throws out of Continue.
            var saved = _checkpoints.Load();
            if (saved is null || saved.NextIndex >= saved.Items.Count) return new(false, "Não há execução pausada para continuar.");
            // Marking the checkpoint Running before launch means a close mid-run is offered again
            // as paused by the constructor.
            _checkpoints.Update(ExecutionStatus.Running, saved.NextIndex);
            // Stage is left as it was while paused, because RunAsync keeps it for the first
            // resumed item.
            _progress = _progress with
            {
                State = ExecutionStatus.Running, Mode = saved.Mode, Total = saved.Items.Count, LicenseInterruptionCode = null,
                QueueProfileIds = [.. saved.Items.Select(item => item.ProfileId)]
            };
            Begin(saved.Items, saved.Modules, saved.NextIndex, progressChanged, resume: true);
        }
        return new(true);
    }

    /// <summary>
    /// Caller holds _sync.
    /// </summary>
    private void Begin(IReadOnlyList<QueueItem> items, UpdateModules modules, int startIndex, Func<ExecutionProgress, Task> progressChanged, bool resume)
    {
        _runId = Guid.NewGuid();
        _pauseRequested = false;
        _publish = progressChanged;
        // The old source belonged to a run that has finished, since both callers refuse while one
        // is active.
        _stop?.Dispose();
        _stop = new CancellationTokenSource();
        var token = _stop.Token;
        // Begin returns at once while the caller still holds _sync; the run's first Update waits
        // for that lock to be released.
        _run = Task.Run(() => RunAsync(items, modules, startIndex, resume, token));
    }

    private async Task RunAsync(IReadOnlyList<QueueItem> items, UpdateModules modules, int startIndex, bool resume, CancellationToken token)
    {
        // One unit for the profile stage plus one per selected module: Feed and Stories give 3,
        // all four give 5.
        var perItem = 1 + new[] { UpdateModules.Feed, UpdateModules.Reels, UpdateModules.Stories, UpdateModules.Highlights }.Count(flag => modules.HasFlag(flag));
        var failingInRow = 0;
        // A resume from index 2 with 3 units per item starts at 6 completed out of items × 3.
        Update(progress => progress with { TotalWorkUnits = items.Count * perItem, CompletedWorkUnits = startIndex * perItem });
        try
        {
            for (var index = startIndex; index < items.Count; index++)
            {
                // A stop requested between profiles throws into the outer cancellation handler,
                // which deletes the checkpoint.
                token.ThrowIfCancellationRequested();
                if (_pauseRequested)
                {
                    // The pause stores this not-yet-run index, so Continue starts with this
                    // profile.
                    Pause(items, index, ExecutionStage.Paused);
                    return;
                }
                var item = _refreshItem(items[index]);
                // A copy for the activity lambda, because a for-loop variable is shared across
                // iterations and would already show a later index.
                var position = index;
                // The first item of a resumed run keeps the stage it paused in, which the executor
                // reads to start there.
                var keepStage = resume && index == startIndex;
                // Per-profile fields are cleared here; CurrentIndex is 1-based and Remaining
                // includes the current profile.
                Update(progress => progress with
                {
                    State = ExecutionStatus.Running, Stage = keepStage ? progress.Stage : ExecutionStage.Profile,
                    CurrentProfileId = item.ProfileId, CurrentUsername = item.Username, CurrentIndex = index + 1,
                    Remaining = items.Count - index, Request = null, LastResponse = null, Message = null, ProfileDeltaId = null,
                    CurrentHighlightTitle = null, CompletedWorkUnits = index * perItem
                });
                Diagnostic("QUEUE_PROFILE_STARTED", "started", "profile_started", item.InstagramPk);
                var started = DateTimeOffset.UtcNow;
                QueueItemExecutionResult result;
                try
                {
                    // Each activity is folded into progress at this profile's position.
                    result = await _execute(item, modules, token, activity => OnActivity(activity, position, perItem));
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    Summary(item, started, "interrupted", null);
                    throw;
                }
                catch (Exception error)
                {
                    Diagnostic("QUEUE_ITEM_EXCEPTION", "failed", "unexpected_error", item.InstagramPk);
                    // An unexpected executor exception becomes an error result that still
                    // advances, so the queue moves on to the next profile.
                    result = QueueItemExecutionResult.AdvanceWith("error", error.Message, failureModule: "Execução",
                        failureCode: "unexpected_error", failureMessage: error.Message);
                }
                // A licence interruption or a result that declines to advance both pause the run
                // on this same profile.
                var paused = result.LicenseInterruptionCode is not null || !result.AdvanceCheckpoint;
                var outcome = paused ? "paused" : result.FailureCode is null ? "completed" : "error";
                Summary(item, started, outcome, result);
                Diagnostic("QUEUE_PROFILE_RESULT", outcome switch { "completed" => "success", "paused" => "paused", _ => "failed" },
                    result.FailureCode ?? result.LastResponse, item.InstagramPk);
                if (paused)
                {
                    // The item is not advanced, so it runs again on continue.
                    Pause(items, index, null, result.LicenseInterruptionCode);
                    return;
                }
                _checkpoints.Update(ExecutionStatus.Running, index + 1);
                Update(progress => progress with
                {
                    ProfileDeltaId = item.ProfileId, LastResponse = result.LastResponse, Message = result.Message,
                    CompletedWorkUnits = (position + 1) * perItem
                });
                // The count grows only when a profile had a global failure candidate and no
                // successful media response; any other profile resets it to zero.
                failingInRow = result.HadGlobalFailureCandidate && !result.HadSuccessfulMediaResponse ? failingInRow + 1 : 0;
                // With items left, the run pauses at the next index because this one has already
                // advanced; after the last item it completes instead. Three failing profiles in a
                // row reach the limit.
                if ((result.ConfirmedExecutionUnavailable || failingInRow >= AutoPauseAfterProfiles) && index + 1 < items.Count)
                {
                    Pause(items, index + 1, ExecutionStage.Paused);
                    // Math.Max reports at least 1 when only ConfirmedExecutionUnavailable
                    // triggered the pause and the counter is 0.
                    await _autoPaused(new(item.ProfileId, item.Username, result.FailureModule ?? "Execução", result.FailureCode ?? "unknown",
                        result.FailureMessage ?? result.Message ?? result.LastResponse, Math.Max(failingInRow, 1)));
                    return;
                }
            }
            // A finished queue keeps no checkpoint, so nothing is offered to resume.
            _checkpoints.Delete();
            Update(progress => progress with
            {
                State = ExecutionStatus.Completed, Stage = ExecutionStage.Completed, Remaining = 0, CompletedWorkUnits = progress.TotalWorkUnits
            });
            Diagnostic("QUEUE_COMPLETED", "success", "completed", "");
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            // A stop drops the checkpoint, so the queue cannot be continued.
            _checkpoints.Delete();
            Update(progress => progress with { State = ExecutionStatus.Idle, Stage = ExecutionStage.Interrupted, Message = "stopped" });
            Diagnostic("QUEUE_STOPPED", "stopped", "stop_requested", "");
        }
        catch (Exception error)
        {
            // The checkpoint could not be written: what it holds is offered as a paused run.
            Update(progress => progress with { State = ExecutionStatus.Paused, Stage = ExecutionStage.Interrupted, Message = error.Message });
            // The checkpoint is left as it is, which is what the paused state above relies on.
            Diagnostic("QUEUE_STOPPED", "failed", "queue_failed", "");
        }
    }

    private void Pause(IReadOnlyList<QueueItem> items, int index, ExecutionStage? stage, string? licenseCode = null)
    {
        // The checkpoint is written before the state changes, so the saved index matches what is
        // shown.
        _checkpoints.Update(ExecutionStatus.Paused, index);
        _pauseRequested = false;
        // With no stage given, the stage the executor was in when it paused is kept; the first
        // resumed item reads it.
        Update(progress => Paused(progress with { LicenseInterruptionCode = licenseCode }, items, index, stage ?? progress.Stage));
    }

    /// <summary>
    /// With 5 items paused at index 2, CurrentIndex is 3 and Remaining is 3, the paused profile
    /// included.
    /// </summary>
    private static ExecutionProgress Paused(ExecutionProgress progress, IReadOnlyList<QueueItem> items, int index, ExecutionStage stage) =>
        progress with
        {
            State = ExecutionStatus.Paused, Stage = stage, CurrentProfileId = items[index].ProfileId, CurrentUsername = items[index].Username,
            CurrentIndex = index + 1, Total = items.Count, Remaining = items.Count - index
        };

    private void OnActivity(ExecutionActivity activity, int index, int perItem)
    {
        // Stage offsets inside a profile's block of units; stages outside the four modules count
        // as the profile unit 0.
        var stageUnit = activity.Stage switch
        {
            ExecutionStage.Feed => 1, ExecutionStage.Reels => 2, ExecutionStage.Stories => 3, ExecutionStage.Highlights => 4, _ => 0
        };
        // Counters add the activity's deltas, except verified highlights, which a given absolute
        // value replaces. Warnings are appended, and the highlight title is cleared outside the
        // Highlights stage. Units: with 3 per item at index 1, a Stories activity gives 3 + min(3,
        // 2) = 5. The cap keeps the value short of the next profile, and Max keeps it from going
        // back.
        Update(progress => progress with
        {
            Stage = activity.Stage,
            Request = activity.Request,
            Message = activity.Message ?? progress.Message,
            FeedVerifiedThisRun = progress.FeedVerifiedThisRun + activity.FeedVerifiedDelta,
            FeedNewThisRun = progress.FeedNewThisRun + activity.FeedNewDelta,
            FeedDownloadedThisRun = progress.FeedDownloadedThisRun + activity.FeedDownloadedDelta,
            ReelsVerifiedThisRun = progress.ReelsVerifiedThisRun + activity.ReelsVerifiedDelta,
            ReelsNewThisRun = progress.ReelsNewThisRun + activity.ReelsNewDelta,
            ReelsDownloadedThisRun = progress.ReelsDownloadedThisRun + activity.ReelsDownloadedDelta,
            StoriesVerifiedThisRun = progress.StoriesVerifiedThisRun + activity.StoriesVerifiedDelta,
            StoriesNewThisRun = progress.StoriesNewThisRun + activity.StoriesNewDelta,
            StoriesDownloadedThisRun = progress.StoriesDownloadedThisRun + activity.StoriesDownloadedDelta,
            HighlightsVerifiedThisRun = activity.HighlightsVerifiedValue ?? progress.HighlightsVerifiedThisRun + activity.HighlightsVerifiedDelta,
            HighlightsNewThisRun = progress.HighlightsNewThisRun + activity.HighlightsNewDelta,
            HighlightsDownloadedThisRun = progress.HighlightsDownloadedThisRun + activity.HighlightsDownloadedDelta,
            NewThisSession = progress.NewThisSession + activity.FeedNewDelta + activity.ReelsNewDelta + activity.StoriesNewDelta + activity.HighlightsNewDelta,
            Warnings = activity.Warnings is { Count: > 0 } warnings ? [.. progress.Warnings ?? [], .. warnings] : progress.Warnings,
            CurrentHighlightTitle = activity.Stage == ExecutionStage.Highlights ? activity.CurrentHighlightTitle ?? progress.CurrentHighlightTitle : null,
            CompletedWorkUnits = Math.Max(progress.CompletedWorkUnits, index * perItem + Math.Min(stageUnit, perItem - 1))
        });
    }

    private void Update(Func<ExecutionProgress, ExecutionProgress> change)
    {
        ExecutionProgress current;
        Func<ExecutionProgress, Task>? publish;
        lock (_sync)
        {
            // Every change is applied under the lock, so executor callbacks and the loop cannot
            // lose each other's updates.
            current = _progress = change(_progress);
            publish = _publish;
        }
        // Nothing is published before the first Begin sets a handler.
        if (publish is null) return;
        // A failing publication never stops the run.
        _ = Task.Run(async () => { try { await publish(current); } catch { } });
    }

    private void Summary(QueueItem item, DateTimeOffset started, string outcome, QueueItemExecutionResult? result)
    {
        var finished = DateTimeOffset.UtcNow;
        // The summary takes the last request recorded in progress, because the result does not
        // carry one.
        var progress = CurrentProgress;
        try
        {
            // A null result, from an interruption, leaves every count in the summary null.
            _saveSummary(new(item.ProfileId, _runId, started, finished, (long)(finished - started).TotalMilliseconds, outcome,
                new(progress.Request, result?.LastResponse, result?.Message, result?.FeedVerified, result?.FeedNew, result?.FeedDownloaded,
                    result?.ReelsVerified, result?.ReelsNew, result?.ReelsDownloaded, result?.StoriesVerified, result?.StoriesNew,
                    result?.StoriesDownloaded, result?.HighlightsVerified, result?.HighlightsNew, result?.HighlightsDownloaded)));
        }
        catch { }
    }

    private void Diagnostic(string stage, string status, string reason, string? targetPk)
    {
        // A null target becomes empty, and a failing diagnostic sink is ignored.
        try { _diagnostic(new(_runId, stage, status, reason, targetPk ?? "")); } catch { }
    }
}
