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

    /// <summary>
    /// True when directory is the managed install folder (DefaultInstallDirectory unless another is
    /// expected) and the installer's marker there names this app id. With currentVersion or
    /// commitSha given, the marker's version or commit must equal them too. Anything
    /// unreadable counts as unmanaged.
    /// </summary>
    public static bool IsManaged(string directory, string appId, string? expectedDirectory = null,
        string? currentVersion = null, string? commitSha = null)
    {
        try
        {
            var root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(directory));
            if (!string.Equals(root, Path.TrimEndingDirectorySeparator(Path.GetFullPath(expectedDirectory ?? DefaultInstallDirectory)),
                    StringComparison.OrdinalIgnoreCase))
                return false;
            var marker = Path.Combine(root, MarkerFileName);
            UpdateStaging.EnsureNoLinks(marker);
            if (!File.Exists(marker) || new FileInfo(marker).Length is 0 or > 4096)
                return false;
            using var document = JsonDocument.Parse(File.ReadAllBytes(marker));
            return Text(document.RootElement, "appId") == appId &&
                (currentVersion is null || Text(document.RootElement, "version") == currentVersion) &&
                (commitSha is null || Text(document.RootElement, "commitSha") == commitSha);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException
                                       or UpdateSecurityException or ArgumentException)
        {
            return false;
        }
    }

    private static string? Text(JsonElement root, string name) =>
        root.ValueKind == JsonValueKind.Object && root.TryGetProperty(name, out var value) &&
        value.ValueKind == JsonValueKind.String ? value.GetString() : null;
}
