/*
 * Lists and clears per-profile download history kept in a SQLite database. List returns every
 * profile that is unmonitored or has any trace of history, along with media counts. Each clear
 * operation first checks that no execution is running. It then opens one connection and one
 * transaction, picks the target profile ids, and hands them to Clear. Clear prunes the shared
 * execution checkpoint and deletes or flags each profile's rows. It then either resets a monitored
 * profile or deletes an unmonitored one. The commit comes last, so an exception anywhere leaves
 * the transaction uncommitted and it is rolled back when disposed.
 */
using sytaRex.Application;
using sytaRex.Core;
using Microsoft.Data.Sqlite;
using System.Globalization;

namespace sytaRex.Infrastructure;

public sealed class ProfileHistoryService
{
    private const string RelevantHistorySql = """
        p.is_monitored = 0
        OR p.last_updated_at IS NOT NULL
        OR p.last_error_code IS NOT NULL
        OR EXISTS (SELECT 1 FROM feed_posts WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM feed_profile_state WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM feed_scan_cursors WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM reels WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM reel_profile_state WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM reel_scan_cursors WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM stories WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM story_profile_state WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM highlights WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM highlight_profile_state WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM legacy_media_history WHERE profile_id = p.id)
        OR EXISTS (SELECT 1 FROM execution_checkpoint_items WHERE profile_id = p.id)
        """;

    private string databasePath;
    /// <summary>
    /// Optional source of the current execution state; when null, EnsureExecutionStopped never
    /// blocks a clear.
    /// </summary>
    private Func<ExecutionStatus>? executionStatus;

    public ProfileHistoryService(string databasePath,
        Func<ExecutionStatus>? executionStatus = null)
    {
        this.databasePath = databasePath;
        this.executionStatus = executionStatus;
    }

