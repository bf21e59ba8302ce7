/*
 * Checks a signed update manifest over HTTP, downloads the installer it names into a fresh stage
 * directory, and hands the verified package to an installer runner, publishing progress through an
 * immutable snapshot. CheckAsync must succeed first: it keeps the verified envelope in memory,
 * DownloadAsync re-verifies that envelope and writes it beside the installer, and
 * PrepareInstallationAsync and LockConfirmedPackageAsync later compare the staged copy's SHA-256
 * with the in-memory one. All public entry points take _sync to decide whether an operation may
 * start, while the snapshot is read and replaced with volatile access so callers can poll it
 * without locking. Controlled exceptions become Error or Cancelled snapshots instead of faulted
 * tasks.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Pipes;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;

namespace sytaRex.Infrastructure.Updates;

public sealed partial class UpdateService : IDisposable
{
    private readonly UpdateConfiguration _configuration;
    private readonly string _currentVersion;
    private readonly string _cacheDirectory;
    private readonly HttpClient _http;
    /// <summary>
    /// True only when the constructor created the client, so Dispose never disposes a
    /// caller-supplied HttpClient.
    /// </summary>
    private readonly bool _ownsHttp;
    /// <summary>
    /// Runs after the installer is fully written and hashed, and before its final verification; the
    /// internal constructor can substitute it.
    /// </summary>
    private readonly Func<string, Uri, CancellationToken, Task> _prepareDownloaded;
    /// <summary>
    /// Handle returned by the default preparation step, held until a later check finds no upgrade,
    /// a download fails, or the service is disposed.
    /// </summary>
    private FileStream? _originEvidence;
    private UpdateSnapshot _snapshot;
    private Task<UpdateSnapshot>? _checkTask;
    private Task<UpdateSnapshot>? _downloadTask;
    /// <summary>
    /// Guards task start-up, the preparing flag, the cancellation source and disposal, so two
    /// callers cannot start overlapping operations.
    /// </summary>
    private readonly object _sync = new();
    private CancellationTokenSource? _operationCancellation;
    /// <summary>
    /// Raw signed manifest bytes from the last successful check; later steps re-verify these bytes
    /// rather than reusing the parsed manifest alone.
    /// </summary>
    private byte[]? _envelope;
    private UpdateManifest? _manifest;
    /// <summary>
    /// Stage directory of a completed download; set only once the installer has passed every
    /// verification step.
    /// </summary>
    private string? _stage;
    /// <summary>
    /// Set for the duration of PrepareInstallationAsync so new checks and downloads return the
    /// current snapshot instead of touching the stage.
    /// </summary>
    private bool _preparing;
    private bool _disposed;

    public UpdateService(UpdateConfiguration configuration, string currentVersion, string? cacheDirectory = null, HttpClient? httpClient = null)
        : this(configuration, currentVersion, cacheDirectory, httpClient, null)
    {
    }

    internal UpdateService(
        UpdateConfiguration configuration,
        string currentVersion,
        string? cacheDirectory,
        HttpClient? httpClient,
        Func<string, Uri, CancellationToken, Task>? prepareDownloaded)
    {
        // The default step disposes any earlier evidence handle and stores the new one under the
        // lock; if Dispose ran meanwhile, the fresh handle is released and the download is
        // reported as cancelled, so no handle outlives the service.
        _prepareDownloaded = prepareDownloaded ?? (async (path, source, ct) =>
        {
            _originEvidence?.Dispose();
            var evidence = await WindowsUpdateProtection
                .PrepareDownloadedAsync(path, source, configuration, ct)
                .ConfigureAwait(false);
            lock (_sync)
            {
                if (_disposed)
                {
                    evidence.Dispose();
                    throw new OperationCanceledException(ct);
                }

                _originEvidence = evidence;
            }
        });
        // The trusted key map is copied into a new ordinal dictionary, so later changes to the
        // caller's dictionary do not affect verification.
        _configuration = configuration with
        {
            TrustedPublicKeys = new Dictionary<string, string>(
                configuration.TrustedPublicKeys,
                StringComparer.Ordinal)
        };
        // The parsed value is discarded; the same string is parsed again at every version
        // comparison.
        SemanticVersion.Parse(currentVersion);
        _currentVersion = currentVersion;
        _cacheDirectory = Path.GetFullPath(cacheDirectory ?? UpdateStaging.DefaultCacheDirectory);
        _ownsHttp = httpClient is null;
        // Redirects and decompression are switched off here so SendAsync sees 3xx statuses and
        // encoded bodies and can reject them; the infinite timeout is used because each request
        // carries its own linked token cancelled after RequestTimeout.
        _http = httpClient ?? new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            AutomaticDecompression = DecompressionMethods.None,
            UseCookies = false
        })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };
        // An unconfigured service starts Disabled with code "not_configured" when it is enabled
        // and "disabled" otherwise; CheckAsync and DownloadAsync then just return this snapshot.
        _snapshot = new UpdateSnapshot(configuration.IsConfigured ? UpdateState.Idle : UpdateState.Disabled, configuration.IsConfigured ? "idle" : configuration.Enabled ? "not_configured" : "disabled", null, 0);
    }

    public UpdateSnapshot Snapshot => Volatile.Read(ref _snapshot);

    public Task<UpdateSnapshot> CheckAsync(bool manual, CancellationToken cancellationToken = default)
    {
        lock (_sync)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            // A running download, a preparation in progress or a Ready package short-circuits the
            // check, so a check never clears the envelope that a staged package depends on.
            if (!_configuration.IsConfigured || _preparing || (_downloadTask is not null && !_downloadTask.IsCompleted) || Snapshot.State == UpdateState.Ready)
                return Task.FromResult(Snapshot);

            if (_checkTask is not null && !_checkTask.IsCompleted)
                return _checkTask.WaitAsync(cancellationToken);
            var token = StartCancellation(cancellationToken);
            // Only manual checks show Checking at once; an automatic check may still be deferred
            // and keep its prior state.
            if (manual)
                Set(new UpdateSnapshot(UpdateState.Checking, "checking"));
            _checkTask = Task.Run(() => CheckCoreAsync(manual, token));
            return _checkTask;
        }
    }

    private async Task<UpdateSnapshot> CheckCoreAsync(bool manual, CancellationToken ct)
    {
        try
        {
            ct.ThrowIfCancellationRequested();
            if (!manual)
            {
                var last = ReadLastCheck();
                // For example, with a 24-hour interval and a last check 3 hours ago, the previous
                // snapshot is kept and only its code changes to "automatic_check_deferred".
                if (last.HasValue && DateTimeOffset.UtcNow - last.Value < _configuration.AutomaticCheckInterval)
                    return Set(Snapshot with { Code = "automatic_check_deferred" });
            }

            // The attempt is recorded before the request is sent, so a failed request still leaves
            // a recorded attempt.
            PersistCheckAttempt();
            _envelope = null;
            _manifest = null;
            Set(new UpdateSnapshot(UpdateState.Checking, "checking"));
            using var linkedTimeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
            linkedTimeout.CancelAfter(_configuration.RequestTimeout);
            using var response = await SendAsync(_configuration.ManifestUri, linkedTimeout.Token).ConfigureAwait(false);
            // A declared length above 98,304 bytes is rejected before any body is read; the
            // bounded read below covers bodies that declare no length.
            if (response.Content.Headers.ContentLength is > 96 * 1024)
                throw new UpdateSecurityException("manifest_size");
            await using var stream = await response.Content.ReadAsStreamAsync(linkedTimeout.Token).ConfigureAwait(false);
            var envelope = await UpdateStaging.ReadBoundedAsync(stream, 96 * 1024, linkedTimeout.Token).ConfigureAwait(false);
            var manifest = UpdateManifestVerifier.Verify(envelope, _configuration);
            UpdateManifestVerifier.RequireCompatibleRuntime(manifest);
            // Equal or older versions count as up to date; for example, manifest 1.2.0 against
            // current 1.2.0 compares to 0 and clears any stored envelope.
            if (SemanticVersion.Parse(manifest.Version).CompareTo(SemanticVersion.Parse(_currentVersion)) <= 0)
            {
                _envelope = null;
                _manifest = null;
                _originEvidence?.Dispose();
                _originEvidence = null;
                return Set(new UpdateSnapshot(UpdateState.UpToDate, "up_to_date"));
            }

            _envelope = envelope;
            _manifest = manifest;
            return Set(new UpdateSnapshot(UpdateState.Available, "available", manifest.Version, 0, manifest.InstallerSize, manifest.ReleaseNotes));
        }
        catch (Exception ex) when (IsControlled(ex))
        {
            return Failure(ex, ct);
        }
    }

    public Task<UpdateSnapshot> DownloadAsync(IProgress<UpdateSnapshot>? progress = null, CancellationToken cancellationToken = default)
    {
        lock (_sync)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            if (!_configuration.IsConfigured)
                return Task.FromResult(Snapshot);
            if (_downloadTask is not null && !_downloadTask.IsCompleted)
                return _downloadTask.WaitAsync(cancellationToken);
            if (_preparing || Snapshot.State == UpdateState.Ready)
                return Task.FromResult(Snapshot);
            // Download needs a finished check that left both envelope and manifest; otherwise the
            // snapshot becomes Error "check_required".
            if ((_checkTask is not null && !_checkTask.IsCompleted) || _manifest is null || _envelope is null)
                return Task.FromResult(Set(new UpdateSnapshot(UpdateState.Error, "check_required")));
            var token = StartCancellation(cancellationToken);
            _downloadTask = Task.Run(() => DownloadCoreAsync(progress, token));
            return _downloadTask;
        }
    }

    private async Task<UpdateSnapshot> DownloadCoreAsync(IProgress<UpdateSnapshot>? progress, CancellationToken ct)
    {
        string? stage = null;
        try
        {
            // ToArray works on a new array, and the envelope is verified again instead of trusting
            // the stored manifest object.
            var envelope = _envelope!.ToArray();
            var manifest = UpdateManifestVerifier.Verify(envelope, _configuration);
            UpdateManifestVerifier.RequireUpgrade(manifest, _currentVersion);
            UpdateManifestVerifier.RequireCompatibleRuntime(manifest);
            ct.ThrowIfCancellationRequested();
            stage = UpdateStaging.CreateStage(_cacheDirectory);
            var drive = new DriveInfo(Path.GetPathRoot(stage)!);
            // Requires the installer size plus 16 MiB of headroom; a 50 MiB installer needs at
            // least 66 MiB free on the stage's drive.
            if (drive.AvailableFreeSpace < manifest.InstallerSize + 16L * 1024 * 1024)
                throw new UpdateSecurityException("insufficient_space");
            using var linkedTimeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
            linkedTimeout.CancelAfter(_configuration.RequestTimeout);
            var token = linkedTimeout.Token;
            // The envelope is written first, with CreateNew, so PrepareInstallationAsync can later
            // prove the staged metadata still matches the in-memory copy.
            await using (var metadata = new FileStream(Path.Combine(stage, "signed-envelope.json"), FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.Asynchronous))
                await metadata.WriteAsync(envelope, token).ConfigureAwait(false);

            Report(new UpdateSnapshot(UpdateState.Downloading, "downloading", manifest.Version, 0, manifest.InstallerSize, manifest.ReleaseNotes), progress);
            using var response = await SendAsync(manifest.InstallerUrl, token).ConfigureAwait(false);
            // A declared Content-Length that differs from the manifest fails early; a missing
            // header falls through to the per-chunk checks.
            if (response.Content.Headers.ContentLength is { } advertised && advertised != manifest.InstallerSize)
                throw new UpdateSecurityException("size_mismatch");
            await using var input = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);
            await using (var output = new FileStream(Path.Combine(stage, "iCC-Setup.exe"), FileMode.CreateNew, FileAccess.Write, FileShare.None, 65536, FileOptions.WriteThrough | FileOptions.Asynchronous))
            using (var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
            {
                var buffer = new byte[64 * 1024];
                long total = 0;
                var lastReport = Stopwatch.GetTimestamp();
                while (true)
                {
                    var read = await input.ReadAsync(buffer, token).ConfigureAwait(false);
                    if (read == 0)
                        break;
                    // Written as a subtraction so the sum cannot overflow: with a size of 100,000,
                    // total 90,000 and a read of 65,536, 90,000 > 34,464 and the body is rejected
                    // before the excess is written.
                    if (total > manifest.InstallerSize - read || total > _configuration.MaximumInstallerBytes - read)
                        throw new UpdateSecurityException("size_mismatch");
                    await output.WriteAsync(buffer.AsMemory(0, read), token).ConfigureAwait(false);
                    hash.AppendData(buffer, 0, read);
                    total += read;
                    // Progress is reported at most about every 100 ms, plus once when the last
                    // expected byte arrives.
                    if (total == manifest.InstallerSize || Stopwatch.GetElapsedTime(lastReport) >= TimeSpan.FromMilliseconds(100))
                    {
                        Report(Snapshot with { Bytes = total }, progress);
                        lastReport = Stopwatch.GetTimestamp();
                    }
                }
                // A body that ends early leaves total below the declared size and is rejected
                // here, before the hash is compared.
                if (total != manifest.InstallerSize)
                    throw new UpdateSecurityException("size_mismatch");
                // The manifest's hex digest is decoded and compared in constant time with the
                // SHA-256 of exactly the bytes written to disk.
                if (!CryptographicOperations.FixedTimeEquals(hash.GetHashAndReset(), Convert.FromHexString(manifest.InstallerSha256)))
                    throw new UpdateSecurityException("hash_mismatch");
                await output.FlushAsync(token).ConfigureAwait(false);
            }

            // The envelope is checked once more after the long transfer, before the installer is
            // pinned and prepared.
            UpdateManifestVerifier.Verify(envelope, _configuration);
            var installerPath = Path.Combine(stage, "iCC-Setup.exe");
            // On Windows the stage directory stays pinned while the link check, preparation and
            // final verification run.
            using var reservedInstaller = OperatingSystem.IsWindows()
                ? UpdateRunnerLease.PinPath(stage)
                : null;
            // Rejects an installer file that has another hard link before the preparation step
            // runs on it.
            using (var linkProbe = UpdateStaging.OpenRead(installerPath))
                UpdateRunnerLease.RequireSingleLink(linkProbe);
            await _prepareDownloaded(installerPath, manifest.InstallerUrl, token).ConfigureAwait(false);
            // The installer is verified again after preparation, so the Ready state refers to the
            // file as it stands after that step.
            await using (var iccReadOnly = UpdateStaging.OpenRead(installerPath))
                await UpdateStaging.VerifyInstallerAsync(iccReadOnly, manifest, token).ConfigureAwait(false);
            token.ThrowIfCancellationRequested();
            _stage = stage;
            return Report(new UpdateSnapshot(UpdateState.Ready, "ready", manifest.Version, manifest.InstallerSize, manifest.InstallerSize, manifest.ReleaseNotes), progress);
        }
        catch (Exception ex) when (IsControlled(ex))
        {
            // Failures release the evidence handle and delete only this attempt's stage.
            _originEvidence?.Dispose();
            _originEvidence = null;
            if (stage is not null)
                RemoveOwnPartialStage(stage);
            return Failure(ex, ct);
        }
    }

    public async Task<string> PrepareInstallationAsync(int parentProcessId, long parentStartTimeUtcTicks, CancellationToken cancellationToken = default)
    {
        lock (_sync)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            // Only a Ready package with a known stage can be prepared, and only one preparation
            // may run at a time.
            if (!_configuration.IsConfigured || _preparing || Snapshot.State != UpdateState.Ready || _stage is null)
                throw new UpdateSecurityException("not_ready");
            _preparing = true;
        }
        try
        {
            var stage = _stage!;
            FileStream? metadata = null, installer = null;
            Exception? failure = null;
            string? result = null;
            try
            {
                // The metadata handle stays open until the ticket has been written, so the
                // envelope file is held for the whole preparation.
                metadata = UpdateStaging.OpenRead(Path.Combine(stage, "signed-envelope.json"));
                var envelope = await UpdateStaging.ReadBoundedAsync(metadata, 96 * 1024, cancellationToken).ConfigureAwait(false);
                // Any difference between the staged envelope and the one verified at check time
                // ends preparation with "package_changed".
                if (_envelope is null || !CryptographicOperations.FixedTimeEquals(SHA256.HashData(envelope), SHA256.HashData(_envelope)))
                    throw new UpdateSecurityException("package_changed");
                var manifest = UpdateManifestVerifier.Verify(envelope, _configuration);
                UpdateManifestVerifier.RequireUpgrade(manifest, _currentVersion);
                UpdateManifestVerifier.RequireCompatibleRuntime(manifest);
                installer = UpdateStaging.OpenRead(Path.Combine(stage, "iCC-Setup.exe"));
                // Failures are captured so the installer handle is disposed before rethrowing;
                // ExceptionDispatchInfo keeps the original stack trace.
                try
                {
                    await UpdateStaging.VerifyInstallerAsync(installer, manifest, cancellationToken).ConfigureAwait(false);
                    // The returned ticket path is what callers later pass to
                    // LockConfirmedPackageAsync.
                    var ticket = await UpdateStaging.WriteTicketAsync(stage, parentProcessId, parentStartTimeUtcTicks, cancellationToken).ConfigureAwait(false);
                    result = ticket;
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    if (installer is not null)
                        await installer.DisposeAsync().ConfigureAwait(false);
                }
                if (failure is not null)
                    ExceptionDispatchInfo.Capture(failure).Throw();
                return result!;
            }
            finally
            {
                if (metadata is not null) await metadata.DisposeAsync().ConfigureAwait(false);
            }
        }
        finally
        {
            // Cleared under the lock whether preparation succeeded or threw, so checks and
            // downloads can run again.
            lock (_sync) _preparing = false;
        }
    }

    public async Task<VerifiedUpdatePackage> LockConfirmedPackageAsync(string ticket, CancellationToken ct = default)
    {
        // The ticket must sit directly inside the current stage directory, compared
        // case-insensitively after full-path normalisation.
        if (_stage is null || !string.Equals(Path.GetDirectoryName(Path.GetFullPath(ticket)), _stage, StringComparison.OrdinalIgnoreCase))
            throw new UpdateSecurityException("unsafe_ticket");
        var package = await UpdateStaging.OpenConfirmationAsync(ticket, _configuration, _currentVersion, _cacheDirectory, ct).ConfigureAwait(false);
        // The confirmed package is returned only if its envelope hash equals the in-memory
        // envelope's; otherwise it is disposed before the rejection.
        if (_envelope is not null && CryptographicOperations.FixedTimeEquals(package.EnvelopeHash, SHA256.HashData(_envelope)))
            return package;
        package.Dispose();
        throw new UpdateSecurityException("package_changed");
    }

    /// <summary>
    /// Cancels whichever check or download started most recently; the lock keeps the source from
    /// being swapped or disposed during the call.
    /// </summary>
    public void Cancel() { lock (_sync) _operationCancellation?.Cancel(); }

    private CancellationToken StartCancellation(CancellationToken ct)
    {
        // Called only under _sync; each new operation replaces and disposes the previous linked
        // source.
        _operationCancellation?.Dispose();
        _operationCancellation = CancellationTokenSource.CreateLinkedTokenSource(ct);
        return _operationCancellation.Token;
    }

    private async Task<HttpResponseMessage> SendAsync(Uri uri, CancellationToken ct)
    {
        // The URI is checked against configuration before any connection is made.
        if (!_configuration.IsAllowedUri(uri))
            throw new UpdateSecurityException("unauthorized_url");
        using var request = new HttpRequestMessage(HttpMethod.Get, uri);
        // Only headers are awaited, so callers can reject on status and Content-Length before
        // reading the body; on success the caller owns the response.
        var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false);
        try
        {
            // A request URI that differs from the one requested also counts as a redirect, which
            // covers injected clients that follow redirects themselves.
            if ((int)response.StatusCode is >= 300 and < 400 || (response.RequestMessage?.RequestUri is { } target && target != uri))
                throw new UpdateSecurityException("redirect_blocked");
            if (response.Content.Headers.ContentEncoding.Any(encoding => !string.Equals(encoding, "identity", StringComparison.OrdinalIgnoreCase)))
                throw new UpdateSecurityException("content_encoding");
            // Non-success statuses raise HttpRequestException, which Failure maps to
            // "network_error".
            response.EnsureSuccessStatusCode();
            return response;
        }
        catch
        {
            response.Dispose();
            throw;
        }
    }

    private void PersistCheckAttempt()
    {
        UpdateStaging.EnsureSafeDirectory(_cacheDirectory);
        var path = Path.Combine(_cacheDirectory, "last-check.json");
        UpdateStaging.EnsureNoLinks(path);
        // A uniquely named temporary file is written and then moved over last-check.json, so the
        // record is replaced whole; the finally removes the temporary if the move did not happen.
        var temporary = Path.Combine(_cacheDirectory, $"check-{Guid.NewGuid():N}.tmp");
        try
        {
            using (var stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                JsonSerializer.Serialize(stream, new { checkedAt = DateTimeOffset.UtcNow });
            File.Move(temporary, path, true);
        }
        finally { if (File.Exists(temporary)) File.Delete(temporary); }
    }

    /// <summary>
    /// Deletes only the two known files and then the directory itself without recursion, so a stage
    /// holding anything else is left in place; cleanup errors are ignored so the original failure
    /// is still reported.
    /// </summary>
    private static void RemoveOwnPartialStage(string stage)
    {
        try
        {
            UpdateStaging.EnsureNoLinks(stage);
            foreach (var name in new[] { "iCC-Setup.exe", "signed-envelope.json" })
            {
                var child = Path.Combine(stage, name);
                UpdateStaging.EnsureNoLinks(child);
                if (File.Exists(child))
                    File.Delete(child);
            }
            Directory.Delete(stage);
        }
        catch (Exception cleanup) when (cleanup is IOException or UnauthorizedAccessException or UpdateSecurityException)
        {
        }
    }

    private UpdateSnapshot Set(UpdateSnapshot value) { Volatile.Write(ref _snapshot, value); return value; }

    /// <summary>
    /// Reports go to the shared snapshot first, then to the optional progress sink.
    /// </summary>
    private UpdateSnapshot Report(UpdateSnapshot value, IProgress<UpdateSnapshot>? progress)
    {
        Set(value);
        progress?.Report(value);
        return value;
    }

    private UpdateSnapshot Failure(Exception ex, CancellationToken ct)
    {
        // Rejections that name a protection operation are also written to windows-protection.json
        // using the same temporary-and-move pattern, with the HRESULT as eight hex digits.
        if (ex is UpdateSecurityException { Operation: not null } protection)
        {
            try
            {
                var path = Path.Combine(_cacheDirectory, "windows-protection.json");
                using var directoryLease = UpdateRunnerLease.PinPath(_cacheDirectory);
                UpdateStaging.EnsureNoLinks(path);
                var temporary = Path.Combine(_cacheDirectory, $"protection-{Guid.NewGuid():N}.tmp");
                try
                {
                    using (var stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        JsonSerializer.Serialize(stream, new
                        {
                            protectionCode = protection.Code,
                            operation = protection.Operation,
                            nativeHResult = protection.NativeHResult?.ToString("X8"),
                            checkedAt = DateTimeOffset.UtcNow
                        });
                    File.Move(temporary, path, true);
                }
                finally { if (File.Exists(temporary)) File.Delete(temporary); }
            }
            catch (Exception evidenceFailure) when (evidenceFailure is IOException or UnauthorizedAccessException or UpdateSecurityException)
            {
                // Failing to persist the protection record must never turn a
                // controlled rejection into an unhandled task exception.
            }
        }

        // An OperationCanceledException counts as Cancelled only when the operation token fired; a
        // fired request timeout leaves ct untouched and becomes Error "timeout".
        var cancelled = ex is UpdateSecurityException { Code: "cancelled" } || (ex is OperationCanceledException && ct.IsCancellationRequested);
        var state = cancelled ? UpdateState.Cancelled : UpdateState.Error;
        var code = ex is UpdateSecurityException security ? security.Code :
            ex is OperationCanceledException ? (ct.IsCancellationRequested ? "cancelled" : "timeout") :
            ex is HttpRequestException ? "network_error" : ex is UnauthorizedAccessException ? "access_denied" : "io_error";
        return Set(new UpdateSnapshot(state, code));
    }

    /// <summary>
    /// Only these exception types become snapshots; any other exception leaves the operation's task
    /// faulted.
    /// </summary>
    private static bool IsControlled(Exception ex) => ex is UpdateSecurityException or OperationCanceledException or HttpRequestException or IOException or UnauthorizedAccessException;

    /// <summary>
    /// Cancels the running operation without awaiting its task; later public calls except Cancel
    /// throw ObjectDisposedException.
    /// </summary>
    public void Dispose()
    {
        lock (_sync)
        {
            if (_disposed) return;
            _disposed = true;
            _operationCancellation?.Cancel();
            _originEvidence?.Dispose();
            _originEvidence = null;
            if (_ownsHttp) _http.Dispose();
        }
    }
}
