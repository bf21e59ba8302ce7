/*
 * Part of the main window that links a companion connection, companion-driven Instagram requests,
 * update checks for both the desktop app and the companion, one-time download gallery requests and
 * queue diagnostics to the web UI. Most results reach the page as JSON messages posted on the
 * dispatcher thread, and each posting path first checks the closing flags and dispatcher shutdown.
 * Instagram session changes are tagged with a context generation so that stale reports are
 * dropped. Update results flow through UpdateForUi, which merges the desktop snapshot, any
 * recorded check failure, the one-time install notice and the companion snapshot. Many busy flags
 * and counters declared here decide whether a new companion request or reload may start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using sytaRex.Application;
using sytaRex.Infrastructure;
using sytaRex.Infrastructure.Companion;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Desktop;

public partial class MainWindow : Window
{
    CompanionSetupService? _companionSetup; Task? _companionProvisioningTask; long _companionConnectionRevision; bool _companionConnected; long _instagramContextGeneration, _companionObservedGeneration, _autoSyncContextGeneration; Task<IReadOnlyList<CompanionBrowserOption>>? _companionLocalRead;
    CompanionModuleDownloadService? _companionModuleDownloads; Task? _companionInstagramOperation; CompanionUpdateService? _companionUpdates; bool _companionReloadInProgress; Task<object>? _combinedUpdateCheck; UpdateSnapshot? _desktopCheckFailure, _desktopSourceAtFailure; bool _duplicateDeleteInProgress; long _duplicateReviewVersion;
    /// <summary>
    /// Every request type except the companion status poll wakes account sync afterwards.
    /// </summary>
    internal static bool ShouldWakeAccountSyncAfterRequest(string type) => type != "companion.status";
    /// <summary>
    /// The capture runs before the generation is read again, so a context change during the capture
    /// makes the result null instead of reporting a session for the wrong context.
    /// </summary>
    internal static CompanionConnectionState? CaptureSessionConnection(long expectedGeneration, Func<CompanionConnectionState> capture, Func<long> currentGeneration) { var connection = capture(); return expectedGeneration != currentGeneration() ? null : connection; }
    /// <summary>
    /// The revision goes up once for each observed change of connected state or context generation,
    /// so repeated calls with nothing new return the same revision. For example, a disconnect
    /// followed by two calls bumps it only once.
    /// </summary>
    CompanionConnectionState CompanionConnection() { var connected = _browserBridge?.IsConnected == true; var generation = Interlocked.Read(ref _instagramContextGeneration); if (_companionConnected != connected || _companionObservedGeneration != generation) { _companionConnected = connected; _companionObservedGeneration = generation; _companionConnectionRevision++; } return new(connected, _companionConnectionRevision); }
    /// <summary>
    /// The checks are repeated inside the dispatched callback because closing may start after it is
    /// queued. Nothing is posted before the first bootstrap response. The connection message goes
    /// out before the session message, and the username is withheld while disconnected.
    /// </summary>
    void PublishInstagramSession(string status, string? username, long generation) { if (_diagnosticsMaintenanceClosing || Dispatcher.HasShutdownStarted) return; Dispatcher.BeginInvoke(() => { if (_diagnosticsMaintenanceClosing || !_initialBootstrapResponseSent) return; var connection = CaptureSessionConnection(generation, CompanionConnection, () => Interlocked.Read(ref _instagramContextGeneration)); if (connection is null) return; PostJson(new { type = "companion.connection", value = connection }); PostJson(new { type = "instagramSession.changed", value = new { status, username = connection.connected ? username : null, revision = connection.revision } }); }); }
    CompanionSetupService CompanionSetup() => _companionSetup ??= new(new WindowsCompanionSystem(), AppContext.BaseDirectory, () => _browserBridge?.IsConnected == true, licenseGuard: _licensing);
    /// <summary>
    /// The token is taken before Task.Run, and Task.Yield pushes provisioning off the caller, so a
    /// cancellation requested in between is seen before ProvisionAsync starts.
    /// </summary>
    void StartCompanionProvisioning() { var setup = CompanionSetup(); var cancellation = _startupAccountSyncCancellation.Token; _companionProvisioningTask = Task.Run(async () => { await Task.Yield(); if (cancellation.IsCancellationRequested) return; await setup.ProvisionAsync(cancellation); }); }
    /// <summary>
    /// Returns null when the request is accepted and scheduled. Otherwise it returns a reason
    /// string: "invalid", "disconnected", "busy" or "refused".
    /// </summary>
    string? AcceptCompanionInstagramRequest(string action, IReadOnlyList<string> urls)
    {
        var request = CompanionInstagramCommand.Parse(action, urls);
        if (request is null) return "invalid";
        if (Dispatcher.HasShutdownStarted) return "disconnected";
        try
        {
            // The checks and claiming the operation run on the UI thread at Send priority with a
            // 350 ms limit. A UI thread that stays blocked past that limit gives "busy", and a
            // cancelled invoke gives "disconnected".
            return Dispatcher.Invoke(() =>
            {
                if (!_initialBootstrapResponseSent || _diagnosticsMaintenanceClosing || _updatesCancellation.IsCancellationRequested || _companionModuleDownloads is null || _unifiedImportService is null) return "disconnected";
                // Any running execution, import, retry, backup, update, reload, duplicate delete,
                // exit, protected account sync or compatibility export blocks the request.
                // Counters that are not zero count as busy.
                if (_executionQueue is null || _executionQueue.IsActive || IsStopExecutionInProgress() || _unifiedImportService.IsActive || _unifiedImportCancellation is not null || Volatile.Read(ref _executionStartInProgress) != 0 || Volatile.Read(ref _mediaRetryInProgress) != 0 || Volatile.Read(ref _backupOperationInProgress) != 0 || _updateInstallationPending || _companionReloadInProgress || _duplicateDeleteInProgress || _exitRequestQueued || Volatile.Read(ref _accountSyncProtectedRequests) != 0 || Volatile.Read(ref _compatibilityExportInProgress) != 0) return "busy";
                // "profile" needs the execution right, "items" needs both read and download, and
                // any other action needs download.
                try { _licensing!.Demand(action == "profile" ? LicensedOperation.UpdateExecution : action == "items" ? LicensedOperation.UpdateRead : LicensedOperation.UpdateDownload); if (action == "items") _licensing.Demand(LicensedOperation.UpdateDownload); }
                catch (LicenseAuthorizationException) { return "refused"; }
                var operation = new CancellationTokenSource();
                // Setting the import cancellation here makes any later request fail the busy check
                // above until this operation clears it.
                _unifiedImportCancellation = operation;
                // Background priority lets the actual work run only after this Send-priority
                // invoke has returned its answer. Unwrap yields the inner async task, not the
                // dispatcher operation.
                _companionInstagramOperation = Dispatcher.InvokeAsync(() => RunCompanionInstagramRequestAsync(request, operation), DispatcherPriority.Background).Task.Unwrap();
                return null;
            }, DispatcherPriority.Send, CancellationToken.None, TimeSpan.FromMilliseconds(350));
        }
        catch (TimeoutException) { return "busy"; }
        catch (OperationCanceledException) { return "disconnected"; }
    }
    /// <summary>
    /// A recorded failure is shown only while the update service still holds the same snapshot
    /// object it held when the failure was recorded. Once the service publishes a new snapshot,
    /// that snapshot wins.
    /// </summary>
    internal static UpdateSnapshot SelectDesktopUpdateSnapshot(UpdateSnapshot current, UpdateSnapshot? sourceAtFailure, UpdateSnapshot? failure) => failure is not null && ReferenceEquals(current, sourceAtFailure) ? failure : current;
    UpdateSnapshot DesktopUpdateSnapshotForUi() => SelectDesktopUpdateSnapshot(Updates.Snapshot, _desktopSourceAtFailure, _desktopCheckFailure);
    /// <summary>
    /// The service snapshot is captured first, so SelectDesktopUpdateSnapshot can tell later
    /// whether it has moved on.
    /// </summary>
    UpdateSnapshot RecordDesktopCheckFailure(UpdateSnapshot failure) { _desktopSourceAtFailure = Updates.Snapshot; return _desktopCheckFailure = failure; }
    CompanionUpdateSnapshot CompanionUpdatesForUi() => _companionUpdates?.Snapshot ?? new("unavailable", null, null, null, "disconnected");
    void PublishCompanionUpdate() { PublishUpdate(null); }
    /// <summary>
    /// The reload flag is claimed under the account sync lock. It is refused during updates, exit,
    /// account auto-detection, or when the update exit check fails.
    /// </summary>
    bool TryBeginCompanionReload() { lock (_compatibilityAccountSync) { if (_companionReloadInProgress || _updateInstallationPending || _exitRequestQueued || _isRealExit || _accountAutoDetectionInProgress != 0 || !UpdateExitSafe()) return false; _companionReloadInProgress = true; return true; } }
    /// <summary>
    /// The idle notification is sent after the lock is released, so waiting account sync can
    /// resume.
    /// </summary>
    void EndCompanionReload() { lock (_compatibilityAccountSync) _companionReloadInProgress = false; NotifyAccountSyncIdle(); }
    /// <summary>
    /// Advanced diagnostics conflict with a reload whatever the type. Otherwise only the listed
    /// execution, import, profile, retry and companion install requests do.
    /// </summary>
    internal static bool ConflictsWithCompanionReload(string type, bool advancedDiagnostics) => advancedDiagnostics || type is "execution.startGreen" or "unifiedImport.verify" or "execution.startBlue" or "execution.continue" or "unifiedImport.process" or "profiles.create" or "errors.retryMedia" or "companion.install" or "companion.repair";
    /// <summary>
    /// A check that is still running is shared by callers. A completed one is replaced, so each new
    /// call after completion starts a fresh check.
    /// </summary>
    Task<object> CheckBothUpdatesAsync() { var current = _combinedUpdateCheck; return current is { IsCompleted: false } ? current : (_combinedUpdateCheck = CheckBothUpdatesCoreAsync()); }
    /// <summary>
    /// Both checks run at the same time. The companion result is not read here; UpdateForUi picks
    /// it up through CompanionUpdatesForUi.
    /// </summary>
    async Task<object> CheckBothUpdatesCoreAsync()
    {
        var desktop = CheckDesktopForCombinedUpdateAsync();
        var companion = _companionUpdates?.CheckAsync(_updatesCancellation.Token) ?? Task.FromResult(new CompanionUpdateSnapshot("unavailable", null, null, null, "disconnected"));
        await Task.WhenAll(desktop, companion);
        var desktopOutcome = await desktop;
        PublishUpdate(desktopOutcome);
        desktopOutcome = await desktop;
        return UpdateForUi(desktopOutcome);
    }
    /// <summary>
    /// Clearing the recorded failure first means the UI shows live service snapshots while the new
    /// check runs.
    /// </summary>
    async Task<UpdateSnapshot> CheckDesktopForCombinedUpdateAsync()
    {
        _desktopCheckFailure = null;
        _desktopSourceAtFailure = null;
        UpdateSnapshot desktopOutcome;
        // The check is started before PublishUpdate is called, so the published state already
        // reflects the started check. A deferred first answer triggers one retry.
        try { desktopOutcome = await RetryDeferredManualCheckAsync(() => { var task = Updates.CheckAsync(true, _updatesCancellation.Token); PublishUpdate(); return task; }); }
        catch (UpdateSecurityException exception) { desktopOutcome = RecordDesktopCheckFailure(new UpdateSnapshot(UpdateState.Rejected, exception.Code, null, 0, null, null)); }
        catch (OperationCanceledException) { desktopOutcome = RecordDesktopCheckFailure(new UpdateSnapshot(UpdateState.Cancelled, "cancelled", null, 0, null, null)); }
        catch { desktopOutcome = RecordDesktopCheckFailure(new UpdateSnapshot(UpdateState.Rejected, "network_error", null, 0, null, null)); }
        // Every outcome is published, including a failure that was mapped to a snapshot.
        PublishUpdate(desktopOutcome);
        return desktopOutcome;
    }
    /// <summary>
    /// The listing requests run on the thread pool. The profile list needs no properties, listing
    /// needs profileKey, and the thumbnail and open requests also need name. A missing property
    /// throws from GetProperty, while a null string becomes empty.
    /// </summary>
    async Task<object?> HandleOneTimeDownloadsAsync(string type, JsonElement root)
    {
        var gallery = _mediaGalleryService!;
        if (type == "oneTimeDownloads.profiles")
            return await Task.Run(() => new { profiles = gallery.ListOneTimeProfiles() });
        var profileKey = root.GetProperty("profileKey").GetString() ?? string.Empty;
        if (type == "oneTimeDownloads.list")
            return await Task.Run(() => gallery.ListOneTimeDownloads(profileKey));
        var name = root.GetProperty("name").GetString() ?? string.Empty;
        switch (type)
        {
            case "oneTimeDownloads.thumbnail":
                // Thumbnail resolution goes through the shared gallery thumbnail request runner
                // rather than being called directly.
                return await _galleryThumbnailRequests.RunAsync(() => _mediaThumbnailService!.EnsureResolvedAsync(gallery.ResolveOneTimeDownload(profileKey, name), true));
            case "oneTimeDownloads.open":
                return new { opened = MediaGalleryService.OpenResolved(gallery.ResolveOneTimeDownload(profileKey, name)) };
            default:
                throw new InvalidOperationException("Operação inválida.");
        }
    }
    /// <summary>
    /// Each run id gets one diagnostics context, captured at its first event and reused for the
    /// later ones. Once a terminal stage is seen, the run is closed and any further events for it
    /// are ignored.
    /// </summary>
    void RecordQueueDiagnosticEvent(ExecutionQueueDiagnosticEvent observation)
    {
        var terminal = observation.StageName is "QUEUE_COMPLETED" or "QUEUE_STOPPED" or "CHECKPOINT_DISCARDED";
        try
        {
            var repository = _diagnosticsRepository;
            if (repository is null) return;
            InstagramDiagnosticsContext? context;
            lock (_queueDiagnosticSync)
            {
                if (_closedQueueDiagnosticRuns.Contains(observation.RunId)) return;
                if (!_queueDiagnosticContexts.TryGetValue(observation.RunId, out context))
                {
                    context = repository.CaptureContext();
                    _queueDiagnosticContexts.Add(observation.RunId, context);
                }
            }
            var target = observation.TargetInstagramPk;
            // Only 1 to 30 ASCII digits are kept as a target id. For example, "12a" or an empty
            // string become null.
            if (target is null || target.Length is < 1 or > 30 || target.Any(character => character is < '0' or > '9')) target = null;
            repository.RecordStage(new InstagramDiagnosticStageRecord(Guid.NewGuid().ToString("N"), null, target, "Queue", observation.StageName, observation.StageStatus, observation.ReasonCode, DateTimeOffset.UtcNow, null, null, null, null, observation.ItemsReceived, null, null), context);
        }
        catch { }
        finally
        {
            // The cleanup runs in finally, so a terminal event closes the run even when no
            // repository exists or recording throws.
            if (terminal)
            {
                lock (_queueDiagnosticSync)
                {
                    _queueDiagnosticContexts.Remove(observation.RunId);
                    _closedQueueDiagnosticRuns.Add(observation.RunId);
                }
            }
        }
    }
    FolderRepository? _folderRepository;
    ILicensingClient? _licensing;
    Task? _licensingRenewal;
    ProfileRepository? _profileRepository;
    ProfileExecutionErrorRepository? _profileExecutionErrorRepository;
    ProfileUpdateSummaryRepository? _profileUpdateSummaryRepository;
    MediaExclusionRepository? _mediaExclusionRepository;
    InstagramDiagnosticsRepository? _diagnosticsRepository;
    InstagramDiagnosticsExportService? _diagnosticsExportService;
    /// <summary>
    /// Counters like this one are read with Volatile.Read, and any value other than zero marks the
    /// matching work as busy for companion requests.
    /// </summary>
    int _diagnosticsExportInProgress;
    int _compatibilityExportInProgress;
    CancellationTokenSource? _compatibilityCancellation;
    int _accountAutoDetectionInProgress;
    int _compatibilityConflictingRequests;
    Task? _diagnosticsMaintenanceTask;
    bool _diagnosticsMaintenanceStarted;
    bool _diagnosticsMaintenanceClosing;
    bool _initialBootstrapResponseSent;
    InstagramAccountRepository? _accountRepository;
    InstagramAccountConnectionService? _accountConnectionService;
    BrowserBridgeService? _browserBridge;
    ExecutionQueueService? _executionQueue;
    ProfileUpdateService? _profileUpdateService;
    FeedRepository? _feedRepository;
    ReelsRepository? _reelsRepository;
    StoriesRepository? _storiesRepository;
    HighlightsRepository? _highlightsRepository;
    ProfileExecutionService? _profileExecutionService;
    DownloadSettingsService? _downloadSettingsService;
    UpdateModuleSettingsService? _updateModuleSettingsService;
    UiLanguageSettingsService? _uiLanguageSettingsService;
    ProfileHistoryService? _profileHistoryService;
    ProfileUiReadRepository? _profileUiReadRepository;
    MediaGalleryService? _mediaGalleryService;
    MediaThumbnailService? _mediaThumbnailService;
    PortableBackupService? _portableBackupService;
    UnifiedImportService? _unifiedImportService;
    ReelMediaRetryService? _reelMediaRetryService;
    OtherMediaRetryService? _otherMediaRetryService;
    int _mediaRetryInProgress;
    int _executionStartInProgress;
    FeedMediaDownloadService? _mediaDownloader;
    /// <summary>
    /// A non-null value means an import or companion Instagram operation owns the import slot.
    /// </summary>
    CancellationTokenSource? _unifiedImportCancellation;
    Task? _startupAccountSyncTask;
    InstagramAccountAutoSyncService? _accountAutoSync;
    int _accountSyncProtectedRequests;
    Task? _thumbnailPreloadTask;
    Task? _thumbnailCleanupTask;
    int _thumbnailPreloadStarted;
    int _thumbnailPreloadStopping;
    NotifyIcon? _trayIcon;
    ContextMenuStrip? _trayMenu;
    ToolStripItem? _trayOpenItem;
    ToolStripItem? _trayExitItem;
    Icon? _trayIconImage;
    WindowState _restoreWindowState = WindowState.Maximized;
    bool _minimizeToTray;
    bool _exitRequestQueued;
    bool _isRealExit;
    int _backupOperationInProgress;
    bool _updateInstallationPending;
    string? _updateExitTicket;
    UpdateExitHandshake? _updateExitHandshake;
    ShutdownMode? _updatePreviousShutdownMode;
    bool _webViewDisposed;
    UpdateInstallationResult.Notice? _previousUpdateOutcome;
    bool _previousUpdateOutcomeRead;
    int _updateConflictingRequests;
    /// <summary>
    /// The build metadata after '+' is dropped, so "1.2.3+abc" gives "1.2.3". The fallback version
    /// is used only when the attribute is missing.
    /// </summary>
    static string CurrentBuildVersion => typeof(MainWindow).Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false).OfType<AssemblyInformationalVersionAttribute>().FirstOrDefault()?.InformationalVersion.Split('+')[0] ?? "0.1.0";
    static UpdateConfiguration BuildUpdateConfiguration => UpdateConfiguration.FromAssembly(typeof(MainWindow).Assembly);
    UpdateService? _updates;
    UpdateService Updates => _updates ??= new(BuildUpdateConfiguration, CurrentBuildVersion, AppPaths.UpdatesDirectory);
    bool _automaticUpdateCheckStarted;
    string? _pendingRestorePath;
    string? _pendingRestoreSafetyPath;
    Task<StartExecutionResult>? _stopExecutionTask;
    /// <summary>
    /// The notice of a previous install is read once for the window's lifetime. The part after '+'
    /// in the informational version serves as the commit sha, or is empty when there is none.
    /// </summary>
    object UpdateForUi(UpdateSnapshot? snapshot = null, string? code = null)
    {
        if (!_previousUpdateOutcomeRead)
        {
            _previousUpdateOutcomeRead = true;
            var commitSha = typeof(MainWindow).Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false).OfType<AssemblyInformationalVersionAttribute>().FirstOrDefault()?.InformationalVersion?.Split('+').ElementAtOrDefault(1) ?? "";
            _previousUpdateOutcome = UpdateInstallationResult.ReadNotice(CurrentBuildVersion, commitSha, ManagedInstallation.IsManaged(AppContext.BaseDirectory, ManagedInstallation.AppId, currentVersion: CurrentBuildVersion, commitSha: commitSha), AppPaths.UpdatesDirectory);
        }
        var current = snapshot ?? DesktopUpdateSnapshotForUi();
        // The state name is lower-cased at its first letter, for example Rejected becomes
        // "rejected". Passing a code forces the state to "error" with that code. The install
        // attempt is sent only until the notice has been marked as presented.
        return new { state = code is null ? char.ToLowerInvariant(current.State.ToString()[0]) + current.State.ToString().Substring(1) : "error", code = code ?? current.Code, version = current.Version, bytes = current.Bytes, total = current.Total, notes = current.Notes, currentVersion = CurrentBuildVersion, configured = BuildUpdateConfiguration.IsConfigured, managed = ManagedInstallation.IsManaged(AppContext.BaseDirectory, ManagedInstallation.AppId), installNoticeOutcome = _previousUpdateOutcome?.Outcome, installNoticeAttempt = _previousUpdateOutcome is { AlreadyPresented: false } ? _previousUpdateOutcome.Attempt : null, companion = CompanionUpdatesForUi() };
    }
    /// <summary>
    /// The snapshot is turned into a UI object on the dispatcher at delivery time. A null value
    /// therefore reports whatever snapshot is current then, and nothing is posted before the
    /// WebView core exists.
    /// </summary>
    void PublishUpdate(UpdateSnapshot? value = null) { if (_updatesCancellation.IsCancellationRequested || Dispatcher.HasShutdownStarted) return; Dispatcher.BeginInvoke(() => { if (!_updatesCancellation.IsCancellationRequested && WebView.CoreWebView2 is not null) PostJson(new { type = "updates.changed", value = UpdateForUi(value) }); }); }
    /// <summary>
    /// This runs once per window. A deferred answer is not published, and failures are swallowed.
    /// </summary>
    async Task CheckUpdatesAutomaticallyAsync() { if (_automaticUpdateCheckStarted) return; _automaticUpdateCheckStarted = true; try { var initial = await Updates.CheckAsync(false, _updatesCancellation.Token); if (initial.Code != "automatic_check_deferred") PublishUpdate(initial); } catch { } }
    /// <summary>
    /// Only one retry is made, and the second answer is returned as it is, even if it is deferred
    /// again.
    /// </summary>
    internal static async Task<UpdateSnapshot> RetryDeferredManualCheckAsync(Func<Task<UpdateSnapshot>> start) { var initial = await start(); return initial.Code == "automatic_check_deferred" ? await start() : initial; }
    /// <summary>
    /// Any exception becomes an error payload with a code, so the page always gets an update object
    /// back.
    /// </summary>
    async Task<object> HandleUpdateRequestAsync(string type, JsonElement root)
    {
        try
        {
            switch (type)
            {
                case "updates.status": return UpdateForUi();
                case "updates.ackInstallNotice":
                    // The acknowledgement must name the exact attempt of the loaded notice.
                    // Anything else is refused without touching storage.
                    if (!root.TryGetProperty("attempt", out var attempt) || attempt.ValueKind != JsonValueKind.String || _previousUpdateOutcome is not { } notice || attempt.GetString() != notice.Attempt) return new { acknowledged = false };
                    var acknowledged = UpdateInstallationResult.Acknowledge(notice.Attempt, AppPaths.UpdatesDirectory);
                    // Marking the notice as presented stops UpdateForUi from offering that attempt
                    // again.
                    if (acknowledged) _previousUpdateOutcome = notice with { AlreadyPresented = true };
                    return new { acknowledged };
                case "updates.openOfficialSite": OpenWithShell("https://official-site.example"); return new { opened = true };
                case "updates.openCompanionStore": OpenWithShell(CompanionUpdateService.StoreUrl); return new { opened = true };
                case "updates.check": return await CheckBothUpdatesAsync();
                case "updates.download":
                    // Progress reports feed PublishUpdate, so the page sees download progress as
                    // it happens.
                    var downloaded = await Updates.DownloadAsync(new Progress<UpdateSnapshot>(PublishUpdate), _updatesCancellation.Token);
                    PublishUpdate(downloaded);
                    return UpdateForUi(downloaded);
                case "updates.cancel": Updates.Cancel(); return UpdateForUi();
                // The hand-over to the update runner: ticket, runner copy, ready handshake; the
                // reply is followed by the real exit that signals the clean exit.
                case "updates.install": return await InstallUpdateAsync();
                default: return UpdateForUi(code: "invalid_request");
            }
        }
        catch (UpdateSecurityException exception) { return UpdateForUi(code: exception.Code); }
        catch (OperationCanceledException) { return UpdateForUi(code: "cancelled"); }
        catch { return UpdateForUi(code: "installation_failed"); }
    }
}
