namespace sytaRex.Desktop.Service;

/// <summary>
/// The update runner holds the semaphore Local\sytaRex.UpdateInstallation while the installer
/// runs, and reopens the app once it has released it. A copy started while the gate is still held
/// (by the installer itself) starts hidden; the runner's reopen then reaches it through the
/// single-instance signal, so the window comes up once per applied update.
/// </summary>
internal static class LocalUpdateApplySessionLimiter
{
    internal const string InstallationGateName = @"Local\sytaRex.UpdateInstallation";

    internal static bool ShouldAutoShowMainWindow
    {
        get
        {
            if (!Semaphore.TryOpenExisting(InstallationGateName, out var gate)) return true;
            using (gate) return App.WaitForUpdateInstallationAsync(gate, TimeSpan.Zero).GetAwaiter().GetResult();
        }
    }
}
