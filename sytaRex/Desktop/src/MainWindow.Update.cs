/*
 * Decides whether an update may be installed now and, if so, closes the window in a way the
 * installer can wait for. UpdateExitSafe gathers the execution queue state and every in-progress
 * flag, then passes them to CanInstallUpdate. PrepareUpdateExitAsync does the exit in order: it
 * cancels background account sync and companion provisioning, arms a new UpdateExitHandshake,
 * detaches the close handlers, closes the window and waits up to 20 seconds for the handshake. On
 * any failure it rolls back through AbortPreparedUpdate and re-attaches the handlers. These
 * methods share _updateExitHandshake, _updateExitTicket, _updateInstallationPending and
 * _updatePreviousShutdownMode.
 */
#nullable disable
using System;
using System.Collections.Concurrent;
using System.Threading.Channels;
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

public partial class MainWindow
{
    /// <summary>
    /// Passes false for installationPending, so only the queue and the other work decide the
    /// result. Any one of the nonzero counters, live import state, pending restore path or
    /// maintenance closing counts as conflicting work and blocks the install.
    /// </summary>
    private bool UpdateExitSafe() =>
        CanInstallUpdate(
            _executionQueue?.CurrentProgress.State,
            _executionQueue?.IsActive == true,
            _executionQueue?.PauseRequested == true,
            IsStopExecutionInProgress(),
            Volatile.Read(ref _updateConflictingRequests) != 0
            || Volatile.Read(ref _executionStartInProgress) != 0
            || Volatile.Read(ref _mediaRetryInProgress) != 0
            || Volatile.Read(ref _backupOperationInProgress) != 0
            || Volatile.Read(ref _compatibilityExportInProgress) != 0
            || Volatile.Read(ref _diagnosticsExportInProgress) != 0
            || _unifiedImportService?.IsActive == true
            || _unifiedImportCancellation != null
            || _pendingRestorePath != null
            || _diagnosticsMaintenanceClosing,
            false);

    internal static bool IsTrustedUpdateSource(string? source) =>
        Uri.TryCreate(source, UriKind.Absolute, out var uri) &&
        uri.Scheme == Uri.UriSchemeHttps &&
        uri.Host == "app.local" &&
        uri.IsDefaultPort &&
        uri.UserInfo.Length == 0 &&
        uri.AbsolutePath == "/index.html" &&
        uri.Query.Length == 0;

