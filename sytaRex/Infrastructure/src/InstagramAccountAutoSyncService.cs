/*
 * Runs a background worker that detects the Instagram account currently signed in, saves it to the
 * account repository when it differs from the active one, and publishes a connection status.
 * Signal and SyncNowAsync both bump a generation counter, cancel the previous request's token and
 * start the worker if none is running. Every write or publish first checks that its generation is
 * still current, its token is not cancelled and the host is not busy. When the host is busy, the
 * worker stops with the request still pending, and NotifyIdle restarts it. The flags and counter
 * change only while holding _sync.
 */
namespace sytaRex.Infrastructure;

using sytaRex.Application;

public sealed class InstagramAccountAutoSyncService : IAsyncDisposable
{
    private readonly Func<CancellationToken, Task<DetectedInstagramAccount>> _detect;
    private readonly InstagramAccountRepository _accounts;
    private readonly Func<bool> _isBusy;
    private readonly Action<string, string?> _publish;
    private readonly Func<TimeSpan, CancellationToken, Task> _delay;
    private readonly CancellationTokenSource _lifetime;
    private readonly object _sync = new();
    private CancellationTokenSource? _request;
    /// <summary>
    /// Each request increments this counter, so a pass whose captured value no longer matches has
    /// been superseded and must not apply its results.
    /// </summary>
    private long _generation;
    private bool _running;
    /// <summary>
    /// Set by every request. It is cleared only when a pass finishes on the current generation
    /// while the host is idle, so busy or superseded passes leave the work outstanding.
    /// </summary>
    private bool _pending;
    private bool _immediate;
    private Task _worker = Task.CompletedTask;

    public InstagramAccountAutoSyncService(Func<CancellationToken, Task<DetectedInstagramAccount>> detect, InstagramAccountRepository accounts, Func<bool> isBusy, Action<string, string?> publish, Func<TimeSpan, CancellationToken, Task>? delay = null, CancellationToken cancellationToken = default)
    {
        _detect = detect;
        _accounts = accounts;
        _isBusy = isBusy;
        _publish = publish;
        _delay = delay ?? Task.Delay;
        _lifetime = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    }

    public void Signal() => Request(immediate: false);
    /// <summary>
    /// Skips the 2.5-second debounce. The returned task is the current worker, which keeps looping
    /// until this request's generation has been handled or the host becomes busy.
    /// </summary>
    public Task SyncNowAsync() => Request(immediate: true);

    public void NotifyIdle()
    {
        lock (_sync)
        {
            if (_pending && !_running && !_isBusy() && !_lifetime.IsCancellationRequested)
                StartWorker();
        }
    }

    private Task Request(bool immediate)
    {
        lock (_sync)
        {
            if (_lifetime.IsCancellationRequested)
                return Task.CompletedTask;
            _generation++;
            // Cancelling the old token aborts any delay or detection still running for the
            // superseded pass.
            _request?.Cancel();
            _request?.Dispose();
            _request = CancellationTokenSource.CreateLinkedTokenSource(_lifetime.Token);
            _pending = true;
            _immediate = immediate;
            if (!_running)
                StartWorker();
            return _worker;
        }
    }

    private void StartWorker()
    {
        _running = true;
        _worker = RunAsync();
    }

    private async Task RunAsync()
    {
        // Yields so that the first pass runs after the caller has assigned _worker and released
        // the lock, not synchronously inside it.
        await Task.Yield();
        try
        {
            while (true)
            {
                long generation; CancellationToken token; bool immediate;
                lock (_sync)
                {
                    // Stopping while busy leaves _pending set, so NotifyIdle can resume the work
                    // later.
                    if (_lifetime.IsCancellationRequested || !_pending || _isBusy())
                        break;
                    generation = _generation;
                    token = _request!.Token;
                    immediate = _immediate;
                }
                try
                {
                    // A Signal request waits 2.5 seconds first. A newer request during the wait
                    // cancels this token, and the pass ends without detecting.
                    if (!immediate)
                        await _delay(TimeSpan.FromMilliseconds(2500), token);
                    // At most two detection attempts are made, and only the retryable codes get
                    // the second one.
                    for (var attempt = 0; attempt < 2; attempt++)
                    {
                        lock (_sync) { if (!CanApply(generation, token)) break; }
                        try
                        {
                            var detected = await _detect(token);
                            if (string.IsNullOrWhiteSpace(detected.Username) || string.IsNullOrWhiteSpace(detected.InstagramPk))
                                throw new InstagramAccountDetectionException("instagram_probe_failed", "Identidade inválida.");
                            lock (_sync)
                            {
                                if (!CanApply(generation, token)) break;
                                var active = _accounts.GetActive();
                                // Writes only when the pk or username differs. With no active
                                // account the comparison is true, so the detected account is
                                // upserted.
                                if (active?.InstagramPk != detected.InstagramPk || active.Username != detected.Username)
                                    _ = _accounts.UpsertDetected(detected.Username, detected.InstagramPk);
                                if (CanApply(generation, token)) _publish("connected", detected.Username);
                            }
                            break;
                        }
                        catch (OperationCanceledException) when (token.IsCancellationRequested) { break; }
                        catch (Exception exc)
                        {
                            var code = (exc as InstagramAccountDetectionException)?.Code;
                            // For example, not_logged_in on attempt 0 waits 1.5 seconds and
                            // retries, while on attempt 1 it publishes not_logged_in. Other codes,
                            // or exceptions of other types, go straight to extension_disconnected.
                            var retry = code is "instagram_tab_not_found" or "not_logged_in" or "session_invalid" or "bridge_disconnected";
                            lock (_sync) { if (!CanApply(generation, token)) break; }
                            if (retry && attempt == 0)
                                await _delay(TimeSpan.FromMilliseconds(1500), token);
                            else
                            {
                                var map = code switch
                                {
                                    "instagram_tab_not_found" => "instagram_not_open",
                                    "not_logged_in" or "session_invalid" => "not_logged_in",
                                    _ => "extension_disconnected",
                                };
                                lock (_sync) { if (CanApply(generation, token)) _publish(map, null); }
                                break;
                            }
                        }
                    }
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested) { }
                // If a newer request arrived during the pass, _pending stays set and the loop runs
                // again for it.
                lock (_sync) { if (generation == _generation && !_isBusy()) _pending = false; }
            }
        }
        finally
        {
            lock (_sync)
            {
                _running = false;
                // Starts a fresh worker if work is still pending and the host has become idle by
                // the time the loop exits.
                if (_pending && !_lifetime.IsCancellationRequested && !_isBusy()) StartWorker();
            }
        }
    }

    /// <summary>
    /// A pass may write or publish only while it is unsuperseded, its token is uncancelled and the
    /// host is idle.
    /// </summary>
    private bool CanApply(long generation, CancellationToken token)
        => !token.IsCancellationRequested && generation == _generation && !_isBusy();

    public async ValueTask DisposeAsync()
    {
        Task worker;
        // Cancelling both tokens under the lock stops new requests and ends the current pass's
        // waits. Awaiting the worker lets it finish before the token sources are disposed.
        lock (_sync) { _lifetime.Cancel(); _request?.Cancel(); worker = _worker; }
        await worker;
        _request?.Dispose();
        _lifetime.Dispose();
    }
}
