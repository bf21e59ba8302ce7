namespace sytaRex.NativeHost;

public static class NativeHostBrowserLaunch
{
    /// <summary>
    /// A browser starts the host with its standard input and output connected to it. A start from a
    /// console, where either stream is still the terminal, is not a browser launch.
    /// </summary>
    public static bool IsTrustedBrowserLaunch() => Console.IsInputRedirected && Console.IsOutputRedirected;
}
