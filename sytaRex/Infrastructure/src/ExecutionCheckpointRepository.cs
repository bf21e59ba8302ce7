/*
 * Persists one resumable execution checkpoint in SQLite: a header row with id 1 in
 * execution_checkpoint plus its ordered queue rows in execution_checkpoint_items. Create deletes
 * the existing header and writes a new one in the running state at index 0, together with every
 * queue item, in a single transaction. Update then moves the state and next_index forward, and
 * Delete removes the header. Load rebuilds the checkpoint and sets HasMissingProfiles when an
 * item's profile no longer exists or the stored item count differs from total. Modes and states
 * are stored as lowercase text and module flags as an integer, and all of them are checked when
 * read back.
 */
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class ExecutionCheckpointRepository(string databasePath) : IExecutionCheckpointStore
{
    public ExecutionCheckpoint? Load()
    {
        using var connection = DatabaseConnection.Open(databasePath);

        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT mode, update_modules, state, next_index, total, created_at, updated_at
            FROM execution_checkpoint
            WHERE id = 1;
            """;

        using var reader = command.ExecuteReader();
        // No header row means there is nothing to resume, so the caller gets null instead of an
        // exception.
        if (!reader.Read())
            return null;

        var mode = ParseMode(reader.GetString(0));
        var modules = ParseModules(reader.GetInt32(1));
        var state = ParseState(reader.GetString(2));
        var nextIndex = reader.GetInt32(3);
        var total = reader.GetInt32(4);
        var createdAt = reader.GetString(5);
        var updatedAt = reader.GetString(6);
        // The header values are copied out first, and the reader is closed before the item query
        // runs on the same connection.
        reader.Close();

        using var itemCommand = connection.CreateCommand();
        // The LEFT JOIN keeps items whose profile has been deleted. The last column is 1 when the
        // profile still exists and 0 when it does not.
        itemCommand.CommandText = """
            SELECT item.position, item.profile_id, item.instagram_pk, item.username,
                   item.folder_id, profile.id IS NOT NULL
            FROM execution_checkpoint_items item
            LEFT JOIN profiles profile ON profile.id = item.profile_id
            WHERE item.checkpoint_id = 1
            ORDER BY item.position;
            """;

        using var itemsReader = itemCommand.ExecuteReader();
        var queue = new List<QueueItem>();
        var profileGuard = false;
        while (itemsReader.Read())
        {
            queue.Add(
                new QueueItem(
                    Position: itemsReader.GetInt32(0),
                    ProfileId: itemsReader.GetInt64(1),
                    InstagramPk: itemsReader.GetString(2),
                    Username: itemsReader.GetString(3),
                    FolderId: itemsReader.IsDBNull(4) ? null : itemsReader.GetInt64(4)
                )
            );

            // A single missing profile is enough to set the flag, and the |= keeps it true for the
            // rest of the loop.
            profileGuard |= itemsReader.GetInt64(5) == 0;
        }

        // A queue that does not match the recorded total, for example 48 items read when total is
        // 50, also marks the checkpoint as having missing profiles.
        profileGuard |= queue.Count != total;

        return new ExecutionCheckpoint(
            Mode: mode,
            Modules: modules,
            State: state,
            NextIndex: nextIndex,
            Total: total,
            Items: queue,
            HasMissingProfiles: profileGuard,
            CreatedAt: createdAt,
            UpdatedAt: updatedAt
        );
    }

    public void Create(
        ExecutionMode mode,
        IReadOnlyList<QueueItem> queue,
        UpdateModules modules = UpdateModules.All
    )
    {
        // The same round-trip ("O") UTC timestamp fills both created_at and updated_at.
        var now = DateTimeOffset.UtcNow.ToString("O");

        using var connection = DatabaseConnection.Open(databasePath);
        // The delete, the header insert and every item insert share this transaction. If anything
        // fails before Commit, the previous checkpoint is left in place.
        using var transaction = connection.BeginTransaction();

        using (var cleanup = connection.CreateCommand())
        {
            cleanup.Transaction = transaction;
            cleanup.CommandText = "DELETE FROM execution_checkpoint WHERE id = 1;";
            cleanup.ExecuteNonQuery();
        }

        using (var insert = connection.CreateCommand())
        {
            insert.Transaction = transaction;
            insert.CommandText = """
                INSERT INTO execution_checkpoint (
                    id, mode, update_modules, state, next_index, total, created_at, updated_at
                ) VALUES (1, $mode, $modules, 'running', 0, $total, $now, $now);
                """;
            insert.Parameters.AddWithValue("$mode", FormatMode(mode));
            insert.Parameters.AddWithValue("$modules", (int)modules);
            // total records the queue length at creation, and Load later compares it with the
            // number of items it actually reads.
            insert.Parameters.AddWithValue("$total", queue.Count);
            insert.Parameters.AddWithValue("$now", now);
            insert.ExecuteNonQuery();
        }

        foreach (var item in queue)
        {
            using var itemCommand = connection.CreateCommand();
            itemCommand.Transaction = transaction;
            itemCommand.CommandText = """
                INSERT INTO execution_checkpoint_items (
                    checkpoint_id, position, profile_id, instagram_pk, username, folder_id
                ) VALUES (1, $position, $profileId, $instagramPk, $username, $folderId);
                """;
            itemCommand.Parameters.AddWithValue("$position", item.Position);
            itemCommand.Parameters.AddWithValue("$profileId", item.ProfileId);
            itemCommand.Parameters.AddWithValue("$instagramPk", item.InstagramPk);
            itemCommand.Parameters.AddWithValue("$username", item.Username);
            // A null folder is written as SQL NULL, which Load turns back into null through
            // IsDBNull.
            itemCommand.Parameters.AddWithValue("$folderId", item.FolderId ?? (object)DBNull.Value);
            itemCommand.ExecuteNonQuery();
        }

        transaction.Commit();
    }

    public void Update(ExecutionStatus state, int nextIndex)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
            UPDATE execution_checkpoint
            SET state = $state, next_index = $nextIndex, updated_at = $updatedAt
            WHERE id = 1;
            """;
        command.Parameters.AddWithValue("$state", FormatState(state));
        command.Parameters.AddWithValue("$nextIndex", nextIndex);
        command.Parameters.AddWithValue("$updatedAt", DateTimeOffset.UtcNow.ToString("O"));

        // Zero affected rows means there is no header row: either Create has not run yet or Delete
        // has removed it.
        if (command.ExecuteNonQuery() == 0)
            throw new InvalidOperationException("Checkpoint de execução não encontrado.");
    }

    public void Delete()
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "DELETE FROM execution_checkpoint WHERE id = 1;";
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Every mode other than Green is stored as "blue".
    /// </summary>
    private static string FormatMode(ExecutionMode mode) =>
        mode == ExecutionMode.Green ? "green" : "blue";

    private static ExecutionMode ParseMode(string mode) =>
        mode switch
        {
            "green" => ExecutionMode.Green,
            "blue" => ExecutionMode.Blue,
            _ => throw new InvalidOperationException("Modo inválido no checkpoint de execução."),
        };

    private static UpdateModules ParseModules(int value)
    {
        var modules = (UpdateModules)value;
        // Rejects None and any value that has a bit set outside UpdateModules.All.
        if (modules == UpdateModules.None || (modules & ~UpdateModules.All) != UpdateModules.None)
            throw new InvalidOperationException(
                "Módulos inválidos no checkpoint de execução."
            );

        return modules;
    }

    /// <summary>
    /// Only Running and Paused can be stored. Any other status throws instead of being written.
    /// </summary>
    private static string FormatState(ExecutionStatus state) =>
        state switch
        {
            ExecutionStatus.Running => "running",
            ExecutionStatus.Paused => "paused",
            _ => throw new InvalidOperationException("Estado inválido para persistir no checkpoint."),
        };

    private static ExecutionStatus ParseState(string state) =>
        state switch
        {
            "running" => ExecutionStatus.Running,
            "paused" => ExecutionStatus.Paused,
            _ => throw new InvalidOperationException("Estado inválido no checkpoint de execução."),
        };
}
