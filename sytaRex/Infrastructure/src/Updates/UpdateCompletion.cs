/*
 * Finishes an installer run by recording its result, releasing the installation gate and, when the
 * install succeeded and verifies, reopening the desktop.
 */
using System.ComponentModel;
using System.IO;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// Reopened: installed, verified and the desktop started again. InstalledNotReopened: installed
/// and verified, but the restart failed. NotConfirmed: cancelled, failed or not verified.
/// </summary>
public enum UpdateCompletionOutcome { Reopened, InstalledNotReopened, NotConfirmed }

public static class UpdateCompletion
{
    public static UpdateCompletionOutcome Complete(
        int installerExitCode,
        Func<bool> verifyInstalled,
        Action<string> recordResult,
        Action releaseInstallationGate,
        Action reopen)
    {
        // verifyInstalled runs only for exit code 0; exit code 2 is recorded as cancelled, any
        // other failure as unconfirmed.
        if (installerExitCode != 0 || !verifyInstalled())
        {
            recordResult(installerExitCode == 2 ? "cancelled" : "unconfirmed");
            releaseInstallationGate();
            return UpdateCompletionOutcome.NotConfirmed;
        }
        recordResult("installed");
        // The gate is released before reopen on both paths, so a failed reopen cannot leave it
        // held.
        releaseInstallationGate();
        try
        {
            reopen();
            return UpdateCompletionOutcome.Reopened;
        }
        catch (Exception error) when (
            error is Win32Exception or IOException or UnauthorizedAccessException
                or InvalidOperationException or UpdateSecurityException)
        {
            // Only the listed exception types map here; others propagate after the result is
            // already recorded and the gate released.
            return UpdateCompletionOutcome.InstalledNotReopened;
        }
    }
}
