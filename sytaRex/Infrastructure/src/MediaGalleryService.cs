/*
 * Lists, resolves and opens photo and video files for monitored profiles and for a separate
 * one-time download folder, combining top-level directory scans with SQLite lookups. For a
 * monitored profile, the profile row supplies the username and last update time. The username
 * picks a subfolder under the configured base directory, and the asset tables supply publication
 * dates and recent download paths that decorate each gallery item. One-time downloads have no rows
 * and are grouped by a username prefix parsed from each file name. Thumbnail keys hash identity,
 * size and write time, so a rewritten file gets a new key.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class MediaGalleryService
{
    /// <summary>
    /// Matched against FileInfo.Extension, which includes the leading dot, and compared
    /// case-insensitively, so ".JPG" counts as a photo.
    /// </summary>
    private static readonly HashSet<string> PhotoExtensions = new([".jpg", ".jpeg", ".png", ".webp", ".gif", ".bmp", ".jfif"], StringComparer.OrdinalIgnoreCase);
    private static readonly HashSet<string> VideoExtensions = new([".mp4", ".mov", ".m4v", ".webm", ".mkv"], StringComparer.OrdinalIgnoreCase);
    private readonly string _databasePath;

    /// <summary>
    /// Group key for one-time files whose name yields no usable username prefix;
    /// ListOneTimeProfiles sorts this group last.
    /// </summary>
    public const string UnassignedOneTimeDownloadKey = "unassigned";
    /// <summary>
    /// Separators between the username and the rest of a one-time file name, matched
    /// case-sensitively.
    /// </summary>
    private static readonly string[] OneTimeDownloadMarkers = ["_POST_", "_REEL_", "_STORY_", "_HIGHLIGHT_"];

    public MediaGalleryService(string databasePath) => _databasePath = databasePath;

    /// <summary>
    /// LoadSource throws when the profile is missing or not monitored; a missing folder gives an
    /// empty result with its flag set rather than an error.
    /// </summary>
    public MediaGalleryResult List(long profileId)
    {
        var (username, lastUpdatedAt) = LoadSource(profileId);
        var folder = ResolveProfileFolder(username);
        if (!Directory.Exists(folder)) return new(profileId, username, folder, true, []);
        var recentPaths = LoadRecentDownloadPaths(profileId, lastUpdatedAt);
        var publicationDates = LoadPublicationDates(profileId);
        var items = new List<MediaGalleryItem>();
        foreach (var filePath in Directory.EnumerateFiles(folder, "*", SearchOption.TopDirectoryOnly))
        {
            var info = new FileInfo(filePath);
            var kind = GetMediaKind(info.Extension);
            if (kind is null || ShouldIgnore(info.Name)) continue;
            // Normalised the same way as the database paths, so the case-insensitive dictionary
            // and set lookups below can match them.
            var fullPath = Path.GetFullPath(info.FullName);
            // Falls back to the file's last write time when no publication date is recorded for
            // this path.
            var date = publicationDates.GetValueOrDefault(fullPath, info.LastWriteTime);
            items.Add(new(info.Name, kind, recentPaths.Contains(fullPath),
                new DateTimeOffset(date).ToUnixTimeMilliseconds(), date.ToString("dd/MM/yyyy"),
                date.ToString("HH:mm:ss"), BuildThumbnailKey(profileId, info))
            { HasPublicationDate = publicationDates.ContainsKey(fullPath) });
        }
        // Sorted by LastUpdate then TakenAt, both newest first, with the name as the final
        // tiebreak.
        return new(profileId, username, folder, false, items
            .OrderByDescending(item => item.LastUpdate)
            .ThenByDescending(item => item.TakenAt)
            .ThenBy(item => item.Name, StringComparer.OrdinalIgnoreCase).ToArray());
    }

    public ResolvedMediaFile ResolveFile(long profileId, string name)
    {
        // The name must be a single path component. For example, "a/b.jpg" or "..\x.jpg" fails the
        // GetFileName equality check, and hidden or partial files are refused like in listings.
        if (string.IsNullOrWhiteSpace(name) || !string.Equals(Path.GetFileName(name), name, StringComparison.Ordinal) ||
            name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || ShouldIgnore(name))
            throw new InvalidOperationException("Nome de arquivo inválido.");
        var (username, _) = LoadSource(profileId);
        var folder = ResolveProfileFolder(username);
        // The trailing separator keeps a sibling such as "...\alice2\x.jpg" from passing a prefix
        // check meant for "...\alice".
        var root = $"{folder.TrimEnd(Path.DirectorySeparatorChar)}{Path.DirectorySeparatorChar}";
        var path = Path.GetFullPath(Path.Combine(folder, name));
        if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase)) throw new InvalidOperationException("Tentativa de sair da pasta do perfil foi bloqueada.");
        if (!File.Exists(path)) throw new FileNotFoundException("Arquivo não encontrado.", path);
        var info = new FileInfo(path);
        var kind = GetMediaKind(info.Extension) ?? throw new InvalidOperationException("Arquivo não é foto nem vídeo.");
        return new(profileId, username, info.Name, path, kind, BuildThumbnailKey(profileId, info));
    }

    /// <summary>
    /// Iterator: the connection and reader stay open until enumeration finishes or the enumerator
    /// is disposed. An invalid stored username throws from ResolveProfileFolder and ends the
    /// enumeration.
    /// </summary>
    public IEnumerable<ResolvedMediaFile> EnumerateLocalFiles()
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT id, username FROM profiles WHERE is_monitored = 1 ORDER BY id;";
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var profileId = reader.GetInt64(0);
            var username = reader.GetString(1);
            var folder = ResolveProfileFolder(username);
            if (!Directory.Exists(folder)) continue;
            foreach (var filePath in Directory.EnumerateFiles(folder, "*", SearchOption.TopDirectoryOnly))
            {
                var info = new FileInfo(filePath);
                var kind = GetMediaKind(info.Extension);
                // Exists is checked again because a file can vanish between directory listing and
                // this point.
                if (kind is null || ShouldIgnore(info.Name) || !info.Exists) continue;
                yield return new(profileId, username, info.Name, info.FullName, kind, BuildThumbnailKey(profileId, info));
            }
        }
    }

    /// <summary>
    /// Goes through every ResolveFile check before anything is launched.
    /// </summary>
    public string Open(long profileId, string name) => OpenResolved(ResolveFile(profileId, name));

    /// <summary>
    /// The stored path goes through DuplicateMediaRepository.SafeRecordedPath first. Here only the
    /// extension is checked, and a non-media extension throws IOException.
    /// </summary>
    public static ResolvedMediaFile ResolveRecorded(DuplicateMediaCopy copy)
    {
        var path = DuplicateMediaRepository.SafeRecordedPath(copy.Path);
        var info = new FileInfo(path);
        var kind = GetMediaKind(info.Extension) ?? throw new IOException("Formato de mídia inválido.");
        return new(copy.ProfileId, copy.Username, info.Name, path, kind, BuildThumbnailKey(copy.ProfileId, info));
    }

    public static string OpenResolved(ResolvedMediaFile file)
    {
        // UseShellExecute hands the file to the shell's default application for its type.
        Process.Start(new ProcessStartInfo(file.Path) { UseShellExecute = true, WorkingDirectory = Path.GetDirectoryName(file.Path)! });
        return file.Name;
    }

    /// <summary>
    /// Only monitored profiles are found. A null last_updated_at becomes null, which later disables
    /// the recent-download marking.
    /// </summary>
    private (string Username, string? LastUpdatedAt) LoadSource(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT username, last_updated_at
            FROM profiles
            WHERE id = $profileId AND is_monitored = 1;
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) throw new InvalidOperationException("Perfil não encontrado.");
        return (reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1));
    }

    /// <summary>
    /// Maps each normalised download path to its post's taken_at for all four asset kinds.
    /// Highlight assets reach the profile through highlight_items and then highlights.
    /// </summary>
    private Dictionary<string, DateTime> LoadPublicationDates(long profileId)
    {
        var dates = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT a.download_path, p.taken_at FROM feed_assets a
            JOIN feed_posts p ON p.id = a.feed_post_id WHERE p.profile_id = $profileId
            UNION ALL
            SELECT a.download_path, p.taken_at FROM reel_assets a
            JOIN reels p ON p.id = a.reel_id WHERE p.profile_id = $profileId
            UNION ALL
            SELECT a.download_path, p.taken_at FROM story_assets a
            JOIN stories p ON p.id = a.story_id WHERE p.profile_id = $profileId
            UNION ALL
            SELECT a.download_path, p.taken_at FROM highlight_assets a
            JOIN highlight_items p ON p.id = a.highlight_item_id
            JOIN highlights h ON h.id = p.highlight_id WHERE h.profile_id = $profileId;
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            if (reader.IsDBNull(0) || reader.IsDBNull(1)) continue;
            var timestamp = reader.GetInt64(1);
            // Non-positive timestamps and those above the bound are skipped instead of being
            // converted.
            if (timestamp is <= 0 or > 253402300799) continue;
            // TryAdd keeps the first date when a path appears more than once. Paths that
            // GetFullPath rejects are dropped silently.
            try { dates.TryAdd(Path.GetFullPath(reader.GetString(0)), DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime); }
            catch (Exception error) when (error is ArgumentException or NotSupportedException or PathTooLongException) { }
        }
        return dates;
    }

    /// <summary>
    /// Returns normalised paths of assets marked downloaded at or after the profile's last update.
    /// Without that timestamp the set is empty and no item is flagged recent.
    /// </summary>
    private HashSet<string> LoadRecentDownloadPaths(long profileId, string? lastUpdatedAt)
    {
        var paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (string.IsNullOrWhiteSpace(lastUpdatedAt)) return paths;
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT fa.download_path
            FROM feed_assets fa
            JOIN feed_posts fp ON fp.id = fa.feed_post_id
            WHERE fp.profile_id = $profileId AND fa.download_status = 'downloaded'
              AND fa.download_path IS NOT NULL AND fa.downloaded_at >= $since
            UNION ALL
            SELECT ra.download_path
            FROM reel_assets ra
            JOIN reels r ON r.id = ra.reel_id
            WHERE r.profile_id = $profileId AND ra.download_status = 'downloaded'
              AND ra.download_path IS NOT NULL AND ra.downloaded_at >= $since
            UNION ALL
            SELECT sa.download_path
            FROM story_assets sa
            JOIN stories s ON s.id = sa.story_id
            WHERE s.profile_id = $profileId AND sa.download_status = 'downloaded'
              AND sa.download_path IS NOT NULL AND sa.downloaded_at >= $since
            UNION ALL
            SELECT ha.download_path
            FROM highlight_assets ha
            JOIN highlight_items hi ON hi.id = ha.highlight_item_id
            JOIN highlights h ON h.id = hi.highlight_id
            WHERE h.profile_id = $profileId AND ha.download_status = 'downloaded'
              AND ha.download_path IS NOT NULL AND ha.downloaded_at >= $since;
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        // $since is bound as the stored text value, so the comparison runs on downloaded_at as
        // SQLite holds it.
        command.Parameters.AddWithValue("$since", lastUpdatedAt);
        using var reader = command.ExecuteReader();
        while (reader.Read())
            try { paths.Add(Path.GetFullPath(reader.GetString(0))); }
            catch (Exception error) when (error is ArgumentException or NotSupportedException or PathTooLongException) { }
        return paths;
    }

    private string ResolveProfileFolder(string username)
    {
        var baseFolder = Path.GetFullPath(new DownloadSettingsRepository(_databasePath).GetDownloadBaseDirectory());
        var safeName = username.Trim().TrimStart('@');
        if (safeName is { Length: < 1 or > 30 } || safeName.Any(character => !char.IsAsciiLetterOrDigit(character) && character is not ('.' or '_')))
            throw new InvalidOperationException("Username inválido para a pasta de mídia.");
        var root = $"{baseFolder.TrimEnd(Path.DirectorySeparatorChar)}{Path.DirectorySeparatorChar}";
        var folder = Path.GetFullPath(Path.Combine(baseFolder, safeName));
        // The character rule lets ".." and "." through. ".." resolves to the parent, and "."
        // resolves to the base itself without a trailing separator, so both fail this prefix
        // check.
        if (!folder.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException("Tentativa de sair da pasta configurada foi bloqueada.");
        return folder;
    }

    /// <summary>
    /// Skips dotfiles and in-progress or temporary outputs, including ".mux.tmp.mp4" files that
    /// would otherwise match the ".mp4" video extension.
    /// </summary>
    private static bool ShouldIgnore(string name) => name.StartsWith('.') || name.EndsWith(".part", StringComparison.OrdinalIgnoreCase) ||
        name.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".mux.tmp.mp4", StringComparison.OrdinalIgnoreCase);

    private static string? GetMediaKind(string extension)
    {
        if (PhotoExtensions.Contains(extension)) return "photo";
        if (VideoExtensions.Contains(extension)) return "video";
        return null;
    }

    private static string BuildThumbnailKey(long profileId, FileInfo info)
    {
        // Profile id, name, byte length and UTC write ticks are hashed with SHA-256 into 64
        // lowercase hex characters.
        var raw = $"{profileId}|{info.Name}|{info.Length}|{info.LastWriteTimeUtc.Ticks}";
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(raw))).ToLowerInvariant();
    }

    /// <summary>
    /// One entry per key. Ordering by the boolean puts false first, so the unassigned group comes
    /// after all named profiles.
    /// </summary>
    public IReadOnlyList<OneTimeDownloadProfile> ListOneTimeProfiles() =>
        EnumerateOneTimeFiles(GetOneTimeDownloadRoot())
            .Select(file => GetOneTimeProfile(file.Info.Name))
            .DistinctBy(profile => profile.Key)
            .OrderBy(profile => profile.Key == UnassignedOneTimeDownloadKey)
            .ThenBy(profile => profile.Username, StringComparer.OrdinalIgnoreCase)
            .ToArray();

    /// <summary>
    /// Scans the whole folder on each call and keeps files whose parsed key matches. The username
    /// comes from the last matching file, and the recent flag is always false.
    /// </summary>
    public MediaGalleryResult ListOneTimeDownloads(string profileKey)
    {
        var folder = GetOneTimeDownloadRoot();
        var username = string.Empty;
        var items = new List<MediaGalleryItem>();
        foreach (var (info, kind) in EnumerateOneTimeFiles(folder))
        {
            var profile = GetOneTimeProfile(info.Name);
            if (profile.Key != profileKey) continue;
            username = profile.Username;
            var modified = new DateTimeOffset(info.LastWriteTime);
            items.Add(new(info.Name, kind, false, modified.ToUnixTimeMilliseconds(),
                modified.ToString("dd/MM/yyyy"), modified.ToString("HH:mm:ss"), BuildOneTimeThumbnailKey(info)));
        }
        // The profile id is 0 because these files have no profile row.
        return new(0, username, folder, !Directory.Exists(folder), items
            .OrderByDescending(item => item.TakenAt).ThenBy(item => item.Name, StringComparer.OrdinalIgnoreCase).ToArray());
    }

    public ResolvedMediaFile ResolveOneTimeDownload(string profileKey, string name)
    {
        if (string.IsNullOrWhiteSpace(name) || !string.Equals(Path.GetFileName(name), name, StringComparison.Ordinal) ||
            name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || ShouldIgnore(name))
            throw new InvalidOperationException("Nome de arquivo inválido.");
        var profile = GetOneTimeProfile(name);
        // The group is parsed from the name itself, so a file can only be resolved under the key
        // its own name produces.
        if (profile.Key != profileKey) throw new InvalidOperationException("Arquivo fora do grupo.");
        var info = new FileInfo(Path.Combine(GetOneTimeDownloadRoot(), name));
        // A missing file, a reparse point, an ignored name or a non-media extension all give null
        // here, reported as FileNotFoundException.
        var kind = GetOneTimeMediaKind(info) ?? throw new FileNotFoundException("Arquivo de mídia indisponível.");
        return new(0, profile.Username, info.Name, info.FullName, kind, BuildOneTimeThumbnailKey(info));
    }

    private string GetOneTimeDownloadRoot()
    {
        var settings = new DownloadSettingsService(new DownloadSettingsRepository(_databasePath));
        return Path.GetFullPath(settings.GetStandaloneDownloadDirectory());
    }

    private static IEnumerable<(FileInfo Info, string Kind)> EnumerateOneTimeFiles(string folder)
    {
        if (!Directory.Exists(folder)) yield break;
        // Reparse points such as symbolic links are skipped. With IgnoreInaccessible false, access
        // errors reach the caller. Default options do not recurse into subfolders.
        var options = new EnumerationOptions { AttributesToSkip = FileAttributes.ReparsePoint, IgnoreInaccessible = false };
        foreach (var info in new DirectoryInfo(folder).EnumerateFiles("*", options))
            if (GetOneTimeMediaKind(info) is { } kind) yield return (info, kind);
    }

    private static string? GetOneTimeMediaKind(FileInfo info)
    {
        if (!info.Exists || info.Attributes.HasFlag(FileAttributes.ReparsePoint) || ShouldIgnore(info.Name)) return null;
        return GetMediaKind(info.Extension);
    }

    /// <summary>
    /// Splits at the earliest marker that is neither at the start nor at the end of the stem. For
    /// example, "alice_POST_12.jpg" has its stem "alice_POST_12" split at 5, giving key
    /// "profile:alice" and username "alice". "_POST_12" and "_unknown_REEL_9" both fall to
    /// unassigned.
    /// </summary>
    private static OneTimeDownloadProfile GetOneTimeProfile(string name)
    {
        var stem = Path.GetFileNameWithoutExtension(name);
        var splitAt = stem.Length;
        foreach (var marker in OneTimeDownloadMarkers)
        {
            // IndexOf finds only the first occurrence of each marker.
            var index = stem.IndexOf(marker, StringComparison.Ordinal);
            if (index <= 0 || index + marker.Length >= stem.Length) continue;
            splitAt = Math.Min(splitAt, index);
        }
        if (splitAt < stem.Length && !stem[..splitAt].Equals("_unknown", StringComparison.OrdinalIgnoreCase))
        {
            var username = stem[..splitAt];
            return new("profile:" + username.ToLowerInvariant(), username);
        }
        return new(UnassignedOneTimeDownloadKey, string.Empty);
    }

    private static string BuildOneTimeThumbnailKey(FileInfo info)
    {
        // The full path stands in for a profile id, and the "one-time" prefix keeps these inputs
        // apart from profile thumbnail inputs.
        var raw = $"one-time|{info.FullName}|{info.Length}|{info.LastWriteTimeUtc.Ticks}";
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(raw))).ToLowerInvariant();
    }
}

/// <summary>
/// Key groups and looks up one-time files, lowercased after "profile:". Username keeps the casing
/// from a file name and is empty for the unassigned group.
/// </summary>
public sealed record OneTimeDownloadProfile(string Key, string Username);
