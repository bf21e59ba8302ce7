/*
 * Checks for supported browsers and manages Companion registrations on Windows, using the registry
 * and the file system. DetectBrowsers looks up each entry of the Known table through the App Paths
 * key, first for the current user and then for the machine. It keeps only browsers whose
 * executable exists. InspectExtension later uses a detected browser's Id to find its entry in the
 * same table, and from that its user data folder. The association methods read and write the
 * default value of a registry key and view chosen by the caller, and that value holds a manifest
 * path.
 */
using System.Diagnostics;
using System.Runtime.Versioning;
using Microsoft.Win32;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Infrastructure.Companion;

/// <summary>
/// ICompanionSystem on Windows: browsers are found through App Paths, registrations live in the
/// registry, and extension state is read from each browser's user data folder.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsCompanionSystem : ICompanionSystem
{
    /// <summary>
    /// Each UserData folder is relative to the local application data folder, and the Id is the
    /// link from a detected browser back to its entry.
    /// </summary>
    private static readonly (string Id, string Name, string Executable, string UserData)[] Known =
    [
        ("chrome", "Google Chrome", "chrome.exe", @"Google\Chrome\User Data"),
        ("edge", "Microsoft Edge", "msedge.exe", @"Microsoft\Edge\User Data"),
        ("vivaldi", "Vivaldi", "vivaldi.exe", @"Vivaldi\User Data"),
    ];

    public IReadOnlyList<CompanionBrowser> DetectBrowsers()
    {
        var result = new List<CompanionBrowser>();
        foreach (var (id, name, executable, _) in Known)
        {
            // A per-user registration wins over the machine one. A path that is registered but no
            // longer on disk leaves that browser out of the result.
            var path = AppPath(RegistryHive.CurrentUser, executable) ?? AppPath(RegistryHive.LocalMachine, executable);
            if (path is not null && File.Exists(path)) result.Add(new(id, name, path));
        }
        return result;
    }

    private static string? AppPath(RegistryHive hive, string executable)
    {
        using var root = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
        using var key = root.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + executable);
        // Reads the key's default value and strips surrounding quotes. A missing key or a value
        // that is not a string gives null.
        return (key?.GetValue(null) as string)?.Trim('"');
    }

    public string FileVersion(string executable) => FileVersionInfo.GetVersionInfo(executable).FileVersion ?? "";

    /// <summary>
    /// A missing key or value gives an empty path with the flag true, and so does a string value.
    /// Any other value kind gives its ToString text with the flag false.
    /// </summary>
    public CompanionAssociation ReadAssociation(string key, int view, bool machine)
    {
        using var root = RegistryKey.OpenBaseKey(machine ? RegistryHive.LocalMachine : RegistryHive.CurrentUser, (RegistryView)view);
        using var subKey = root.OpenSubKey(key);
        return subKey?.GetValue(null) switch
        {
            null => new("", true),
            string path => new(path, true),
            var other => new(other.ToString() ?? "", false)
        };
    }

    /// <summary>
    /// Creates the key if needed and writes manifest as its default string value. It then reads the
    /// value back and returns false only when the stored value differs.
    /// </summary>
    public bool AddCurrentUserAssociation(string key, int view, string manifest)
    {
        using var root = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, (RegistryView)view);
        using var subKey = root.CreateSubKey(key);
        subKey.SetValue(null, manifest, RegistryValueKind.String);
        return subKey.GetValue(null) as string == manifest;
    }

    /// <summary>
    /// The inner using closes the subkey before the delete. The tree is removed only when the
    /// default value still equals manifest, so a registration that points elsewhere, or a missing
    /// key, is left alone.
    /// </summary>
    public void RemoveCurrentUserAssociationIfEqual(string key, int view, string manifest)
    {
        using var root = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, (RegistryView)view);
        using (var subKey = root.OpenSubKey(key))
            if (subKey?.GetValue(null) as string != manifest) return;
        root.DeleteSubKeyTree(key, throwOnMissingSubKey: false);
    }

    /// <summary>
    /// Starts the browser directly on the store address without the shell. The returned process
    /// handle is disposed at once and not waited on.
    /// </summary>
    public void OpenStore(CompanionBrowser browser) =>
        Process.Start(new ProcessStartInfo(browser.Executable, CompanionUpdateService.StoreUrl) { UseShellExecute = false })?.Dispose();

    public CompanionLocalState InspectExtension(CompanionBrowser browser)
    {
        // First throws for an Id that is not in Known; DetectBrowsers only produces Ids from that
        // table.
        var userData = Known.First(known => known.Id == browser.Id).UserData;
        return ChromiumExtensionProbe.Inspect(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), userData));
    }
}
