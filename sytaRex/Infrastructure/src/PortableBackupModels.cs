/*
 * Data records that describe a portable backup and the results of backup operations.
 * PortableBackupManifest is written and read as manifest.json, and its JSON names come only from
 * the JsonPropertyName attributes. Renaming a C# property therefore leaves the format alone, but
 * changing an attribute string stops existing archives from reading. The other three records are
 * plain return values that pair a path with profile and folder counts.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed record PortableBackupManifest(
    [property: System.Text.Json.Serialization.JsonPropertyName("backup_format_version")] int BackupFormatVersion,
    [property: System.Text.Json.Serialization.JsonPropertyName("created_at")] string CreatedAt,
    [property: System.Text.Json.Serialization.JsonPropertyName("app_name")] string AppName,
    [property: System.Text.Json.Serialization.JsonPropertyName("app_version_build")] string AppVersionBuild,
    [property: System.Text.Json.Serialization.JsonPropertyName("database_schema_version")] long DatabaseSchemaVersion,
    [property: System.Text.Json.Serialization.JsonPropertyName("profile_count")] long ProfileCount,
    [property: System.Text.Json.Serialization.JsonPropertyName("folder_count")] long FolderCount,
    [property: System.Text.Json.Serialization.JsonPropertyName("database_sha256")] string DatabaseSha256,
    [property: System.Text.Json.Serialization.JsonPropertyName("included")] string[] Included,
    [property: System.Text.Json.Serialization.JsonPropertyName("excluded")] string[] Excluded)
{
    /// <summary>
    /// Declared outside the positional constructor and given defaults, so a manifest that has no
    /// avatar_files or avatar_sha256 key deserializes to empty collections instead of null.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyName("avatar_files")]
    public string[] AvatarFiles { get; init; } = Array.Empty<string>();

    [System.Text.Json.Serialization.JsonPropertyName("avatar_sha256")]
    public Dictionary<string, string> AvatarSha256 { get; init; } = new(StringComparer.Ordinal);
}

public sealed record PortableBackupInfo(string Path, PortableBackupManifest Manifest);

public sealed record PortableBackupCreated(string Path, long ProfileCount, long FolderCount);

public sealed record PortableRestoreResult(string SafetyBackupPath, long ProfileCount, long FolderCount);
