/*
 * Starts the desktop app as a single instance. A launch first waits for any copy named by a
 * restart argument to exit. It then either gives way to a running copy and quits, or becomes the
 * primary copy, builds the main window and listens for later launches. It also offers a bounded
 * wait for an update gate semaphore to become free.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using sytaRex.Application;
using sytaRex.Desktop.Control;
using sytaRex.Desktop.Service;

namespace sytaRex.Desktop;

public class App : System.Windows.Application
{
    private SingleInstanceCoordinator? _singleInstance;

    protected override async void OnStartup(StartupEventArgs e)
    {
        // Only an explicit Shutdown ends the process, so a hidden or closed main window does not
        // end it.
        ShutdownMode = ShutdownMode.OnExplicitShutdown;

        var launch = SingleInstanceCoordinator.Parse(e.Args);
        // A restart after a restore waits here for the copy that started it to end, so that copy's
        // single-instance mutex is free when Forward asks for it.
        WaitForPreviousInstance(e.Args);
        _singleInstance = SingleInstanceCoordinator.Forward(launch);
        // A null result means this copy did not become the primary one, so it brings the other
        // copy's window forward unless ExitIfRunning is set.
        if (_singleInstance is null)
        {
            if (!launch.ExitIfRunning)
                NativeWindowActivator.ActivateExisting();
            Shutdown(0);
            return;
        }

        base.OnStartup(e);
        StartupTiming.Start();

        WebView2Extensions.RegisterCommandExceptionHandler(
            ExceptionHandler.ShowWebView2CommandException);

        _ = WebView2Warmup.StartAsync();

        var window = new MainWindow();
        window.WindowStartupState = LocalUpdateApplySessionLimiter.ShouldAutoShowMainWindow
            ? WindowStartupState.Visible
            : WindowStartupState.Hidden;
        MainWindow = window;
        // A later launch signals this copy, which brings its window forward.
        _singleInstance.StartListening(window.RestoreWindow);
        window.StartApplication();
    }

    internal static Task<bool> WaitForUpdateInstallationAsync(
        Semaphore updateGate,
        TimeSpan timeout)
    {
        // Accepts 0 to 30 seconds inclusive; a 45-second timeout throws.
        if (timeout < TimeSpan.Zero || timeout > TimeSpan.FromSeconds(30))
            throw new ArgumentOutOfRangeException(nameof(timeout));

        // If the gate is free now, it is taken and released at once and the result is synchronous.
        // Otherwise a pool thread blocks, and the gate is never kept held.
        if (updateGate.WaitOne(0))
        {
            updateGate.Release();
            return Task.FromResult(true);
        }

        return Task.Run(() =>
        {
            if (!updateGate.WaitOne(timeout))
                return false;

            updateGate.Release();
            return true;
        });
    }

    private static void WaitForPreviousInstance(string[] args)
    {
        int markerIndex = Array.IndexOf(args, "--wait-for-pid");
        // The marker must be followed by a value, so a trailing "--wait-for-pid" or a non-numeric
        // value is ignored.
        if (markerIndex < 0 || markerIndex + 1 >= args.Length)
            return;

        if (!int.TryParse(args[markerIndex + 1], out int pid))
            return;

        try
        {
            using var process = Process.GetProcessById(pid);
            // Waits at most 15 seconds, then startup continues either way.
            process.WaitForExit(15000);
        }
        catch (ArgumentException)
        {
            // The previous process already exited before waiting began.
        }
    }

    protected override void OnExit(ExitEventArgs e)
    {
        StartupTiming.SaveIncomplete();
        _singleInstance?.Dispose();
        _singleInstance = null;
        base.OnExit(e);
    }
}
