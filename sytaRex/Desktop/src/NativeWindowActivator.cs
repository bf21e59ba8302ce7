using System.Diagnostics;
using System.Runtime.InteropServices;

namespace sytaRex.Desktop.Control;

/// <summary>
/// Runs in a second launch that found the app already running. Windows lets only the process that
/// just got the user's input take the foreground, so this launch hands that right to the running
/// copy and brings its window up when it has one; a copy hidden in the tray restores itself on the
/// single-instance signal that Forward already sent.
/// </summary>
internal static class NativeWindowActivator
{
    private const int SW_RESTORE = 9;

    internal static void ActivateExisting()
    {
        using var current = Process.GetCurrentProcess();
        foreach (var process in Process.GetProcessesByName(current.ProcessName))
        {
            using (process)
            {
                if (process.Id == current.Id) continue;
                AllowSetForegroundWindow(process.Id);
                var window = process.MainWindowHandle;
                if (window == IntPtr.Zero) continue;
                if (IsIconic(window)) ShowWindow(window, SW_RESTORE);
                SetForegroundWindow(window);
            }
        }
    }

    [DllImport("user32.dll")]
    private static extern bool AllowSetForegroundWindow(int processId);

    [DllImport("user32.dll")]
    private static extern bool IsIconic(IntPtr window);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr window, int command);

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr window);
}
