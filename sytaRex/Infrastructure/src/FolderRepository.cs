/*
 * Stores folders in a SQLite folders table, where they can be listed by position, created,
 * renamed, deleted and reordered. Each method opens its own short-lived connection from the stored
 * path, so no connection or transaction outlives a call. Names are trimmed and must be non-empty.
 * Deleting a folder removes its monitored profiles through ProfileRepository in the same
 * transaction, and reordering rewrites sort_order from a caller-supplied permutation of ids.
 */
using sytaRex.Core;
using Microsoft.Data.Sqlite;
using System.Linq;

namespace sytaRex.Infrastructure
{
    public sealed class FolderRepository
    {
        private string _databasePath;

        public FolderRepository(string databasePath)
        {
            _databasePath = databasePath;
        }

        public IReadOnlyList<Folder> List()
        {
            using var connection = DatabaseConnection.Open(_databasePath);
            using var cmd = connection.CreateCommand();
            // Ties in sort_order fall back to id, so the order is stable; the ordinals read below
            // depend on this column order.
            cmd.CommandText = @"SELECT id, name, sort_order, created_at, updated_at
FROM folders
ORDER BY sort_order, id;";
            using var reader = cmd.ExecuteReader();

            var folders = new List<Folder>();
            while (reader.Read())
            {
                folders.Add(new Folder(
                    reader.GetInt64(0),
                    reader.GetString(1),
                    reader.GetInt32(2),
                    reader.GetString(3),
                    reader.GetString(4)));
            }

            return folders;
        }

        public Folder Create(string name)
        {
            // Whitespace-only names become empty after trimming and are rejected before any
            // database work.
            var clean = name.Trim();
            if (string.IsNullOrWhiteSpace(clean))
            {
                throw new InvalidOperationException("Informe o nome da pasta.");
            }

            // Round-trip ISO 8601 text in UTC, used for both created_at and updated_at and echoed
            // in the returned Folder.
            var now = DateTimeOffset.UtcNow.ToString("O");
            try
            {
                using var connection = DatabaseConnection.Open(_databasePath);
                using var command = connection.CreateCommand();
                // New folders go last: sort_order is one past the current maximum, or 0 on an
                // empty table. With orders 0, 1 and 4 the new one gets 5, and RETURNING hands back
                // the generated id and order.
                command.CommandText = @"INSERT INTO folders (name, sort_order, created_at, updated_at)
VALUES (
    $name,
    (SELECT COALESCE(MAX(sort_order), -1) + 1 FROM folders),
    $now,
    $now
)
RETURNING id, sort_order;";
                command.Parameters.AddWithValue("$name", clean);
                command.Parameters.AddWithValue("$now", now);
                using var reader = command.ExecuteReader();
                reader.Read();
                return new Folder(reader.GetInt64(0), clean, reader.GetInt32(1), now, now);
            }
            catch (SqliteException exception) when (exception.SqliteErrorCode == 19)
            {
                // SQLite result code 19 is a constraint violation, and any such failure is
                // reported here as a duplicate name.
                throw new InvalidOperationException("Já existe uma pasta com este nome.", exception);
            }
        }

        public void Rename(long id, string name)
        {
            var clean = name.Trim();
            if (string.IsNullOrWhiteSpace(clean))
            {
                throw new InvalidOperationException("Informe o nome da pasta.");
            }

            try
            {
                using var connection = DatabaseConnection.Open(_databasePath);
                using var command = connection.CreateCommand();
                command.CommandText = @"UPDATE folders
SET name = $name, updated_at = $now
WHERE id = $id;";
                command.Parameters.AddWithValue("$id", id);
                command.Parameters.AddWithValue("$name", clean);
                command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
                // Zero affected rows means the id does not exist; this exception is not a
                // SqliteException, so it passes the catch below unchanged.
                if (command.ExecuteNonQuery() == 0)
                {
                    throw new InvalidOperationException("Pasta não encontrada.");
                }
            }
            catch (SqliteException exception) when (exception.SqliteErrorCode == 19)
            {
                throw new InvalidOperationException("Já existe uma pasta com este nome.", exception);
            }
        }

        public void Delete(long id)
        {
            using var connection = DatabaseConnection.Open(_databasePath);
            using var transaction = connection.BeginTransaction();
            // Profile ids are fully read and the reader disposed before any delete runs on the
            // same connection.
            var monitoredProfileIds = new List<long>();
            using (var listCommand = connection.CreateCommand())
            {
                listCommand.Transaction = transaction;
                listCommand.CommandText = @"SELECT id
FROM profiles
WHERE folder_id = $id AND is_monitored = 1
ORDER BY id;";
                listCommand.Parameters.AddWithValue("$id", id);
                using var reader = listCommand.ExecuteReader();
                while (reader.Read())
                {
                    monitoredProfileIds.Add(reader.GetInt64(0));
                }
            }

            foreach (var profileId in monitoredProfileIds)
            {
                // Each monitored profile is removed on the shared connection and transaction, so a
                // later failure rolls it back together with the folder.
                ProfileRepository.DeleteWithinTransaction(_databasePath, connection, transaction, profileId);
            }

            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = "DELETE FROM folders WHERE id = $id;";
            command.Parameters.AddWithValue("$id", id);
            // A missing folder throws before Commit, so disposing the uncommitted transaction
            // discards the profile deletions too.
            if (command.ExecuteNonQuery() == 0)
            {
                throw new InvalidOperationException("Pasta não encontrada.");
            }
            transaction.Commit();
        }

        public void Reorder(IReadOnlyList<long> orderedIds)
        {
            using var connection = DatabaseConnection.Open(_databasePath);
            using var transaction = connection.BeginTransaction();
            var existing = List().Select(folder => folder.Id).ToHashSet();
            // Accepts only a permutation of existing ids: same count, no repeats, nothing unknown.
            // With folders 3, 7 and 9, [9, 3, 7] passes but [9, 9, 3] fails.
            if (orderedIds.Count != existing.Count
                || orderedIds.Distinct().Count() != orderedIds.Count
                || orderedIds.Any(id => !existing.Contains(id)))
            {
                throw new InvalidOperationException("Ordem de pastas inválida.");
            }

            // Each folder's position becomes its index, so [9, 3, 7] sets 9 to 0, 3 to 1 and 7 to
            // 2, all committed together.
            for (var order = 0; order < orderedIds.Count; order++)
            {
                using var command = connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = "UPDATE folders SET sort_order = $order, updated_at = $now WHERE id = $id;";
                command.Parameters.AddWithValue("$order", order);
                command.Parameters.AddWithValue("$id", orderedIds[order]);
                command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
                command.ExecuteNonQuery();
            }
            transaction.Commit();
        }
    }
}
