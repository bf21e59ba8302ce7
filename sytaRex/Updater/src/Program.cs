/*
 * Runs one update install for the desktop app, driven by a ticket file that must sit beside this
 * runner's folder. It checks that the installation is managed, then takes a session-local named
 * semaphore so only one installation can hold it at a time. It verifies the staged package and the
 * parent process the ticket names, and waits for that parent to confirm and perform a clean exit.
 * It then launches the installer and lets UpdateCompletion decide whether to reopen the app. Exit
 * codes: 2 for rejected arguments, 1 for any thrown failure, 3 when the app was not reopened, and
 * 0 when it was.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using sytaRex.Infrastructure.Updates;

const string InstallationId = "7D61237C-4F78-4EB4-903B-31C8B27D05E0";

// Accepts only "--ticket <path> --require-clean-exit-v1", optionally followed by "--ui-language
// <tag>". Any other shape, or a non-Windows OS, returns 2 before any work.
if (args.Length is not (3 or 5) || args[0] != "--ticket" || args[2] != "--require-clean-exit-v1" || (args.Length == 5 && args[3] != "--ui-language") || !OperatingSystem.IsWindows()) {
    return 2;
}

var language = args.Length == 5 ? args[4] : "en-US";
// Set once the parent is known to have exited, so the outer catch shows a failure dialog only
// after the app has gone.
var parentExited = false;
try {
    var configuration = UpdateConfiguration.FromAssembly(Assembly.GetExecutingAssembly());
    if (!configuration.IsConfigured) throw new UpdateSecurityException("not_configured", null, null);
    using var lease = UpdateRunnerLease.OpenCopied(AppContext.BaseDirectory, null);
    var installation = ManagedInstallation.DefaultInstallDirectory;
    if (!ManagedInstallation.IsManaged(installation, InstallationId, null, null, null)) {
        throw new UpdateSecurityException("unmanaged", null, null);
    }

    string InstalledProductVersion() =>
        FileVersionInfo.GetVersionInfo(Path.Combine(installation, "sytaRex.dll")).ProductVersion
        ?? throw new UpdateSecurityException("invalid_version", null, null);

    // Drops build metadata after '+', so "1.4.0+abc" becomes "1.4.0" for upgrade checks.
    // IsTargetInstalled compares the full string instead.
    string InstalledVersion() => InstalledProductVersion().Split('+')[0];

    using var gate = new Semaphore(1, 1, @"Local\sytaRex.UpdateInstallation");
    var gateHeld = false;
    // WaitOne(0) does not block, so a semaphore already held elsewhere fails the run at once with
    // "installation_busy".
    if (!gate.WaitOne(0)) throw new UpdateSecurityException("installation_busy", null, null);
    gateHeld = true;
    try {
        UpdateManifest? target = null;
        var ticket = Path.GetFullPath(args[1]);
        // The ticket's directory must equal the parent of this runner's base directory, compared
        // case-insensitively.
        if (!string.Equals(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)), Path.GetDirectoryName(ticket), StringComparison.OrdinalIgnoreCase)) {
            throw new UpdateSecurityException("unsafe_ticket", null, null);
        }

        // target stays null until the package is opened. This check runs only later, through
        // UpdateCompletion or RestartDesktop.
        bool IsTargetInstalled() =>
            ManagedInstallation.IsManaged(installation, InstallationId, null, target!.Version, target.CommitSha)
            && InstalledProductVersion() == target.Version + "+" + target.CommitSha;

        void RestartDesktop() {
            if (!IsTargetInstalled()) throw new UpdateSecurityException("installation_changed", null, null);
            using var restarted = Process.Start(WindowsUpdateProtection.CreateDesktopRestartInfo())
                ?? throw new UpdateSecurityException("restart_unconfirmed", null, null);
        }

        using var package = await UpdateStaging.OpenVerifiedTicketAsync(ticket, configuration, InstalledVersion(), null, default);
        using var originEvidence = WindowsUpdateProtection.OpenOriginEvidence(package.InstallerPath, package.Manifest.InstallerUrl);
        target = package.Manifest;
        using var parent = Process.GetProcessById(package.ParentProcessId);
        var parentAuthenticated = false;
        try {
            // Reading Handle opens the process up front. The recorded start time and the module
            // path must both match, so a different process reusing the ID is rejected.
            _ = parent.Handle;
            if (parent.StartTime.ToUniversalTime().Ticks != package.ParentStartTimeUtcTicks
                || !string.Equals(parent.MainModule?.FileName, Path.Combine(installation, "sytaRex.exe"), StringComparison.OrdinalIgnoreCase)) {
                throw new UpdateSecurityException("invalid_parent", null, null);
            }
            parentAuthenticated = true;
            UpdateInstallationResult.Write(target, ticket, "started", null);

            // A single two-minute deadline covers the handshake and both waits.
            using var deadline = new CancellationTokenSource(TimeSpan.FromMinutes(2));
            using var handshake = await UpdateExitHandshake.ConnectAsync(ticket, parent.Id, deadline.Token);
            await handshake.WaitCleanExitAsync(deadline.Token);
            await parent.WaitForExitAsync(deadline.Token);
            parentExited = true;
            if (parent.ExitCode != 0) throw new UpdateSecurityException("unclean_exit", null, null);
            // Rechecked after the parent exits because the installation may have changed while
            // waiting.
            if (!ManagedInstallation.IsManaged(installation, InstallationId, null, null, null)) {
                throw new UpdateSecurityException("unmanaged", null, null);
            }
            UpdateManifestVerifier.RequireUpgrade(target, InstalledVersion());
            // Any sytaRex process running from the install directory blocks the installer.
            // Same-named processes elsewhere are ignored.
            foreach (var process in Process.GetProcessesByName("sytaRex")) {
                using (process) {
                    if (string.Equals(process.MainModule?.FileName, Path.Combine(installation, "sytaRex.exe"), StringComparison.OrdinalIgnoreCase)) {
                        throw new UpdateSecurityException("application_running", null, null);
                    }
                }
            }

            var startInfo = WindowsUpdateProtection.CreateInstallerStartInfo(package.InstallerPath, language);
            package.ReserveLaunch();
            using var installer = Process.Start(startInfo)
                ?? throw new UpdateSecurityException("installer_start_unconfirmed", null, null);
            await installer.WaitForExitAsync();
            // The gate release is passed in as a callback, so the gate may be freed before the
            // finally block. Clearing gateHeld there prevents a second Release.
            var outcome = UpdateCompletion.Complete(
                installer.ExitCode,
                IsTargetInstalled,
                code => UpdateInstallationResult.Write(target, ticket, code, null),
                () => { gate.Release(); gateHeld = false; },
                RestartDesktop);
            if (outcome == UpdateCompletionOutcome.InstalledNotReopened) {
                WindowsUpdateProtection.ShowUpdateFailure(language, true);
            } else if (outcome == UpdateCompletionOutcome.NotConfirmed && installer.ExitCode != 2) {
                WindowsUpdateProtection.ShowUpdateFailure(language, false);
            }
            return outcome == UpdateCompletionOutcome.Reopened ? 0 : 3;
        } catch (Exception exception) {
            if (parentAuthenticated) {
                try {
                    // HasExited can throw InvalidOperationException. That is ignored so the
                    // original exception still propagates.
                    parentExited |= parent.HasExited;
                } catch (InvalidOperationException) {
                }
            }
            // Only the listed Win32 error codes get their own result code. Every other exception
            // is recorded as "unconfirmed".
            var code = exception switch {
                Win32Exception { NativeErrorCode: 1223 } => "cancelled",
                Win32Exception { NativeErrorCode: 225 or 577 or 1260 } => "windows_blocked",
                _ => "unconfirmed",
            };
            // A failure while writing the result is swallowed so the rethrow below carries the
            // original exception.
            try {
                UpdateInstallationResult.Write(target, ticket, code, null);
            } catch {
            }
            throw;
        }
    } finally {
        if (gateHeld) gate.Release();
    }
} catch {
    // Every failure becomes exit code 1, and the dialog appears only if the parent had exited.
    if (parentExited) WindowsUpdateProtection.ShowUpdateFailure(language, false);
    return 1;
}
