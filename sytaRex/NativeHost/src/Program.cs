/*
 * Main returns 1 unless the first argument yields an extension id and the launch passes the
 * browser check. It then relays standard input and output through NativeHostRelay, directly or,
 * when running from the per-user install folder on Windows, under a named maintenance event that
 * can stop the relay early.
 */
using sytaRex.NativeHost;

internal class Program
{
    static async Task<int> Main(string[] args)
    {
        var callerOrigin = args.FirstOrDefault();

        if (!NativeHostCaller.TryGetExtensionId(callerOrigin, out _) ||
            !NativeHostBrowserLaunch.IsTrustedBrowserLaunch())
        {
            await Console.Error.WriteLineAsync("Native Host caller is not authorized.");
            return 1;
        }

        var managedDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Programs",
            "sytaRex");
        // The path comparison trims any trailing separator and ignores case; any other location or
        // platform runs the relay with no cancellation.
        if (!OperatingSystem.IsWindows() ||
            !string.Equals(
                Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory),
                Path.Combine(managedDirectory, "NativeHost"),
                StringComparison.OrdinalIgnoreCase))
        {
            return await runWithInput(CancellationToken.None);
        }

        // ManualReset keeps the event signaled once set, so every host sharing this name sees it.
        using var maintenance = new EventWaitHandle(
            false,
            EventResetMode.ManualReset,
            HostMaintenance.EventName(managedDirectory));
        return await HostMaintenance.RunAsync(maintenance, runWithInput);

        // Local functions can be called before their declaration, so both earlier returns can use
        // this.
        Task<int> runWithInput(CancellationToken token) =>
            NativeHostRelay.RunAsync(
                Console.OpenStandardInput(),
                Console.OpenStandardOutput(),
                Console.Error,
                callerOrigin,
                token);
    }
}
