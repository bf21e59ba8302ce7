namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// The update state that the desktop's prepared exit (MainWindow.PrepareUpdateExitAsync) reads: the
/// installer waiting for the runner, and a notice when that changes. The desktop's install request
/// goes through InstallUpdateAsync, which stages through UpdateService, so nothing creates one yet.
/// </summary>
public sealed class UpdateCoordinator
{
    public string? PendingInstallerPath { get; }

    public event Action? StateChanged;
}
