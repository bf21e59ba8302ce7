using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using Microsoft.Win32;

namespace sytaRex.Infrastructure.Updates;

public static class ManagedInstallation
{
    public const string MarkerFileName = ".icc-managed-install.json", AppId =
        "7D61237C-4F78-4EB4-903B-31C8B27D05E0";

    /// <summary>
    /// Per-user path under the local application data folder, ending in Programs\iCC.
    /// </summary>
    public static string DefaultInstallDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "iCC");
}
