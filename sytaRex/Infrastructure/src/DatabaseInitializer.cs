/*
 * Brings a SQLite database file up to the schema the program expects by applying numbered
 * migrations, and records each applied step as a row in schema_migrations. Initialize opens one
 * unpooled connection and creates the bookkeeping table. It then asks MigrationExists about each
 * version in ascending order and applies a step only when that version's row is absent. Nearly
 * every step runs its DDL and the insert of its own version row inside one transaction, so a step
 * either lands together with its marker or leaves nothing behind and runs again on the next call.
 * TableExists, ColumnExists and GetSequence are read helpers for the steps that must adapt to
 * whatever tables and counters already exist.
 */
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class DatabaseInitializer
{
    /// <summary>
    /// Kept exactly as the caller passed it and may be relative; Initialize resolves it against the
    /// process's current directory each time it runs, so the same relative value can point to
    /// different files if that directory changes.
    /// </summary>
    private readonly string _databasePath;
    public DatabaseInitializer(string databasePath) => _databasePath = databasePath;

    public void Initialize()
    {
        // Resolving first gives GetDirectoryName an absolute path, so a bare file name such as
        // "app.db" yields the current directory rather than an empty string that CreateDirectory
        // would reject.
        var path = Path.GetFullPath(_databasePath);
        // CreateDirectory does nothing for a folder that already exists and creates every absent
        // parent otherwise. The throw covers a path with no directory part, such as a filesystem
        // root, for which GetDirectoryName returns null.
        Directory.CreateDirectory(Path.GetDirectoryName(path) ?? throw new InvalidOperationException("Não foi possível determinar o diretório do banco de dados."));

        // With pooling off, disposing the connection at the end of Initialize really closes the
        // file instead of parking the handle in a pool.
        using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
        // Opening creates the database file when it does not exist yet, so a first run starts from
        // an empty schema and applies every step below.
        connection.Open();

        using var command = connection.CreateCommand();
        // foreign_keys holds only for this connection and is needed so the ON DELETE actions of
        // later steps take effect while migrating; journal_mode = WAL is stored in the file and
        // persists for later connections. INSERT OR IGNORE makes the version 1 marker idempotent:
        // on an existing database the old row and its original applied_at are kept.
        command.CommandText = """
PRAGMA foreign_keys = ON;
PRAGMA journal_mode = WAL;

CREATE TABLE IF NOT EXISTS schema_migrations (
    version INTEGER PRIMARY KEY,
    applied_at TEXT NOT NULL
);

INSERT OR IGNORE INTO schema_migrations (version, applied_at)
VALUES (1, $appliedAt);
""";
        // applied_at is written as round-trip ISO 8601 text in UTC ("O" format), the same format
        // every later step uses for its marker.
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();

        // Each check is a fresh query against schema_migrations. A step that throws ends
        // Initialize with that exception and leaves every later version unapplied; its transaction
        // is disposed without commit, so its changes and marker roll back and the next call
        // resumes at the same step. The chain covers versions 2 through 15 and then continues at
        // 17.
        if (!MigrationExists(connection, 2)) ApplyMigration2(connection);
        if (!MigrationExists(connection, 3)) ApplyMigration3(connection);
        if (!MigrationExists(connection, 4)) ApplyMigration4(connection);
        if (!MigrationExists(connection, 5)) ApplyMigration5(connection);
        if (!MigrationExists(connection, 6)) ApplyMigration6(connection);
        if (!MigrationExists(connection, 7)) ApplyMigration7(connection);
        if (!MigrationExists(connection, 8)) ApplyMigration8(connection);
        if (!MigrationExists(connection, 9)) ApplyMigration9(connection);
        if (!MigrationExists(connection, 10)) ApplyMigration10(connection);
        if (!MigrationExists(connection, 11)) ApplyMigration11(connection);
        if (!MigrationExists(connection, 12)) ApplyMigration12(connection);
        if (!MigrationExists(connection, 13)) ApplyMigration13(connection);
        if (!MigrationExists(connection, 14)) ApplyMigration14(connection);
        if (!MigrationExists(connection, 15)) ApplyMigration15(connection);
        // Version 17 copies columns added by versions 6 and 12, so it has to run after both, which
        // this order guarantees.
        if (!MigrationExists(connection, 17)) ApplyMigration17(connection);
        if (!MigrationExists(connection, 18)) ApplyMigration18(connection);
        if (!MigrationExists(connection, 19)) ApplyMigration19(connection);
        if (!MigrationExists(connection, 20)) ApplyMigration20(connection);
        if (!MigrationExists(connection, 21)) ApplyMigration21(connection);
        if (!MigrationExists(connection, 22)) ApplyMigration22(connection);
        if (!MigrationExists(connection, 23)) ApplyMigration23(connection);
        if (!MigrationExists(connection, 24)) ApplyMigration24(connection);
        if (!MigrationExists(connection, 25)) ApplyMigration25(connection);
        if (!MigrationExists(connection, 26)) ApplyMigration26(connection);
        if (!MigrationExists(connection, 27)) ApplyMigration27(connection);
        // From here on the steps are written inline instead of as separate methods, but keep the
        // same shape: begin a transaction, run the DDL plus the version insert as one batch,
        // commit.
        if (!MigrationExists(connection, 28))
        {
            // Declaring tx inside the block scopes it to this step, so it is disposed before the
            // next check; an exception before Commit leaves the step rolled back.
            using var tx = connection.BeginTransaction();
            using var pending = connection.CreateCommand();
            pending.Transaction = tx;
            // Deleting a feed post cascades to its pending rows. The composite key allows one row
            // per position within a post, and asset_id may stay null while type is required.
            pending.CommandText = """
CREATE TABLE feed_pending_assets (
    feed_post_id INTEGER NOT NULL REFERENCES feed_posts(id) ON DELETE CASCADE,
    position INTEGER NOT NULL, asset_id TEXT NULL, type TEXT NOT NULL,
    PRIMARY KEY(feed_post_id,position)
);
INSERT INTO schema_migrations(version,applied_at) VALUES(28,$now);
""";
            pending.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            pending.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 29))
        {
            using var tx = connection.BeginTransaction();
            using var plan = connection.CreateCommand();
            plan.Transaction = tx;
            // Adds the same nullable column to all four asset tables, so existing rows read null;
            // because the whole batch runs in one transaction, a failure on any table rolls back
            // all four additions and the marker.
            plan.CommandText = """
ALTER TABLE feed_assets ADD COLUMN video_plan_json TEXT NULL;
ALTER TABLE reel_assets ADD COLUMN video_plan_json TEXT NULL;
ALTER TABLE story_assets ADD COLUMN video_plan_json TEXT NULL;
ALTER TABLE highlight_assets ADD COLUMN video_plan_json TEXT NULL;
INSERT INTO schema_migrations(version,applied_at) VALUES(29,$now);
""";
            plan.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            plan.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 30))
        {
            using var tx = connection.BeginTransaction();
            using var overlap = connection.CreateCommand();
            overlap.Transaction = tx;
            // The CHECK accepts only the exact strings 'Feed' and 'Reels', so 'feed' or any other
            // module is rejected; the key allows one state row per profile and module, and
            // deleting the profile removes both.
            overlap.CommandText = """
CREATE TABLE feed_reels_overlap (
    profile_id INTEGER NOT NULL REFERENCES profiles(id) ON DELETE CASCADE,
    module TEXT NOT NULL CHECK(module IN ('Feed','Reels')),
    state_json TEXT NOT NULL,
    PRIMARY KEY(profile_id,module)
);
INSERT INTO schema_migrations(version,applied_at) VALUES(30,$now);
""";
            overlap.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            overlap.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 31))
        {
            using var tx = connection.BeginTransaction();
            using var duplicates = connection.CreateCommand();
            duplicates.Transaction = tx;
            // The partial indexes hold only rows whose status is 'downloaded', matching the WHERE
            // of each branch of the view. The view prefixes ids with their module, so feed asset 7
            // appears as 'feed:7' and cannot collide with 'reel:7'; story and highlight rows
            // report position 0, and highlight rows reach profile_id through highlight_items and
            // then highlights. discarded_id as primary key allows one decision per discarded id.
            duplicates.CommandText = """
CREATE TABLE duplicate_media_decisions (
    discarded_id TEXT NOT NULL PRIMARY KEY, kept_id TEXT NOT NULL,
    recorded_path TEXT NOT NULL, decided_at TEXT NOT NULL
);
CREATE INDEX ix_duplicate_feed ON feed_assets(feed_post_id, position) WHERE download_status='downloaded';
CREATE INDEX ix_duplicate_reel ON reel_assets(reel_id, position) WHERE download_status='downloaded';
CREATE INDEX ix_duplicate_story ON story_assets(story_id) WHERE download_status='downloaded';
CREATE INDEX ix_duplicate_highlight ON highlight_assets(highlight_item_id) WHERE download_status='downloaded';
CREATE INDEX ix_duplicate_legacy ON legacy_media_history(module, profile_id, shortcode, asset_index, media_pk)
    WHERE was_downloaded=1;
CREATE VIEW duplicate_download_history AS
    SELECT 'feed:' || a.id id, p.profile_id, 'feed' module, p.shortcode identity,
           a.position, a.download_path path, a.file_size size
    FROM feed_assets a JOIN feed_posts p ON p.id=a.feed_post_id WHERE a.download_status='downloaded'
    UNION ALL
    SELECT 'reel:' || a.id, p.profile_id, 'reel', p.shortcode, a.position, a.download_path, a.file_size
    FROM reel_assets a JOIN reels p ON p.id=a.reel_id WHERE a.download_status='downloaded'
    UNION ALL
    SELECT 'story:' || a.id, p.profile_id, 'story', p.story_pk, 0, a.download_path, a.file_size
    FROM story_assets a JOIN stories p ON p.id=a.story_id WHERE a.download_status='downloaded'
    UNION ALL
    SELECT 'highlight:' || a.id, h.profile_id, 'highlight', p.media_pk, 0, a.download_path, a.file_size
    FROM highlight_assets a JOIN highlight_items p ON p.id=a.highlight_item_id
        JOIN highlights h ON h.id=p.highlight_id WHERE a.download_status='downloaded';
INSERT INTO schema_migrations(version,applied_at) VALUES(31,$now);
""";
            duplicates.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            duplicates.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 32))
        {
            using var tx = connection.BeginTransaction();
            using var outcome = connection.CreateCommand();
            outcome.Transaction = tx;
            // A NOT NULL column added to an existing table needs a default, so every decision
            // recorded before this step reads as 'deleted'; later writes are limited to the three
            // listed outcomes.
            outcome.CommandText = """
ALTER TABLE duplicate_media_decisions ADD COLUMN outcome TEXT NOT NULL DEFAULT 'deleted'
    CHECK(outcome IN ('deleted','notFound','noPath'));
INSERT INTO schema_migrations(version,applied_at) VALUES(32,$now);
""";
            outcome.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            outcome.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 33))
        {
            using var tx = connection.BeginTransaction();
            // Migrate receives the open transaction, and the version 33 row is inserted in that
            // same transaction afterward, so the marker is committed only when Migrate returns
            // without throwing.
            CentralMediaDownloads.Migrate(connection, tx);
            using var central = connection.CreateCommand();
            central.Transaction = tx;
            central.CommandText = "INSERT INTO schema_migrations(version,applied_at) VALUES(33,$now);";
            central.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            central.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 34))
        {
            using var tx = connection.BeginTransaction();
            using var initial = connection.CreateCommand();
            initial.Transaction = tx;
            // Deleting a profile cascades to its initial-download row, which in turn cascades to
            // its selections; a selection can be inserted only for a profile that already has an
            // initial-download row. amount accepts zero but rejects negatives, mode accepts only
            // 'count' or 'hours', and WITHOUT ROWID stores selections clustered by their composite
            // key.
            initial.CommandText = """
CREATE TABLE profile_initial_downloads (
    profile_id INTEGER PRIMARY KEY REFERENCES profiles(id) ON DELETE CASCADE,
    mode TEXT NOT NULL CHECK(mode IN ('count','hours')),
    amount INTEGER NOT NULL CHECK(amount>=0),
    registered_at INTEGER NOT NULL
);
CREATE TABLE profile_initial_selections (
    profile_id INTEGER NOT NULL REFERENCES profile_initial_downloads(profile_id) ON DELETE CASCADE,
    module TEXT NOT NULL, selection_json TEXT NOT NULL,
    PRIMARY KEY(profile_id,module)
) WITHOUT ROWID;
INSERT INTO schema_migrations(version,applied_at) VALUES(34,$now);
""";
            initial.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            initial.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 35))
        {
            using var tx = connection.BeginTransaction();
            using var summary = connection.CreateCommand();
            summary.Transaction = tx;
            // profile_id is the primary key, so each profile holds one summary; a writer must
            // replace or update that row, because a second insert for the same profile fails.
            summary.CommandText = """
CREATE TABLE profile_update_summaries (
    profile_id INTEGER PRIMARY KEY REFERENCES profiles(id) ON DELETE CASCADE,
    started_at TEXT NOT NULL,
    summary_json TEXT NOT NULL
);
INSERT INTO schema_migrations(version,applied_at) VALUES(35,$now);
""";
            summary.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            summary.ExecuteNonQuery();
            tx.Commit();
        }
        if (!MigrationExists(connection, 36))
        {
            // The automatic pause records its row under module 'Execução', which the CHECK of 21
            // refused. SQLite cannot alter a CHECK, so the table is rebuilt with its rows, ids and
            // AUTOINCREMENT sequence.
            using var tx = connection.BeginTransaction();
            using var rebuild = connection.CreateCommand();
            rebuild.Transaction = tx;
            // The sqlite_sequence row is copied before the data, so the new table starts from the
            // old counter; copying rows with explicit ids then raises it only if some id is
            // higher. For example, an old counter of 40 with highest surviving id 35 stays 40, and
            // the next error gets id 41. INSERT ... SELECT * depends on this table listing columns
            // in the same order as version 21's. Dropping the old table drops its index too, so
            // the index is recreated under the same name after the rename.
            rebuild.CommandText = """
CREATE TABLE profile_execution_errors_new (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    module TEXT NOT NULL CHECK (module IN ('GetProfile','Feed','Reels','Stories','Highlights','Download','Execução')),
    error_code TEXT NOT NULL,
    message TEXT NOT NULL,
    diagnostic TEXT NULL,
    http_status INTEGER NULL,
    request TEXT NULL,
    created_at TEXT NOT NULL,
    acknowledged_at TEXT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
INSERT INTO sqlite_sequence(name,seq)
    SELECT 'profile_execution_errors_new',seq FROM sqlite_sequence WHERE name='profile_execution_errors';
INSERT INTO profile_execution_errors_new SELECT * FROM profile_execution_errors;
DROP TABLE profile_execution_errors;
ALTER TABLE profile_execution_errors_new RENAME TO profile_execution_errors;
CREATE INDEX ix_profile_execution_errors_active
    ON profile_execution_errors(acknowledged_at, created_at, id);
INSERT INTO schema_migrations(version,applied_at) VALUES(36,$now);
""";
            rebuild.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            rebuild.ExecuteNonQuery();
            tx.Commit();
        }
    }

    /// <summary>
    /// Equals the highest version the chain applies; it must be raised whenever a new step is
    /// appended to Initialize.
    /// </summary>
    public const long CurrentSchemaVersion = 36;

    /// <summary>
    /// All four tables cascade from profiles, and staged rows also go with their run. COLLATE
    /// BINARY makes the pk columns compare byte for byte, so 'AbC' and 'abc' are separate keys. The
    /// runs index sorts each profile, module and container scope newest first, and cursors_json
    /// starts as an empty JSON array.
    /// </summary>
    private static void ApplyMigration27(SqliteConnection connection)
    {
        using var tx = connection.BeginTransaction();
        using var c = connection.CreateCommand();
        c.Transaction = tx;
        c.CommandText = """
CREATE TABLE media_history_known (
    profile_id INTEGER NOT NULL REFERENCES profiles(id) ON DELETE CASCADE,
    module TEXT NOT NULL, container_pk TEXT COLLATE BINARY NOT NULL,
    media_pk TEXT COLLATE BINARY NOT NULL, taken_at INTEGER NULL,
    first_confirmed_at TEXT NOT NULL, last_confirmed_at TEXT NOT NULL,
    PRIMARY KEY(profile_id,module,container_pk,media_pk)
);
CREATE TABLE media_history_trusted (
    profile_id INTEGER NOT NULL REFERENCES profiles(id) ON DELETE CASCADE,
    module TEXT NOT NULL, container_pk TEXT COLLATE BINARY NOT NULL,
    last_validated_at TEXT NOT NULL, last_source TEXT NOT NULL,
    active_count INTEGER NULL, signature TEXT NULL,
    PRIMARY KEY(profile_id,module,container_pk)
);
CREATE TABLE media_history_runs (
    run_id TEXT PRIMARY KEY, profile_id INTEGER NOT NULL REFERENCES profiles(id) ON DELETE CASCADE,
    module TEXT NOT NULL, container_pk TEXT COLLATE BINARY NOT NULL,
    source TEXT NULL, cursor TEXT NULL, status TEXT NOT NULL,
    pages_processed INTEGER NOT NULL, started_at_root INTEGER NOT NULL,
    completion_reason TEXT NULL, cursors_json TEXT NOT NULL DEFAULT '[]',
    created_at TEXT NOT NULL
);
CREATE INDEX ix_media_history_runs_scope ON media_history_runs(profile_id,module,container_pk,created_at DESC);
CREATE TABLE media_history_staged (
    run_id TEXT NOT NULL REFERENCES media_history_runs(run_id) ON DELETE CASCADE,
    media_pk TEXT COLLATE BINARY NOT NULL, taken_at INTEGER NULL,
    PRIMARY KEY(run_id,media_pk)
);
INSERT INTO schema_migrations(version,applied_at) VALUES(27,$now);
""";
        c.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        c.ExecuteNonQuery();
        tx.Commit();
    }
    /// <summary>
    /// It runs without a transaction, which is how Initialize calls it between steps; each call
    /// sees the markers committed by the steps before it.
    /// </summary>
    private static bool MigrationExists(SqliteConnection connection, long version)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM schema_migrations WHERE version = $version;";
        command.Parameters.AddWithValue("$version", version);
        // COUNT(*) always yields one row holding a long, so any positive count means the version
        // is recorded and duplicate rows cannot occur because version is the primary key; the null
        // fallback only guards the cast.
        return (long)(command.ExecuteScalar() ?? 0L) > 0;
    }

    /// <summary>
    /// Deleting a folder sets folder_id to null on its profiles instead of deleting them. At this
    /// version instagram_pk is required and unique; version 17 later relaxes it to nullable.
    /// </summary>
    private static void ApplyMigration2(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
CREATE TABLE folders (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    name TEXT NOT NULL UNIQUE,
    sort_order INTEGER NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL
);

CREATE TABLE profiles (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    instagram_pk TEXT NOT NULL UNIQUE,
    username TEXT NOT NULL,
    folder_id INTEGER NULL,
    sort_order INTEGER NOT NULL,
    avatar_cache_key TEXT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    FOREIGN KEY (folder_id) REFERENCES folders(id) ON DELETE SET NULL
);

CREATE INDEX ix_profiles_folder_sort
    ON profiles(folder_id, sort_order);

INSERT INTO schema_migrations (version, applied_at)
VALUES (2, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// CHECK (id = 1) limits execution_checkpoint to a single row. Items cascade away with the
    /// checkpoint, but RESTRICT blocks deleting a profile that a checkpoint still lists, and the
    /// unique index stops one profile from appearing twice in a checkpoint even at different
    /// positions.
    /// </summary>
    private static void ApplyMigration3(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
CREATE TABLE execution_checkpoint (
    id INTEGER PRIMARY KEY CHECK (id = 1),
    mode TEXT NOT NULL,
    state TEXT NOT NULL,
    next_index INTEGER NOT NULL,
    total INTEGER NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL
);

CREATE TABLE execution_checkpoint_items (
    checkpoint_id INTEGER NOT NULL,
    position INTEGER NOT NULL,
    profile_id INTEGER NOT NULL,
    instagram_pk TEXT NOT NULL,
    username TEXT NOT NULL,
    folder_id INTEGER NULL,
    PRIMARY KEY (checkpoint_id, position),
    FOREIGN KEY (checkpoint_id) REFERENCES execution_checkpoint(id) ON DELETE CASCADE,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE RESTRICT
);

CREATE UNIQUE INDEX ux_execution_checkpoint_items_profile
    ON execution_checkpoint_items(checkpoint_id, profile_id);

INSERT INTO schema_migrations (version, applied_at)
VALUES (3, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// icc_account_state is seeded with its only allowed row, id 1, holding no active account.
    /// Deleting the active account sets that pointer to null, and deleting any account removes its
    /// secrets row. The unique index on instagram_pk still admits many rows with a null pk, since
    /// SQLite treats nulls as distinct in unique indexes.
    /// </summary>
    private static void ApplyMigration4(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
CREATE TABLE icc_accounts (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    label TEXT NOT NULL,
    username TEXT NULL,
    instagram_pk TEXT NULL,
    status TEXT NOT NULL CHECK (
        status IN ('not_connected', 'connected', 'session_expired')
    ),
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    last_connected_at TEXT NULL
);

CREATE UNIQUE INDEX ux_icc_accounts_instagram_pk
    ON icc_accounts(instagram_pk);

CREATE TABLE icc_account_state (
    id INTEGER PRIMARY KEY CHECK (id = 1),
    active_account_id INTEGER NULL,
    FOREIGN KEY (active_account_id)
        REFERENCES icc_accounts(id) ON DELETE SET NULL
);

INSERT INTO icc_account_state (id, active_account_id)
VALUES (1, NULL);

CREATE TABLE icc_account_secrets (
    account_id INTEGER PRIMARY KEY,
    protected_payload BLOB NOT NULL,
    updated_at TEXT NOT NULL,
    FOREIGN KEY (account_id)
        REFERENCES icc_accounts(id) ON DELETE CASCADE
);

INSERT INTO schema_migrations (version, applied_at)
VALUES (4, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Removes the column in place; the rows keep every other column and their ids.
    /// </summary>
    private static void ApplyMigration5(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
ALTER TABLE icc_accounts DROP COLUMN label;

INSERT INTO schema_migrations (version, applied_at)
VALUES (5, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// The two NOT NULL columns need defaults, so existing profiles read identity_verified 0 and
    /// profile_status 'unresolved'; the other five start null.
    /// </summary>
    private static void ApplyMigration6(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
ALTER TABLE profiles ADD COLUMN identity_verified INTEGER NOT NULL DEFAULT 0;
ALTER TABLE profiles ADD COLUMN previous_username TEXT NULL;
ALTER TABLE profiles ADD COLUMN is_private INTEGER NULL;
ALTER TABLE profiles ADD COLUMN profile_status TEXT NOT NULL DEFAULT 'unresolved';
ALTER TABLE profiles ADD COLUMN avatar_url TEXT NULL;
ALTER TABLE profiles ADD COLUMN last_updated_at TEXT NULL;
ALTER TABLE profiles ADD COLUMN last_error_code TEXT NULL;

INSERT INTO schema_migrations (version, applied_at)
VALUES (6, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration7(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // A post is stored once per profile and media_pk, and an asset once per post and asset_id.
        // Deleting a profile cascades to its posts, then to their assets, and to its state and
        // cursor rows. source accepts null or one of two values, and the cursor table's key stores
        // a given cursor at most once per profile.
        command.CommandText = """
CREATE TABLE feed_posts (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    media_pk TEXT NOT NULL,
    shortcode TEXT NOT NULL,
    taken_at INTEGER NOT NULL,
    media_type TEXT NOT NULL CHECK (media_type IN ('image', 'video', 'carousel')),
    is_carousel INTEGER NOT NULL,
    caption TEXT NULL,
    is_pinned INTEGER NOT NULL,
    pin_state_known INTEGER NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(profile_id, media_pk),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE INDEX ix_feed_posts_profile_taken
    ON feed_posts(profile_id, taken_at DESC, id DESC);

CREATE TABLE feed_assets (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    feed_post_id INTEGER NOT NULL,
    asset_id TEXT NOT NULL,
    position INTEGER NOT NULL,
    type TEXT NOT NULL CHECK (type IN ('image', 'video')),
    url TEXT NOT NULL,
    width INTEGER NULL,
    height INTEGER NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(feed_post_id, asset_id),
    FOREIGN KEY (feed_post_id) REFERENCES feed_posts(id) ON DELETE CASCADE
);

CREATE TABLE feed_profile_state (
    profile_id INTEGER PRIMARY KEY,
    next_cursor TEXT NULL,
    source TEXT NULL CHECK (source IS NULL OR source IN ('graphql', 'mobile')),
    scan_in_progress INTEGER NOT NULL DEFAULT 0,
    anchor_1 TEXT NULL,
    anchor_2 TEXT NULL,
    anchor_3 TEXT NULL,
    candidate_1 TEXT NULL,
    candidate_2 TEXT NULL,
    candidate_3 TEXT NULL,
    anchor_match_index INTEGER NOT NULL DEFAULT 0,
    pages_processed INTEGER NOT NULL DEFAULT 0,
    updated_at TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE TABLE feed_scan_cursors (
    profile_id INTEGER NOT NULL,
    cursor TEXT NOT NULL,
    PRIMARY KEY (profile_id, cursor),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

INSERT INTO schema_migrations (version, applied_at)
VALUES (7, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration8(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // The download directory setting takes the value of AppPaths.DefaultDownloadDirectory at
        // the moment this step runs; later changes to that default do not alter the stored row.
        // Existing feed assets read status 'pending' and existing feed state rows read
        // download_backfill_completed 0.
        command.CommandText = """
CREATE TABLE app_settings (
    key TEXT PRIMARY KEY,
    value TEXT NOT NULL,
    updated_at TEXT NOT NULL
);

INSERT INTO app_settings (key, value, updated_at)
VALUES ('download_base_directory', $downloadDirectory, $appliedAt);

ALTER TABLE feed_assets ADD COLUMN download_path TEXT NULL;
ALTER TABLE feed_assets ADD COLUMN download_status TEXT NOT NULL DEFAULT 'pending'
    CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'failed'));
ALTER TABLE feed_assets ADD COLUMN downloaded_at TEXT NULL;
ALTER TABLE feed_assets ADD COLUMN file_size INTEGER NULL;
ALTER TABLE feed_assets ADD COLUMN download_error TEXT NULL;
ALTER TABLE feed_profile_state ADD COLUMN download_backfill_completed INTEGER NOT NULL DEFAULT 0;

INSERT INTO schema_migrations (version, applied_at)
VALUES (8, $appliedAt);
""";
        // Both named parameters must be bound before execution, since the batch refers to
        // $downloadDirectory and $appliedAt.
        command.Parameters.AddWithValue("$downloadDirectory", AppPaths.DefaultDownloadDirectory);
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration9(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Reels get tables shaped like the feed tables but with download columns built in from the
        // start. reel_assets accepts only type 'video', and reel state source accepts 'graphql' or
        // 'legacy' where the feed accepts 'mobile'.
        command.CommandText = """
CREATE TABLE reels (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    media_pk TEXT NOT NULL,
    shortcode TEXT NOT NULL,
    taken_at INTEGER NOT NULL,
    caption TEXT NULL,
    is_pinned INTEGER NOT NULL,
    pin_state_known INTEGER NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(profile_id, media_pk),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE INDEX ix_reels_profile_taken
    ON reels(profile_id, taken_at DESC, id DESC);

CREATE TABLE reel_assets (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    reel_id INTEGER NOT NULL,
    asset_id TEXT NOT NULL,
    position INTEGER NOT NULL,
    type TEXT NOT NULL CHECK (type = 'video'),
    url TEXT NOT NULL,
    width INTEGER NULL,
    height INTEGER NULL,
    download_path TEXT NULL,
    download_status TEXT NOT NULL DEFAULT 'pending'
        CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'failed')),
    downloaded_at TEXT NULL,
    file_size INTEGER NULL,
    download_error TEXT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(reel_id, asset_id),
    FOREIGN KEY (reel_id) REFERENCES reels(id) ON DELETE CASCADE
);

CREATE TABLE reel_profile_state (
    profile_id INTEGER PRIMARY KEY,
    next_cursor TEXT NULL,
    source TEXT NULL CHECK (source IS NULL OR source IN ('graphql', 'legacy')),
    scan_in_progress INTEGER NOT NULL DEFAULT 0,
    anchor_1 TEXT NULL,
    anchor_2 TEXT NULL,
    anchor_3 TEXT NULL,
    candidate_1 TEXT NULL,
    candidate_2 TEXT NULL,
    candidate_3 TEXT NULL,
    anchor_match_index INTEGER NOT NULL DEFAULT 0,
    pages_processed INTEGER NOT NULL DEFAULT 0,
    download_backfill_completed INTEGER NOT NULL DEFAULT 0,
    updated_at TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE TABLE reel_scan_cursors (
    profile_id INTEGER NOT NULL,
    cursor TEXT NOT NULL,
    PRIMARY KEY (profile_id, cursor),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

INSERT INTO schema_migrations (version, applied_at)
VALUES (9, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration10(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // A story is stored once per profile and story_pk; its assets also allow the status
        // 'expired', which the feed and reel assets do not. story_profile_state holds one row per
        // profile, and deleting the profile cascades to all three tables.
        command.CommandText = """
CREATE TABLE stories (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    story_pk TEXT NOT NULL,
    taken_at INTEGER NOT NULL,
    expiring_at INTEGER NOT NULL,
    media_type TEXT NOT NULL CHECK (media_type IN ('image', 'video')),
    last_seen_at TEXT NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(profile_id, story_pk),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE INDEX ix_stories_profile_expiring
    ON stories(profile_id, expiring_at DESC, id DESC);

CREATE TABLE story_assets (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    story_id INTEGER NOT NULL,
    asset_id TEXT NOT NULL,
    type TEXT NOT NULL CHECK (type IN ('image', 'video')),
    url TEXT NOT NULL,
    width INTEGER NULL,
    height INTEGER NULL,
    bandwidth INTEGER NULL,
    download_path TEXT NULL,
    download_status TEXT NOT NULL DEFAULT 'pending'
        CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'expired', 'failed')),
    downloaded_at TEXT NULL,
    file_size INTEGER NULL,
    download_error TEXT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(story_id, asset_id),
    FOREIGN KEY (story_id) REFERENCES stories(id) ON DELETE CASCADE
);

CREATE TABLE story_profile_state (
    profile_id INTEGER PRIMARY KEY,
    active_count INTEGER NOT NULL DEFAULT 0,
    last_checked_at TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

INSERT INTO schema_migrations (version, applied_at)
VALUES (10, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration11(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Every statement uses IF NOT EXISTS with the same definitions as version 10. Where
        // version 10 already created the tables, the batch only records version 11, and where they
        // are absent it creates them.
        command.CommandText = """
CREATE TABLE IF NOT EXISTS stories (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    story_pk TEXT NOT NULL,
    taken_at INTEGER NOT NULL,
    expiring_at INTEGER NOT NULL,
    media_type TEXT NOT NULL CHECK (media_type IN ('image', 'video')),
    last_seen_at TEXT NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(profile_id, story_pk),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE INDEX IF NOT EXISTS ix_stories_profile_expiring
    ON stories(profile_id, expiring_at DESC, id DESC);

CREATE TABLE IF NOT EXISTS story_assets (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    story_id INTEGER NOT NULL,
    asset_id TEXT NOT NULL,
    type TEXT NOT NULL CHECK (type IN ('image', 'video')),
    url TEXT NOT NULL,
    width INTEGER NULL,
    height INTEGER NULL,
    bandwidth INTEGER NULL,
    download_path TEXT NULL,
    download_status TEXT NOT NULL DEFAULT 'pending'
        CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'expired', 'failed')),
    downloaded_at TEXT NULL,
    file_size INTEGER NULL,
    download_error TEXT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(story_id, asset_id),
    FOREIGN KEY (story_id) REFERENCES stories(id) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS story_profile_state (
    profile_id INTEGER PRIMARY KEY,
    active_count INTEGER NOT NULL DEFAULT 0,
    last_checked_at TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

INSERT INTO schema_migrations (version, applied_at)
VALUES (11, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration12(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Default 1 makes every existing profile monitored. The new index leads with is_monitored,
        // so filtering on it and ordering by folder and sort order can use one index.
        command.CommandText = """
ALTER TABLE profiles ADD COLUMN is_monitored INTEGER NOT NULL DEFAULT 1;

CREATE INDEX ix_profiles_monitored_folder_sort
    ON profiles(is_monitored, folder_id, sort_order);

INSERT INTO schema_migrations (version, applied_at)
VALUES (12, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration13(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Deletes cascade along profile, highlight, item and asset. Uniqueness holds at each
        // level: a highlight per profile and highlight_pk, an item per highlight and media_pk, and
        // an asset per item and asset_id.
        command.CommandText = """
CREATE TABLE highlights (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    highlight_pk TEXT NOT NULL,
    title TEXT NOT NULL,
    cover_url TEXT NULL,
    latest_media_pk TEXT NULL,
    media_count INTEGER NOT NULL DEFAULT 0,
    last_seen_at TEXT NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(profile_id, highlight_pk),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
CREATE INDEX ix_highlights_profile
    ON highlights(profile_id, id);

CREATE TABLE highlight_items (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    highlight_id INTEGER NOT NULL,
    media_pk TEXT NOT NULL,
    taken_at INTEGER NOT NULL,
    media_type TEXT NOT NULL CHECK (media_type IN ('image', 'video')),
    position INTEGER NOT NULL,
    last_seen_at TEXT NOT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(highlight_id, media_pk),
    FOREIGN KEY (highlight_id) REFERENCES highlights(id) ON DELETE CASCADE
);
CREATE INDEX ix_highlight_items_highlight_position
    ON highlight_items(highlight_id, position, id);

CREATE TABLE highlight_assets (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    highlight_item_id INTEGER NOT NULL,
    asset_id TEXT NOT NULL,
    type TEXT NOT NULL CHECK (type IN ('image', 'video')),
    url TEXT NOT NULL,
    width INTEGER NULL,
    height INTEGER NULL,
    bandwidth INTEGER NULL,
    download_path TEXT NULL,
    download_status TEXT NOT NULL DEFAULT 'pending'
        CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'failed')),
    downloaded_at TEXT NULL,
    file_size INTEGER NULL,
    download_error TEXT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    UNIQUE(highlight_item_id, asset_id),
    FOREIGN KEY (highlight_item_id) REFERENCES highlight_items(id) ON DELETE CASCADE
);

CREATE TABLE highlight_profile_state (
    profile_id INTEGER PRIMARY KEY,
    last_checked_at TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

INSERT INTO schema_migrations (version, applied_at)
VALUES (13, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration14(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Existing highlights start with scan_complete 0, detail_incomplete 1, both counts 0 and
        // scan_item_ids as an empty JSON array, so every highlight stored before this step reads
        // as not fully scanned.
        command.CommandText = """
ALTER TABLE highlights ADD COLUMN scan_complete INTEGER NOT NULL DEFAULT 0;
ALTER TABLE highlights ADD COLUMN detail_incomplete INTEGER NOT NULL DEFAULT 1;
ALTER TABLE highlights ADD COLUMN listing_count INTEGER NOT NULL DEFAULT 0;
ALTER TABLE highlights ADD COLUMN received_count INTEGER NOT NULL DEFAULT 0;
ALTER TABLE highlights ADD COLUMN anchor_1 TEXT NULL;
ALTER TABLE highlights ADD COLUMN anchor_2 TEXT NULL;
ALTER TABLE highlights ADD COLUMN anchor_3 TEXT NULL;
ALTER TABLE highlights ADD COLUMN scan_item_ids TEXT NOT NULL DEFAULT '[]';
ALTER TABLE highlights ADD COLUMN scan_saved_at TEXT NULL;

INSERT INTO schema_migrations (version, applied_at)
VALUES (14, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration15(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Each legacy_key is unique within a profile and module, so importing the same key twice
        // conflicts; the two flags are restricted to 0 or 1. The four indexes are partial and hold
        // only rows meeting their WHERE, so a query must repeat those conditions to use them.
        command.CommandText = """
CREATE TABLE legacy_media_history (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    profile_pk TEXT NOT NULL,
    module TEXT NOT NULL
        CHECK (module IN ('feed', 'reel', 'story', 'highlight')),
    legacy_key TEXT NOT NULL,
    media_pk TEXT NULL,
    shortcode TEXT NULL,
    asset_index INTEGER NULL,
    asset_identity TEXT NULL,
    highlight_id TEXT NULL,
    was_seen INTEGER NOT NULL DEFAULT 0
        CHECK (was_seen IN (0, 1)),
    was_downloaded INTEGER NOT NULL DEFAULT 0
        CHECK (was_downloaded IN (0, 1)),
    imported_at TEXT NOT NULL,
    UNIQUE(profile_id, module, legacy_key),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);

CREATE INDEX ix_legacy_media_history_seen_shortcode
    ON legacy_media_history(profile_id, module, shortcode)
    WHERE was_seen = 1 AND shortcode IS NOT NULL;

CREATE INDEX ix_legacy_media_history_seen_media
    ON legacy_media_history(profile_id, module, media_pk)
    WHERE was_seen = 1 AND media_pk IS NOT NULL;

CREATE INDEX ix_legacy_media_history_downloaded_asset
    ON legacy_media_history(profile_id, module, asset_identity)
    WHERE was_downloaded = 1 AND asset_identity IS NOT NULL;

CREATE INDEX ix_legacy_media_history_highlight
    ON legacy_media_history(profile_id, module, highlight_id, media_pk)
    WHERE highlight_id IS NOT NULL;

INSERT INTO schema_migrations (version, applied_at)
VALUES (15, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Rebuilds profiles so that instagram_pk accepts null while staying unique, since SQLite
    /// cannot drop NOT NULL from an existing column in place.
    /// </summary>
    private static void ApplyMigration17(SqliteConnection connection)
    {
        using (var exists = connection.CreateCommand())
        {
            // When there is no profiles table there is nothing to rebuild, so only the version 17
            // marker is written, in autocommit mode, and the method returns before touching
            // foreign keys.
            exists.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='profiles';";
            if ((long)(exists.ExecuteScalar() ?? 0L) == 0L)
            {
                using var later = connection.CreateCommand();
                later.CommandText = """
INSERT INTO schema_migrations (version, applied_at)
VALUES (17, $appliedAt);
""";
                later.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
                later.ExecuteNonQuery();
                return;
            }
        }
        using (var off = connection.CreateCommand()) { off.CommandText = "PRAGMA foreign_keys = OFF;"; off.ExecuteNonQuery(); }
        try
        {
            using var transaction = connection.BeginTransaction();
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            // Columns are listed explicitly, so values land in the right place whatever the old
            // column order was. Ids are copied as they are, so every stored profile_id elsewhere
            // still matches. Dropping profiles also drops its two indexes, which are recreated
            // after the rename.
            command.CommandText = """
CREATE TABLE profiles_pending_identity (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    instagram_pk TEXT NULL UNIQUE,
    username TEXT NOT NULL,
    folder_id INTEGER NULL,
    sort_order INTEGER NOT NULL,
    avatar_cache_key TEXT NULL,
    created_at TEXT NOT NULL,
    updated_at TEXT NOT NULL,
    identity_verified INTEGER NOT NULL DEFAULT 0,
    previous_username TEXT NULL,
    is_private INTEGER NULL,
    profile_status TEXT NOT NULL DEFAULT 'unresolved',
    avatar_url TEXT NULL,
    last_updated_at TEXT NULL,
    last_error_code TEXT NULL,
    is_monitored INTEGER NOT NULL DEFAULT 1,
    FOREIGN KEY (folder_id) REFERENCES folders(id) ON DELETE SET NULL
);

INSERT INTO profiles_pending_identity (
    id, instagram_pk, username, folder_id, sort_order,
    avatar_cache_key, created_at, updated_at, identity_verified,
    previous_username, is_private, profile_status, avatar_url,
    last_updated_at, last_error_code, is_monitored
)
SELECT id, instagram_pk, username, folder_id, sort_order,
       avatar_cache_key, created_at, updated_at, identity_verified,
       previous_username, is_private, profile_status, avatar_url,
       last_updated_at, last_error_code, is_monitored
FROM profiles;

DROP TABLE profiles;
ALTER TABLE profiles_pending_identity RENAME TO profiles;

CREATE INDEX ix_profiles_folder_sort
    ON profiles(folder_id, sort_order);
CREATE INDEX ix_profiles_monitored_folder_sort
    ON profiles(is_monitored, folder_id, sort_order);

INSERT INTO schema_migrations (version, applied_at)
VALUES (17, $appliedAt);
""";
            command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
            transaction.Commit();
        }
        finally
        {
            // The finally block restores enforcement even when the rebuild throws, so Initialize's
            // remaining steps and any later use of this connection keep the same setting as
            // before.
            using var on = connection.CreateCommand();
            on.CommandText = "PRAGMA foreign_keys = ON;";
            on.ExecuteNonQuery();
        }
    }

    private static void ApplyMigration18(SqliteConnection connection)
    {
        // Both changes inspect the current schema inside the transaction, so the step adds only
        // what is absent and still records version 18 when neither table exists.
        using var transaction = connection.BeginTransaction();
        if (TableExists(connection, transaction, "execution_checkpoint") &&
            !ColumnExists(connection, transaction, "execution_checkpoint", "update_modules"))
        {
            using var add = connection.CreateCommand();
            add.Transaction = transaction;
            // Existing checkpoint rows receive 15 through the default.
            add.CommandText =
                "ALTER TABLE execution_checkpoint ADD COLUMN update_modules INTEGER NOT NULL DEFAULT 15;";
            add.ExecuteNonQuery();
        }
        if (TableExists(connection, transaction, "app_settings"))
        {
            using var seed = connection.CreateCommand();
            seed.Transaction = transaction;
            // INSERT OR IGNORE keeps an update_modules value already present and otherwise stores
            // '15' as text, the same value as the checkpoint column's default.
            seed.CommandText = """
INSERT OR IGNORE INTO app_settings (key, value, updated_at)
VALUES ('update_modules', '15', $appliedAt);
""";
            seed.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
            seed.ExecuteNonQuery();
        }
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "INSERT INTO schema_migrations (version, applied_at) VALUES (18, $appliedAt);";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration19(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        // The ColumnExists guard matters because adding a column that already exists raises an
        // error and would roll back the whole step, marker included.
        if (TableExists(connection, transaction, "profiles") &&
            !ColumnExists(connection, transaction, "profiles", "error_acknowledged_at"))
        {
            using var add = connection.CreateCommand();
            add.Transaction = transaction;
            add.CommandText = "ALTER TABLE profiles ADD COLUMN error_acknowledged_at TEXT NULL;";
            add.ExecuteNonQuery();
        }
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "INSERT INTO schema_migrations (version, applied_at) VALUES (19, $appliedAt);";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration20(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        // If any of the four asset tables is absent, the step only records version 20; the rebuild
        // runs only when all four exist.
        if (!TableExists(connection, transaction, "feed_assets") ||
            !TableExists(connection, transaction, "reel_assets") ||
            !TableExists(connection, transaction, "story_assets") ||
            !TableExists(connection, transaction, "highlight_assets"))
        {
            using var skip = connection.CreateCommand();
            skip.Transaction = transaction;
            skip.CommandText = "INSERT INTO schema_migrations (version, applied_at) VALUES (20, $appliedAt);";
            skip.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
            skip.ExecuteNonQuery();
            transaction.Commit();
            return;
        }
        // The counters are read before the drops because DROP TABLE also deletes the table's row
        // in sqlite_sequence.
        var feedSequence = GetSequence(connection, transaction, "feed_assets");
        var reelSequence = GetSequence(connection, transaction, "reel_assets");
        var storySequence = GetSequence(connection, transaction, "story_assets");
        var highlightSequence = GetSequence(connection, transaction, "highlight_assets");
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Each asset table is rebuilt to widen its download_status CHECK with 'ignored', copying
        // rows with their ids through explicit column lists. The closing statements raise the
        // sequence row named after each table to at least the saved value and insert one when none
        // exists. Example: saved 120, copy leaves 100, the update makes it 120, so the next asset
        // gets 121 rather than reusing 101. The whole batch shares the step's one transaction.
        command.CommandText = """
CREATE TABLE feed_assets_v20 (
    id INTEGER PRIMARY KEY AUTOINCREMENT, feed_post_id INTEGER NOT NULL, asset_id TEXT NOT NULL,
    position INTEGER NOT NULL, type TEXT NOT NULL CHECK (type IN ('image', 'video')), url TEXT NOT NULL,
    width INTEGER NULL, height INTEGER NULL, created_at TEXT NOT NULL, updated_at TEXT NOT NULL,
    download_path TEXT NULL, download_status TEXT NOT NULL DEFAULT 'pending'
        CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'failed', 'ignored')),
    downloaded_at TEXT NULL, file_size INTEGER NULL, download_error TEXT NULL,
    UNIQUE(feed_post_id, asset_id), FOREIGN KEY (feed_post_id) REFERENCES feed_posts(id) ON DELETE CASCADE);
INSERT INTO feed_assets_v20(id,feed_post_id,asset_id,position,type,url,width,height,created_at,updated_at,download_path,download_status,downloaded_at,file_size,download_error)
SELECT id,feed_post_id,asset_id,position,type,url,width,height,created_at,updated_at,download_path,download_status,downloaded_at,file_size,download_error FROM feed_assets;
DROP TABLE feed_assets;
ALTER TABLE feed_assets_v20 RENAME TO feed_assets;

CREATE TABLE reel_assets_v20 (
    id INTEGER PRIMARY KEY AUTOINCREMENT, reel_id INTEGER NOT NULL, asset_id TEXT NOT NULL,
    position INTEGER NOT NULL, type TEXT NOT NULL CHECK (type = 'video'), url TEXT NOT NULL,
    width INTEGER NULL, height INTEGER NULL, download_path TEXT NULL,
    download_status TEXT NOT NULL DEFAULT 'pending' CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'failed', 'ignored')),
    downloaded_at TEXT NULL, file_size INTEGER NULL, download_error TEXT NULL, created_at TEXT NOT NULL, updated_at TEXT NOT NULL,
    UNIQUE(reel_id, asset_id), FOREIGN KEY (reel_id) REFERENCES reels(id) ON DELETE CASCADE);
INSERT INTO reel_assets_v20(id,reel_id,asset_id,position,type,url,width,height,download_path,download_status,downloaded_at,file_size,download_error,created_at,updated_at)
SELECT id,reel_id,asset_id,position,type,url,width,height,download_path,download_status,downloaded_at,file_size,download_error,created_at,updated_at FROM reel_assets;
DROP TABLE reel_assets;
ALTER TABLE reel_assets_v20 RENAME TO reel_assets;

CREATE TABLE story_assets_v20 (
    id INTEGER PRIMARY KEY AUTOINCREMENT, story_id INTEGER NOT NULL, asset_id TEXT NOT NULL,
    type TEXT NOT NULL CHECK (type IN ('image', 'video')), url TEXT NOT NULL, width INTEGER NULL, height INTEGER NULL, bandwidth INTEGER NULL,
    download_path TEXT NULL, download_status TEXT NOT NULL DEFAULT 'pending' CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'expired', 'failed', 'ignored')),
    downloaded_at TEXT NULL, file_size INTEGER NULL, download_error TEXT NULL, created_at TEXT NOT NULL, updated_at TEXT NOT NULL,
    UNIQUE(story_id, asset_id), FOREIGN KEY (story_id) REFERENCES stories(id) ON DELETE CASCADE);
INSERT INTO story_assets_v20(id,story_id,asset_id,type,url,width,height,bandwidth,download_path,download_status,downloaded_at,file_size,download_error,created_at,updated_at)
SELECT id,story_id,asset_id,type,url,width,height,bandwidth,download_path,download_status,downloaded_at,file_size,download_error,created_at,updated_at FROM story_assets;
DROP TABLE story_assets;
ALTER TABLE story_assets_v20 RENAME TO story_assets;

CREATE TABLE highlight_assets_v20 (
    id INTEGER PRIMARY KEY AUTOINCREMENT, highlight_item_id INTEGER NOT NULL, asset_id TEXT NOT NULL,
    type TEXT NOT NULL CHECK (type IN ('image', 'video')), url TEXT NOT NULL, width INTEGER NULL, height INTEGER NULL, bandwidth INTEGER NULL,
    download_path TEXT NULL, download_status TEXT NOT NULL DEFAULT 'pending' CHECK (download_status IN ('pending', 'downloaded', 'refresh_required', 'failed', 'ignored')),
    downloaded_at TEXT NULL, file_size INTEGER NULL, download_error TEXT NULL, created_at TEXT NOT NULL, updated_at TEXT NOT NULL,
    UNIQUE(highlight_item_id, asset_id), FOREIGN KEY (highlight_item_id) REFERENCES highlight_items(id) ON DELETE CASCADE);
INSERT INTO highlight_assets_v20(id,highlight_item_id,asset_id,type,url,width,height,bandwidth,download_path,download_status,downloaded_at,file_size,download_error,created_at,updated_at)
SELECT id,highlight_item_id,asset_id,type,url,width,height,bandwidth,download_path,download_status,downloaded_at,file_size,download_error,created_at,updated_at FROM highlight_assets;
DROP TABLE highlight_assets;
ALTER TABLE highlight_assets_v20 RENAME TO highlight_assets;

UPDATE sqlite_sequence SET seq=MAX(seq,$feedSequence) WHERE name='feed_assets';
INSERT INTO sqlite_sequence(name,seq) SELECT 'feed_assets',$feedSequence WHERE NOT EXISTS(SELECT 1 FROM sqlite_sequence WHERE name='feed_assets');
UPDATE sqlite_sequence SET seq=MAX(seq,$reelSequence) WHERE name='reel_assets';
INSERT INTO sqlite_sequence(name,seq) SELECT 'reel_assets',$reelSequence WHERE NOT EXISTS(SELECT 1 FROM sqlite_sequence WHERE name='reel_assets');
UPDATE sqlite_sequence SET seq=MAX(seq,$storySequence) WHERE name='story_assets';
INSERT INTO sqlite_sequence(name,seq) SELECT 'story_assets',$storySequence WHERE NOT EXISTS(SELECT 1 FROM sqlite_sequence WHERE name='story_assets');
UPDATE sqlite_sequence SET seq=MAX(seq,$highlightSequence) WHERE name='highlight_assets';
INSERT INTO sqlite_sequence(name,seq) SELECT 'highlight_assets',$highlightSequence WHERE NOT EXISTS(SELECT 1 FROM sqlite_sequence WHERE name='highlight_assets');

INSERT INTO schema_migrations (version, applied_at) VALUES (20, $appliedAt);
""";
        // Each saved counter is bound as a parameter, so the batch restores counters read earlier
        // in this same transaction.
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$feedSequence", feedSequence);
        command.Parameters.AddWithValue("$reelSequence", reelSequence);
        command.Parameters.AddWithValue("$storySequence", storySequence);
        command.Parameters.AddWithValue("$highlightSequence", highlightSequence);
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Returns the AUTOINCREMENT counter stored for the table, or 0 when sqlite_sequence has no row
    /// for it, such as a table that never received a row.
    /// </summary>
    private static long GetSequence(SqliteConnection connection, SqliteTransaction transaction, string table)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT COALESCE((SELECT seq FROM sqlite_sequence WHERE name=$name),0);";
        command.Parameters.AddWithValue("$name", table);
        // Convert.ToInt64 turns the boxed scalar into a long whichever integer type the provider
        // returns.
        return Convert.ToInt64(command.ExecuteScalar());
    }

    private static void ApplyMigration21(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Module is limited to six names here; version 36 rebuilds the table to add a seventh.
        // Deleting a profile cascades to its errors, and the index leads with acknowledged_at, so
        // rows not yet acknowledged can be found and read in creation order.
        command.CommandText = """
CREATE TABLE profile_execution_errors (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    module TEXT NOT NULL CHECK (module IN ('GetProfile','Feed','Reels','Stories','Highlights','Download')),
    error_code TEXT NOT NULL,
    message TEXT NOT NULL,
    diagnostic TEXT NULL,
    http_status INTEGER NULL,
    request TEXT NULL,
    created_at TEXT NOT NULL,
    acknowledged_at TEXT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
CREATE INDEX ix_profile_execution_errors_active
    ON profile_execution_errors(acknowledged_at, created_at, id);
INSERT INTO schema_migrations (version, applied_at) VALUES (21, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration22(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Module is limited to 'feed' or 'reel', and the unique key lets an asset be excluded once
        // per profile, module and media_pk; version 23 rebuilds this table with a container key.
        command.CommandText = """
CREATE TABLE media_exclusions (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    module TEXT NOT NULL CHECK (module IN ('feed','reel')),
    media_pk TEXT NOT NULL,
    asset_key TEXT NOT NULL,
    created_at TEXT NOT NULL,
    UNIQUE(profile_id,module,media_pk,asset_key),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
CREATE INDEX ix_media_exclusions_profile_module
    ON media_exclusions(profile_id,module);
INSERT INTO schema_migrations (version, applied_at) VALUES (22, $appliedAt);
""";
        command.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// One pending row per profile, since profile_id is the key. The method sits before 25 in the
    /// file, but Initialize calls the steps by version number, so placement does not change the
    /// order.
    /// </summary>
    private static void ApplyMigration26(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
CREATE TABLE profile_new_movements_pending (
    profile_id INTEGER PRIMARY KEY,
    requested_at_utc TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
INSERT INTO schema_migrations(version, applied_at) VALUES(26, $now);
""";
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration25(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // The seen table ties container_pk to module: feed and reel rows must use '' and highlight
        // rows a non-blank value. So ('highlight', '', ...) and ('feed', 'x', ...) are both
        // rejected while ('feed', '', ...) is accepted. media_pk must not be blank and ordinal
        // must be zero or more; the index orders each scope by ordinal.
        command.CommandText = """
CREATE TABLE profile_new_movements (
    profile_id INTEGER PRIMARY KEY,
    started_at_unix INTEGER NOT NULL,
    completed_at_utc TEXT NOT NULL,
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
CREATE TABLE profile_new_movements_seen (
    profile_id INTEGER NOT NULL,
    module TEXT NOT NULL CHECK (module IN ('feed','reel','highlight')),
    container_pk TEXT NOT NULL,
    media_pk TEXT NOT NULL CHECK (length(trim(media_pk)) > 0),
    ordinal INTEGER NOT NULL CHECK (ordinal >= 0),
    PRIMARY KEY (profile_id, module, container_pk, media_pk),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE,
    CHECK ((module IN ('feed','reel') AND container_pk = '')
        OR (module = 'highlight' AND length(trim(container_pk)) > 0))
);
CREATE INDEX ix_profile_new_movements_seen_order
    ON profile_new_movements_seen(profile_id, module, container_pk, ordinal);
INSERT INTO schema_migrations(version, applied_at) VALUES(25, $now);
""";
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration24(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        // The column is added only when reel_profile_state exists, and its rows then read null;
        // the attempts table is created either way.
        if (TableExists(connection, transaction, "reel_profile_state"))
        {
            using var add = connection.CreateCommand();
            add.Transaction = transaction;
            add.CommandText = "ALTER TABLE reel_profile_state ADD COLUMN scan_start_max_asset_id INTEGER NULL;";
            add.ExecuteNonQuery();
        }
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Its key records each reel asset row at most once per profile, and deleting either the
        // profile or the asset row removes the matching attempts.
        command.CommandText = """
CREATE TABLE reel_scan_download_attempts (
    profile_id INTEGER NOT NULL,
    asset_row_id INTEGER NOT NULL,
    PRIMARY KEY (profile_id, asset_row_id),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE,
    FOREIGN KEY (asset_row_id) REFERENCES reel_assets(id) ON DELETE CASCADE
);
INSERT INTO schema_migrations(version,applied_at) VALUES(24,$now);
""";
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void ApplyMigration23(SqliteConnection connection)
    {
        using var transaction = connection.BeginTransaction();
        using (var rebuild = connection.CreateCommand())
        {
            rebuild.Transaction = transaction;
            // Renaming first keeps the old rows readable for the copy. The old index moves with
            // the renamed table under its same name, which is why it is recreated only after that
            // table is dropped.
            rebuild.CommandText = """
ALTER TABLE media_exclusions RENAME TO media_exclusions_v22;
CREATE TABLE media_exclusions (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    profile_id INTEGER NOT NULL,
    module TEXT NOT NULL CHECK (module IN ('feed','reel','story','highlight')),
    container_pk TEXT NOT NULL DEFAULT '',
    media_pk TEXT NOT NULL,
    asset_key TEXT NOT NULL,
    created_at TEXT NOT NULL,
    UNIQUE(profile_id,module,container_pk,media_pk,asset_key),
    FOREIGN KEY (profile_id) REFERENCES profiles(id) ON DELETE CASCADE
);
""";
            rebuild.ExecuteNonQuery();
        }
        // The copy runs only when a profiles table exists; otherwise the renamed table's rows are
        // not carried over before it is dropped. Copied rows keep their ids and get container_pk
        // '', so each old unique combination maps to one new one and cannot collide.
        if (TableExists(connection, transaction, "profiles"))
        {
            using var copy = connection.CreateCommand();
            copy.Transaction = transaction;
            copy.CommandText = """
INSERT INTO media_exclusions(id,profile_id,module,container_pk,media_pk,asset_key,created_at)
SELECT id,profile_id,module,'',media_pk,asset_key,created_at
FROM media_exclusions_v22;
""";
            copy.ExecuteNonQuery();
        }
        using (var finish = connection.CreateCommand())
        {
            finish.Transaction = transaction;
            // Dropping the renamed table frees the index name, so the index can be created again
            // on the rebuilt table in this same batch.
            finish.CommandText = """
DROP TABLE media_exclusions_v22;
CREATE INDEX ix_media_exclusions_profile_module
    ON media_exclusions(profile_id,module);
INSERT INTO schema_migrations (version, applied_at) VALUES (23, $appliedAt);
""";
            finish.Parameters.AddWithValue("$appliedAt", DateTimeOffset.UtcNow.ToString("O"));
            finish.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    /// <summary>
    /// Counts only entries of type 'table', so a view or index with the given name does not count;
    /// it runs inside the caller's transaction so it sees changes made earlier in the same step.
    /// </summary>
    private static bool TableExists(SqliteConnection connection, SqliteTransaction transaction, string name)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = $name;";
        command.Parameters.AddWithValue("$name", name);
        return (long)(command.ExecuteScalar() ?? 0L) > 0;
    }

    /// <summary>
    /// Answers through the table-valued form of table_info, which takes the table name as a bound
    /// parameter instead of text spliced into the SQL.
    /// </summary>
    private static bool ColumnExists(
        SqliteConnection connection,
        SqliteTransaction transaction,
        string table,
        string column)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT name FROM pragma_table_info($table);";
        command.Parameters.AddWithValue("$table", table);
        using var reader = command.ExecuteReader();
        // Names are compared ordinally, so only an exact spelling matches; the loop returns on the
        // first match and the reader is disposed when the method exits.
        while (reader.Read())
            if (string.Equals(reader.GetString(0), column, StringComparison.Ordinal))
                return true;
        return false;
    }
}