    private async Task<object?> PrepareUpdateExitAsync()
    {
        // Throws if the coordinator has not been assigned yet.
        var coordinator = Volatile.Read(ref _updateCoordinator)
            ?? throw new InvalidOperationException("Atualizador indisponível durante a inicialização.");
        // Both cancellations are requested before either is awaited, so they run at the same time.
        var accountSyncCancellation = _startupAccountSyncCancellation.CancelAsync();
        var companionProvisioningCancellation = _companionProvisioningCancellation.CancelAsync();
        await Task.WhenAll(accountSyncCancellation, companionProvisioningCancellation).ConfigureAwait(true);
        // Waits with CancellationToken.None, so this step has no timeout of its own.
        await _companionProvisioning.WaitAsync(CancellationToken.None).ConfigureAwait(true);
        var handshake = new UpdateExitHandshake();
        // Any earlier handshake is disposed before the new one replaces it.
        _updateExitHandshake?.Dispose();
        _updateExitHandshake = handshake;
        System.Windows.Application? application = null;
        ShutdownMode? previousShutdownMode = null;
        // The shutdown mode is switched only when an installer is pending, so closing the window
        // does not end the application. The old mode is kept in _updatePreviousShutdownMode so
        // AbortPreparedUpdate can restore it.
        if (!string.IsNullOrWhiteSpace(coordinator.PendingInstallerPath))
        {
            application = System.Windows.Application.Current;
            previousShutdownMode = application.ShutdownMode;
            application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            _updatePreviousShutdownMode = previousShutdownMode;
        }
        // Set before closing so QueueExitRequest ignores tray exit requests from now on.
        _updateInstallationPending = true;
        await Dispatcher.InvokeAsync(() =>
        {
            // Detaching OnClosing, and setting _isRealExit, stops the close from being cancelled
            // or turned into hide-to-tray.
            Closing -= OnClosing;
            Closed -= OnClosed;
            _isRealExit = true;
            if (_trayIcon != null)
            {
                _trayIcon.Visible = false;
                _trayIcon.Dispose();
                _trayIcon = null;
            }
            if (_updateCoordinator != null)
                _updateCoordinator.StateChanged -= PublishUpdateState;
            _browserBridge.CompanionChanged -= PublishCompanionUpdate;
            CanClose = true;
            Close();
        });
        // The ticket is read after the close has been started on the dispatcher.
        var ticket = handshake.Ticket;
        _updateExitTicket = ticket;
        try
        {
            // IsCompletedSuccessfully is also false if the handshake faulted or was cancelled, so
            // those cases throw the same TimeoutException as the 20-second limit.
            await Task.WhenAny(handshake.Completed, Task.Delay(TimeSpan.FromSeconds(20))).ConfigureAwait(true);
            if (!handshake.Completed.IsCompletedSuccessfully)
                throw new TimeoutException("A janela não sinalizou encerramento seguro.");
            _updateExitTicket = null;
            return ticket;
        }
        catch
        {
            // Undoes the dispatcher-side changes made above, then rethrows the original exception
            // to the caller.
            _updateExitTicket = null;
            AbortPreparedUpdate();
            await Dispatcher.InvokeAsync(() =>
            {
                Closing += OnClosing;
                Closed += OnClosed;
                _isRealExit = false;
                ShowInTaskbar = !_minimizeToTray;
                // When _trayIcon is null the left side is true, but the null-conditional
                // assignment then does nothing.
                if (!_trayIcon?.Visible ?? true)
                    _trayIcon?.Visible = _minimizeToTray;
                if (_updateCoordinator != null)
                    _updateCoordinator.StateChanged += PublishUpdateState;
                _browserBridge.CompanionChanged += PublishCompanionUpdate;
                // Show is called only when a native handle still exists.
                if (new WindowInteropHelper(this).Handle != IntPtr.Zero)
                    Show();
                // A minimized window goes back to its last non-minimized state, or to Normal if
                // none was recorded.
                if (WindowState == WindowState.Minimized)
                    WindowState = _restoreWindowState == WindowState.Minimized ? WindowState.Normal : _restoreWindowState;
                CanClose = false;
            });
            throw;
        }
    }

    /// <summary>
    /// Resets every flag PrepareUpdateExitAsync set. The shutdown mode is restored only when one
    /// was saved, which happens only when an installer path was pending.
    /// </summary>
    private void AbortPreparedUpdate()
    {
        _updateExitHandshake?.Dispose();
        _updateExitHandshake = null;
        _updateExitTicket = null;
        _updateInstallationPending = false;
        if (_updatePreviousShutdownMode is { } previousShutdownMode)
            System.Windows.Application.Current.ShutdownMode = previousShutdownMode;
        _updatePreviousShutdownMode = null;
    }
    /// <summary>
    /// Examples: state Paused with queueActive and pauseRequested both true gives true. State
    /// Running always gives false. State null with queueActive true gives false. State Idle with
    /// the queue inactive and nothing pending gives true.
    /// </summary>
    internal static bool CanInstallUpdate(
        ExecutionStatus? state,
        bool queueActive,
        bool pauseRequested,
        bool stopPending,
        bool conflictingWork,
        bool installationPending) =>
        !installationPending &&
        !stopPending &&
        !conflictingWork &&
        state != ExecutionStatus.Running &&
        (!queueActive || state == ExecutionStatus.Paused) &&
        (!pauseRequested || state == ExecutionStatus.Paused);
}
