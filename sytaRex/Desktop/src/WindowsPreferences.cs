/*
 * Reads and writes two per-user Windows settings: whether this executable is in the Run key so it
 * starts with Windows, and a DWORD flag for minimising to the tray. Registry access goes through
 * injected read and write delegates, and ForCurrentUser binds them to HKEY_CURRENT_USER. Save
 * changes only the settings it is given, refuses to replace a startup entry whose value is not
 * this executable's command, and undoes its startup change if writing the tray setting then fails.
 */
using System.IO;
using Microsoft.Win32;

namespace sytaRex.Desktop;

internal sealed class WindowsPreferences
{
    internal const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    internal const string PreferencesKey = @"Software\iCC\Preferences";
    private const string StartupName = "iCC";
    private const string TrayName = "MinimizeToTray";
    private readonly Func<string, string, object?> _read;
    private readonly Action<string, string, object?> _write;
    private readonly string _command;

    /// <summary>
    /// The stored command is the executable's full path wrapped in double quotes. StartWithWindows
    /// and Save compare the Run value against this exact string.
    /// </summary>
    public WindowsPreferences(string executable, Func<string, string, object?> read, Action<string, string, object?> write) { _read = read; _write = write; _command = '"' + Path.GetFullPath(executable) + '"'; }

    internal static WindowsPreferences ForCurrentUser() => new(Environment.ProcessPath!, (path, name) =>
    {
        using var key = Registry.CurrentUser.OpenSubKey(path);
        return key?.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
    }, (path, name, value) =>
    {
        // A null value deletes the registry value; a missing key or value is ignored here.
        if (value is null)
        {
            using var key = Registry.CurrentUser.OpenSubKey(path, true);
            key?.DeleteValue(name, false);
            return;
        }

        using var writable = Registry.CurrentUser.CreateSubKey(path);
        // An int is stored as a DWORD and anything else as a string.
        writable.SetValue(name, value, value is int ? RegistryValueKind.DWord : RegistryValueKind.String);
    });

    private bool IsOurs(object? value) => value is string text && string.Equals(text, _command, StringComparison.OrdinalIgnoreCase);
    internal bool StartWithWindows => IsOurs(_read(RunKey, StartupName));
    /// <summary>
    /// Only the DWORD value 1 counts as enabled. A missing value, a string value or any other
    /// number reads as false.
    /// </summary>
    internal bool MinimizeToTray => _read(PreferencesKey, TrayName) is int value && value == 1;

    internal void Save(bool? startWithWindows, bool? minimizeToTray)
    {
        var changedStartup = false;
        if (startWithWindows is { } enabled)
        {
            var current = _read(RunKey, StartupName);
            // Example: enabling when the Run value is already this executable's command gives true
            // != true, so changedStartup is false and nothing is written.
            changedStartup = IsOurs(current) != enabled;
            // Another program's command is never overwritten. Disabling while that foreign entry
            // exists also writes nothing, because IsOurs gives false, which equals enabled.
            if (changedStartup && enabled && current is not null)
                throw new InvalidOperationException("The Windows startup entry belongs to another installation.");
            if (changedStartup)
                _write(RunKey, StartupName, enabled ? _command : null);
        }
        try
        {
            // Turning the tray option off deletes the value rather than writing 0. Null leaves the
            // setting untouched.
            if (minimizeToTray is { } tray && tray != MinimizeToTray) _write(PreferencesKey, TrayName, tray ? 1 : null);
        }
        catch
        {
            // Restores the Run value that was there before this call, then rethrows the tray write
            // failure.
            if (changedStartup) _write(RunKey, StartupName, startWithWindows!.Value ? null : _command);
            throw;
        }
    }
}
