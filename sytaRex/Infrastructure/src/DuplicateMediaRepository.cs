/*
 * Keeps the duplicate mode in app_settings and builds groups of media downloaded more than once
 * from the history view. FindGroups reads every candidate copy and drops those whose recorded path
 * is not a usable local absolute path or whose file is gone. It then groups the rest either by
 * identity plus position or, through GroupByContent, by a SHA-256 hash of the file, and keeps
 * groups of two or more. RecordDecision stores the discarded copy's id, and the NOT EXISTS clause
 * in FindGroups leaves that copy out of later calls. Each method opens and closes its own
 * connection.
 */
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

/// <summary>
/// Finds the same media downloaded more than once, through the duplicate_download_history view,
/// and records which copies the user discarded. Mode 0 groups copies of the same Instagram
/// identity and position; mode 1 groups files with the same content.
/// </summary>
public sealed class DuplicateMediaRepository(string databasePath)
{
    /// <summary>
    /// SetMode accepts only these two values, and GetMode returns only these two.
    /// </summary>
    public const int IdentityMode = 0, ContentMode = 1;
    private const string ModeKey = "duplicate_media_mode";

    public int GetMode()
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM app_settings WHERE key=$key;";
        command.Parameters.AddWithValue("$key", ModeKey);
        // Any stored value other than "1", including a missing row, reads as IdentityMode.
        return Convert.ToString(command.ExecuteScalar()) == "1" ? ContentMode : IdentityMode;
    }

    public void SetMode(int mode)
    {
        if (mode is not (IdentityMode or ContentMode)) throw new ArgumentException("Modo de duplicidade inválido.", nameof(mode));
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        // This is an upsert on the setting key, so repeated calls keep a single row and refresh
        // updated_at.
        command.CommandText = """
INSERT INTO app_settings(key,value,updated_at) VALUES($key,$value,$now)
ON CONFLICT(key) DO UPDATE SET value=excluded.value,updated_at=excluded.updated_at;
""";
        command.Parameters.AddWithValue("$key", ModeKey);
        command.Parameters.AddWithValue("$value", mode.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The timestamp is a round-trip UTC string.
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Only copies whose file still exists and that no earlier decision discarded take part. With
    /// profileIds, only groups holding a copy of one of those profiles are returned.
    /// </summary>
    public static IReadOnlyList<DuplicateMediaGroup> FindGroups(string databasePath, string fingerprintDatabasePath,
        int mode, IReadOnlyCollection<long>? profileIds)
    {
        var copies = new List<DuplicateMediaCopy>();
        using (var connection = DatabaseConnection.Open(databasePath))
        using (var command = connection.CreateCommand())
        {
            // Ordering by profile, module and id fixes the order of copies inside each group.
            command.CommandText = """
SELECT h.id,h.profile_id,p.username,h.module,h.identity,h.position,h.path,h.size
FROM duplicate_download_history h JOIN profiles p ON p.id=h.profile_id
WHERE h.path IS NOT NULL AND NOT EXISTS(SELECT 1 FROM duplicate_media_decisions d WHERE d.discarded_id=h.id)
ORDER BY h.profile_id,h.module,h.id;
""";
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                // A null identity becomes "" and a null position becomes 0, while a null size
                // stays null.
                var copy = new DuplicateMediaCopy(reader.GetString(0), reader.GetInt64(1), reader.GetString(2),
                    reader.GetString(3), reader.IsDBNull(4) ? "" : reader.GetString(4), reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
                    reader.GetString(6), reader.IsDBNull(7) ? null : reader.GetInt64(7));
                // The copy keeps its recorded path as given. The normalized path is used only for
                // the existence check.
                if (TrySafePath(copy.Path) is { } path && File.Exists(path)) copies.Add(copy);
            }
        }
        // In identity mode, copies without an identity are left out. The key joins identity and
        // position with a newline, so "abc" at position 1 and "abc" at position 2 end up in two
        // separate groups.
        IEnumerable<IGrouping<string, DuplicateMediaCopy>> groups = mode == ContentMode
            ? GroupByContent(copies, fingerprintDatabasePath)
            : copies.Where(copy => copy.Identity.Length > 0)
                .GroupBy(copy => copy.Identity + "\n" + copy.Position.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparer.Ordinal);
        // A group is kept only with at least two copies. When profileIds is given, at least one
        // copy must belong to those profiles, and copies from other profiles in that group stay in
        // it.
        return groups.Select(group => group.ToArray())
            .Where(group => group.Length > 1 && (profileIds is null || group.Any(copy => profileIds.Contains(copy.ProfileId))))
            .Select(group => new DuplicateMediaGroup(group))
            .ToArray();
    }

    /// <summary>
    /// Files are hashed only when another file has the same length. Hashes are cached by path,
    /// length and write time in the fingerprint database, so unchanged files are read once.
    /// </summary>
    private static IEnumerable<IGrouping<string, DuplicateMediaCopy>> GroupByContent(List<DuplicateMediaCopy> copies, string fingerprintDatabasePath)
    {
        // SafeRecordedPath does not throw here because every copy already passed TrySafePath. Only
        // files that share a length with another are hashed: with sizes 10, 10 and 25, only the
        // two 10-byte files are read.
        var sized = copies.Select(copy => (Copy: copy, Info: new FileInfo(SafeRecordedPath(copy.Path))))
            .GroupBy(item => item.Info.Length).Where(group => group.Count() > 1).SelectMany(group => group).ToArray();
        // Returns before the fingerprint database is created or opened when no two files share a
        // length.
        if (sized.Length == 0) return [];
        // The cache's folder is created first so that opening the database can create its file.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fingerprintDatabasePath))!);
        using var cache = DatabaseConnection.Open(fingerprintDatabasePath);
        using (var create = cache.CreateCommand())
        {
            create.CommandText = "CREATE TABLE IF NOT EXISTS media_fingerprints(path TEXT PRIMARY KEY,size INTEGER NOT NULL,modified_ticks INTEGER NOT NULL,sha256 TEXT NOT NULL);";
            create.ExecuteNonQuery();
        }
        var hashed = new List<(string Hash, DuplicateMediaCopy Copy)>();
        foreach (var (copy, info) in sized)
        {
            using var read = cache.CreateCommand();
            // A cached hash counts only when path, size and last write time all match, so an
            // edited or replaced file is hashed again.
            read.CommandText = "SELECT sha256 FROM media_fingerprints WHERE path=$path AND size=$size AND modified_ticks=$ticks;";
            read.Parameters.AddWithValue("$path", info.FullName);
            read.Parameters.AddWithValue("$size", info.Length);
            read.Parameters.AddWithValue("$ticks", info.LastWriteTimeUtc.Ticks);
            if (read.ExecuteScalar() is not string hash)
            {
                // The hash is the uppercase hex SHA-256 of the whole file. INSERT OR REPLACE
                // overwrites the stale row for the same path, which is the primary key.
                using (var stream = info.OpenRead()) hash = Convert.ToHexString(SHA256.HashData(stream));
                using var write = cache.CreateCommand();
                write.CommandText = "INSERT OR REPLACE INTO media_fingerprints(path,size,modified_ticks,sha256) VALUES($path,$size,$ticks,$hash);";
                write.Parameters.AddWithValue("$path", info.FullName);
                write.Parameters.AddWithValue("$size", info.Length);
                write.Parameters.AddWithValue("$ticks", info.LastWriteTimeUtc.Ticks);
                write.Parameters.AddWithValue("$hash", hash);
                write.ExecuteNonQuery();
            }
            hashed.Add((hash, copy));
        }
        return hashed.GroupBy(item => item.Hash, item => item.Copy, StringComparer.Ordinal);
    }

    /// <summary>
    /// A recorded path is used only as a local absolute path; anything else is refused.
    /// </summary>
    public static string SafeRecordedPath(string path) =>
        TrySafePath(path) ?? throw new IOException("Caminho de mídia gravado inválido.");

    /// <summary>
    /// Refuses blank or relative paths, paths starting with two backslashes, and any path with a
    /// ".." segment under either separator, so "C:\media\..\x.jpg" gives null. Exceptions from
    /// GetFullPath also give null.
    /// </summary>
    private static string? TrySafePath(string? path)
    {
        if (string.IsNullOrWhiteSpace(path) || !Path.IsPathFullyQualified(path) || path.StartsWith(@"\\", StringComparison.Ordinal)
            || path.Split('/', '\\').Contains("..")) return null;
        try { return Path.GetFullPath(path); }
        catch (Exception error) when (error is ArgumentException or NotSupportedException or PathTooLongException) { return null; }
    }

    /// <summary>
    /// Outcome is 'deleted', 'notFound' or 'noPath'. A later decision for the same copy replaces
    /// the earlier one.
    /// </summary>
    public void RecordDecision(string discardedId, string keptId, string recordedPath, string outcome)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
INSERT OR REPLACE INTO duplicate_media_decisions(discarded_id,kept_id,recorded_path,decided_at,outcome)
VALUES($discarded,$kept,$path,$now,$outcome);
""";
        command.Parameters.AddWithValue("$discarded", discardedId);
        command.Parameters.AddWithValue("$kept", keptId);
        command.Parameters.AddWithValue("$path", recordedPath);
        // decided_at is a round-trip UTC string, like the one SetMode writes.
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$outcome", outcome);
        command.ExecuteNonQuery();
    }
}
