namespace sytaRex.Desktop;

/// <summary>
/// How StartApplication first shows the main window: on screen, or hidden in the tray.
/// </summary>
public enum WindowStartupState
{
    Visible,
    Hidden
}
