using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("sytaRex.Licensing.Tests")]

namespace sytaRex.Infrastructure.Updates;

public sealed partial class UpdateService
{
    /// <summary>
    /// The time PersistCheckAttempt recorded in last-check.json; null when there is none or it cannot
    /// be read, so the automatic check runs.
    /// </summary>
    private DateTimeOffset? ReadLastCheck()
    {
        try
        {
            var path = Path.Combine(_cacheDirectory, "last-check.json");
            UpdateStaging.EnsureNoLinks(path);
            if (!File.Exists(path))
                return null;
            using var document = UpdateManifestVerifier.ParseStrict(File.ReadAllBytes(path), 1024);
            UpdateManifestVerifier.RequireFields(document.RootElement, "checkedAt");
            return document.RootElement.GetProperty("checkedAt").GetDateTimeOffset();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or UpdateSecurityException
                                       or InvalidOperationException or FormatException)
        {
            return null;
        }
    }
}
