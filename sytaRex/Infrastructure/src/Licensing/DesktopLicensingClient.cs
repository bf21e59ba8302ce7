/*
 * Manages the license of one desktop installation. It holds the device identity and the persisted
 * local state, sends requests to a license server through a transport, verifies the signed
 * authorizations it gets back, and derives a LicenseStatus that gates licensed operations. Public
 * async operations go through SerializedAsync, which takes a one-slot semaphore and runs
 * EnsureInitialized first, so their server exchanges run one at a time; the _sync lock guards the
 * in-memory fields whenever status is evaluated or replaced. Server replies pass through
 * HandleResponse, which verifies the reply, writes it to the store and only then replaces _local
 * and _authorization. Refreshes and administrative actions first persist an intent carrying a
 * request id, and a retry reuses that id.
 */
using System.Security.Cryptography;
using System.Text.Json;
using sytaRex.Application;

namespace sytaRex.Infrastructure.Licensing;

public sealed partial class DesktopLicensingClient : ILicensingClient, ILicenseGuard, IDisposable
{
    /// <summary>
    /// How far the wall clock may fall behind the last recorded local time before EvaluateLocked
    /// treats it as a rollback. With a last local time of 10:00, a clock reading 9:59 passes, while
    /// 9:57 forces online validation.
    /// </summary>
    private static readonly TimeSpan ClockTolerance = TimeSpan.FromMinutes(2);

    private readonly DesktopLicenseConfiguration _configuration;
    private readonly ILicensingTransport? _transport;
    private readonly ILicensingStore _store;
    private readonly ILicensingDevice _deviceProvider;
    private readonly TimeProvider _time;
    private readonly LicenseAuthorizationVerifier _verifier;
    /// <summary>
    /// True only when the constructor was given no transport, so Dispose disposes only a transport
    /// this instance created.
    /// </summary>
    private readonly bool _ownsTransport;
    /// <summary>
    /// Null until initialization or installation recovery sets it; most operations return the
    /// current Status or a session_required result while it is null.
    /// </summary>
    private DeviceIdentity? _device;
    /// <summary>
    /// Persisted local state: authorization, session and refresh tokens, pending intents and time
    /// high-water marks. Every change goes through the store via PersistLocked or _store.Write.
    /// </summary>
    private LicensingLocalState? _local;
    /// <summary>
    /// The verified authorization currently in force. While it is null, EvaluateLocked returns
    /// _status unchanged and Demand refuses every operation.
    /// </summary>
    private LicenseAuthorization? _authorization;
    private bool _initialized;
    /// <summary>
    /// Set by Offline after a transient failure and cleared by a successful HandleResponse. While
    /// set, an otherwise valid status is reported as offline_grace.
    /// </summary>
    private bool _offline;
    /// <summary>
    /// Monotonic timestamp taken together with _effectiveBaseline in ResetElapsedBaseline. Ticks
    /// elapsed since it are added to the baseline, so effective time keeps advancing even when the
    /// wall clock does not.
    /// </summary>
    private long _timestamp;
    private DateTimeOffset _effectiveBaseline;
    /// <summary>
    /// Machine metadata copied from the last accepted reply; it is never negative because of the
    /// Math.Max clamp.
    /// </summary>
    private int _activeMachines;
    private DateTimeOffset? _nextMachineRelease;
    /// <summary>
    /// Fallback status returned while no authorization is in force. It also carries codes such as
    /// clock_rollback or storage_unavailable into later evaluations.
    /// </summary>
    private LicenseStatus _status = new("not_activated", "not_activated");
    /// <summary>
    /// _sync guards in-memory state for short synchronous sections, while _requests serializes
    /// whole async operations. SemaphoreSlim is not reentrant, so code already running inside
    /// _requests must not call another serialized method.
    /// </summary>
    private readonly object _sync = new();
    private readonly SemaphoreSlim _requests = new(1, 1);
    /// <summary>
    /// Lets concurrent RefreshAsync callers share one refresh that is already in flight instead of
    /// queueing a second one.
    /// </summary>
    private Task<LicenseStatus>? _refreshTask;

    /// <summary>
    /// Each dependency falls back to a default when it is null. A default HTTP transport is built
    /// only when the configuration reports itself available, and that transport is then owned by
    /// this instance.
    /// </summary>
    public DesktopLicensingClient(
        DesktopLicenseConfiguration configuration,
        ILicensingTransport? transport = null,
        ILicensingStore? store = null,
        ILicensingDevice? device = null,
        TimeProvider? timeProvider = null)
    {
        _configuration = configuration;
        _transport = transport ?? (configuration.IsAvailable ? new HttpLicensingTransport(configuration.Server) : null);
        _ownsTransport = transport is null;
        _store = store ?? new ProtectedLicensingStore();
        _deviceProvider = device ?? new WindowsLicensingDevice();
        _time = timeProvider ?? TimeProvider.System;
        _verifier = new LicenseAuthorizationVerifier(configuration);
    }