    /// <summary>
    /// Opens a fresh connection per call and buffers all rows into a list, so the caller holds no
    /// open reader.
    /// </summary>
    public IReadOnlyList<ProfileHistoryEntry> List()
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        // The history filter matches unmonitored profiles, profiles with a last update or error,
        // and profiles with any row in the listed tables. Sorting is by case-insensitive username
        // with id as a tie-breaker, so equal names keep a stable order. The highlight count uses
        // COUNT(DISTINCT media_pk), so a media item present in two highlights of the profile
        // counts once.
        command.CommandText = """
            SELECT p.id, p.instagram_pk, p.username, p.avatar_cache_key, p.is_monitored,
                   (SELECT COUNT(*) FROM feed_posts WHERE profile_id = p.id),
                   (SELECT COUNT(*) FROM reels WHERE profile_id = p.id),
                   (SELECT COUNT(*) FROM stories WHERE profile_id = p.id),
                   (SELECT COUNT(DISTINCT i.media_pk) FROM highlight_items i
                        JOIN highlights h ON h.id=i.highlight_id WHERE h.profile_id=p.id)
            FROM profiles p
            WHERE p.is_monitored = 0
            OR p.last_updated_at IS NOT NULL
            OR p.last_error_code IS NOT NULL
            OR EXISTS (SELECT 1 FROM feed_posts WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM feed_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM feed_scan_cursors WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reels WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reel_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reel_scan_cursors WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM stories WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM story_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM highlights WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM highlight_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM legacy_media_history WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM execution_checkpoint_items WHERE profile_id = p.id)
            ORDER BY p.username COLLATE NOCASE, p.id;
            """;
        using SqliteDataReader reader = command.ExecuteReader();
        List<ProfileHistoryEntry> result = [];
        while (reader.Read())
        {
            // Column mapping: a null instagram_pk becomes an empty string, a null avatar key stays
            // null, and is_monitored is true only for the value 1.
            result.Add(new(
                reader.GetInt64(0), reader.IsDBNull(1) ? "" : reader.GetString(1),
                reader.GetString(2), reader.IsDBNull(3) ? null : reader.GetString(3),
                reader.GetInt64(4) == 1L, reader.GetInt32(5), reader.GetInt32(6),
                reader.GetInt32(7), reader.GetInt32(8)));
        }
        return result;
    }

    /// <summary>
    /// Clears any existing profile among the ids without applying the history filter used by List,
    /// and returns how many existing profiles were cleared. For example, ids [5, 5, 9] where 9 is
    /// not in profiles become [5, 9] after Distinct, then [5], and the call returns 1.
    /// </summary>
    public int ClearSelected(IEnumerable<long> profileIds)
    {
        EnsureExecutionStopped();
        long[] ids = profileIds.Distinct().ToArray();
        // Empty input returns 0 without opening the database, but only after the execution check,
        // so a running execution still throws.
        if (ids.Length == 0) return 0;
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        // Existence is checked inside the transaction, so the filtered set matches what Clear will
        // see.
        long[] existing = ids.Where(id => ProfileExists(connection, transaction, id)).ToArray();
        Clear(connection, transaction, existing);
        transaction.Commit();
        return existing.Length;
    }

    /// <summary>
    /// Uses the same history filter as List, so it clears exactly the profiles List would show at
    /// that moment, and returns their count.
    /// </summary>
    public int ClearAll()
    {
        EnsureExecutionStopped();
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
            SELECT id FROM profiles p WHERE p.is_monitored = 0
            OR p.last_updated_at IS NOT NULL
            OR p.last_error_code IS NOT NULL
            OR EXISTS (SELECT 1 FROM feed_posts WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM feed_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM feed_scan_cursors WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reels WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reel_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reel_scan_cursors WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM stories WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM story_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM highlights WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM highlight_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM legacy_media_history WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM execution_checkpoint_items WHERE profile_id = p.id);
            """;
        using SqliteDataReader reader = command.ExecuteReader();
        List<long> ids = [];
        while (reader.Read()) ids.Add(reader.GetInt64(0));
        // All ids are buffered and the reader closed before Clear runs, so no deletes run while
        // this SELECT over the same tables is still being read.
        reader.Close();
        Clear(connection, transaction, ids);
        transaction.Commit();
        return ids.Count;
    }

    /// <summary>
    /// Clears only the given ids whose profile exists and is monitored; unmonitored ids are skipped
    /// and not counted.
    /// </summary>
    public int ClearMonitoredSelected(IEnumerable<long> profileIds)
        => ClearSelectedByMonitoring(profileIds, true);

    /// <summary>
    /// Clears only the given ids whose profile exists and is not monitored; monitored ids are
    /// skipped and not counted.
    /// </summary>
    public int ClearRemovedSelected(IEnumerable<long> profileIds)
        => ClearSelectedByMonitoring(profileIds, false);

    public int ClearAllMonitored()
        => ClearAllByMonitoring(true);

    public int ClearAllRemoved()
        => ClearAllByMonitoring(false);

    /// <summary>
    /// Shared body of the two selected-by-monitoring variants. For example, with isMonitored true
    /// and ids [3, 4], where 3 is monitored and 4 is not, only 3 is cleared and the result is 1.
    /// </summary>
    private int ClearSelectedByMonitoring(IEnumerable<long> profileIds, bool isMonitored)
    {
        EnsureExecutionStopped();
        long[] ids = profileIds.Distinct().ToArray();
        if (ids.Length == 0) return 0;
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        long[] selected = ids.Where(id => ProfileExists(connection, transaction, id)
            && IsMonitored(connection, transaction, id) == isMonitored).ToArray();
        Clear(connection, transaction, selected);
        transaction.Commit();
        return selected.Length;
    }

    /// <summary>
    /// Shared body of ClearAllMonitored and ClearAllRemoved. It returns the number of profiles with
    /// the requested monitoring flag that passed the history filter.
    /// </summary>
    private int ClearAllByMonitoring(bool isMonitored)
    {
        EnsureExecutionStopped();
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        // When $isMonitored is 0, the first branch of the parenthesised filter is always true, so
        // every unmonitored profile is selected. When it is 1, only monitored profiles with some
        // history are selected.
        command.CommandText = """
            SELECT id FROM profiles p
            WHERE is_monitored = $isMonitored AND (p.is_monitored = 0
            OR p.last_updated_at IS NOT NULL
            OR p.last_error_code IS NOT NULL
            OR EXISTS (SELECT 1 FROM feed_posts WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM feed_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM feed_scan_cursors WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reels WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reel_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM reel_scan_cursors WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM stories WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM story_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM highlights WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM highlight_profile_state WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM legacy_media_history WHERE profile_id = p.id)
            OR EXISTS (SELECT 1 FROM execution_checkpoint_items WHERE profile_id = p.id));
            """;
        // Bound as 1 or 0 to compare against the integer is_monitored column.
        command.Parameters.AddWithValue("$isMonitored", isMonitored ? 1 : 0);
        using SqliteDataReader reader = command.ExecuteReader();
        List<long> ids = [];
        while (reader.Read()) ids.Add(reader.GetInt64(0));
        reader.Close();
        Clear(connection, transaction, ids);
        transaction.Commit();
        return ids.Count;
    }

    private void EnsureExecutionStopped()
    {
        // Blocks clearing while the status is Downloading or StopRequested by throwing
        // InvalidOperationException with a user-facing message; any other status passes.
        if (executionStatus?.Invoke() is ExecutionStatus.Downloading or ExecutionStatus.StopRequested)
            throw new InvalidOperationException(
                "Pare a execução antes de limpar o histórico.");
    }

    /// <summary>
    /// Runs inside the caller's transaction and never commits itself. An empty set returns before
    /// touching the checkpoint or calling RestoreConfirmedReceipts.
    /// </summary>
    private static void Clear(SqliteConnection connection,
        SqliteTransaction transaction, IReadOnlyCollection<long> profileIds)
    {
        if (profileIds.Count == 0) return;
        // The checkpoint is pruned once for the whole set before the per-profile loop, because it
        // renumbers the positions and shifts the cursor based on all removed profiles together.
        RemoveCheckpointItems(connection, transaction, profileIds);
        foreach (long id in profileIds)
        {
            // Skip records are deleted, while download records are kept and only flagged
            // origin_cleared=1.
            ExecuteForProfile(connection, transaction,
                "DELETE FROM central_media_skips WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "UPDATE central_media_downloads SET origin_cleared=1 WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM legacy_media_history WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM feed_scan_cursors WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM feed_profile_state WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM feed_posts WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM reel_scan_cursors WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM reel_profile_state WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM reels WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM story_profile_state WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM stories WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM highlight_profile_state WHERE profile_id = $id;", id);
            ExecuteForProfile(connection, transaction,
                "DELETE FROM highlights WHERE profile_id = $id;", id);
            // A monitored profile keeps its row and has its status recomputed; an unmonitored
            // profile's row is deleted after its child rows above are gone.
            if (IsMonitored(connection, transaction, id))
            {
                using SqliteCommand status = connection.CreateCommand();
                status.Transaction = transaction;
                // Status becomes 'unresolved' when identity is unverified, otherwise 'private' for
                // private profiles, otherwise 'ready'. Nulling last_updated_at and last_error_code
                // removes two of the history-filter conditions, so a cleared monitored profile
                // with no other rows drops out of List.
                status.CommandText = """
                    UPDATE profiles
                    SET profile_status = CASE
                            WHEN identity_verified = 0 THEN 'unresolved'
                            WHEN is_private = 1 THEN 'private'
                            ELSE 'ready'
                        END,
                        last_updated_at = NULL,
                        last_error_code = NULL,
                        updated_at = $updatedAt
                    WHERE id = $id;
                    """;
                // The timestamp is written as UTC in round-trip ISO 8601 format ("O").
                status.Parameters.AddWithValue("$updatedAt",
                    DateTimeOffset.UtcNow.ToString("O"));
                status.Parameters.AddWithValue("$id", id);
                status.ExecuteNonQuery();
            }
            else
            {
                ExecuteForProfile(connection, transaction,
                    "DELETE FROM profiles WHERE id = $id;", id);
            }
        }
        // Called once after all profiles are processed, inside the same transaction.
        CentralMediaDownloads.RestoreConfirmedReceipts(connection, transaction);
    }

    private static bool ProfileExists(SqliteConnection connection,
        SqliteTransaction transaction, long id)
    {
        // Counts the matching rows rather than reading a column, so a missing profile yields 0 and
        // not null.
        return Scalar(connection, transaction,
            "SELECT COUNT(*) FROM profiles WHERE id = $id;", id) > 0L;
    }

    private static bool IsMonitored(SqliteConnection connection,
        SqliteTransaction transaction, long id)
    {
        // A missing profile makes ExecuteScalar return null, which Scalar converts to 0, so
        // IsMonitored returns false for it.
        return Scalar(connection, transaction,
            "SELECT is_monitored FROM profiles WHERE id = $id;", id) == 1L;
    }

    /// <summary>
    /// Only the checkpoint with id 1 is read and rewritten. The result is that items of the cleared
    /// profiles disappear and the cursor still points at the same next unprocessed item.
    /// </summary>
    private static void RemoveCheckpointItems(SqliteConnection connection,
        SqliteTransaction transaction, IReadOnlyCollection<long> profileIds)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
            SELECT i.position, i.profile_id, i.instagram_pk, i.username, i.folder_id,
                   c.next_index
            FROM execution_checkpoint_items i
            JOIN execution_checkpoint c ON c.id = i.checkpoint_id
            WHERE i.checkpoint_id = 1
            ORDER BY i.position;
            """;
        using SqliteDataReader reader = command.ExecuteReader();
        List<CheckpointItem> items = [];
        // Stays 0 when the checkpoint has no items, in which case nothing is removed and the
        // method returns early.
        int nextIndex = 0;
        while (reader.Read())
        {
            // Every row joins the same checkpoint row, so each assignment sets the same
            // next_index.
            nextIndex = reader.GetInt32(5);
            items.Add(new(reader.GetInt32(0), reader.GetInt64(1),
                reader.GetString(2), reader.GetString(3),
                reader.IsDBNull(4) ? null : reader.GetInt64(4)));
        }
        reader.Close();
        CheckpointItem[] removed = items.Where(item => profileIds.Contains(item.ProfileId)).ToArray();
        if (removed.Length == 0) return;
        CheckpointItem[] remaining = items
            .Where(item => !profileIds.Contains(item.ProfileId)).ToArray();
        // When every item belongs to a cleared profile, all execution_checkpoint rows are deleted
        // instead of leaving an empty checkpoint.
        if (remaining.Length == 0)
        {
            Execute(connection, transaction, "DELETE FROM execution_checkpoint;");
            return;
        }
        // Items are deleted and reinserted rather than updated, so the positions become contiguous
        // again, running 0 to n-1 in the original order.
        Execute(connection, transaction,
            "DELETE FROM execution_checkpoint_items WHERE checkpoint_id = 1;");
        for (int i = 0; i < remaining.Length; i++)
        {
            CheckpointItem item = remaining[i];
            using SqliteCommand insert = connection.CreateCommand();
            insert.Transaction = transaction;
            insert.CommandText = """
                INSERT INTO execution_checkpoint_items
                    (checkpoint_id, position, profile_id, instagram_pk, username, folder_id)
                VALUES (1, $position, $profileId, $instagramPk, $username, $folderId);
                """;
            insert.Parameters.AddWithValue("$position", i);
            insert.Parameters.AddWithValue("$profileId", item.ProfileId);
            insert.Parameters.AddWithValue("$instagramPk", item.InstagramPk);
            insert.Parameters.AddWithValue("$username", item.Username);
            // A null folder id is written as DBNull so the column stores SQL NULL.
            insert.Parameters.AddWithValue("$folderId", (object?)item.FolderId ?? DBNull.Value);
            insert.ExecuteNonQuery();
        }
        // Only removed items before the cursor shift it. For example, take positions 0 to 4 for
        // profiles A to E with next_index 3, and clear B and D. Only B is before 3, so the new
        // next_index is 3 - 1 = 2, pointing at E in the renumbered list [A, C, E], and total
        // becomes 3.
        int removedBeforeCursor = removed.Count(item => item.Position < nextIndex);
        using SqliteCommand cursor = connection.CreateCommand();
        cursor.Transaction = transaction;
        cursor.CommandText = """
            UPDATE execution_checkpoint
            SET next_index = $nextIndex,
                total = $total,
                updated_at = $updatedAt
            WHERE id = 1;
            """;
        // The clamp keeps the cursor within 0 to remaining.Length, even if the stored next_index
        // was outside that range.
        cursor.Parameters.AddWithValue("$nextIndex",
            Math.Min(remaining.Length, Math.Max(0, nextIndex - removedBeforeCursor)));
        cursor.Parameters.AddWithValue("$total", remaining.Length);
        cursor.Parameters.AddWithValue("$updatedAt", DateTimeOffset.UtcNow.ToString("O"));
        cursor.ExecuteNonQuery();
    }

    private static long Scalar(SqliteConnection connection, SqliteTransaction transaction,
        string sql, long id)
    {
        using SqliteCommand command = connection.CreateCommand();
        // Microsoft.Data.Sqlite requires commands on a connection with an active transaction to
        // carry that transaction, so each helper sets it.
        command.Transaction = transaction;
        command.CommandText = sql;
        command.Parameters.AddWithValue("$id", id);
        // Convert.ToInt64 turns a null scalar into 0 and reads numbers with the invariant culture.
        return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
    }

    private static void ExecuteForProfile(SqliteConnection connection,
        SqliteTransaction transaction, string sql, long id)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.Parameters.AddWithValue("$id", id);
        command.ExecuteNonQuery();
    }

    private static void Execute(SqliteConnection connection,
        SqliteTransaction transaction, string sql)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// One checkpoint item as read, keeping its original position so removed items can be compared
    /// with the cursor.
    /// </summary>
    private sealed record CheckpointItem(int Position, long ProfileId,
        string InstagramPk, string Username, long? FolderId);
}
