/*
 * Main window that hosts the web UI in WebView2 and owns the tray icon, the close and exit flow,
 * and startup wiring. The constructor reads the tray preference and hooks window events. OnLoaded
 * then builds directories, databases, optional diagnostics, licensing, repositories and services
 * in dependency order, maps the app.local virtual host, navigates to it and starts an hourly
 * license renewal loop. A close goes through OnClosing: unless _isRealExit is set, it is cancelled
 * and either hides to the tray or queues an exit request. RequestTrayExitAsync resolves that
 * request according to the execution state. A real exit stops thumbnail preload and cleanup before
 * closing. Stop requests are serialized on _stopExecutionSync so concurrent callers share one
 * task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Channels;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.Data.Sqlite;
using Microsoft.Web.WebView2.Core;
using sytaRex.Application;
using sytaRex.Core;
using sytaRex.Infrastructure;
using sytaRex.Infrastructure.Licensing;
using sytaRex.Infrastructure.Updates;
using System.Windows.Forms;

namespace sytaRex.Desktop;

public partial class MainWindow : Window
{
    private IReadOnlyDictionary<string, DuplicateMediaCopy> _reviewedDuplicates = new Dictionary<string, DuplicateMediaCopy>();
    private readonly CancellationTokenSource _licensingCancellation = new();
    private readonly object _queueDiagnosticSync = new();
    private readonly Dictionary<Guid, InstagramDiagnosticsContext> _queueDiagnosticContexts = [];
    private readonly HashSet<Guid> _closedQueueDiagnosticRuns = [];
    private readonly object _compatibilityAccountSync = new();
    private readonly CancellationTokenSource _diagnosticsMaintenanceCancellation = new();
    private readonly GalleryThumbnailRequests _galleryThumbnailRequests = new();
    private readonly object _fileConflictSync = new();
    /// <summary>
    /// Conflict keys are compared by ordinal value, so keys that differ only in case are separate
    /// entries.
    /// </summary>
    private readonly Dictionary<string, TaskCompletionSource<FileConflictDecision>> _fileConflicts = new(StringComparer.Ordinal);
    private readonly CancellationTokenSource _startupAccountSyncCancellation = new();
    private readonly CancellationTokenSource _thumbnailPreloadCancellation = new();
    /// <summary>
    /// Capacity is one and extra writes are dropped, so repeated cleanup requests fold into a
    /// single pending one.
    /// </summary>
    private readonly Channel<bool> _thumbnailCleanupRequests = CreateThumbnailCleanupRequests();
    private readonly object _profileUiCacheSync = new();
    private Dictionary<long, ProfileUiDto> _profileUiCache = [];
    private long _lastExecutionErrorVersionSent = -1;
    private readonly ExecutionProgressPublication _executionProgressPublication = new();
    private readonly HttpClient _avatarHttpClient = new();
    /// <summary>
    /// Feed media downloads get a two-minute timeout. The avatar client keeps HttpClient's default
    /// of 100 seconds.
    /// </summary>
    private readonly HttpClient _feedMediaHttpClient = new() { Timeout = TimeSpan.FromMinutes(2) };
    private readonly WindowsPreferences _windowsPreferences = WindowsPreferences.ForCurrentUser();
    private readonly CancellationTokenSource _updatesCancellation = new();
    /// <summary>
    /// Guards _stopExecutionTask for IsStopExecutionInProgress and StopExecutionAndCleanupAsync.
    /// </summary>
    private readonly object _stopExecutionSync = new();

    public MainWindow()
    {
        InitializeComponent();
        // Only access, security and IO failures fall back to the field's default. Any other
        // exception propagates out of the constructor.
        try { _minimizeToTray = _windowsPreferences.MinimizeToTray; } catch (Exception ex) when (ex is UnauthorizedAccessException or System.Security.SecurityException or IOException) { Trace.TraceWarning("Windows tray preference unavailable; using the default."); }
        // The tray is built here, before the language service exists, so its menu text uses the
        // "en-US" fallback until RefreshNativeUiText runs in OnLoaded.
        InitializeTrayIcon();
        Loaded += OnLoaded;
        StateChanged += OnWindowStateChanged;
        Closing += OnClosing;
        Closed += OnClosed;
    }

    private void InitializeTrayIcon()
    {
        // The tray icon is the icon associated with the running executable.
        _trayIconImage = System.Drawing.Icon.ExtractAssociatedIcon(Environment.ProcessPath!);
        _trayMenu = new ContextMenuStrip();
        _trayOpenItem = _trayMenu.Items.Add(NativeUiText.Get(CurrentUiLanguage(), "trayOpen"), null, (_, _) => RestoreWindow());
        _trayExitItem = _trayMenu.Items.Add(NativeUiText.Get(CurrentUiLanguage(), "trayExit"), null, (_, _) => QueueExitRequest());
        // The icon stays hidden until HideToTray makes it visible.
        _trayIcon = new NotifyIcon { Text = "iCC", Icon = _trayIconImage, ContextMenuStrip = _trayMenu, Visible = false };
        _trayIcon.DoubleClick += (_, _) => RestoreWindow();
    }

    /// <summary>
    /// Records the last non-minimized state for RestoreWindow and the update rollback. Minimizing
    /// hides to the tray only when the preference is on.
    /// </summary>
    private void OnWindowStateChanged(object? sender, EventArgs e)
    {
        if (WindowState != WindowState.Minimized)
        {
            _restoreWindowState = WindowState;
            return;
        }
        if (_minimizeToTray)
            HideToTray();
    }

    private void OnClosing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        if (_isRealExit)
            return;
        // Every close that is not a real exit is cancelled here, whichever way it was triggered.
        e.Cancel = true;
        if (_minimizeToTray)
            HideToTray();
        else
            QueueExitRequest();
    }

    private void QueueExitRequest()
    {
        // Ignored while an update install is pending, while a request is already queued, or once
        // RequestRealExit has set _thumbnailPreloadStopping.
        if (_updateInstallationPending || _exitRequestQueued || Volatile.Read(ref _thumbnailPreloadStopping) != 0)
            return;
        _exitRequestQueued = true;
        // BeginInvoke runs the request after the current handler returns. The flag is cleared in
        // finally, so a failed request does not block later ones.
        _ = Dispatcher.BeginInvoke(new Action(async () =>
        {
            try { await RequestTrayExitAsync(); }
            finally { _exitRequestQueued = false; }
        }));
    }

    private void HideToTray()
    {
        ShowInTaskbar = false;
        Hide();
        if (_trayIcon != null)
            _trayIcon.Visible = true;
    }

    /// <summary>
    /// async void. Interlocked.Exchange lets only the first call continue, and the flag is never
    /// reset, so later calls return at once and QueueExitRequest stays closed.
    /// </summary>
    private async void RequestRealExit()
    {
        if (Interlocked.Exchange(ref _thumbnailPreloadStopping, 1) != 0)
            return;
        await StopThumbnailPreloadAsync();
        _isRealExit = true;
        Close();
    }

    private async Task StopThumbnailPreloadAsync()
    {
        // Cancels first, then completes the writer so the cleanup reader can finish. Each task is
        // then awaited in turn, cancellation is ignored and other failures are only traced.
        _thumbnailPreloadCancellation.Cancel();
        _thumbnailCleanupRequests.Writer.TryComplete();
        if (_thumbnailPreloadTask != null)
        {
            try { await _thumbnailPreloadTask; }
            catch (OperationCanceledException) { }
            catch (Exception ex) { Trace.TraceWarning("Encerramento do preload de thumbnails falhou: {0}", ex.Message); }
        }
        await WaitThumbnailCleanupAsync();
    }

    /// <summary>
    /// Example: three RequestThumbnailCleanup calls before the single reader wakes leave one item
    /// in the channel, so one cleanup pass runs.
    /// </summary>
    private static Channel<bool> CreateThumbnailCleanupRequests() =>
        Channel.CreateBounded<bool>(new BoundedChannelOptions(1)
        {
            SingleReader = true,
            FullMode = BoundedChannelFullMode.DropWrite
        });

    private void RequestThumbnailCleanup()
    {
        // No new cleanup requests are made once preload has been cancelled at shutdown.
        if (_thumbnailPreloadCancellation.IsCancellationRequested)
            return;
        _thumbnailCleanupRequests.Writer.TryWrite(true);
    }

    private async Task WaitThumbnailCleanupAsync()
    {
        if (_thumbnailCleanupTask == null)
            return;
        try { await _thumbnailCleanupTask; }
        catch (OperationCanceledException) { }
        catch (Exception ex) { Trace.TraceWarning("Encerramento da limpeza de thumbnails falhou: {0}", ex.Message); }
    }

    private bool IsStopExecutionInProgress()
    {
        lock (_stopExecutionSync)
            return _stopExecutionTask is { IsCompleted: false };
    }

    /// <summary>
    /// A concurrent caller gets the task already in flight. A new core task starts only when there
    /// is none or the last one finished. The core runs synchronously up to its first await while
    /// the lock is held.
    /// </summary>
    private Task<StartExecutionResult> StopExecutionAndCleanupAsync()
    {
        lock (_stopExecutionSync)
            return _stopExecutionTask is { IsCompleted: false } task
                ? task
                : _stopExecutionTask = StopExecutionAndCleanupCoreAsync();
    }

    private async Task<StartExecutionResult> StopExecutionAndCleanupCoreAsync()
    {
        var result = await _executionQueue.StopAsync(PublishExecutionProgressAsync);
        // A rejected stop is returned without ending diagnostics or abandoning scans.
        if (!result.Accepted)
            return result;
        TryEndDiagnosticExecution("stopped");
        // Scan abandonment runs on the thread pool, off the UI thread.
        await Task.Run(() =>
        {
            _feedRepository.AbandonAllScans();
            _reelsRepository.AbandonAllScans();
        });
        return result;
    }

    private async Task RequestTrayExitAsync()
    {
        // Captured before the dialog. A maximized window is shown Normal for the dialog and
        // maximized again only if the user confirms.
        bool wasMaximized = WindowState == WindowState.Maximized;
        bool shouldDecide = HandleCheckpointPreservingExit(
            () => _executionQueue?.CurrentProgress.State,
            () => _executionQueue?.PauseRequested == true,
            IsStopExecutionInProgress,
            () =>
            {
                if (wasMaximized)
                    WindowState = WindowState.Normal;
                Show();
                Activate();
                var result = NativeDialogs.Choose(this, NativeUiText.Get(CurrentUiLanguage(), "exitConfirmTitle"), NativeUiText.Get(CurrentUiLanguage(), "exitConfirmMessage"), true, "#b42318");
                if (result.Ok && wasMaximized)
                    WindowState = WindowState.Maximized;
                return result.Ok;
            },
            () =>
            {
                // Tells the web UI a pause is pending and shows a three-second balloon. The native
                // dialog opens only when no other one is open.
                PostJson(new { type = "execution.pause_pending" });
                var message = NativeUiText.Get(_uiLanguageSettingsService?.Get() ?? "en-US", "trayPauseBeforeExit");
                _trayIcon?.ShowBalloonTip(3000, "iCC", message, ToolTipIcon.Info);
                if (!NativeDialogs.IsOpen)
                {
                    var state = CurrentUiLanguage() == "pt-BR";
                    NativeDialogs.OpenNow(this, state ? "Pausando execução" : "Pausing execution", message, null, state ? "Fechar" : "Close", true);
                }
            },
            RequestRealExit);
        // Any other state (idle, or running with no pause asked) takes the normal exit path.
        if (!shouldDecide)
            await ExitWithRunningExecutionAsync();
    }

    /// <summary>
    /// Returns true when it handled the request itself, and false to let the caller run the normal
    /// exit. Running with a pause requested informs the user and returns true. Running with no
    /// pause falls through and returns false if still running. Paused with a stop in progress
    /// returns true without asking. Otherwise it asks for confirmation. Because state is re-read on
    /// each call, a switch from Running to Paused between calls reaches the paused branch.
    /// </summary>
    internal static bool HandleCheckpointPreservingExit(
        Func<ExecutionStatus?> state,
        Func<bool> pauseRequested,
        Func<bool> stopInProgress,
        Func<bool> confirm,
        Action informPendingPause,
        Action requestNormalExit)
    {
        if (state() == ExecutionStatus.Running)
        {
            if (pauseRequested())
            {
                informPendingPause();
                return true;
            }
        }
        if (state() == ExecutionStatus.Paused)
        {
            if (stopInProgress())
                return true;
            // The dialog blocks, so state and the stop flag are checked again after it. Exit
            // happens only if the queue is still paused and no stop began. A refusal also returns
            // true.
            if (confirm() && state() == ExecutionStatus.Paused && !stopInProgress())
                requestNormalExit();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Falls back to "en-US" until the language service is created in OnLoaded.
    /// </summary>
    private string CurrentUiLanguage() => _uiLanguageSettingsService?.Get() ?? "en-US";

    private void RefreshNativeUiText()
    {
        var language = CurrentUiLanguage();
        if (_trayOpenItem != null)
            _trayOpenItem.Text = NativeUiText.Get(language, "trayOpen");
        if (_trayExitItem != null)
            _trayExitItem.Text = NativeUiText.Get(language, "trayExit");
    }

    internal void RestoreWindow()
    {
        // Runs synchronously on the UI thread. Setting topmost and then not-topmost brings the
        // window to the front without leaving it always on top. EnsureHandle makes sure a handle
        // exists for SetWindowPos.
        Dispatcher.Invoke(() =>
        {
            if (_trayIcon != null)
                _trayIcon.Visible = false;
            ShowInTaskbar = true;
            Show();
            WindowState = _restoreWindowState == WindowState.Minimized ? WindowState.Normal : _restoreWindowState;
            new WindowInteropHelper(this).EnsureHandle();
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowPos(hwnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE);
            SetWindowPos(hwnd, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE);
            Activate();
            Focus();
        });
    }

    /// <summary>
    /// async void startup. Task.Yield lets the window finish loading before the synchronous
    /// directory and database work runs.
    /// </summary>
    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        StartupTiming.Mark("loaded.begin");
        await Task.Yield();
        StartupTiming.Mark("loaded.after_yield");
        StartupTiming.Mark("directories.begin");
        AppPaths.EnsureDirectories();
        StartupTiming.Mark("directories.end");
        StartupTiming.Mark("database.begin");
        new DatabaseInitializer(AppPaths.DatabasePath).Initialize();
        StartupTiming.Mark("database.end");
        // "0.1.0" is used when the assembly has no version.
        var version = typeof(MainWindow).Assembly.GetName().Version?.ToString() ?? "0.1.0";
        StartupTiming.Mark("diagnostics.attempt.begin");
        // Diagnostics are optional. On any failure both fields become null, and every service
        // below receives null in their place.
        try
        {
            _diagnosticsRepository = new InstagramDiagnosticsRepository(AppPaths.DiagnosticsDatabasePath, version, AppPaths.DatabasePath, true);
            _diagnosticsExportService = new InstagramDiagnosticsExportService(AppPaths.DiagnosticsDatabasePath, version);
        }
        catch
        {
            _diagnosticsRepository = null;
            _diagnosticsExportService = null;
        }
        StartupTiming.Mark("diagnostics.attempt.end");
        StartupTiming.Mark("services.begin");
        _licensing = DesktopLicensingClient.CreateForDesktop(
            typeof(MainWindow).Assembly,
            Path.Combine(AppPaths.RootDirectory, "licensing"));
        // Licensing is awaited before any repository or service that takes _licensing is built.
        await _licensing.InitializeAsync();
        _folderRepository = new FolderRepository(AppPaths.DatabasePath);
        _profileRepository = new ProfileRepository(AppPaths.DatabasePath, _licensing);
        _profileExecutionErrorRepository = new ProfileExecutionErrorRepository(AppPaths.DatabasePath, _diagnosticsRepository);
        _mediaExclusionRepository = new MediaExclusionRepository(AppPaths.DatabasePath);
        _accountRepository = new InstagramAccountRepository(AppPaths.DatabasePath);
        // InstagramContextChanged and CompanionChanged are attached before Start is called.
        _browserBridge = new BrowserBridgeService(null, default, default, default,
            _diagnosticsRepository, default, _licensing)
        {
            CompanionInstagramRequest = AcceptCompanionInstagramRequest,
            CompanionInstagramLanguage = CurrentUiLanguage
        };
        _companionUpdates = new CompanionUpdateService(_browserBridge, TryBeginCompanionReload, EndCompanionReload);
        _companionUpdates.Changed += PublishCompanionUpdate;
        _browserBridge.CompanionChanged += PublishCompanionUpdate;
        _accountAutoSync = new InstagramAccountAutoSyncService(
            DetectAccountForAutoSyncAsync,
            _accountRepository,
            IsAccountSyncProtected,
            (status, username) =>
            {
                // Session updates are sent only after the first bootstrap response and not during
                // diagnostics maintenance closing. Each carries the current auto-sync generation.
                if (!_diagnosticsMaintenanceClosing && _initialBootstrapResponseSent)
                    PublishInstagramSession(status, username, Volatile.Read(ref _autoSyncContextGeneration));
            },
            cancellationToken: _startupAccountSyncCancellation.Token);
        _browserBridge.InstagramContextChanged += OnInstagramContextChanged;
        _browserBridge.Start();
        StartCompanionProvisioning();
        _accountConnectionService = new InstagramAccountConnectionService(_accountRepository, _browserBridge);
        _profileUpdateService = new ProfileUpdateService(_profileRepository, _accountRepository, _browserBridge,
            new AvatarCacheService(AppPaths.AvatarCacheDirectory, _avatarHttpClient), _profileExecutionErrorRepository,
            _diagnosticsRepository, _licensing);
        _feedRepository = new FeedRepository(AppPaths.DatabasePath);
        _reelsRepository = new ReelsRepository(AppPaths.DatabasePath);
        _storiesRepository = new StoriesRepository(AppPaths.DatabasePath);
        _highlightsRepository = new HighlightsRepository(AppPaths.DatabasePath);
        _downloadSettingsService = new DownloadSettingsService(new DownloadSettingsRepository(AppPaths.DatabasePath));
        _updateModuleSettingsService = new UpdateModuleSettingsService(new UpdateModuleSettingsRepository(AppPaths.DatabasePath));
        _uiLanguageSettingsService = new UiLanguageSettingsService(new UiLanguageSettingsRepository(AppPaths.DatabasePath));
        // The language is set from the installer preference, then tray text is refreshed to
        // replace the "en-US" text set in the constructor.
        _uiLanguageSettingsService.Initialize(InstallerLanguagePreference.Read());
        RefreshNativeUiText();
        _downloadSettingsService.SetDownloadBaseDirectory(_downloadSettingsService.GetDownloadBaseDirectory());
        _mediaGalleryService = new MediaGalleryService(AppPaths.DatabasePath);
        _mediaThumbnailService = new MediaThumbnailService(_mediaGalleryService);
        _mediaThumbnailService.ThumbnailReady += OnThumbnailReady;
        _mediaDownloader = new FeedMediaDownloadService(_feedRepository, _downloadSettingsService,
            _feedMediaHttpClient, ResolveFileConflictAsync, _diagnosticsRepository, _licensing);
        var standaloneMediaDownloader = new StandaloneMediaDownloadService(
            _downloadSettingsService, _feedMediaHttpClient, _licensing, _diagnosticsRepository);
        _unifiedImportService = new UnifiedImportService(_profileRepository, _folderRepository,
            _profileUpdateService, _accountRepository, _browserBridge, standaloneMediaDownloader, _licensing);
        _companionModuleDownloads = new CompanionModuleDownloadService(
            _browserBridge, standaloneMediaDownloader, _licensing);
        _profileExecutionService = new ProfileExecutionService(_profileUpdateService,
            new FeedUpdateService(_profileRepository, _accountRepository, _browserBridge, _feedRepository,
                _mediaDownloader, _profileExecutionErrorRepository, _diagnosticsRepository),
            new ReelsUpdateService(_profileRepository, _accountRepository, _browserBridge, _reelsRepository,
                _mediaDownloader, _profileExecutionErrorRepository, _diagnosticsRepository),
            new StoriesUpdateService(_profileRepository, _accountRepository, _browserBridge, _storiesRepository,
                _mediaDownloader, _profileExecutionErrorRepository, _diagnosticsRepository),
            new HighlightsUpdateService(_profileRepository, _accountRepository, _browserBridge, _highlightsRepository,
                _mediaDownloader, _profileExecutionErrorRepository, _diagnosticsRepository));
        _profileUpdateSummaryRepository = new ProfileUpdateSummaryRepository(
            AppPaths.DatabasePath, AppPaths.DiagnosticsDatabasePath);
        // The delegates read _executionQueue through null checks because they are created before
        // the field is assigned. The pause predicate lets running work see pause requests.
        _executionQueue = new ExecutionQueueService(new ExecutionCheckpointRepository(AppPaths.DatabasePath),
            (item, modules, cancellationToken, activityChanged) =>
                _profileExecutionService.ExecuteAsync(item, cancellationToken,
                    () => _executionQueue?.PauseRequested == true,
                    activityChanged, _executionQueue?.CurrentProgress.Stage, modules),
            notification =>
            {
                // On an automatic pause: acknowledge it, record an error carrying the last error
                // code and consecutive profile count, then reconcile the profile's errors.
                _profileExecutionErrorRepository.AcknowledgeAutomaticPause(
                    notification.ProfileId, DateTimeOffset.UtcNow.ToString("O"));
                _profileExecutionErrorRepository.Record(notification.ProfileId, "Execução", "execution_auto_paused",
                    notification.Message,
                    $"last_error_code={notification.Code}{Environment.NewLine}consecutive_profiles={notification.ConsecutiveProfiles}",
                    request: notification.Module);
                _profileRepository.ReconcileExecutionErrors(notification.ProfileId);
                return Task.CompletedTask;
            },
            RecordQueueDiagnosticEvent,
            _licensing,
            item =>
            {
                // Only identity-verified profiles override the item's InstagramPk and Username.
                // Otherwise the item passes through unchanged.
                var profile = _profileRepository.GetById(item.ProfileId);
                return profile?.IdentityVerified != true ? item : item with
                {
                    InstagramPk = profile.InstagramPk,
                    Username = profile.Username
                };
            },
            SaveProfileUpdateSummary);
        // History reads the queue state lazily and treats a missing queue as Idle.
        _profileHistoryService = new ProfileHistoryService(AppPaths.DatabasePath,
            () => _executionQueue?.CurrentProgress.State ?? ExecutionStatus.Idle);
        _profileUiReadRepository = new ProfileUiReadRepository(AppPaths.DatabasePath);
        _portableBackupService = new PortableBackupService(AppPaths.DatabasePath, AppPaths.BackupDirectory,
            AppPaths.TempDirectory, typeof(MainWindow).Assembly.GetName().Version?.ToString() ?? "0.1.0",
            AppPaths.DefaultDownloadDirectory, avatarCacheRoot: AppPaths.AvatarCacheDirectory);
        StartupTiming.Mark("services.end");
        StartupTiming.Mark("webview.initialize.begin");
        var environment = await CoreWebView2Environment.CreateAsync(userDataFolder: AppPaths.WebView2UserDataDirectory);
        await WebView.EnsureCoreWebView2Async(environment);
        // Turns off WebView2's built-in context menus.
        WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
        StartupTiming.Mark("webview.initialize.end");
        WebView.CoreWebView2.WebMessageReceived += OnWebMessageReceived;
        // Avatar files are served from avatar-cache.local with cross-origin access denied.
        WebView.CoreWebView2.SetVirtualHostNameToFolderMapping(
            "avatar-cache.local",
            AppPaths.AvatarCacheDirectory,
            CoreWebView2HostResourceAccessKind.DenyCors);
        // Every request to app.local, of any resource type, goes to OnAppResourceRequested. This
        // is the same host and page IsTrustedUpdateSource accepts.
        WebView.CoreWebView2.AddWebResourceRequestedFilter(
            "https://app.local/*",
            CoreWebView2WebResourceContext.All);
        WebView.CoreWebView2.WebResourceRequested += OnAppResourceRequested;
        WebView.CoreWebView2.NavigationCompleted += OnInitialNavigationCompleted;
        StartupTiming.Mark("navigation.begin");
        WebView.CoreWebView2.Navigate("https://app.local/index.html");
        // Status is posted only while the token is live and the dispatcher is not shutting down,
        // so no message is sent to a closing window.
        _licensingRenewal = RunLicenseRenewalLoopAsync(_licensing, status =>
        {
            if (!_licensingCancellation.IsCancellationRequested
                && !Dispatcher.HasShutdownStarted
                && !Dispatcher.HasShutdownFinished)
                PostJson(new { type = "license.changed", payload = status });
        }, _licensingCancellation.Token);
    }

    /// <summary>
    /// Renews immediately, then waits an hour between renewals. The wait delegate can be swapped
    /// in, for example in tests. Cancellation that comes from this token ends the loop quietly. An
    /// OperationCanceledException from any other source propagates.
    /// </summary>
    internal static async Task RunLicenseRenewalLoopAsync(
        ILicensingClient licensing,
        Action<LicenseStatus> publish,
        CancellationToken cancellationToken,
        Func<TimeSpan, CancellationToken, Task>? wait = null)
    {
        wait ??= (interval, token) => Task.Delay(interval, token);
        try
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                await RenewLicenseInBackgroundAsync(licensing, publish, cancellationToken);
                // Checked after renewing so a cancelled loop never starts another hour's wait.
                cancellationToken.ThrowIfCancellationRequested();
                await wait(TimeSpan.FromHours(1), cancellationToken);
            }
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
        }
    }
}
