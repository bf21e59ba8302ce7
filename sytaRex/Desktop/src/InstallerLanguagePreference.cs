using System.Security;
using Microsoft.Win32;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Desktop;

/// <summary>
/// The language chosen in the installer seeds the interface language on first start. The installer
/// keeps it in its uninstall entry, per user or per machine, under its own codes (the ones
/// WindowsUpdateProtection.InstallerLanguage gives it back on an update).
/// </summary>
internal static class InstallerLanguagePreference
{
    private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{" + ManagedInstallation.AppId + "}_is1";

    internal static string Read()
    {
        foreach (var hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
        {
            try
            {
                using var key = hive.OpenSubKey(UninstallKey);
                if (key?.GetValue("Inno Setup: Language") is string code) return FromInstallerCode(code);
            }
            catch (Exception error) when (error is SecurityException or UnauthorizedAccessException or IOException) { }
        }
        return "en-US";
    }

    internal static string FromInstallerCode(string code) => code switch
    {
        "ptbr" => "pt-BR",
        "es" or "de" or "fr" or "it" => code,
        _ => "en-US",
    };
}
