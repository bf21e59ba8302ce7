using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Media;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using sytaRex.Application;
using sytaRex.Infrastructure;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Desktop;

/// <summary>
/// The window's start and end, the page's transport and resources, the snapshot it renders, and
/// the background work that the window starts (account sync, diagnostics maintenance,
/// thumbnails).
/// </summary>
public partial class MainWindow
{
    private static readonly JsonSerializerOptions PageJson = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) },
    };

    private static readonly IntPtr HWND_TOPMOST = new(-1);
    private static readonly IntPtr HWND_NOTOPMOST = new(-2);
    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOMOVE = 0x0002;

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetWindowPos(IntPtr window, IntPtr insertAfter, int x, int y, int width, int height, uint flags);

    UpdateCoordinator? _updateCoordinator;

    /// <summary>
    /// Set while the window is closed for an update hand-over (see PrepareUpdateExitAsync).
    /// </summary>
    internal bool CanClose { get; private set; }

    /// <summary>
    /// Set by App before StartApplication.
    /// </summary>
    internal WindowStartupState WindowStartupState { get; set; }

    /// <summary>
    /// Provisioning runs under the startup account-sync token and is awaited through its task
    /// (see StartCompanionProvisioning).
    /// </summary>
    private CancellationTokenSource _companionProvisioningCancellation => _startupAccountSyncCancellation;
    private Task _companionProvisioning => _companionProvisioningTask ?? Task.CompletedTask;

    /// <summary>
    /// Shows the window, or starts it hidden in the tray. Either way it is shown once, which raises
    /// Loaded and starts the services and the page.
    /// </summary>
    internal void StartApplication()
    {
        StartupTiming.Mark("window.show");
        if (WindowStartupState == WindowStartupState.Hidden)
        {
            ShowActivated = false;
            WindowState = WindowState.Minimized;
        }
        Show();
        if (WindowStartupState == WindowStartupState.Hidden)
            HideToTray();
    }

    /// <summary>
    /// After a real exit: the services are released, a waiting update runner is told the window
    /// closed cleanly, and the process ends with code 0.
    /// </summary>
    private async void OnClosed(object? sender, EventArgs e)
    {
        try { await ReleaseResourcesAsync(); }
        catch (Exception error) { Trace.TraceError("Encerramento incompleto: {0}", error); }
        _updateExitHandshake?.SignalCleanExit();
        System.Windows.Application.Current.Shutdown(0);
    }

    void PublishUpdateState() => PublishUpdate();

    /// <summary>
    /// Posts a message to the page from any thread; nothing is posted once the page is gone.
    /// </summary>
    private void PostJson(object value)
    {
        if (Dispatcher.HasShutdownStarted) return;
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.BeginInvoke(() => PostJson(value));
            return;
        }
        if (_webViewDisposed || WebView.CoreWebView2 is null) return;
        WebView.CoreWebView2.PostWebMessageAsJson(JsonSerializer.Serialize(value, PageJson));
    }

    /// <summary>
    /// Serves https://app.local/: the page from the embedded wwwroot, and the thumbnail cache under
    /// /__media-thumbnail/. Anything else is 404.
    /// </summary>
    private void OnAppResourceRequested(object? sender, CoreWebView2WebResourceRequestedEventArgs e)
    {
        var environment = WebView.CoreWebView2.Environment;
        if (!Uri.TryCreate(e.Request.Uri, UriKind.Absolute, out var uri))
        {
            e.Response = environment.CreateWebResourceResponse(null, 404, "Not Found", string.Empty);
            return;
        }
        if (uri.AbsolutePath.StartsWith(MediaThumbnailResource.RequestPrefix, StringComparison.Ordinal))
        {
            e.Response = MediaThumbnailResource.TryOpenRead(e.Request.Uri, MediaThumbnailService.CacheDirectory, out var image)
                ? environment.CreateWebResourceResponse(image, 200, "OK", "Content-Type: image/jpeg")
                : environment.CreateWebResourceResponse(null, 404, "Not Found", string.Empty);
            return;
        }
        var name = uri.AbsolutePath.TrimStart('/');
        var page = typeof(MainWindow).Assembly.GetManifestResourceStream("wwwroot/" + name);
        if (page is null)
        {
            e.Response = environment.CreateWebResourceResponse(null, 404, "Not Found", string.Empty);
            return;
        }
        var contentType = Path.GetExtension(name).ToLowerInvariant() switch
        {
            ".html" => "text/html; charset=utf-8",
            ".js" => "text/javascript; charset=utf-8",
            ".css" => "text/css; charset=utf-8",
            _ => "application/octet-stream",
        };
        e.Response = environment.CreateWebResourceResponse(page, 200, "OK", "Content-Type: " + contentType + "\r\nCache-Control: no-store");
    }

    private void OnInitialNavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        WebView.CoreWebView2.NavigationCompleted -= OnInitialNavigationCompleted;
        StartupTiming.Mark(e.IsSuccess ? "navigation.completed" : "navigation.failed");
        if (!e.IsSuccess) Trace.TraceError("The page did not load: {0}", e.WebErrorStatus);
    }

    /// <summary>
    /// What the page renders: folders, profiles, errors, history, the account, the settings and
    /// the licence. The profile cache and the error version then match what the page holds.
    /// </summary>
    private object GetSnapshot()
    {
        var profiles = _profileUiReadRepository!.List();
        lock (_profileUiCacheSync) _profileUiCache = profiles.ToDictionary(profile => profile.Id);
        var errorVersion = _profileExecutionErrorRepository!.Version;
        var executionErrors = _profileExecutionErrorRepository.ListForDisplay();
        Interlocked.Exchange(ref _lastExecutionErrorVersionSent, errorVersion);
        bool? startWithWindows;
        try { startWithWindows = _windowsPreferences.StartWithWindows; }
        catch (Exception error) when (error is UnauthorizedAccessException or System.Security.SecurityException or IOException) { startWithWindows = null; }
        var modules = _updateModuleSettingsService!.Get();
        return new
        {
            appVersion = CurrentBuildVersion,
            folders = _folderRepository!.List(),
            profiles,
            executionErrors,
            history = _profileHistoryService!.List(),
            account = _accountRepository!.GetActive(),
            license = _licensing!.Status,
            standaloneErrors = _unifiedImportService!.ListStandaloneErrors(),
            settings = new
            {
                downloadDirectory = _downloadSettingsService!.GetDownloadBaseDirectory(),
                standaloneDownloadDirectory = _downloadSettingsService.GetStandaloneDownloadDirectory(),
                modules = new
                {
                    feed = modules.HasFlag(UpdateModules.Feed),
                    reels = modules.HasFlag(UpdateModules.Reels),
                    stories = modules.HasFlag(UpdateModules.Stories),
                    highlights = modules.HasFlag(UpdateModules.Highlights),
                },
                language = CurrentUiLanguage(),
                startWithWindows,
                minimizeToTray = _minimizeToTray,
            },
        };
    }

    /// <summary>
    /// The profile as the page should now show it, or null when the page already has it.
    /// </summary>
    private ProfileUiDto? GetChangedProfileForUi(long profileId)
    {
        var current = _profileUiReadRepository!.GetById(profileId);
        if (current is null) return null;
        lock (_profileUiCacheSync)
        {
            return _profileUiCache.TryGetValue(profileId, out var sent)
                && sent with { DuplicateDownloads = current.DuplicateDownloads } == current
                && sent.DuplicateDownloads.SequenceEqual(current.DuplicateDownloads)
                ? null : current;
        }
    }

    /// <summary>
    /// The errors to show, or null while the page has the current version.
    /// </summary>
    private IReadOnlyList<ProfileExecutionError>? GetChangedExecutionErrors()
        => _profileExecutionErrorRepository!.Version == Interlocked.Read(ref _lastExecutionErrorVersionSent)
            ? null : _profileExecutionErrorRepository.ListForDisplay();

    /// <summary>
    /// The page's zoom in physical pixels: the monitor's DPI scale times the WebView zoom.
    /// </summary>
    private double GetPhysicalUiZoom() => Dispatcher.Invoke(() => VisualTreeHelper.GetDpi(this).DpiScaleX * WebView.ZoomFactor);

    /// <summary>
    /// Windows' "make text bigger" setting (100 to 225 percent) as a factor.
    /// </summary>
    private static double GetTextUiZoom()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Accessibility");
            return key?.GetValue("TextScaleFactor") is int percent and >= 100 and <= 225 ? percent / 100.0 : 1.0;
        }
        catch (Exception error) when (error is System.Security.SecurityException or UnauthorizedAccessException or IOException) { return 1.0; }
    }

    // Account sync: it runs only while no protected request is under way and resumes when they
    // end (NotifyAccountSyncIdle).

    private void NotifyAccountSyncIdle() => _accountAutoSync?.NotifyIdle();

    private void StartStartupAccountSync() => _startupAccountSyncTask = _accountAutoSync?.SyncNowAsync();

    private bool IsAccountSyncProtected()
        => Volatile.Read(ref _accountSyncProtectedRequests) != 0
           || Volatile.Read(ref _compatibilityExportInProgress) != 0
           || Volatile.Read(ref _executionStartInProgress) != 0
           || Volatile.Read(ref _mediaRetryInProgress) != 0
           || Volatile.Read(ref _backupOperationInProgress) != 0
           || _companionReloadInProgress || _updateInstallationPending
           || _executionQueue?.IsActive == true || _unifiedImportService?.IsActive == true || _unifiedImportCancellation is not null;

    /// <summary>
    /// The detection is marked under the same lock that compatibility tests and the Companion
    /// reload take, and the session it publishes is tagged with the context it started in.
    /// </summary>
    private async Task<DetectedInstagramAccount> DetectAccountForAutoSyncAsync(CancellationToken cancellationToken)
    {
        lock (_compatibilityAccountSync)
        {
            Interlocked.Increment(ref _accountAutoDetectionInProgress);
            Volatile.Write(ref _autoSyncContextGeneration, Interlocked.Read(ref _instagramContextGeneration));
        }
        try
        {
            return await _browserBridge!.DetectCurrentAccountAsync(cancellationToken)
                ?? throw new InstagramAccountDetectionException("not_logged_in", "Nenhuma conta do Instagram conectada.");
        }
        finally
        {
            lock (_compatibilityAccountSync) Interlocked.Decrement(ref _accountAutoDetectionInProgress);
        }
    }

    /// <summary>
    /// The Companion connected, left, or its Instagram tab changed account: a new context, a new
    /// account check, and the connection state for the page.
    /// </summary>
    private void OnInstagramContextChanged()
    {
        Interlocked.Increment(ref _instagramContextGeneration);
        _accountAutoSync?.Signal();
        if (_diagnosticsMaintenanceClosing || Dispatcher.HasShutdownStarted) return;
        Dispatcher.BeginInvoke(() =>
        {
            if (_initialBootstrapResponseSent && !_diagnosticsMaintenanceClosing)
                PostJson(new { type = "companion.connection", value = CompanionConnection() });
        });
    }

    /// <summary>
    /// Diagnostics maintenance (importing earlier errors, retention) runs once per session, after
    /// the first render or before a diagnostics export.
    /// </summary>
    private void StartDiagnosticsMaintenance()
    {
        if (_diagnosticsMaintenanceStarted || _diagnosticsRepository is not { } repository) return;
        _diagnosticsMaintenanceStarted = true;
        var token = _diagnosticsMaintenanceCancellation.Token;
        _diagnosticsMaintenanceTask = Task.Run(() => repository.RunStartupMaintenance(token), token);
    }

    // Thumbnails: after the first render every missing thumbnail is made in the background, then
    // the cache is cleaned; the cleanup loop serves later requests until the window closes.

    private void StartThumbnailPreload()
    {
        if (_mediaThumbnailService is not { } thumbnails || Interlocked.Exchange(ref _thumbnailPreloadStarted, 1) != 0) return;
        var token = _thumbnailPreloadCancellation.Token;
        _thumbnailCleanupTask = Task.Run(async () =>
        {
            await foreach (var _ in _thumbnailCleanupRequests.Reader.ReadAllAsync())
            {
                try { thumbnails.Cleanup(); }
                catch (Exception error) { Trace.TraceWarning("Limpeza de thumbnails falhou: {0}", error.Message); }
            }
        });
        _thumbnailPreloadTask = Task.Run(async () =>
        {
            await thumbnails.PreloadAsync(token);
            RequestThumbnailCleanup();
        }, token);
    }

    private void OnThumbnailReady(MediaThumbnailReady ready)
        => PostJson(new { type = "media.thumbnailReady", profileId = ready.ProfileId, thumbnailKey = ready.ThumbnailKey, src = MediaThumbnailResource.BuildUri(ready.ThumbnailKey) });

    private Task<MediaThumbnailResult> LoadGalleryThumbnailBoundedAsync(long profileId, string name)
        => GetGalleryThumbnailAsync(_mediaGalleryService!.ResolveFile(profileId, name));

    private Task<MediaThumbnailResult> GetGalleryThumbnailAsync(ResolvedMediaFile media)
        => _mediaThumbnailService!.EnsureResolvedAsync(media, true);
}
