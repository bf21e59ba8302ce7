using System.Text.Json;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// The last installation attempt, kept by the runner in the update cache (install-result.json) so
/// the desktop that starts next tells the user once. The attempt is named after its ticket.
/// </summary>
public static class UpdateInstallationResult
{
    private const string FileName = "install-result.json";
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    public sealed record Notice(string Outcome, string Attempt, bool AlreadyPresented);

    private sealed record Attempt(string Id, string Code, string? Version, string? CommitSha, DateTimeOffset RecordedAt, bool Presented);

    public static void Write(UpdateManifest? target, string ticket, string code, string? cacheDirectory) =>
        Save(cacheDirectory, new Attempt(Path.GetFileNameWithoutExtension(ticket), code, target?.Version, target?.CommitSha,
            DateTimeOffset.UtcNow, false));

    /// <summary>
    /// Null when no attempt is recorded. A managed installation at the attempt's target version and
    /// commit reports "installed", whatever the runner wrote last; otherwise "cancelled" and
    /// "windows_blocked" stand, and anything else is "unconfirmed".
    /// </summary>
    public static Notice? ReadNotice(string currentVersion, string commitSha, bool managed, string? cacheDirectory)
    {
        var attempt = Load(cacheDirectory);
        if (attempt is null)
            return null;
        var outcome = managed && attempt.Version == currentVersion && attempt.CommitSha == commitSha ? "installed"
            : attempt.Code is "cancelled" or "windows_blocked" ? attempt.Code : "unconfirmed";
        return new Notice(outcome, attempt.Id, attempt.Presented);
    }

    /// <summary>
    /// Marks the notice presented; false when the recorded attempt is another one.
    /// </summary>
    public static bool Acknowledge(string attempt, string? cacheDirectory)
    {
        var recorded = Load(cacheDirectory);
        if (recorded is null || recorded.Id != attempt)
            return false;
        Save(cacheDirectory, recorded with { Presented = true });
        return true;
    }

    private static Attempt? Load(string? cacheDirectory)
    {
        try
        {
            var path = Path.Combine(cacheDirectory ?? UpdateStaging.DefaultCacheDirectory, FileName);
            UpdateStaging.EnsureNoLinks(path);
            if (!File.Exists(path))
                return null;
            var bytes = File.ReadAllBytes(path);
            return bytes.Length is 0 or > 4096 ? null : JsonSerializer.Deserialize<Attempt>(bytes, Json);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException or UpdateSecurityException)
        {
            return null;
        }
    }

    /// <summary>
    /// Written to a temporary file and moved into place, so a reader sees the old or the new attempt.
    /// </summary>
    private static void Save(string? cacheDirectory, Attempt attempt)
    {
        var directory = Path.GetFullPath(cacheDirectory ?? UpdateStaging.DefaultCacheDirectory);
        UpdateStaging.EnsureSafeDirectory(directory);
        var path = Path.Combine(directory, FileName);
        UpdateStaging.EnsureNoLinks(path);
        var temporary = Path.Combine(directory, $"result-{Guid.NewGuid():N}.tmp");
        try
        {
            File.WriteAllBytes(temporary, JsonSerializer.SerializeToUtf8Bytes(attempt, Json));
            File.Move(temporary, path, true);
        }
        finally
        {
            if (File.Exists(temporary))
                File.Delete(temporary);
        }
    }
}
