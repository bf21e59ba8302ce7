/*
 * Runs the main window's exit paths: starting an update install through a helper process, tearing
 * down background work and resources in a set order, and choosing how to quit while an execution
 * runs. InstallUpdateAsync returns an anonymous status object for the UI. On success it leaves
 * _updateExitTicket set, keeps the handshake alive and switches the application's ShutdownMode to
 * explicit, so closing windows no longer ends the application by itself. ReleaseResourcesAsync
 * cancels tokens first, then awaits the tasks they govern, unhooks handlers and finally disposes
 * the WebView, bridge, clients and token sources. ExitWithRunningExecutionAsync asks the user,
 * stops the execution within ten seconds and then requests a real exit or forces one.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using sytaRex.Application;
using sytaRex.Infrastructure;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Desktop;

public partial class MainWindow : Window
{
    private async Task<object> InstallUpdateAsync()
    {
        // Another install, a companion reload or an exit already under way, or a false
        // UpdateExitSafe, all give the same "busy" result before any work starts.
        if (_updateInstallationPending || _companionReloadInProgress || _exitRequestQueued || _isRealExit || !UpdateExitSafe())
            return UpdateForUi(null, "busy");
        // Only an installation managed under the app base directory can be updated; any other gets
        // "unmanaged".
        if (!ManagedInstallation.IsManaged(AppContext.BaseDirectory, ManagedInstallation.AppId, null, null, null))
            return UpdateForUi(null, "unmanaged");
        // The flag is set before the first await, so a second call during the awaits below gets
        // "busy". The finally clears it unless a ticket was committed.
        _updateInstallationPending = true;
        try
        {
            string ticket;
            // When the queue is null, the ?. comparison is false and no prompt appears. A paused
            // execution needs the user's Yes; any other answer cancels with its own status.
            if (_executionQueue?.CurrentProgress.State == ExecutionStatus.Paused && System.Windows.MessageBox.Show(NativeUiText.Get(CurrentUiLanguage(), "exitPausedMessage"), NativeUiText.Get(CurrentUiLanguage(), "exitPausedTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return UpdateForUi(null, "paused_confirmation_cancelled");
            // Checked again because state can change while the modal dialog was open.
            if (!UpdateExitSafe())
                return UpdateForUi(null, "busy");

            using Process current = Process.GetCurrentProcess();
            // The process id and start time in UTC ticks identify this exact process instance. The
            // returned ticket is used as a file path, as GetDirectoryName on it shows.
            ticket = await Updates.PrepareInstallationAsync(current.Id, current.StartTime.ToUniversalTime().Ticks, _updatesCancellation.Token);
            using VerifiedUpdatePackage package = await Updates.LockConfirmedPackageAsync(ticket, _updatesCancellation.Token);
            // The runner is copied beside the ticket, in the stage folder, where sytaRex.Updater looks for it.
            using UpdateRunnerLease lease = await Task.Run(() => UpdateRunnerLease.Copy(AppContext.BaseDirectory, Path.GetDirectoryName(ticket)!, AppPaths.UpdatesDirectory), _updatesCancellation.Token);

            // The handshake is created before the helper starts so that its ready signal cannot be
            // missed.
            _updateExitHandshake = UpdateExitHandshake.Create(ticket);
            // Arguments go through ArgumentList, so each one, including a ticket path with spaces,
            // is passed as a single argument.
            var executable = new ProcessStartInfo(lease.ExecutablePath) { UseShellExecute = false, CreateNoWindow = true };
            executable.ArgumentList.Add("--ticket");
            executable.ArgumentList.Add(ticket);
            executable.ArgumentList.Add("--require-clean-exit-v1");
            executable.ArgumentList.Add("--ui-language");
            executable.ArgumentList.Add(CurrentUiLanguage());
            using Process helper = Process.Start(executable) ?? throw new UpdateSecurityException("helper_missing");

            using CancellationTokenSource readyTimeout = CancellationTokenSource.CreateLinkedTokenSource(_updatesCancellation.Token);
            // The linked source fires after 15 seconds or when update cancellation is requested,
            // whichever comes first.
            readyTimeout.CancelAfter(TimeSpan.FromSeconds(15));
            try
            {
                // Only the timeout case becomes helper_timeout. A cancellation coming from
                // _updatesCancellation passes the filter and propagates as
                // OperationCanceledException.
                await _updateExitHandshake.WaitReadyAsync(helper.Id, readyTimeout.Token);
            }
            catch (OperationCanceledException) when (!_updatesCancellation.IsCancellationRequested)
            {
                throw new UpdateSecurityException("helper_timeout");
            }

            // A helper that has already exited cannot complete the install, even if it signalled
            // ready.
            if (helper.HasExited)
                return UpdateForUi(null, "helper_failed");
            if (!UpdateExitSafe())
                return UpdateForUi(null, "busy");

            // Assigning the ticket is the commit point. The finally keeps the handshake and
            // pending flag only when this field is non-null.
            _updateExitTicket = ticket;
            // The previous mode is stored so it can be restored later.
            _updatePreviousShutdownMode = System.Windows.Application.Current.ShutdownMode;
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            return new
            {
                status = "installing",
                action = "installing",
                buildVersion = MainWindow.CurrentBuildVersion,
                requiresExplicitDestinationChoice = true
            };
        }
        finally
        {
            // This runs on every early return or exception before commit, and releases the
            // handshake so a later attempt can start fresh.
            if (_updateExitTicket == null)
            {
                _updateExitHandshake?.Dispose();
                _updateExitHandshake = null;
                _updateInstallationPending = false;
            }
        }
    }

    private async Task ReleaseResourcesAsync()
    {
        // Everything is cancelled first so that the tasks awaited below can finish instead of
        // blocking shutdown.
        _updatesCancellation.Cancel();
        _updates?.Cancel();
        _diagnosticsMaintenanceClosing = true;
        _diagnosticsMaintenanceCancellation.Cancel();
        _licensingCancellation.Cancel();
        if (_licensingRenewal != null)
        {
            try
            {
                // Any failure from renewal is swallowed, so shutdown continues.
                await _licensingRenewal;
            }
            catch
            {
            }
        }

        _compatibilityCancellation?.Cancel();
        // The lock guards the map while each waiting completion source is cancelled. Clearing it
        // leaves nothing for later lookups.
        lock (_fileConflictSync)
        {
            foreach (var pendingConflict in _fileConflicts.Values)
                pendingConflict.TrySetCanceled();
            _fileConflicts.Clear();
        }

        // The handler is removed before preloading stops, so no further thumbnail callbacks reach
        // the window during teardown.
        if (_mediaThumbnailService != null)
            _mediaThumbnailService.ThumbnailReady -= new Action<MediaThumbnailReady>(OnThumbnailReady);
        _thumbnailPreloadCancellation.Cancel();
        if (_thumbnailPreloadTask != null)
        {
            try
            {
                await _thumbnailPreloadTask;
            }
            catch (OperationCanceledException)
            {
            }
        }

        // Completing the channel writer tells readers that no more cleanup requests will come. The
        // wait that follows then lets them drain.
        _thumbnailCleanupRequests.Writer.TryComplete(null);
        await WaitThumbnailCleanupAsync();

        // The field is read once, so the check and the await use the same task. An exception from
        // it is not caught here.
        Task companionOperation = _companionInstagramOperation;
        if (companionOperation != null && !companionOperation.IsCompleted)
        {
            _unifiedImportCancellation?.Cancel();
            await companionOperation;
        }

        _startupAccountSyncCancellation.Cancel();
        if (_companionProvisioningTask != null)
            await _companionProvisioningTask;

        if (_browserBridge != null)
        {
            _browserBridge.InstagramContextChanged -= new Action(OnInstagramContextChanged);
            _browserBridge.CompanionChanged -= new Action(PublishCompanionUpdate);
        }
        if (_companionUpdates != null)
            _companionUpdates.Changed -= new Action(PublishCompanionUpdate);
        if (_accountAutoSync != null)
            await _accountAutoSync.DisposeAsync();

        if (_startupAccountSyncTask != null)
        {
            try
            {
                await _startupAccountSyncTask;
            }
            catch (OperationCanceledException)
            {
            }
        }

        // Once these handlers are removed, state changes and closing no longer run
        // OnWindowStateChanged or OnClosing.
        StateChanged -= new EventHandler(OnWindowStateChanged);
        Closing -= new CancelEventHandler(OnClosing);
        if (_trayIcon != null)
        {
            // The icon is hidden before it is disposed.
            _trayIcon.Visible = false;
            _trayIcon.Dispose();
            _trayIcon = null;
        }
        _trayMenu?.Dispose();
        _trayMenu = null;
        _trayOpenItem = null;
        _trayExitItem = null;
        _trayIconImage?.Dispose();
        _trayIconImage = null;
        if (WebView.CoreWebView2 != null)
        {
            WebView.CoreWebView2.NavigationCompleted -= new EventHandler<CoreWebView2NavigationCompletedEventArgs>(OnInitialNavigationCompleted);
            WebView.CoreWebView2.WebResourceRequested -= new EventHandler<CoreWebView2WebResourceRequestedEventArgs>(OnAppResourceRequested);
        }
        // The flag is already true while Dispose runs. The bridge is disposed after the WebView.
        _webViewDisposed = true;
        WebView.Dispose();
        if (_browserBridge != null)
            await _browserBridge.DisposeAsync();

        if (_diagnosticsMaintenanceTask != null)
        {
            try
            {
                // The diagnostics task is awaited, with any exception ignored, before its
                // repository is disposed.
                await _diagnosticsMaintenanceTask;
            }
            catch
            {
            }
        }

        try
        {
            _diagnosticsRepository?.Dispose();
        }
        catch
        {
        }
        // Token sources and clients are disposed last, after the tasks awaited above.
        _diagnosticsMaintenanceCancellation.Dispose();
        _startupAccountSyncCancellation.Dispose();
        _thumbnailPreloadCancellation.Dispose();
        _avatarHttpClient.Dispose();
        _feedMediaHttpClient.Dispose();
        (_licensing as IDisposable)?.Dispose();
        _licensingCancellation.Dispose();
        _updates?.Dispose();
        _updatesCancellation.Dispose();
    }

    private async Task ExitWithRunningExecutionAsync()
    {
        var language = CurrentUiLanguage();
        // The helper receives state and pause probes, the stop check, the two dialogs and
        // RequestRealExit. A true result means it has handled the exit itself.
        if (MainWindow.HandleCheckpointPreservingExit(
                () => _executionQueue?.CurrentProgress.State,
                () => _executionQueue?.PauseRequested == true,
                IsStopExecutionInProgress,
                () => System.Windows.MessageBox.Show(NativeUiText.Get(language, "exitPausedMessage"), NativeUiText.Get(language, "exitPausedTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes,
                () => System.Windows.MessageBox.Show(NativeUiText.Get(language, "pausePendingExitMessage"), NativeUiText.Get(language, "exitPausedTitle"), MessageBoxButton.OK, MessageBoxImage.Information),
                RequestRealExit))
            return;
        // When nothing is active and no stop is in progress, the app exits at once without a
        // prompt.
        if (_executionQueue?.IsActive != true && !IsStopExecutionInProgress())
        {
            RequestRealExit();
            return;
        }
        if (System.Windows.MessageBox.Show(NativeUiText.Get(language, "exitDuringUpdateMessage"), NativeUiText.Get(language, "exitDuringUpdateTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            return;
        // If a pause was requested or finished while the dialog was open, the pause path owns the
        // exit, so nothing is stopped here.
        if (_executionQueue?.PauseRequested == true || _executionQueue?.CurrentProgress.State == ExecutionStatus.Paused)
            return;

        try
        {
            Task<StartExecutionResult> stopTask = StopExecutionAndCleanupAsync();
            // The stop races a ten-second delay. If the delay wins, the stop task is left running
            // and the user is asked to force exit.
            if (await Task.WhenAny(stopTask, Task.Delay(TimeSpan.FromSeconds(10))) != stopTask)
            {
                if (System.Windows.MessageBox.Show(NativeUiText.Get(language, "forceExitMessage"), NativeUiText.Get(language, "forceExitTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    return;
                await StopThumbnailPreloadAsync();
                // Thumbnail preloading is stopped, then Environment.Exit(0) ends the process
                // directly.
                Environment.Exit(0);
                return;
            }
            // A rejected stop result or any exception lands in the catch. There the error dialog
            // is shown and the app keeps running.
            MainWindow.EnsureAccepted(await stopTask);
            RequestRealExit();
        }
        catch
        {
            System.Windows.MessageBox.Show(NativeUiText.Get(language, "stopBeforeExitFailed"), NativeUiText.Get(language, "exitDuringUpdateTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
