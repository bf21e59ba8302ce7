namespace sytaRex.Desktop;

/// <summary>
/// Posted to the page as is, so the names are the page's: whether the Companion is connected, and
/// the revision that rises with each change (see MainWindow.CompanionConnection).
/// </summary>
public sealed record CompanionConnectionState(bool connected, long revision);
