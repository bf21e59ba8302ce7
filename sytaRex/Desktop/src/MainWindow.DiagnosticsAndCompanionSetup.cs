/*
 * Exports diagnostics archives and answers companion setup requests for the main window.
 * ExportDiagnosticsAsync checks the scope, claims an in-progress flag, and, when compatibility
 * tests are requested, confirms that no conflicting operation is running. It then asks the user
 * for a zip path, waits for diagnostics maintenance, and hands the work to the export service.
 * HandleCompanionRequestAsync dispatches status, options, install and repair requests and runs the
 * blocking setup calls on the thread pool. Every object it returns carries the current companion
 * connection next to its payload or result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.Tracing;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Web.WebView2.Core;
using sytaRex.Application;
using sytaRex.Core;
using sytaRex.Infrastructure;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;
using Clipboard = System.Windows.Clipboard;
using Keyboard = System.Windows.Input.Keyboard;
using TextBox = System.Windows.Controls.TextBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Forms = System.Windows.Forms;
using System.Security.Cryptography;
using sytaRex.Infrastructure.Companion;

namespace sytaRex.Desktop;

public partial class MainWindow : Window
{
    private async Task<object> ExportDiagnosticsAsync(string scope, bool includeCompatibility)
    {
        // Only "last" and "full" are accepted. Any other string throws before the in-progress flag
        // is claimed, so a bad scope never leaves that flag set.
        var exportScope = scope switch
        {
            "last" => InstagramDiagnosticsExportScope.LastExecution,
            "full" => InstagramDiagnosticsExportScope.Full,
            _ => throw new ArgumentException("Invalid diagnostics scope.", nameof(scope))
        };
        // This atomically moves the flag from 0 to 1, and a concurrent second call sees 1 and
        // throws. The throw sits outside the try, so the finally cannot clear the flag that the
        // first call still owns.
        if (Interlocked.CompareExchange(ref _diagnosticsExportInProgress, 1, 0) != 0)
            throw new InvalidOperationException("Diagnostics export already in progress.");

        // The finally below resets the flags even when the dialog is canceled, maintenance is
        // canceled or the export throws.
        try
        {
            if (includeCompatibility)
            {
                // Compatibility tests refuse to start while any execution, stop, start, import,
                // backup, media retry or conflicting request is active. The account-sync protected
                // counter may be at most 1.
                if ((_executionQueue?.IsActive ?? false)
                    || IsStopExecutionInProgress()
                    || Volatile.Read(ref _executionStartInProgress) != 0
                    || (_unifiedImportService?.IsActive ?? false)
                    || _unifiedImportCancellation != null
                    || Volatile.Read(ref _backupOperationInProgress) != 0
                    || Volatile.Read(ref _mediaRetryInProgress) != 0
                    || Volatile.Read(ref _compatibilityConflictingRequests) != 0
                    || Volatile.Read(ref _accountSyncProtectedRequests) > 1)
                {
                    throw new InvalidOperationException("Aguarde a operação atual terminar antes dos testes de compatibilidade.");
                }

                // Checking auto-detection and setting the compatibility flag happen inside one
                // lock on _compatibilityAccountSync. This keeps the two steps together for any
                // code that takes the same lock.
                lock (_compatibilityAccountSync)
                {
                    if (_accountAutoDetectionInProgress != 0)
                        throw new InvalidOperationException("Aguarde a identificação da conta terminar.");
                    Interlocked.Exchange(ref _compatibilityExportInProgress, 1);
                }

                // The source is linked to the maintenance token, so canceling maintenance also
                // cancels the compatibility run. It is disposed in the finally.
                _compatibilityCancellation = CancellationTokenSource.CreateLinkedTokenSource(_diagnosticsMaintenanceCancellation.Token);
            }

            // The last-execution scope names the file from the current local time as
            // day-month-year_hour-minute. The full scope asks the export service for its default
            // name.
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = NativeUiText.Get(CurrentUiLanguage(), "exportDiagnosticsTitle"),
                Filter = NativeUiText.Get(CurrentUiLanguage(), "diagnosticsFilter"),
                DefaultExt = ".zip",
                AddExtension = true,
                FileName = exportScope == InstagramDiagnosticsExportScope.LastExecution
                    ? $"iCC-diagnostico-ultima-execucao-{DateTime.Now:dd-MM-yyyy_HH-mm}.zip"
                    : InstagramDiagnosticsExportService.CreateDefaultFileName(DateTime.Now)
            };
            // ShowDialog returns bool?, so both false and null count as cancel. The finally still
            // clears the flags.
            if (dialog.ShowDialog(this) != true)
                return new { canceled = true };

            if (_diagnosticsExportService == null)
                throw new InvalidOperationException("Diagnóstico indisponível nesta sessão.");
            StartDiagnosticsMaintenance();
            if (_diagnosticsMaintenanceTask == null)
                throw new InvalidOperationException("Diagnóstico indisponível nesta sessão.");
            // After maintenance finishes, a canceled maintenance token makes the export stop with
            // OperationCanceledException instead of writing the archive.
            await _diagnosticsMaintenanceTask;
            _diagnosticsMaintenanceCancellation.Token.ThrowIfCancellationRequested();

            // Each call re-reads the bridge identity. The service gets one snapshot now and this
            // function as a callback for a later value.
            InstagramExtensionIdentity CurrentIdentity()
                => _browserBridge?.ExtensionIdentity ?? new InstagramExtensionIdentity(null, null);

            // This is built only when compatibility was requested; otherwise null is passed to the
            // export service.
            Func<CancellationToken, Task<InstagramCompatibilityReport>>? runCompatibility = includeCompatibility
                ? async token =>
                {
                    // Repository reads run on the thread pool. The Instagram PK is passed only
                    // when the active account has Active status; in every other case it is null.
                    var (profile, instagramPk) = await Task.Run(() =>
                    {
                        var targets = _diagnosticsRepository.GetLastExecutionTargets();
                        var target = InstagramCompatibilityService.SelectTarget(_profileRepository.List(), targets.Item1, targets.Item2);
                        var account = _accountRepository.GetActive();
                        return (target, account != null && account.Status == InstagramAccountStatus.Active ? account.InstagramPk : null);
                    });
                    return await new InstagramCompatibilityService(_browserBridge).RunAsync(profile, instagramPk, false, token);
                }
                : null;

            InstagramDiagnosticsExportResult result;
            // With compatibility, the export is awaited here with the compatibility token. Without
            // it, the whole export moves to the thread pool with a default token that is never
            // canceled.
            if (includeCompatibility)
            {
                result = await _diagnosticsExportService.ExportAsync(
                    dialog.FileName,
                    exportScope,
                    _diagnosticsRepository,
                    CurrentIdentity(),
                    runCompatibility,
                    _compatibilityCancellation?.Token ?? default,
                    CurrentIdentity);
            }
            else
            {
                result = await Task.Run(() => _diagnosticsExportService.ExportAsync(
                    dialog.FileName,
                    exportScope,
                    _diagnosticsRepository,
                    CurrentIdentity(),
                    null,
                    default,
                    CurrentIdentity));
            }

            return new { canceled = false, path = result.Path, requestCount = result.RequestCount, errorCount = result.ErrorCount };
        }
        finally
        {
            // Setting the field to null after disposal makes the next compatibility run create a
            // fresh source.
            _compatibilityCancellation?.Dispose();
            _compatibilityCancellation = null;
            Interlocked.Exchange(ref _compatibilityExportInProgress, 0);
            Interlocked.Exchange(ref _diagnosticsExportInProgress, 0);
        }
    }

    /// <summary>
    /// Handles a companion request by type and returns an anonymous object holding the connection
    /// and either browser data or a setup result.
    /// </summary>
    private async Task<object> HandleCompanionRequestAsync(string type, JsonElement root)
    {
        var setup = CompanionSetup();
        try
        {
            if (type == "companion.status")
            {
                // Concurrent status requests share one in-flight read. A new read starts only when
                // none exists or the previous one has completed, and a faulted task counts as
                // completed, so the next request retries.
                if (_companionLocalRead == null || _companionLocalRead.IsCompleted)
                    _companionLocalRead = Task.Run(() => setup.LocalStatus());
                var browsers = await _companionLocalRead;
                return new { connection = CompanionConnection(), browsers };
            }

            if (type == "companion.options")
            {
                var options = await Task.Run(() => setup.Options());
                return new { connection = CompanionConnection(), browsers = options };
            }

            // Any type other than the four handled ones becomes invalid_request, which the first
            // catch turns into a failed result.
            if (type is not ("companion.install" or "companion.repair"))
                throw new CompanionSetupException("invalid_request");

            // A missing or non-string "browser" property yields null, which the check below
            // rejects as browser_missing.
            var browser = root.TryGetProperty("browser", out var browserValue) && browserValue.ValueKind == JsonValueKind.String
                ? browserValue.GetString()
                : null;
            if (browser is not ("chrome" or "edge" or "vivaldi"))
                throw new CompanionSetupException("browser_missing");

            var enableOwnerTest = false;
            // The owner test is enabled only for repair, and only when the license plan is "OWNER"
            // and CanOperate is true. A null licensing object or status leaves it false.
            if (type == "companion.repair")
            {
                var license = ((ILicenseGuard)_licensing)?.Status;
                enableOwnerTest = license != null && license.Plan == "OWNER" && license.CanOperate;
            }

            var result = await Task.Run(() => type == "companion.repair"
                ? setup.Repair(browser, enableOwnerTest)
                : setup.Install(browser));
            return new { connection = CompanionConnection(), result };
        }
        catch (CompanionSetupException ex)
        {
            // Setup exceptions become a failed result carrying their code, and any other exception
            // becomes "configuration_failed", so neither reaches the caller. An exception from
            // CompanionSetup() itself is thrown outside this try and still propagates.
            return new { connection = CompanionConnection(), result = new CompanionSetupResult(false, false, ex.Code) };
        }
        catch
        {
            return new { connection = CompanionConnection(), result = new CompanionSetupResult(false, false, "configuration_failed") };
        }
    }
}