    /// <summary>
    /// Builds the configuration from the given assembly and roots a protected store at the given
    /// directory; every other dependency uses its default.
    /// </summary>
    public static ILicensingClient CreateForDesktop(System.Reflection.Assembly desktopAssembly, string storageDirectory) =>
        new DesktopLicensingClient(
            DesktopLicenseConfiguration.FromDesktopAssembly(desktopAssembly),
            store: new ProtectedLicensingStore(() => storageDirectory));

    /// <summary>
    /// Evaluates under _sync. EvaluateLocked also writes updated time high-water marks to the
    /// store, so reading Status can cause a store write.
    /// </summary>
    public LicenseStatus Status
    {
        get
        {
            lock (_sync)
                return EvaluateLocked();
        }
    }

    /// <summary>
    /// Runs only EnsureInitialized, under the same semaphore as the other operations, so it cannot
    /// overlap a request that is in progress.
    /// </summary>
    public async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        await _requests.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            EnsureInitialized();
        }
        finally
        {
            _requests.Release();
        }
    }

    /// <summary>
    /// Rebuilds device identity from the fingerprint and the installation id recovered from the
    /// store. It runs only when the configuration is available and the current status cannot
    /// operate. Calling Status inside the lock re-enters _sync, which a Monitor permits for the
    /// thread that holds it.
    /// </summary>
    public Task<LicenseStatus> RecoverInstallationAsync(CancellationToken cancellationToken = default) =>
        SerializedAsync(() =>
        {
            lock (_sync)
            {
                if (!_configuration.IsAvailable)
                    return Task.FromResult(Status);
                if (Status.CanOperate)
                    return Task.FromResult(Status);
                try
                {
                    var fingerprint = _deviceProvider.GetFingerprint();
                    // Both values must be exactly 64 hex digits. The InvalidOperationException
                    // thrown here is caught below and reported as storage_unavailable, like a
                    // store failure.
                    if (fingerprint.Length != 64 || !fingerprint.All(Uri.IsHexDigit))
                        throw new InvalidOperationException("device_identity_unavailable");
                    var installationId = _store.RecoverInstallationId(fingerprint);
                    if (installationId.Length != 64 || !installationId.All(Uri.IsHexDigit))
                        throw new CryptographicException("installation_invalid");
                    _device = new DeviceIdentity(fingerprint, installationId);
                    // EmptyState reads _device, so _device has to be assigned first.
                    // RequiresOnline ensures that nothing can operate until the server issues a
                    // new authorization.
                    _local = EmptyState() with { RequiresOnline = true };
                    _authorization = null;
                    _status = new LicenseStatus("not_activated", "installation_recovered");
                    // Starts effective-time tracking from the fresh empty state.
                    ResetElapsedBaseline();
                }
                catch (Exception ex) when (IsStorageError(ex) || ex is InvalidOperationException)
                {
                    _authorization = null;
                    _status = new LicenseStatus("connection_required", "storage_unavailable");
                }
                return Task.FromResult(Status);
            }
        }, cancellationToken);

    /// <summary>
    /// Without a device identity no request is sent, and the reply carries the current status code.
    /// On failure the code from the reply body is preferred over the transport code.
    /// </summary>
    public Task<EmailStartReply> RequestEmailCodeAsync(string email, CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            if (_device is null)
                return new EmailStartReply(Status.Code);
            var response = await SendAsync<EmailStartReply>(HttpMethod.Post, "email/start",
                new EmailStartRequest(email, _device), false, cancellationToken).ConfigureAwait(false);
            return response.Success && response.Value is not null
                ? response.Value
                : new EmailStartReply(response.Value?.Code ?? response.Code);
        }, cancellationToken);

    /// <summary>
    /// Same pattern as RequestEmailCodeAsync: no device means no request, and a failed reply keeps
    /// the body's code when there is one.
    /// </summary>
    public Task<EmailConfirmReply> ConfirmEmailCodeAsync(string challengeId, string code, CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            if (_device is null)
                return new EmailConfirmReply(Status.Code);
            var response = await SendAsync<EmailConfirmReply>(HttpMethod.Post, "email/confirm",
                new EmailConfirmRequest(challengeId, code, _device), false, cancellationToken).ConfigureAwait(false);
            return response.Success && response.Value is not null
                ? response.Value
                : new EmailConfirmReply(response.Value?.Code ?? response.Code);
        }, cancellationToken);

    /// <summary>
    /// A trial flag combined with a key carrying the portal trial prefix takes a separate route.
    /// Every other combination sends emailProof and the key to either trial/start or activate, as
    /// selected by the flag.
    /// </summary>
    public Task<LicenseStatus> ActivateAsync(string emailProof, string licenseKey, bool trial, CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            if (trial && licenseKey?.StartsWith("ICC-TRIAL-", StringComparison.Ordinal) == true)
            {
                // A portal trial key may never replace an authorization that is already held,
                // whether it is in memory or in stored state.
                if (_local?.Authorization is not null || _authorization is not null)
                    throw new LicenseAuthorizationException("existing_license_preserved");
                // The key must be 74 characters long: the 10-character prefix followed by 64
                // lowercase hex digits. ContainsAnyExcept inspects only the part after the prefix.
                if (licenseKey.Length != 74 || licenseKey.AsSpan(10).ContainsAnyExcept("0123456789abcdef"))
                    throw new LicenseAuthorizationException("portal_trial_key_invalid");
                if (_device is null)
                    throw new LicenseAuthorizationException(Status.Code);

                var portalResponse = await SendAsync<LicenseReply>(HttpMethod.Post, "trial/activate-key",
                    new PortalTrialActivationRequest(licenseKey, _device, RequestId()), false, cancellationToken)
                    .ConfigureAwait(false);
                return HandleResponse(portalResponse, requireSession: true);
            }

            if (_device is null)
                return Status;
            var request = new LicenseActivationRequest(emailProof, licenseKey, _device, RequestId());
            var response = await SendAsync<LicenseReply>(HttpMethod.Post, trial ? "trial/start" : "activate", request, false,
                cancellationToken).ConfigureAwait(false);
            return HandleResponse(response, requireSession: true);
        }, cancellationToken);

    /// <summary>
    /// When a refresh is still running, later callers await that same task, and their own token
    /// only cancels their wait. Otherwise a new serialized refresh starts and is recorded under
    /// _sync.
    /// </summary>
    public Task<LicenseStatus> RefreshAsync(CancellationToken cancellationToken = default)
    {
        lock (_sync)
        {
            if (_refreshTask is not null && !_refreshTask.IsCompleted)
                return _refreshTask.WaitAsync(cancellationToken);
            return _refreshTask = SerializedAsync(() => RefreshCoreAsync(cancellationToken), cancellationToken);
        }
    }

    /// <summary>
    /// Two-phase refresh. A PendingRefresh with a new request id is persisted before sending, and
    /// while it stays stored a later attempt resends the same id. RequireSessionAsync calls this
    /// method directly because it already runs inside the semaphore.
    /// </summary>
    private async Task<LicenseStatus> RefreshCoreAsync(CancellationToken cancellationToken)
    {
        if (_device is null)
            return Status;
        // With no session token there is nothing to refresh. With an administrative action
        // pending, refreshing is blocked until that action is reconciled.
        if (_local?.SessionToken is null)
            return Offline("session_required");
        if (_local.PendingAction is not null)
            return Offline("administrative_action_pending");
        var oldSession = _local.SessionToken;
        lock (_sync)
        {
            if (_local.PendingRefresh is null)
            {
                var previousLocal = _local;
                _local = _local with
                {
                    PendingRefresh = new PendingLicenseRefresh(RequestId(), _time.GetUtcNow())
                };
                // When the intent cannot be stored, the in-memory state is rolled back and the
                // refresh is not sent. PersistLocked has already set _status to
                // storage_unavailable.
                if (!PersistLocked())
                {
                    _local = previousLocal;
                    return _status;
                }
            }
        }
        var response = await SendAsync<LicenseReply>(HttpMethod.Post, "refresh",
            new LicenseSessionRequest(_device, _local.PendingRefresh.RequestId, _local.RefreshToken), true, cancellationToken)
            .ConfigureAwait(false);
        // A reply that failed to parse is treated like a network failure, so the current
        // authorization is kept instead of being invalidated.
        if (response.Code == "response_invalid")
            return Offline(response.Code);
        // Passing the old session token makes HandleResponse reject a reply that returns the same
        // session or the same refresh token.
        return HandleResponse(response, requireSession: true, oldSession);
    }

    /// <summary>
    /// HandleResponse runs before any check, so machine counts and status are updated even when the
    /// call then throws. Transient and failed replies throw with the most specific code available.
    /// </summary>
    public Task<IReadOnlyList<LicenseMachine>> ListMachinesAsync(CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            await RequireSessionAsync(cancellationToken).ConfigureAwait(false);
            var response = await SendAsync<LicenseReply>(HttpMethod.Get, "machines", null, true, cancellationToken)
                .ConfigureAwait(false);
            var status = HandleResponse(response, requireSession: false, allowMetadataOnly: true);
            if (response.Transient)
                throw new LicenseAuthorizationException(response.Code);
            if (!response.Success)
                throw new LicenseAuthorizationException(response.Value?.Code ?? response.Code);
            if (!status.CanOperate)
                throw new LicenseAuthorizationException(status.Code);
            if (response.Value?.Machines is null)
                throw new LicenseAuthorizationException("response_invalid");
            return (IReadOnlyList<LicenseMachine>)response.Value.Machines.ToArray();
        }, cancellationToken);

    /// <summary>
    /// Accepts a metadata-only reply: the server may omit the authorization as long as state, plan
    /// and expiry match the one already held.
    /// </summary>
    public Task<LicenseStatus> QueryServerStatusAsync(CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            if (_device is null)
                return Status;
            if (_local?.SessionToken is null)
                return Offline("session_required");
            await RequireSessionAsync(cancellationToken).ConfigureAwait(false);
            var response = await SendAsync<LicenseReply>(HttpMethod.Get, "status", null, true, cancellationToken)
                .ConfigureAwait(false);
            return HandleResponse(response, requireSession: false, allowMetadataOnly: true);
        }, cancellationToken);

    public Task<LicenseActionResult> ReleaseMachineAsync(string machineId, CancellationToken cancellationToken = default) =>
        SerializedAsync(() => AdministrativeActionAsync("machines/release", machineId, cancellationToken), cancellationToken);

    public Task<LicenseActionResult> DeactivateAsync(CancellationToken cancellationToken = default) =>
        SerializedAsync(() => AdministrativeActionAsync("deactivate", null, cancellationToken), cancellationToken);

    /// <summary>
    /// Resends the stored pending action with its original route and machine id, which lets an
    /// interrupted release or deactivation be finished.
    /// </summary>
    public Task<LicenseActionResult> ReconcileActionAsync(CancellationToken cancellationToken = default) =>
        SerializedAsync(() =>
        {
            var pending = _local?.PendingAction;
            if (pending is null)
                return Task.FromResult(new LicenseActionResult("no_action_pending", Status, "denied", false));
            return AdministrativeActionAsync(pending.Route, pending.MachineId, cancellationToken);
        }, cancellationToken);

    /// <summary>
    /// Runs one administrative action at a time through a persisted intent. A stored intent for a
    /// different route or machine blocks the new request with pending, while a matching one is
    /// resent with its original request id.
    /// </summary>
    private async Task<LicenseActionResult> AdministrativeActionAsync(
        string route,
        string? machineId,
        CancellationToken ct)
    {
        LicenseReply? replayedReply = null;
        if (_device is null || _local?.SessionToken is null)
            return new LicenseActionResult("session_required", Status, "denied", false);
        var pending = _local.PendingAction;
        if (pending is not null && (pending.Route != route || pending.MachineId != machineId))
            return new LicenseActionResult("administrative_action_pending", Status, "pending", false);
        // Only a new action checks the session, because RequireSessionAsync throws while any
        // action is pending. The intent is persisted before the request so that a retry can replay
        // it.
        if (_local.PendingAction is null)
        {
            try
            {
                await RequireSessionAsync(ct).ConfigureAwait(false);
            }
            catch (LicenseAuthorizationException ex)
            {
                return new LicenseActionResult(ex.Code, Status, "denied", false);
            }
            lock (_sync)
            {
                var previousLocal = _local;
                _local = _local with
                {
                    PendingAction = new PendingLicenseAction(route, RequestId(), machineId)
                };
                if (!PersistLocked())
                {
                    _local = previousLocal;
                    return new LicenseActionResult("storage_unavailable", _status, "denied", false);
                }
            }
        }
        var intent = _local.PendingAction;
        object body = route == "deactivate"
            ? new LicenseSessionRequest(_device, intent.RequestId)
            : new LicenseMachineReleaseRequest(_device, intent.RequestId, machineId);
        var response = await SendAsync<LicenseReply>(HttpMethod.Post, route, body, true, ct).ConfigureAwait(false);
        var code = response.Value?.Code ?? response.Code;
        // These outcomes leave the intent stored and report pending: transient failures,
        // reconciliation codes, and a successful reply whose code is neither final code or which
        // lacks a status. ReconcileActionAsync can then retry. The last argument marks whether the
        // action was a deactivation.
        if (response.Transient || code is "response_invalid" or "upstream_pending_reconciliation" or "machine_release_pending" ||
            response.Success && (response.Value?.Code is not ("machine_released" or "deactivated") || response.Value.Status is null))
            return new LicenseActionResult(code, Status, "pending", route == "deactivate");
        lock (_sync)
        {
            if (response.Success && (replayedReply = response.Value)?.Code is "machine_released" or "deactivated")
            {
                // A status state of not_activated or a code of deactivated counts as deactivation.
                // Either way, InvalidateLocked wipes all tokens and the pending intent.
                var deactivated = replayedReply.Status.State == "not_activated" ||
                    replayedReply.Status.Code == "deactivated";
                if (deactivated)
                    InvalidateLocked("not_activated", "deactivated");
                else if (replayedReply.CurrentMachineAffected != false)
                {
                    _local = _local with { PendingAction = null, Authorization = null, RequiresOnline = true };
                    _authorization = null;
                    _status = new LicenseStatus("connection_required", "release_revalidation_required");
                    if (!PersistLocked())
                        return new LicenseActionResult("storage_unavailable", _status, "pending", false);
                    return new LicenseActionResult(code, _status, "pending", false);
                }
                else
                {
                    // Another machine was released, so only the intent is cleared and the machine
                    // count and next-release time are refreshed from the reply.
                    _local = _local with { PendingAction = null };
                    _activeMachines = Math.Max(0, replayedReply.Status.ActiveMachines);
                    _nextMachineRelease = replayedReply.Status.NextMachineReleaseAt;
                    if (!PersistLocked())
                        return new LicenseActionResult("storage_unavailable", _status, "pending", false);
                }
                return new LicenseActionResult(code, Status, "succeeded", deactivated);
            }
            // Definitive refusals clear the intent so that they do not block later actions.
            if (code is "trial_release_forbidden" or "machine_release_cooldown" or "machine_not_owned")
            {
                _local = _local with { PendingAction = null };
                if (!PersistLocked())
                    return new LicenseActionResult("storage_unavailable", _status, "pending", false);
                return new LicenseActionResult(code, Status, "denied", false);
            }
            // Any other failure goes through HandleResponse, which invalidates the authorization
            // using the state and code from the reply.
            if (!response.Success)
                HandleResponse(response, requireSession: false);
            return new LicenseActionResult(code, Status, "denied", false);
        }
    }

    /// <summary>
    /// Throws unless the evaluated status can operate and the authorization grants the right mapped
    /// from the operation; unmapped operations are refused. For a trial, a given profilePk must be
    /// well-formed and equal the bound trial profile, while a null profilePk skips that check.
    /// </summary>
    public void Demand(LicensedOperation operation, string? profilePk = null)
    {
        lock (_sync)
        {
            var evaluated = EvaluateLocked();
            if (!evaluated.CanOperate || _authorization is null)
                throw new LicenseAuthorizationException(evaluated.Code);
            var allowed = operation switch
            {
                LicensedOperation.Updates => _authorization.Rights.Updates,
                LicensedOperation.Downloads => _authorization.Rights.Downloads,
                LicensedOperation.ProfileImport => _authorization.Rights.Imports,
                LicensedOperation.Restore => _authorization.Rights.Restore,
                LicensedOperation.ManualConfigurationImport => _authorization.Rights.Imports,
                _ => false,
            };
            if (!allowed)
                throw new LicenseAuthorizationException("operation_not_licensed");
            if (_authorization.Plan == "Trial" && profilePk is not null
                && (!LicenseAuthorizationVerifier.IsProfilePk(profilePk) || profilePk != _authorization.TrialProfilePk))
                throw new LicenseAuthorizationException("trial_profile_required");
        }
    }

    /// <summary>
    /// Returns null when no reservation is needed: for non-trial plans once Demand passes, or when
    /// a trial already has a bound profile. Otherwise it asks the server for a reservation token
    /// and returns it.
    /// </summary>
    public Task<string?> ReserveProfileAsync(string candidate, CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            if (!IsCandidate(candidate))
                throw new LicenseAuthorizationException("profile_candidate_invalid");
            var current = Status;
            if (!current.CanOperate)
                throw new LicenseAuthorizationException(current.Code);
            if (current.Plan != "Trial")
            {
                Demand(LicensedOperation.ProfileImport);
                return null;
            }
            if (current.TrialProfilePk is not null)
                return null;
            await RequireSessionAsync(cancellationToken).ConfigureAwait(false);
            var response = await SendAsync<TrialProfileReply>(HttpMethod.Post, "trial/profile/reserve",
                new TrialProfileRequest(_device!, RequestId(), candidate), true, cancellationToken).ConfigureAwait(false);
            HandleProfileResponse(response);
            // A reply without a token is accepted as long as the trial is now bound to a profile.
            // Any token that is returned must be non-blank and at most 4096 characters.
            if (response.Value?.ReservationToken is null && Status.TrialProfilePk is not null)
                return null;
            if (string.IsNullOrWhiteSpace(response.Value?.ReservationToken) || response.Value.ReservationToken.Length > 4096)
                throw new LicenseAuthorizationException(response.Value?.Code ?? "trial_reservation_failed");
            return (string?)response.Value.ReservationToken;
        }, cancellationToken);

    /// <summary>
    /// Binds the trial profile through the server only when the plan is Trial and no profile is
    /// bound yet. In every path Demand then checks profilePk against the resulting authorization.
    /// The true returns exist only because SerializedAsync needs a result type.
    /// </summary>
    public Task BindProfileAsync(string candidate, string profilePk, string? reservationToken,
        CancellationToken cancellationToken = default) =>
        SerializedAsync(async () =>
        {
            var current = Status;
            if (!current.CanOperate)
                throw new LicenseAuthorizationException(current.Code);
            if (current.Plan != "Trial")
            {
                Demand(LicensedOperation.ProfileImport, profilePk);
                return true;
            }
            if (!IsCandidate(candidate) || !LicenseAuthorizationVerifier.IsProfilePk(profilePk))
                throw new LicenseAuthorizationException("profile_identity_invalid");
            if (current.TrialProfilePk is not null)
            {
                Demand(LicensedOperation.ProfileImport, profilePk);
                return true;
            }
            await RequireSessionAsync(cancellationToken).ConfigureAwait(false);
            var response = await SendAsync<TrialProfileReply>(HttpMethod.Post, "trial/profile/bind",
                new TrialProfileRequest(_device!, RequestId(), candidate, profilePk, reservationToken), true, cancellationToken)
                .ConfigureAwait(false);
            HandleProfileResponse(response);
            Demand(LicensedOperation.ProfileImport, profilePk);
            return true;
        }, cancellationToken);

    /// <summary>
    /// Wraps the license part of a profile reply as a license response so HandleResponse can apply
    /// it. It throws unless the request succeeded, an authorization came back and the resulting
    /// status can operate.
    /// </summary>
    private void HandleProfileResponse(LicensingHttpResponse<TrialProfileReply> response)
    {
        var reply = response.Value;
        var wrapped = new LicensingHttpResponse<LicenseReply>(response.StatusCode, reply?.License,
            response.Transient, reply?.Code ?? response.Code);
        var status = HandleResponse(wrapped, requireSession: false);
        if (!response.Success || reply?.License?.Authorization is null || !status.CanOperate)
            throw new LicenseAuthorizationException(reply?.Code ?? status.Code);
    }

    /// <summary>
    /// Guarantees a usable session before an authenticated call and refreshes when needed. When the
    /// session expiry is null, the lifted comparison `&lt;=` is false, so a null expiry counts as
    /// not expired; the same holds for the refresh token expiry.
    /// </summary>
    private async Task RequireSessionAsync(CancellationToken cancellationToken)
    {
        if (_device is null || _local?.SessionToken is null)
            throw new LicenseAuthorizationException("session_required");
        if (_local.PendingAction is not null)
            throw new LicenseAuthorizationException("administrative_action_pending");
        if (_local.PendingRefresh is null && !(_local.SessionExpiresAt <= _time.GetUtcNow()))
            return;
        if (_local.RefreshToken is not null &&
            !(_local.RefreshTokenExpiresAt <= _time.GetUtcNow()))
        {
            var refreshed = await RefreshCoreAsync(cancellationToken).ConfigureAwait(false);
            // The refresh must have cleared PendingRefresh and produced an unexpired session;
            // otherwise the caller gets the refresh's status code.
            if (refreshed.CanOperate && _local.PendingRefresh is null && !(_local.SessionExpiresAt <= _time.GetUtcNow()))
                return;
            throw new LicenseAuthorizationException(refreshed.Code);
        }
        throw new LicenseAuthorizationException("session_required");
    }

    /// <summary>
    /// Every public operation except Status, Demand and RefreshAsync's reuse of an existing task
    /// runs here. Initialization happens inside the semaphore, right before the action.
    /// </summary>
    private async Task<T> SerializedAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken)
    {
        await _requests.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            EnsureInitialized();
            return await action().ConfigureAwait(false);
        }
        finally
        {
            _requests.Release();
        }
    }

    /// <summary>
    /// Prefixes every route with the license API path. The session token is attached only to
    /// authenticated calls, and the device identity is passed to every call.
    /// </summary>
    private Task<LicensingHttpResponse<T>> SendAsync<T>(HttpMethod method, string route, object? body,
        bool authenticated, CancellationToken cancellationToken) =>
        _transport!.SendAsync<T>(method, "/api/v1/license/" + route, body,
            authenticated ? _local?.SessionToken : null, _device, cancellationToken);

    /// <summary>
    /// State version 1 for the current device, with no authorization or tokens, the current time
    /// recorded and every optional field null.
    /// </summary>
    private LicensingLocalState EmptyState() => new(1, _device!, null, null, null,
        default,
        _time.GetUtcNow(), false, default, null, null, null, null);

    /// <summary>
    /// Applies a server reply. Transient failures only mark the client offline. A failed reply or a
    /// state other than valid, trial or payment_grace invalidates the authorization. A usable reply
    /// is verified, checked against replay and session rules, stored, and only then installed in
    /// memory, followed by a fresh evaluation.
    /// </summary>
    private LicenseStatus HandleResponse(LicensingHttpResponse<LicenseReply> response,
        bool requireSession, string? previousSession = null, bool allowMetadataOnly = false)
    {
        if (response.Transient)
            return Offline(response.Code);
        lock (_sync)
        {
            var reply = response.Value;
            if (!response.Success || reply?.Status is null || reply.Status.State is not
                ("valid" or "trial" or "payment_grace"))
            {
                var code = reply?.Status?.State;
                // The reply's state is kept only when it is one of the known denied states; any
                // other state becomes connection_required.
                InvalidateLocked(IsDeniedState(code) ? code! : "connection_required",
                    reply?.Code ?? response.Code);
                return EvaluateLocked();
            }
            try
            {
                if (reply.Authorization is null)
                {
                    if (!allowMetadataOnly || _authorization is null)
                        throw new LicenseAuthorizationException("authorization_missing");
                    // A metadata-only reply must agree with the held authorization on state,
                    // expiry and, when present, plan. Any difference requires a fresh signed
                    // authorization.
                    if (reply.Status.State != _authorization.State ||
                        reply.Status.Plan is not null && reply.Status.Plan != _authorization.Plan ||
                        reply.Status.ExpiresAt != _authorization.LicenseExpiresAt)
                        throw new LicenseAuthorizationException("signed_refresh_required");
                    _activeMachines = Math.Max(0, reply.Status.ActiveMachines);
                    _nextMachineRelease = reply.Status.NextMachineReleaseAt;
                    return EvaluateLocked();
                }
                var authorization = _verifier.Verify(reply.Authorization, _device!);
                // The authorization is rejected as replayed if it is issued before the last
                // recorded server time, if it has an older online-validation time for the same
                // license, or if it switches the bound trial profile of the same trial license.
                if (authorization.State != reply.Status.State || authorization.IssuedAt < _local!.LastServerTime ||
                    _authorization is not null && authorization.LicenseId == _authorization.LicenseId &&
                    authorization.OnlineValidatedAt < _authorization.OnlineValidatedAt ||
                    _authorization is { Plan: "Trial", TrialProfilePk: not null } priorTrial &&
                    priorTrial.LicenseId == authorization.LicenseId && authorization.Plan == "Trial" &&
                    priorTrial.TrialProfilePk != authorization.TrialProfilePk)
                    throw new LicenseAuthorizationException("authorization_replayed");
                // A returned session token must be well-formed and must expire after the
                // authorization's issue time. When the previous session is given, the new token
                // must differ from it.
                if (requireSession && (reply.SessionToken is null || reply.SessionExpiresAt is null) ||
                    reply.SessionToken is not null && (!ValidSessionToken(reply.SessionToken) ||
                        reply.SessionExpiresAt is null || reply.SessionExpiresAt <= authorization.IssuedAt) ||
                    previousSession is not null && reply.SessionToken == previousSession)
                    throw new LicenseAuthorizationException("session_invalid");
                // A refresh token's expiry must fall in the window from just after issue to 30
                // days after issue; for example, if issued at T, an expiry of T plus 31 days is
                // rejected. During a refresh it must also differ from the stored token.
                if (reply.RefreshToken is not null && (!ValidSessionToken(reply.RefreshToken) ||
                    reply.RefreshTokenExpiresAt is null || reply.RefreshTokenExpiresAt <= authorization.IssuedAt ||
                    reply.RefreshTokenExpiresAt > authorization.IssuedAt.AddDays(30)) ||
                    previousSession is not null && _local.RefreshToken is not null &&
                    reply.RefreshToken == _local.RefreshToken)
                    throw new LicenseAuthorizationException("session_invalid");
                // When the reply has no session token, the existing session and refresh tokens
                // with their expiries carry over. The authorization's issue time is recorded in
                // the time fields.
                var local = new LicensingLocalState(1, _device!, reply.Authorization,
                    reply.SessionToken ?? _local.SessionToken,
                    reply.SessionToken is null ? _local.SessionExpiresAt : reply.SessionExpiresAt,
                    authorization.IssuedAt, _time.GetUtcNow(), false, authorization.IssuedAt,
                    reply.SessionToken is null ? _local.RefreshToken : reply.RefreshToken,
                    reply.SessionToken is null ? _local.RefreshTokenExpiresAt : reply.RefreshTokenExpiresAt,
                    null, null);
                try
                {
                    // Writing before the in-memory swap means a failed write leaves _local as it
                    // was, with only the authorization dropped.
                    _store.Write(_device!, local);
                }
                catch (Exception ex) when (IsStorageError(ex))
                {
                    _authorization = null;
                    _status = new LicenseStatus("connection_required", "storage_unavailable");
                    return _status;
                }
                _local = local;
                _authorization = authorization;
                _activeMachines = Math.Max(0, reply.Status.ActiveMachines);
                _nextMachineRelease = reply.Status.NextMachineReleaseAt;
                _offline = false;
                ResetElapsedBaseline();
                return EvaluateLocked();
            }
            catch (LicenseAuthorizationException ex)
            {
                InvalidateLocked("connection_required", ex.Code);
                return EvaluateLocked();
            }
            catch (Exception ex) when (IsStorageError(ex))
            {
                _authorization = null;
                _status = new LicenseStatus("connection_required", "storage_unavailable");
                return _status;
            }
        }
    }

    /// <summary>
    /// Keeps any authorization held, so status can show offline_grace. The code is replaced only
    /// when there is no authorization and the status is not revoked, suspended or expired, so those
    /// terminal states survive network errors.
    /// </summary>
    private LicenseStatus Offline(string code)
    {
        lock (_sync)
        {
            _offline = true;
            if (_authorization is null && _status.State is not ("revoked" or "suspended" or "expired"))
                _status = new LicenseStatus("connection_required", code);
            return EvaluateLocked();
        }
    }

    /// <summary>
    /// Status is derived in this order: configuration, initialization, pending action, clock
    /// rollback, required online validation, then expiry and offline limit measured against
    /// effective time. Every evaluation that gets past the early returns persists the updated time
    /// high-water marks.
    /// </summary>
    private LicenseStatus EvaluateLocked()
    {
        if (!_configuration.IsAvailable)
            return new LicenseStatus("configuration_unavailable", "configuration_unavailable");
        if (!_initialized || _authorization is null || _local is null)
            return _status;
        if (_local.PendingAction is not null)
            return new LicenseStatus("connection_required", "administrative_action_pending",
                _authorization.Plan);
        var current = _time.GetUtcNow();
        // A backward jump beyond ClockTolerance is persisted as RequiresOnline, so it remains in
        // force after the clock is corrected.
        if (current < _local.LastLocalTime && _local.LastLocalTime - current > ClockTolerance)
        {
            _local = _local with { RequiresOnline = true };
            _status = new LicenseStatus("connection_required", "clock_rollback");
            PersistLocked();
        }
        if (_local.RequiresOnline)
            return new LicenseStatus("connection_required",
                _status.Code == "clock_rollback" ? "clock_rollback" : "online_validation_required");
        // Effective time is the latest of the wall clock, the stored high-water mark and the
        // baseline plus monotonic elapsed time, and the sum is clamped at MaxValue. For example:
        // baseline 10:00, 5 hours elapsed and a clock reading 14:00 give 15:00, so an expiry at
        // 14:30 has already passed.
        var elapsed = _time.GetElapsedTime(_timestamp);
        if (elapsed < TimeSpan.Zero)
            elapsed = TimeSpan.Zero;
        var elapsedNow = elapsed > DateTimeOffset.MaxValue - _effectiveBaseline
            ? DateTimeOffset.MaxValue
            : _effectiveBaseline + elapsed;
        var effective = Max(current, Max(_local.EffectiveHighWater, elapsedNow));
        _local = _local with { LastLocalTime = Max(current, _local.LastLocalTime), EffectiveHighWater = effective };
        // When the high-water mark cannot be stored, PersistLocked has already dropped the
        // authorization, and the resulting storage_unavailable status is returned.
        if (!PersistLocked())
            return _status;
        var authorization = _authorization;
        if (authorization.LicenseExpiresAt is { } expiresAt && effective >= expiresAt)
            return new LicenseStatus("expired", "license_expired", authorization.Plan, expiresAt,
                authorization.OfflineUntil);
        if (effective >= authorization.OfflineUntil)
            return new LicenseStatus("connection_required", "online_validation_required",
                authorization.Plan, authorization.LicenseExpiresAt, authorization.OfflineUntil);
        var state = _offline ? "offline_grace" : authorization.State;
        return new LicenseStatus(state, state, authorization.Plan, authorization.LicenseExpiresAt,
            authorization.OfflineUntil, authorization.Rights.MaxProfiles, authorization.Rights.MaxMachines,
            authorization.TrialProfilePk, _activeMachines, _nextMachineRelease, true);
    }

    /// <summary>
    /// On a storage error the authorization is dropped and false is returned. Callers either roll
    /// _local back or return _status.
    /// </summary>
    private bool PersistLocked()
    {
        try
        {
            _store.Write(_device!, _local!);
            return true;
        }
        catch (Exception ex) when (IsStorageError(ex))
        {
            _authorization = null;
            _status = new LicenseStatus("connection_required", "storage_unavailable");
            return false;
        }
    }

    /// <summary>
    /// Drops the authorization and sets the status; a blank code becomes authorization_rejected.
    /// When local state exists, all tokens and pending intents are wiped and online validation is
    /// required, and the outcome of that write is not checked.
    /// </summary>
    private void InvalidateLocked(string state, string code)
    {
        _authorization = null;
        _status = new LicenseStatus(state, string.IsNullOrWhiteSpace(code) ? "authorization_rejected" : code);
        if (_device is null || _local is null)
            return;
        _local = _local with
        {
            Authorization = null,
            SessionToken = null,
            SessionExpiresAt = null,
            RefreshToken = null,
            RefreshTokenExpiresAt = null,
            PendingRefresh = null,
            PendingAction = null,
            RequiresOnline = true,
        };
        PersistLocked();
    }

    /// <summary>
    /// The baseline never starts below the last server time or the stored high-water mark, so
    /// effective time can only move forward across resets.
    /// </summary>
    private void ResetElapsedBaseline()
    {
        _effectiveBaseline = Max(_time.GetUtcNow(), Max(_local!.LastServerTime, _local.EffectiveHighWater));
        _timestamp = _time.GetTimestamp();
    }

    private static DateTimeOffset Max(DateTimeOffset left, DateTimeOffset right) => left > right ? left : right;
    private static string RequestId() => Guid.NewGuid().ToString("N");

    /// <summary>
    /// Tokens must be 16 to 4096 characters drawn from ASCII letters, digits and `-_.~+/=`.
    /// </summary>
    private static bool ValidSessionToken(string token)
    {
        return token.Length is >= 16 and <= 4096 && token.All(c =>
            char.IsAsciiLetterOrDigit(c) || c is '-' or '_' or '.' or '~' or '+' or '/' or '=');
    }

    /// <summary>
    /// A candidate must be non-blank, at most 30 characters, and made only of ASCII letters,
    /// digits, '.' and '_'.
    /// </summary>
    private static bool IsCandidate(string? candidate)
    {
        return !string.IsNullOrWhiteSpace(candidate) && candidate.Length <= 30 &&
               candidate.All(c => char.IsAsciiLetterOrDigit(c) || c is '.' or '_');
    }

    private static bool IsDeniedState(string? state) =>
        state is "not_activated" or "machine_limit" or "email_verification_required" or "expired" or "revoked" or "suspended" or "connection_required" or "configuration_unavailable";

    /// <summary>
    /// These exceptions count as storage failures and become storage_unavailable instead of
    /// propagating; JsonException covers stored data that cannot be read back.
    /// </summary>
    private static bool IsStorageError(Exception ex) =>
        ex is IOException or UnauthorizedAccessException or CryptographicException or PlatformNotSupportedException
            or System.Security.SecurityException or JsonException;

    /// <summary>
    /// Disposes the transport only when this instance created it, then disposes the semaphore.
    /// </summary>
    public void Dispose()
    {
        if (_ownsTransport)
            (_transport as IDisposable)?.Dispose();
        _requests.Dispose();
    }
}
