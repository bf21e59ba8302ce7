/*
 * Exports the application's SQLite database into a zip holding manifest.json and iCC.db, and
 * imports such an archive by merging it into the live database. Create copies the live file with
 * SQLite's backup API into a GUID-named work directory and clears secrets and machine-local paths.
 * It empties tables outside PortableTables, records counts and a SHA-256 in the manifest, and
 * writes the zip under a temporary name before moving it into place. Restore runs Inspect to
 * validate, makes a backup of the current state through Create, and then RestorePrepared
 * re-extracts, re-validates, prepares the copy and merges it in one transaction. Every operation
 * deletes its work directory in a finally block.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

/// <summary>Export/import of the portable application database.</summary>
public sealed class PortableBackupService
{
    /// <summary>
    /// Written into every new manifest. ValidateManifest accepts formats 1, 2 and 3, and
    /// MergePortableDatabase uses the archive's format to decide whether and how profile options
    /// are merged.
    /// </summary>
    public const int CurrentFormatVersion = 3;
    /// <summary>
    /// Create stores this value in app_settings.download_base_directory of the snapshot in place of
    /// the exporting machine's path. On restore, Sanitize overwrites the same setting with this
    /// machine's default download directory.
    /// </summary>
    public const string PortableDownloadDirectoryMarker = "__ICC_DEFAULT_DOWNLOAD_DIRECTORY__";
    /// <summary>
    /// SingleEntry checks these limits against the zip entry's declared length, and CopyLimited
    /// checks them against the bytes actually written: 1 MiB for the manifest and 16 GiB (16 ×
    /// 1024³ bytes) for the database.
    /// </summary>
    private const long MaxManifestBytes = 1 * 1024 * 1024;
    private const long MaxDatabaseBytes = 16L * 1024 * 1024 * 1024;

    private static readonly JsonSerializerOptions ManifestJson = new() { WriteIndented = true };
    /// <summary>
    /// Only these tables keep their rows in an exported snapshot. PreparePortableSnapshot empties
    /// every other user table, including icc_accounts and app_settings, before the archive is
    /// written. A table the merge should read must be listed here, or it reaches the archive empty.
    /// </summary>
    private static readonly string[] PortableTables =
    [
        "schema_migrations","folders","profiles","profile_initial_downloads",
        "profile_initial_selections","profile_new_movements_pending",
        "profile_new_movements","profile_new_movements_seen",
        "profile_new_movements_initial_ids","feed_posts","feed_assets",
        "feed_profile_state","reels","reel_assets","reel_profile_state",
        "stories","story_assets","story_profile_state","highlights",
        "highlight_items","highlight_assets","highlight_profile_state",
        "legacy_media_history","media_history_known","media_history_trusted",
        "central_media_downloads","central_media_skips","media_exclusions"
    ];

    /// <summary>
    /// _databasePath is the live database: CreateSnapshot copies from it and MergePortableDatabase
    /// writes into it.
    /// </summary>
    private string _databasePath;
    private string _backupDirectory;
    private string _temporaryDirectory;
    private string _appVersionBuild;
    private string _defaultDownloadDirectory;
    /// <summary>
    /// Invoked only after the merge transaction commits.
    /// </summary>
    private Action? _afterDatabaseReplace;
    private readonly string _avatarCacheDirectory;

    public PortableBackupService(
        string databasePath,
        string backupDirectory,
        string temporaryDirectory,
        string appVersionBuild,
        string defaultDownloadDirectory,
        Action? afterDatabaseReplace = null,
        string? avatarCacheRoot = null)
    {
        _databasePath = databasePath;
        _backupDirectory = backupDirectory;
        _temporaryDirectory = temporaryDirectory;
        _appVersionBuild = appVersionBuild;
        _defaultDownloadDirectory = defaultDownloadDirectory;
        _afterDatabaseReplace = afterDatabaseReplace;
        // A null root is stored as empty, and both avatar helpers treat that as having no avatar
        // cache.
        _avatarCacheDirectory = avatarCacheRoot ?? string.Empty;
    }

    /// <summary>
    /// Reads each profile's avatar_cache_key from the given snapshot, copies the matching cache
    /// file into the work directory under avatars/, and hashes the copy. It returns empty results
    /// when no cache directory is configured or the directory does not exist.
    /// </summary>
    private (string[] Files, Dictionary<string, string> Hashes) CollectAvatars(string snapshot, string work)
    {
        if (string.IsNullOrWhiteSpace(_avatarCacheDirectory)
            || !Directory.Exists(_avatarCacheDirectory))
            return (Array.Empty<string>(), new Dictionary<string, string>(StringComparer.Ordinal));

        var avatars = new List<string>();
        var avatarHashes = new Dictionary<string, string>(StringComparer.Ordinal);
        using var connection = Open(snapshot);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT avatar_cache_key FROM profiles WHERE avatar_cache_key IS NOT NULL AND avatar_cache_key <> '';";
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var fileName = reader.GetString(0);
            // Keeps only bare file names. A key such as sub/x.jpg or ..\x.jpg has a different
            // GetFileName result and is skipped, so source paths stay directly inside the cache
            // directory.
            if (Path.GetFileName(fileName) != fileName) continue;
            var source = Path.Combine(_avatarCacheDirectory, fileName);
            // A key whose file is missing from the cache is skipped instead of failing the export.
            if (!File.Exists(source)) continue;

            // Package names always use forward slashes, which is the only separator
            // ExtractAndValidate accepts in entry names. The destination converts them back to the
            // platform separator.
            var packageName = "avatars/" + fileName.Replace('\\', '/');
            var destination = Path.Combine(work, packageName.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
            File.Copy(source, destination, overwrite: true);
            avatars.Add(packageName);
            // The hash is taken from the copy, so it describes the bytes placed in the work
            // directory.
            avatarHashes[packageName] = ComputeSha256(destination);
        }
        // Distinct drops repeated names when several profiles share one cache key. The dictionary
        // already holds a single entry per name, because later assignments overwrite earlier ones.
        return (avatars.Distinct(StringComparer.Ordinal).ToArray(), avatarHashes);
    }

    /// <summary>
    /// Copies the manifest's listed avatars from an extracted work directory into the avatar cache.
    /// It skips names outside avatars/, names containing '..', files absent from the work
    /// directory, and files whose hash differs from the manifest.
    /// </summary>
    private void RestoreAvatars(string work, PortableBackupManifest manifest)
    {
        if (string.IsNullOrWhiteSpace(_avatarCacheDirectory)) return;
        foreach (var packageName in manifest.AvatarFiles)
        {
            if (!packageName.StartsWith("avatars/", StringComparison.Ordinal)
                || packageName.Contains("..", StringComparison.Ordinal)) continue;
            var source = Path.Combine(work, packageName.Replace('/', Path.DirectorySeparatorChar));
            if (!File.Exists(source)) continue;
            // A file with no recorded hash is still copied; only a hash that is present but
            // unequal causes a skip. The comparison ignores case because the hashes are hex text.
            if (manifest.AvatarSha256.TryGetValue(packageName, out var expectedHash)
                && !string.Equals(expectedHash, ComputeSha256(source), StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            var destination = Path.Combine(
                _avatarCacheDirectory,
                packageName["avatars/".Length..].Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
            // Failures are caught per file, so one file that cannot be copied does not stop the
            // remaining avatars.
            try { File.Copy(source, destination, overwrite: true); } catch { /* Não é essencial para os dados. */ }
        }
    }

    /// <summary>Returns the default destination path for a new portable backup.</summary>
    public static string CreateDefaultBackupPath(string directory, DateTime? localNow = null)
    {
        // The directory is created first so the existence probes and the later write have a place
        // to go.
        Directory.CreateDirectory(directory);
        var stamp = localNow ?? DateTime.Now;
        // The name has minute precision, so two backups in the same minute collide. The second
        // attempt adds seconds (ss), and the third adds a 32-hex-digit GUID, which ends the
        // probing.
        var baseName = $"iCC_backup_{stamp:dd-MM-yyyy_HH-mm}";
        var path = Path.Combine(directory, baseName + ".iccbackup");
        if (!File.Exists(path))
            return path;
        path = Path.Combine(directory, $"{baseName}-{stamp:ss}.iccbackup");
        if (!File.Exists(path))
            return path;
        return Path.Combine(directory, $"{baseName}-{stamp:ss}-{Guid.NewGuid():N}.iccbackup");
    }

    /// <summary>Creates a clean portable archive from a consistent database snapshot.</summary>
    public PortableBackupCreated Create(string destinationPath)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(destinationPath);
        var destination = Path.GetFullPath(destinationPath);
        // The parent directory is needed here because the temporary archive is written beside the
        // final destination.
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        var work = CreateWorkDirectory();
        // The zip is built under a GUID-suffixed sibling name and only moved over destination once
        // it is complete. An interrupted export therefore does not leave a partial zip at
        // destination or damage an older file there.
        var temporaryArchive = destination + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try
        {
            var snapshot = Path.Combine(work, "iCC.db");
            // Sanitize's changes are in place before PreparePortableSnapshot vacuums the file.
            // Integrity is checked on the final file, and BuildManifest hashes exactly the bytes
            // that are then added to the zip.
            CreateSnapshot(snapshot);
            Sanitize(snapshot, PortableDownloadDirectoryMarker);
            PreparePortableSnapshot(snapshot);
            EnsureIntegrity(snapshot);
            var manifest = BuildManifest(snapshot);
            using (var archive = ZipFile.Open(temporaryArchive, ZipArchiveMode.Create))
            {
                using (var stream = archive.CreateEntry("manifest.json").Open())
                    JsonSerializer.Serialize(stream, manifest, ManifestJson);
                archive.CreateEntryFromFile(snapshot, "iCC.db");
            }
            File.Move(temporaryArchive, destination, overwrite: true);
            return new PortableBackupCreated(destination, manifest.ProfileCount, manifest.FolderCount);
        }
        finally
        {
            // After a successful move the temporary name no longer exists, so this only removes
            // leftovers from a failed export.
            TryDeleteFile(temporaryArchive);
            TryDeleteDirectory(work);
        }
    }

    /// <summary>Validates a portable archive without changing the current database.</summary>
    public PortableBackupInfo Inspect(string archivePath)
    {
        var work = CreateWorkDirectory();
        try
        {
            // Everything is extracted into a work directory that is deleted afterwards, so
            // inspection does not change the live database.
            var (manifest, database) = ExtractAndValidate(archivePath, work);
            EnsureIntegrity(database);
            ValidateSchema(manifest.DatabaseSchemaVersion, database);
            return new PortableBackupInfo(Path.GetFullPath(archivePath), manifest);
        }
        finally { TryDeleteDirectory(work); }
    }

    /// <summary>Validates, snapshots the current database, and imports intersecting data.</summary>
    public PortableRestoreResult Restore(string archivePath)
    {
        // Full validation runs first, so an invalid archive is rejected before any backup of the
        // current state is written.
        Inspect(archivePath);
        // If this backup cannot be created, CreateSafetyBackup throws and the restore stops before
        // the live database is touched.
        var safety = CreateSafetyBackup();
        return RestorePrepared(archivePath, safety.Path);
    }

    /// <summary>
    /// Writes a backup of the current database into _backupDirectory under a timestamped name by
    /// reusing Create, so it is sanitized like a user export. Any failure is rethrown as an
    /// InvalidOperationException that carries the attempted path and the inner message.
    /// </summary>
    public PortableBackupCreated CreateSafetyBackup()
    {
        var safetyDirectory = Path.GetFullPath(_backupDirectory);
        // This path appears in the error message only if CreateDefaultBackupPath throws before a
        // timestamped name is assigned.
        var safetyPath = Path.Combine(safetyDirectory, "iCC_backup.iccbackup");
        try
        {
            safetyPath = CreateDefaultBackupPath(safetyDirectory);
            return Create(safetyPath);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException(
                "Não foi possível criar o backup de segurança do estado atual. " +
                "A restauração foi cancelada." + Environment.NewLine +
                "Caminho: " + safetyPath + Environment.NewLine +
                "Motivo: " + ex.Message,
                ex);
        }
    }

    /// <summary>
    /// Lets a caller create the backup of the current state first and pass in its path; the restore
    /// refuses to run if that file is absent. The archive is extracted and validated again here
    /// because any earlier Inspect work directory has already been deleted.
    /// </summary>
    public PortableRestoreResult RestorePrepared(string archivePath, string safetyBackupPath)
    {
        var safetyPath = Path.GetFullPath(safetyBackupPath);
        if (!File.Exists(safetyPath))
            throw new InvalidOperationException(
                "O backup de segurança do estado atual não está disponível. " +
                "A restauração foi cancelada.");
        var work = CreateWorkDirectory();
        try
        {
            var (manifest, database) = ExtractAndValidate(archivePath, work);
            EnsureIntegrity(database);
            ValidateSchema(manifest.DatabaseSchemaVersion, database);
            // The following steps change only the extracted copy. The download setting is pointed
            // at this machine's default and account secrets are cleared. The copy is then run
            // through DatabaseInitializer, running checkpoints become paused, and integrity is
            // checked again before the merge touches the live file.
            Sanitize(database, _defaultDownloadDirectory);
            new DatabaseInitializer(database).Initialize();
            NormalizeRestoredCheckpoint(database);
            EnsureIntegrity(database);
            // The returned counts come from the manifest, not from the number of rows the merge
            // inserted or matched.
            MergePortableDatabase(database, manifest.BackupFormatVersion);
            return new PortableRestoreResult(
                safetyPath,
                manifest.ProfileCount,
                manifest.FolderCount);
        }
        finally { TryDeleteDirectory(work); }
    }

    /// <summary>
    /// Uses SQLite's online backup API, which gives a consistent page copy even while the
    /// application has its own connection open. Pooling is off so both file handles are released
    /// when the connections close.
    /// </summary>
    private void CreateSnapshot(string snapshotPath)
    {
        var sourcePath = Path.GetFullPath(_databasePath);
        using var source = new SqliteConnection($"Data Source={sourcePath};Pooling=False");
        using var target = new SqliteConnection($"Data Source={snapshotPath};Pooling=False");
        source.Open(); target.Open();
        source.BackupDatabase(target);
        target.Close(); source.Close();
        EnsureIntegrity(snapshotPath);
    }

    /// <summary>
    /// The schema version is the highest schema_migrations version, or 0 if the table is empty.
    /// Profiles and folders are counted, and the hash is computed after the connection block has
    /// closed.
    /// </summary>
    private PortableBackupManifest BuildManifest(string snapshotPath)
    {
        long schema, profiles, folders;
        using (var connection = Open(snapshotPath))
        {
            schema = ScalarLong(connection, "SELECT COALESCE(MAX(version), 0) FROM schema_migrations;");
            profiles = ScalarLong(connection, "SELECT COUNT(*) FROM profiles;");
            folders = ScalarLong(connection, "SELECT COUNT(*) FROM folders;");
        }
        return new PortableBackupManifest(
            CurrentFormatVersion,
            DateTimeOffset.UtcNow.ToString("O"),
            "iCC",
            _appVersionBuild,
            schema,
            profiles,
            folders,
            ComputeSha256(snapshotPath),
            ["profiles","folders","download history","media identifiers","profile update history","profile content options"],
            ["media files","avatars","credentials","cookies","browser sessions","licenses","machine settings","execution checkpoints"]);
    }

    /// <summary>
    /// In one transaction, deletes account secrets and accounts, clears the active account,
    /// overwrites the download base directory setting, and nulls download_path on the four asset
    /// tables. It also nulls browser_session_id and browser_profile_path in every user table that
    /// has those columns. Each step first checks that its table or column exists, so databases
    /// lacking some of them still pass through.
    /// </summary>
    private static void Sanitize(string path, string downloadDirectoryValue)
    {
        using var connection = Open(path);
        using var transaction = connection.BeginTransaction();
        ExecuteIfTableExists(connection, transaction, "icc_account_secrets", "DELETE FROM icc_account_secrets;");
        ExecuteIfTableExists(connection, transaction, "icc_account_state", "UPDATE icc_account_state SET active_account_id=NULL;");
        ExecuteIfTableExists(connection, transaction, "icc_accounts", "DELETE FROM icc_accounts;");
        if (TableExists(connection, "app_settings"))
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            // Only an existing setting row is updated; if the key is absent, nothing is inserted.
            command.CommandText = "UPDATE app_settings SET value=$value, updated_at=$now WHERE key='download_base_directory';";
            command.Parameters.AddWithValue("$value", downloadDirectoryValue);
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
        }
        foreach (var asset in new[] { "feed_assets", "reel_assets", "story_assets", "highlight_assets" })
            if (ColumnExists(connection, asset, "download_path")) Execute(connection, transaction, "UPDATE " + Quote(asset) + " SET download_path=NULL;");
        foreach (var table in UserTables(connection))
        {
            // Table names come from the schema itself, so they are quoted with Quote before being
            // placed in SQL.
            if (ColumnExists(connection, table, "browser_session_id")) Execute(connection, transaction, $"UPDATE {Quote(table)} SET {Quote("browser_session_id")}=NULL;");
            if (ColumnExists(connection, table, "browser_profile_path")) Execute(connection, transaction, $"UPDATE {Quote(table)} SET {Quote("browser_profile_path")}=NULL;");
        }
        transaction.Commit();
    }

    /// <summary>
    /// On the extracted copy, every execution_checkpoint row in state running becomes paused with a
    /// fresh updated_at. Other states are left as they are, and a copy without the table is
    /// skipped.
    /// </summary>
    private static void NormalizeRestoredCheckpoint(string path)
    {
        using var connection = Open(path);
        if (!TableExists(connection, "execution_checkpoint")) return;
        using var command = connection.CreateCommand();
        command.CommandText = "UPDATE execution_checkpoint SET state='paused', updated_at=$now WHERE state='running';";
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Rejects the archive unless every entry is manifest.json, iCC.db or under avatars/, with no
    /// '..' and no backslash. It then requires exactly one manifest and one database of allowed
    /// size and checks the manifest. The database is streamed into the work directory under a byte
    /// limit, its SHA-256 is compared with the manifest, and its tables, counts and foreign keys
    /// are checked.
    /// </summary>
    private static (PortableBackupManifest Manifest, string Database) ExtractAndValidate(string archivePath, string work)
    {
        var archive = Path.GetFullPath(archivePath);
        if (!File.Exists(archive)) throw new InvalidOperationException("Arquivo de backup não encontrado.");
        using var zip = ZipFile.OpenRead(archive);
        // Examples: avatars/a.jpg passes, notes.txt fails the name test, avatars/../x fails on
        // '..', and avatars\a.jpg fails on the backslash.
        foreach (var entry in zip.Entries)
            if ((!entry.FullName.StartsWith("avatars/", StringComparison.Ordinal)
                && entry.FullName is not ("manifest.json" or "iCC.db"))
                || entry.FullName.Contains("..", StringComparison.Ordinal)
                || entry.FullName.Contains('\\'))
                throw new InvalidOperationException("O pacote de backup contém uma entrada inválida.");

        var manifestEntry = SingleEntry(zip, "manifest.json", MaxManifestBytes);
        var databaseEntry = SingleEntry(zip, "iCC.db", MaxDatabaseBytes);
        PortableBackupManifest manifest;
        using (var stream = manifestEntry.Open())
            manifest = JsonSerializer.Deserialize<PortableBackupManifest>(stream, ManifestJson)
                ?? throw new InvalidOperationException("Manifesto de backup inválido.");
        ValidateManifest(manifest);
        var database = Path.Combine(work, "iCC.db");
        using (var source = databaseEntry.Open())
        using (var target = new FileStream(database, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            CopyLimited(source, target, MaxDatabaseBytes);
        // Case is ignored, so a digest written in uppercase hex still matches the lowercase value
        // ComputeSha256 returns.
        if (!string.Equals(ComputeSha256(database), manifest.DatabaseSha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException("O checksum do banco de dados não confere.");
        ValidateDatabaseShape(database, manifest);
        return (manifest, database);
    }

    private static void ValidateManifest(PortableBackupManifest manifest)
    {
        // Only formats 1 to 3 are accepted. A newer schema is rejected here and again by
        // ValidateSchema, which reads the real value from the file.
        if (manifest.BackupFormatVersion is not (1 or 2 or 3))
            throw new InvalidOperationException("Versão do formato de backup incompatível.");
        if (!string.Equals(manifest.AppName, "iCC", StringComparison.Ordinal))
            throw new InvalidOperationException("Este arquivo não é um backup do iCC.");
        if (manifest.DatabaseSchemaVersion > DatabaseInitializer.CurrentSchemaVersion) throw new InvalidOperationException("O backup foi criado por uma versão mais nova do iCC.");
        if (string.IsNullOrWhiteSpace(manifest.DatabaseSha256)) throw new InvalidOperationException("Manifesto de backup sem checksum.");
    }

    /// <summary>
    /// The manifest's schema number must equal the highest version recorded in the file, and that
    /// version may not exceed DatabaseInitializer.CurrentSchemaVersion. Example: manifest 12 with
    /// file 12 passes when the current version is 12 or higher, while manifest 12 with file 13
    /// fails the first test.
    /// </summary>
    private static void ValidateSchema(long manifestSchema, string database)
    {
        using var connection = Open(database);
        var actual = ScalarLong(connection, "SELECT COALESCE(MAX(version), 0) FROM schema_migrations;");
        if (actual != manifestSchema) throw new InvalidOperationException("A versão do schema não corresponde ao manifesto.");
        if (actual > DatabaseInitializer.CurrentSchemaVersion) throw new InvalidOperationException("O backup possui schema mais novo que este executável.");
    }

    private static void ValidateDatabaseShape(string database, PortableBackupManifest manifest)
    {
        using var connection = Open(database);
        foreach (var required in new[]
                 {
                     "schema_migrations", "folders", "profiles", "feed_posts", "feed_assets", "reels", "reel_assets",
                     "stories", "story_assets", "highlights", "highlight_items", "highlight_assets", "legacy_media_history"
                 })
            if (!TableExists(connection, required))
                throw new InvalidOperationException($"O banco do backup não contém a tabela obrigatória {required}.");
        if (ScalarLong(connection, "SELECT COUNT(*) FROM profiles;") != manifest.ProfileCount
            || ScalarLong(connection, "SELECT COUNT(*) FROM folders;") != manifest.FolderCount)
            throw new InvalidOperationException("As contagens do backup não correspondem ao manifesto.");
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA foreign_key_check;";
        using var reader = command.ExecuteReader();
        if (reader.Read()) throw new InvalidOperationException("O banco do backup contém relacionamentos inválidos.");
    }

    public static void EnsureIntegrity(string database)
    {
        using var connection = Open(database);
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA integrity_check;";
        if (!string.Equals(Convert.ToString(command.ExecuteScalar()), "ok", StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException("O banco de dados do backup falhou na verificação de integridade.");
    }

    private void CheckpointCurrentDatabase() => CheckpointDatabase(_databasePath);

    private static void CheckpointDatabase(string path)
    {
        using var connection = Open(path);
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA wal_checkpoint(TRUNCATE);";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Each call gets its own GUID-named subdirectory, so concurrent operations and leftovers from
    /// earlier runs do not collide.
    /// </summary>
    private string CreateWorkDirectory()
    {
        Directory.CreateDirectory(_temporaryDirectory);
        var path = Path.Combine(_temporaryDirectory, "backup-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// A zip can hold several entries with the same name, so duplicates are rejected along with
    /// empty entries. A declared Length below 1 or above the limit also throws.
    /// </summary>
    private static ZipArchiveEntry SingleEntry(ZipArchive archive, string name, long maximumLength)
    {
        var entries = archive.Entries.Where(entry => entry.FullName == name).ToArray();
        if (entries.Length != 1) throw new InvalidOperationException("O pacote deve conter exatamente um " + name + ".");
        if (entries[0].Length < 1 || entries[0].Length > maximumLength) throw new InvalidOperationException("A entrada " + name + " possui tamanho inválido.");
        return entries[0];
    }

    /// <summary>
    /// Copies in 80 KiB chunks and throws as soon as the running total passes the limit. Example:
    /// with a limit of 100000, the first 81920-byte chunk is written, and a second full chunk
    /// brings the total to 163840 and throws before being written.
    /// </summary>
    private static void CopyLimited(Stream source, Stream destination, long maximumLength)
    {
        var buffer = new byte[81920]; long total = 0; int read;
        while ((read = source.Read(buffer,0,buffer.Length)) > 0)
        {
            total += read; if (total > maximumLength) throw new InvalidOperationException("Entrada do backup excede o limite permitido.");
            destination.Write(buffer,0,read);
        }
    }

    /// <summary>
    /// All connections in this class are opened here. Pooling is off so the file is released on
    /// dispose and work directories can be deleted, and foreign keys are enforced. trusted_schema
    /// is off, which restricts the functions usable inside the file's views and triggers to those
    /// SQLite marks innocuous.
    /// </summary>
    private static SqliteConnection Open(string path)
    {
        var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.GetFullPath(path), Pooling = false }.ToString());
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA foreign_keys=ON; PRAGMA trusted_schema=OFF;";
        command.ExecuteNonQuery();
        return connection;
    }

    /// <summary>
    /// Excludes SQLite's internal sqlite_ tables. The names are collected into a list so the reader
    /// is closed before callers run other commands on the same connection.
    /// </summary>
    private static IEnumerable<string> UserTables(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT name FROM sqlite_schema WHERE type='table' AND name NOT LIKE 'sqlite_%';";
        using var reader = command.ExecuteReader(); var tables = new List<string>();
        while (reader.Read()) tables.Add(reader.GetString(0));
        return tables;
    }

    private static bool TableExists(SqliteConnection connection, string table)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM sqlite_schema WHERE type='table' AND name=$name;";
        command.Parameters.AddWithValue("$name", table);
        return Convert.ToInt64(command.ExecuteScalar()) == 1;
    }

    private static bool ColumnExists(SqliteConnection connection, string table, string column)
    {
        if (!TableExists(connection, table)) return false;
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA table_info(" + Quote(table) + ");";
        using var reader = command.ExecuteReader();
        while (reader.Read()) if (string.Equals(reader.GetString(1), column, StringComparison.OrdinalIgnoreCase)) return true;
        return false;
    }

    private static void ExecuteIfTableExists(SqliteConnection connection, SqliteTransaction transaction, string table, string sql)
    { if (TableExists(connection, table)) Execute(connection, transaction, sql); }

    private static void Execute(SqliteConnection connection, SqliteTransaction transaction, string sql)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    private static long ScalarLong(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand(); command.CommandText = sql; return Convert.ToInt64(command.ExecuteScalar());
    }

    /// <summary>
    /// Returns a lowercase 64-character hex digest, the form written into manifests.
    /// </summary>
    private static string ComputeSha256(string path)
    {
        using var stream = File.OpenRead(path); return Convert.ToHexString(SHA256.HashData(stream)).ToLowerInvariant();
    }

    /// <summary>
    /// Wraps an identifier in double quotes and doubles any quote inside it; for example, a"b
    /// becomes "a""b".
    /// </summary>
    private static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";
    private static void DeleteSidecars(string path) { TryDeleteFile(path + "-wal"); TryDeleteFile(path + "-shm"); }
    private static void TryDeleteFile(string path) { try { if (File.Exists(path)) File.Delete(path); } catch { } }
    private static void TryDeleteDirectory(string path) { try { if (Directory.Exists(path)) Directory.Delete(path, true); } catch { } }

    /// <summary>
    /// Reduces a sanitized snapshot to what the archive carries. It empties every table outside
    /// PortableTables, clears avatars, URLs, error state, scan cursors and download paths, and
    /// marks pending or failed assets as refresh_required. Finally it vacuums the file so deleted
    /// content is not left in free pages.
    /// </summary>
    private static void PreparePortableSnapshot(string path)
    {
        using var connection = Open(path);
        using (var command = connection.CreateCommand())
        {
            // Foreign keys are off so tables can be emptied in any order without constraint
            // errors, and secure_delete makes SQLite overwrite deleted content. Both are set
            // before BeginTransaction because SQLite ignores a foreign_keys change inside a
            // transaction.
            command.CommandText = "PRAGMA secure_delete=ON; PRAGMA foreign_keys=OFF;";
            command.ExecuteNonQuery();
        }
        using (var transaction = connection.BeginTransaction())
        {
            foreach (var table in UserTables(connection).Except(PortableTables, StringComparer.Ordinal))
                Execute(connection, transaction, "DELETE FROM " + Quote(table) + ";");
            Execute(connection, transaction, @"
UPDATE profiles SET avatar_cache_key=NULL, avatar_url=NULL, last_error_code=NULL, error_acknowledged_at=NULL;
UPDATE highlights SET cover_url=NULL, scan_item_ids='[]', scan_saved_at=NULL;
UPDATE feed_profile_state SET next_cursor=NULL, source=NULL, scan_in_progress=0,
    candidate_1=NULL, candidate_2=NULL, candidate_3=NULL, anchor_match_index=0, pages_processed=0;
UPDATE reel_profile_state SET next_cursor=NULL, source=NULL, scan_in_progress=0,
    candidate_1=NULL, candidate_2=NULL, candidate_3=NULL, anchor_match_index=0, pages_processed=0,
    scan_start_max_asset_id=NULL;
UPDATE central_media_downloads SET download_path=NULL;");
            // Example: an asset with status failed and an error text ends as refresh_required with
            // url '' and no error, while a downloaded asset keeps its status.
            foreach (var table in new[] { "feed_assets", "reel_assets", "story_assets", "highlight_assets" })
                Execute(connection, transaction, "UPDATE " + Quote(table) + @" SET download_path=NULL, url='', download_error=NULL, video_plan_json=NULL,
    download_status=CASE WHEN download_status IN ('pending','failed') THEN 'refresh_required' ELSE download_status END;");
            transaction.Commit();
        }
        using var vacuum = connection.CreateCommand();
        // VACUUM cannot run inside a transaction, so it follows the commit. The checkpoint moves
        // any WAL content into the main file, which is the file that is hashed and zipped.
        vacuum.CommandText = "VACUUM; PRAGMA wal_checkpoint(TRUNCATE);";
        vacuum.ExecuteNonQuery();
    }

    /// <summary>
    /// Attaches the prepared copy as schema portable on a connection to the live database and
    /// merges it in one transaction. Folders come first, then profiles, profile options, media from
    /// parent to child, assets, and history and state tables. Each media level fills a temp table
    /// map_&lt;table&gt; of source id to live id that the next level joins through. Any exception
    /// before Commit leaves the transaction uncommitted, so the live database is unchanged.
    /// </summary>
    private void MergePortableDatabase(string source, int backupFormatVersion)
    {
        using var connection = Open(_databasePath);
        using (var command = connection.CreateCommand())
        {
            // The copy's path is bound as a parameter, so quotes in the path need no escaping.
            command.CommandText = "PRAGMA trusted_schema=OFF; ATTACH DATABASE $source AS portable;";
            command.Parameters.AddWithValue("$source", source);
            command.ExecuteNonQuery();
        }
        using var transaction = connection.BeginTransaction();
        void Run(string sql) => Execute(connection, transaction, sql);
        // Pairs each portable row with the live row that has the same parent, translated through
        // parentMap, and the same natural key. Rows whose parent was not mapped, or that have no
        // live row after the insert, get no entry, so their children are dropped by the following
        // joins.
        void MapMedia(string table, string parent, string parentMap, string key) => Run($@"
CREATE TEMP TABLE map_{table}(source_id INTEGER PRIMARY KEY, target_id INTEGER NOT NULL);
INSERT INTO map_{table}
SELECT s.id,d.id FROM portable.{table} s
JOIN {parentMap} p ON p.source_id=s.{parent}
JOIN main.{table} d ON d.{parent}=p.target_id AND d.{key}=s.{key};");
        void MergeMedia(string table, string parent, string parentMap, string key, string metadata)
        {
            var metadataColumns = metadata.Split(' ');
            var list = string.Join(",", metadataColumns);
            var sourceList = string.Join(",", metadataColumns.Select(c => "s." + c));
            // On conflict, each metadata column takes the incoming value unless it is NULL.
            // Example: an incoming caption NULL keeps the live caption, while an incoming caption
            // 'x' replaces it.
            var assignments = string.Join(",", metadataColumns.Select(c => $"{c}=COALESCE(excluded.{c},{table}.{c})"));
            // Rows new to the live database are inserted. An existing (parent, key) row is updated
            // only when the incoming updated_at is strictly later. WHERE 1 meets SQLite's rule
            // that an INSERT … SELECT with an upsert clause needs a WHERE clause to avoid a
            // parsing ambiguity.
            Run($@"INSERT INTO main.{table}({parent},{key},{list},created_at,updated_at)
SELECT p.target_id,s.{key},{sourceList},s.created_at,s.updated_at
FROM portable.{table} s JOIN {parentMap} p ON p.source_id=s.{parent}
WHERE 1 ORDER BY s.id
ON CONFLICT({parent},{key}) DO UPDATE SET {assignments},updated_at=excluded.updated_at
WHERE julianday(excluded.updated_at)>julianday({table}.updated_at);");
            MapMedia(table, parent, parentMap, key);
        }
        void MergeAssets(string table, string parent, string parentMap, string metadata)
        {
            var metadataColumns = metadata.Split(' ');
            var list = string.Join(",", metadataColumns);
            var sourceList = string.Join(",", metadataColumns.Select(c => "s." + c));
            // Assets arrive with an empty url, and pending or failed statuses become
            // refresh_required. A live asset changes only when the incoming one is downloaded and
            // the live one is neither downloaded nor ignored. It then takes the status, download
            // time and size, its error is cleared, and updated_at becomes the later value.
            // Example: live failed with incoming downloaded updates, while live downloaded stays
            // as is.
            Run($@"INSERT INTO main.{table}({parent},asset_id,{list},url,download_status,downloaded_at,file_size,created_at,updated_at)
SELECT p.target_id,s.asset_id,{sourceList},'',
    CASE WHEN s.download_status IN ('pending','failed') THEN 'refresh_required' ELSE s.download_status END,
    s.downloaded_at,s.file_size,s.created_at,s.updated_at
FROM portable.{table} s JOIN {parentMap} p ON p.source_id=s.{parent}
WHERE 1 ORDER BY s.id
ON CONFLICT({parent},asset_id) DO UPDATE SET
    download_status=excluded.download_status,
    downloaded_at=COALESCE(excluded.downloaded_at,{table}.downloaded_at),
    file_size=COALESCE(excluded.file_size,{table}.file_size),
    download_error=NULL,
    updated_at=CASE WHEN julianday(excluded.updated_at)>julianday({table}.updated_at)
                    THEN excluded.updated_at ELSE {table}.updated_at END
WHERE excluded.download_status='downloaded'
    AND {table}.download_status NOT IN ('downloaded','ignored');");
            MapMedia(table, parent, parentMap, "asset_id");
        }
        // Merges tables that are keyed by profile through map_profiles. Seen and downloaded flags
        // combine with MAX, identifiers keep the live value and fill only its NULLs, and
        // known-media dates keep the earliest first and latest last confirmation. Trusted entries
        // and the story and highlight check times take the newer timestamp, while exclusions are
        // only added.
        void MergeHistory()
        {
            // profile_pk prefers the live profile's instagram_pk, so imported rows carry the
            // identity of the profile they were merged into.
            Run(@"INSERT INTO main.legacy_media_history(profile_id,profile_pk,module,legacy_key,media_pk,shortcode,
    asset_index,asset_identity,highlight_id,was_seen,was_downloaded,imported_at)
SELECT p.target_id,COALESCE(d.instagram_pk,s.profile_pk),s.module,s.legacy_key,s.media_pk,s.shortcode,
    s.asset_index,s.asset_identity,s.highlight_id,s.was_seen,s.was_downloaded,s.imported_at
FROM portable.legacy_media_history s JOIN map_profiles p ON p.source_id=s.profile_id
JOIN main.profiles d ON d.id=p.target_id WHERE 1
ON CONFLICT(profile_id,module,legacy_key) DO UPDATE SET
    was_seen=MAX(legacy_media_history.was_seen,excluded.was_seen),
    was_downloaded=MAX(legacy_media_history.was_downloaded,excluded.was_downloaded),
    media_pk=COALESCE(legacy_media_history.media_pk,excluded.media_pk),
    shortcode=COALESCE(legacy_media_history.shortcode,excluded.shortcode),
    asset_index=COALESCE(legacy_media_history.asset_index,excluded.asset_index),
    asset_identity=COALESCE(legacy_media_history.asset_identity,excluded.asset_identity),
    highlight_id=COALESCE(legacy_media_history.highlight_id,excluded.highlight_id);

INSERT INTO main.media_history_known(profile_id,module,container_pk,media_pk,taken_at,first_confirmed_at,last_confirmed_at)
SELECT p.target_id,s.module,s.container_pk,s.media_pk,s.taken_at,s.first_confirmed_at,s.last_confirmed_at
FROM portable.media_history_known s JOIN map_profiles p ON p.source_id=s.profile_id WHERE 1
ON CONFLICT(profile_id,module,container_pk,media_pk) DO UPDATE SET
    taken_at=COALESCE(media_history_known.taken_at,excluded.taken_at),
    first_confirmed_at=MIN(media_history_known.first_confirmed_at,excluded.first_confirmed_at),
    last_confirmed_at=MAX(media_history_known.last_confirmed_at,excluded.last_confirmed_at);

INSERT INTO main.media_history_trusted(profile_id,module,container_pk,last_validated_at,last_source,active_count,signature)
SELECT p.target_id,s.module,s.container_pk,s.last_validated_at,s.last_source,s.active_count,s.signature
FROM portable.media_history_trusted s JOIN map_profiles p ON p.source_id=s.profile_id WHERE 1
ON CONFLICT(profile_id,module,container_pk) DO UPDATE SET
    last_validated_at=excluded.last_validated_at,last_source=excluded.last_source,
    active_count=excluded.active_count,signature=excluded.signature
WHERE julianday(excluded.last_validated_at)>julianday(media_history_trusted.last_validated_at);

INSERT INTO main.media_exclusions(profile_id,module,container_pk,media_pk,asset_key,created_at)
SELECT p.target_id,s.module,s.container_pk,s.media_pk,s.asset_key,s.created_at
FROM portable.media_exclusions s JOIN map_profiles p ON p.source_id=s.profile_id WHERE 1
ON CONFLICT(profile_id,module,container_pk,media_pk,asset_key) DO NOTHING;");
            // A profile that already has feed or reel state keeps its own anchors and backfill
            // flag. On insert, only the listed columns are copied and the rest take the table's
            // defaults.
            foreach (var state in new[] { "feed_profile_state", "reel_profile_state" })
                Run($@"INSERT INTO main.{state}(profile_id,anchor_1,anchor_2,anchor_3,download_backfill_completed,updated_at)
SELECT p.target_id,s.anchor_1,s.anchor_2,s.anchor_3,s.download_backfill_completed,s.updated_at
FROM portable.{state} s JOIN map_profiles p ON p.source_id=s.profile_id WHERE 1
ON CONFLICT(profile_id) DO NOTHING;");
            Run(@"INSERT INTO main.story_profile_state(profile_id,active_count,last_checked_at)
SELECT p.target_id,s.active_count,s.last_checked_at
FROM portable.story_profile_state s JOIN map_profiles p ON p.source_id=s.profile_id WHERE 1
ON CONFLICT(profile_id) DO UPDATE SET active_count=excluded.active_count,last_checked_at=excluded.last_checked_at
WHERE julianday(excluded.last_checked_at)>julianday(story_profile_state.last_checked_at);

INSERT INTO main.highlight_profile_state(profile_id,last_checked_at)
SELECT p.target_id,s.last_checked_at
FROM portable.highlight_profile_state s JOIN map_profiles p ON p.source_id=s.profile_id WHERE 1
ON CONFLICT(profile_id) DO UPDATE SET last_checked_at=excluded.last_checked_at
WHERE julianday(excluded.last_checked_at)>julianday(highlight_profile_state.last_checked_at);");
            // For each module, a download record is imported when its asset was mapped, or when
            // some skip in the copy refers to the same media_pk. Unmapped asset or profile ids
            // become 0, and origin_cleared is forced to 1 when no asset was mapped. An existing
            // live record for the media_pk wins. A skip is imported only when both profile and
            // asset map and the live download record for that media points at another module or
            // asset.
            foreach (var (module, asset) in new[] { ("Feed", "feed_assets"), ("Reels", "reel_assets"), ("Stories", "story_assets"), ("Highlights", "highlight_assets") })
                Run($@"INSERT INTO main.central_media_downloads(media_pk,module,asset_id,profile_id,username,download_path,downloaded_at,origin_cleared)
SELECT s.media_pk,s.module,COALESCE(a.target_id,0),COALESCE(p.target_id,0),
    COALESCE(d.username,s.username),NULL,s.downloaded_at,
    CASE WHEN a.target_id IS NULL THEN 1 ELSE s.origin_cleared END
FROM portable.central_media_downloads s LEFT JOIN map_profiles p ON p.source_id=s.profile_id
LEFT JOIN main.profiles d ON d.id=p.target_id LEFT JOIN map_{asset} a ON a.source_id=s.asset_id
WHERE s.module='{module}' AND (a.target_id IS NOT NULL OR EXISTS (
    SELECT 1 FROM portable.central_media_skips linked WHERE linked.media_pk=s.media_pk))
ON CONFLICT(media_pk) DO NOTHING;

INSERT INTO main.central_media_skips(module,asset_id,profile_id,container_pk,media_pk)
SELECT s.module,a.target_id,p.target_id,s.container_pk,s.media_pk
FROM portable.central_media_skips s JOIN map_profiles p ON p.source_id=s.profile_id
JOIN map_{asset} a ON a.source_id=s.asset_id JOIN main.central_media_downloads d ON d.media_pk=s.media_pk
WHERE s.module='{module}' AND (d.module<>s.module OR d.asset_id<>a.target_id)
ON CONFLICT(module,asset_id) DO NOTHING;");
        }
        // Adds folders whose name is not yet in the live database and leaves existing folders
        // unchanged. Sort order is the larger of the copied value and the live maximum plus the
        // row's position. Example: with a live maximum of 4, new folders with sort 0 and 7 get
        // MAX(0,5)=5 and MAX(7,6)=7.
        Run(@"INSERT INTO main.folders(name,sort_order,created_at,updated_at)
SELECT s.name, MAX(s.sort_order, (SELECT COALESCE(MAX(sort_order),-1) FROM main.folders)
          + ROW_NUMBER() OVER (ORDER BY s.sort_order,s.id)), s.created_at,s.updated_at
FROM portable.folders s
WHERE NOT EXISTS (SELECT 1 FROM main.folders d WHERE d.name=s.name)
ORDER BY s.sort_order,s.id;

CREATE TEMP TABLE map_profiles(source_id INTEGER PRIMARY KEY, target_id INTEGER NOT NULL);");
        // MergeProfiles fills map_profiles, so it must run before every later step that joins it.
        MergeProfiles(connection, transaction);
        // Format 2 archives skip profile options entirely. Format 1 merges them without default
        // ('all') options, and format 3 includes those.
        if (backupFormatVersion != 2) MergeProfileOptions(
            connection,
            transaction,
            backupFormatVersion >= 3);
        MergeMedia("feed_posts","profile_id","map_profiles","media_pk","shortcode taken_at media_type is_carousel caption is_pinned pin_state_known");
        MergeMedia("reels","profile_id","map_profiles","media_pk","shortcode taken_at caption is_pinned pin_state_known");
        MergeMedia("stories","profile_id","map_profiles","story_pk","taken_at expiring_at media_type last_seen_at");
        MergeMedia("highlights","profile_id","map_profiles","highlight_pk","title latest_media_pk media_count last_seen_at scan_complete detail_incomplete listing_count received_count anchor_1 anchor_2 anchor_3");
        // highlight_items joins map_highlights from the line above, and each asset merge joins its
        // parent's map, so these calls must keep this order.
        MergeMedia("highlight_items","highlight_id","map_highlights","media_pk","taken_at media_type position last_seen_at");
        MergeAssets("feed_assets","feed_post_id","map_feed_posts","position type width height");
        MergeAssets("reel_assets","reel_id","map_reels","position type width height");
        MergeAssets("story_assets","story_id","map_stories","type width height bandwidth");
        MergeAssets("highlight_assets","highlight_item_id","map_highlight_items","type width height bandwidth");
        MergeHistory();
        // Checks the live schema after all inserts. Any returned row means an imported reference
        // lacks a parent, and the throw prevents the commit.
        using (var check = connection.CreateCommand()) { check.Transaction = transaction; check.CommandText="PRAGMA main.foreign_key_check;"; using var reader=check.ExecuteReader(); if (reader.Read()) throw new InvalidOperationException("A importação gerou relacionamentos inválidos."); }
        transaction.Commit();
        _afterDatabaseReplace?.Invoke();
    }

    /// <summary>
    /// Decides for each mapped profile whether the copy's new-content options replace the live
    /// ones, then swaps the option rows. Each view gives a profile a mode: baseline, pending, the
    /// initial download mode, or all. It also gives a reference time, the first present of movement
    /// start, pending request, registration time and profile creation.
    /// </summary>
    private static void MergeProfileOptions(
        SqliteConnection connection, SqliteTransaction transaction, bool includesDefaultOptions)
    {
        foreach (var schema in new[] { "main", "portable" })
        {
            Execute(connection, transaction, $@"CREATE TEMP VIEW options_{schema} AS
SELECT p.id,
    CASE WHEN b.profile_id IS NOT NULL THEN 'baseline'
         WHEN n.profile_id IS NOT NULL THEN 'pending'
         WHEN i.profile_id IS NOT NULL THEN i.mode ELSE 'all' END AS mode,
    COALESCE(b.started_at_unix, unixepoch(n.requested_at_utc), i.registered_at,
        unixepoch(p.created_at)) AS reference_at
FROM {schema}.profiles p
LEFT JOIN {schema}.profile_new_movements b ON b.profile_id=p.id
LEFT JOIN {schema}.profile_new_movements_pending n ON n.profile_id=p.id
LEFT JOIN {schema}.profile_initial_downloads i ON i.profile_id=p.id;");
        }
        // The copy wins when its reference time is later, when the times are equal with copy
        // baseline against live pending, or when the live mode is all, the copy's is not, and the
        // times are equal or both NULL (IS). Example: copy pending at 200 against live all at 100
        // wins. When several portable profiles map to one live profile, ROW_NUMBER keeps the
        // latest reference, then baseline, then the lowest source id. For winners with mode all,
        // created_at is copied, because created_at is then their reference time. The child rows
        // for selections, seen items and initial ids attach only where the live parent row equals
        // the copy's.
        Execute(connection, transaction, $@"CREATE TEMP TABLE replace_profile_options AS
SELECT source_id,target_id FROM (
    SELECT m.source_id,m.target_id,
        ROW_NUMBER() OVER (PARTITION BY m.target_id ORDER BY
            s.reference_at DESC,s.mode='baseline' DESC,m.source_id) AS priority
    FROM map_profiles m
    JOIN options_portable s ON s.id=m.source_id
    JOIN options_main d ON d.id=m.target_id
    WHERE (s.mode<>'all' OR {(includesDefaultOptions ? 1 : 0)}=1) AND (
        (s.reference_at IS NOT NULL AND (d.reference_at IS NULL OR s.reference_at>d.reference_at))
        OR (s.reference_at=d.reference_at AND s.mode='baseline' AND d.mode='pending')
        OR (s.reference_at IS d.reference_at AND s.mode<>'all' AND d.mode='all'))
) WHERE priority=1;

UPDATE main.profiles SET created_at=(
    SELECT s.created_at FROM replace_profile_options m
    JOIN portable.profiles s ON s.id=m.source_id WHERE m.target_id=profiles.id)
WHERE id IN (SELECT m.target_id FROM replace_profile_options m
             JOIN options_portable s ON s.id=m.source_id WHERE s.mode='all');

DELETE FROM main.profile_initial_selections WHERE profile_id IN (SELECT target_id FROM replace_profile_options);
DELETE FROM main.profile_initial_downloads WHERE profile_id IN (SELECT target_id FROM replace_profile_options);
DELETE FROM main.profile_new_movements_pending WHERE profile_id IN (SELECT target_id FROM replace_profile_options);
DELETE FROM main.profile_new_movements_seen WHERE profile_id IN (SELECT target_id FROM replace_profile_options);
DELETE FROM main.profile_new_movements_initial_ids WHERE profile_id IN (SELECT target_id FROM replace_profile_options);
DELETE FROM main.profile_new_movements WHERE profile_id IN (SELECT target_id FROM replace_profile_options);

INSERT INTO main.profile_initial_downloads(profile_id,mode,amount,registered_at)
SELECT m.target_id,s.mode,s.amount,s.registered_at
FROM portable.profile_initial_downloads s JOIN replace_profile_options m ON m.source_id=s.profile_id;

INSERT INTO main.profile_new_movements_pending(profile_id,requested_at_utc)
SELECT m.target_id,s.requested_at_utc
FROM portable.profile_new_movements_pending s JOIN replace_profile_options m ON m.source_id=s.profile_id;

INSERT INTO main.profile_new_movements(profile_id,started_at_unix,completed_at_utc)
SELECT m.target_id,s.started_at_unix,s.completed_at_utc
FROM portable.profile_new_movements s JOIN replace_profile_options m ON m.source_id=s.profile_id;

INSERT INTO main.profile_initial_selections(profile_id,module,selection_json)
SELECT m.target_id,s.module,s.selection_json
FROM portable.profile_initial_selections s
JOIN map_profiles m ON m.source_id=s.profile_id
JOIN portable.profile_initial_downloads a ON a.profile_id=s.profile_id
JOIN main.profile_initial_downloads d ON d.profile_id=m.target_id
    AND d.registered_at=a.registered_at AND d.mode=a.mode AND d.amount=a.amount
WHERE 1 ON CONFLICT(profile_id,module) DO NOTHING;

INSERT INTO main.profile_new_movements_seen(profile_id,module,container_pk,media_pk,ordinal)
SELECT m.target_id,s.module,s.container_pk,s.media_pk,s.ordinal
FROM portable.profile_new_movements_seen s
JOIN map_profiles m ON m.source_id=s.profile_id
JOIN portable.profile_new_movements a ON a.profile_id=s.profile_id
JOIN main.profile_new_movements d ON d.profile_id=m.target_id AND d.started_at_unix=a.started_at_unix
WHERE 1 ON CONFLICT(profile_id,module,container_pk,media_pk) DO NOTHING;

INSERT INTO main.profile_new_movements_initial_ids(profile_id,media_pk)
SELECT m.target_id,s.media_pk
FROM portable.profile_new_movements_initial_ids s
JOIN map_profiles m ON m.source_id=s.profile_id
JOIN portable.profile_new_movements a ON a.profile_id=s.profile_id
JOIN main.profile_new_movements d ON d.profile_id=m.target_id AND d.started_at_unix=a.started_at_unix
WHERE 1 ON CONFLICT(profile_id,media_pk) DO NOTHING;");
    }

    /// <summary>
    /// Walks portable profiles, those with an instagram_pk first, then by sort order and id. It
    /// looks up a live match, inserts or updates it, and records the pair in map_profiles. A live
    /// profile matches on equal instagram_pk, or on a username equal ignoring case when either side
    /// lacks a pk. A pk match ranks first, then a monitored profile, then the lowest id.
    /// </summary>
    private static void MergeProfiles(SqliteConnection connection, SqliteTransaction transaction)
    {
        using var sourceCommand = connection.CreateCommand();
        sourceCommand.Transaction = transaction;
        // d.id is the live folder whose name equals the portable profile's folder name. It is NULL
        // when the profile has no folder or no such live folder exists.
        sourceCommand.CommandText = @"SELECT s.id,s.instagram_pk,s.username,d.id,s.sort_order
FROM portable.profiles s
LEFT JOIN portable.folders f ON f.id=s.folder_id
LEFT JOIN main.folders d ON d.name=f.name
ORDER BY s.instagram_pk IS NULL,s.sort_order,s.id;";
        using var targetCommand = connection.CreateCommand();
        targetCommand.Transaction = transaction;
        targetCommand.CommandText = @"SELECT id FROM main.profiles
WHERE instagram_pk=$pk
    OR (username=$username COLLATE NOCASE AND (instagram_pk IS NULL OR $pk IS NULL))
ORDER BY COALESCE(instagram_pk=$pk,0) DESC,is_monitored DESC,id LIMIT 1;";
        var targetPk = targetCommand.Parameters.Add("$pk", SqliteType.Text);
        var targetUser = targetCommand.Parameters.Add("$username", SqliteType.Text);
        using var insertCommand = connection.CreateCommand();
        insertCommand.Transaction = transaction;
        // The INSERT copies the profile only when $target is NULL, and the UPDATE changes the
        // match only when $target is set, so each run does exactly one of them. Both leave the
        // profile monitored. An unmonitored match moves to the copy's folder and sort position,
        // while a monitored one keeps its place. Example: copied sort 2 in a folder whose live
        // maximum is 5 becomes MAX(2,6)=6. The map row uses last_insert_rowid() only when nothing
        // matched.
        insertCommand.CommandText = @"INSERT INTO main.profiles(instagram_pk,username,folder_id,sort_order,created_at,updated_at,
    identity_verified,previous_username,is_private,profile_status,last_updated_at,is_monitored)
SELECT instagram_pk,username,$folder,
    MAX($sort,(SELECT COALESCE(MAX(sort_order),-1)+1 FROM main.profiles WHERE folder_id IS $folder)),
    created_at,updated_at,identity_verified,previous_username,is_private,profile_status,last_updated_at,1
FROM portable.profiles WHERE id=$source AND $target IS NULL;

UPDATE main.profiles SET
    instagram_pk=COALESCE(instagram_pk,(SELECT instagram_pk FROM portable.profiles WHERE id=$source)),
    identity_verified=MAX(identity_verified,(SELECT identity_verified FROM portable.profiles WHERE id=$source)),
    last_updated_at=COALESCE(
        CASE WHEN last_updated_at IS NULL OR julianday(last_updated_at)<julianday(
            (SELECT last_updated_at FROM portable.profiles WHERE id=$source))
        THEN (SELECT last_updated_at FROM portable.profiles WHERE id=$source) END,
        last_updated_at),
    sort_order=CASE WHEN is_monitored=0 THEN
        MAX($sort,(SELECT COALESCE(MAX(sort_order),-1)+1 FROM main.profiles WHERE folder_id IS $folder AND id<>$target))
        ELSE sort_order END,
    folder_id=CASE WHEN is_monitored=0 THEN $folder ELSE folder_id END,
    is_monitored=1
WHERE id=$target;

INSERT INTO map_profiles VALUES($source,COALESCE($target,last_insert_rowid()));";
        var sourceId = insertCommand.Parameters.Add("$source", SqliteType.Integer);
        var targetId = insertCommand.Parameters.Add("$target", SqliteType.Integer);
        var folder = insertCommand.Parameters.Add("$folder", SqliteType.Integer);
        var sort = insertCommand.Parameters.Add("$sort", SqliteType.Integer);
        using var reader = sourceCommand.ExecuteReader();
        while (reader.Read())
        {
            sourceId.Value = reader.GetInt64(0);
            // GetValue keeps a missing pk as DBNull, which the lookup's '$pk IS NULL' branch
            // relies on.
            targetPk.Value = reader.GetValue(1);
            targetUser.Value = reader.GetString(2);
            folder.Value = reader.GetValue(3);
            sort.Value = reader.GetInt64(4);
            // ExecuteScalar returns null when nothing matches, so DBNull is bound to pass SQL
            // NULL. The lookup runs inside the transaction and sees profiles inserted for earlier
            // rows, so two portable rows with the same pk end up on one live profile.
            targetId.Value = targetCommand.ExecuteScalar() ?? DBNull.Value;
            insertCommand.ExecuteNonQuery();
        }
    }
}
