/*
 * Records Instagram media-history queries in SQLite. A run walks one profile/module/container
 * scope page by page, keyed by cursor, and stages each page's media keys. A run that started at
 * the root and reached the last page can be confirmed: its staged keys are merged into the known
 * set, and the scope's media_history_trusted row is refreshed. Each public operation has two
 * overloads: one opens its own connection (and, for writes, its own transaction through Write),
 * and one takes the caller's connection and transaction so several steps can share one commit.
 */
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class InstagramMediaHistoryRepository(string databasePath) : IInstagramMediaHistoryRepository
{
    /// <summary>
    /// Same filter as the literal WHERE clauses used elsewhere; it relies on Scope binding
    /// $profile, $module and $container on the same command.
    /// </summary>
    private const string ScopeWhere = "profile_id=$profile AND module=$module AND container_pk=$container";
    /// <summary>
    /// Column order is positional: ReadRun reads these by index 0–9, so reordering here requires
    /// the same change there.
    /// </summary>
    private const string RunColumns = "run_id,profile_id,module,container_pk,source,cursor,status,pages_processed,started_at_root,completion_reason";

    /// <summary>
    /// Null values become DBNull.Value so they are stored as SQL NULL, since the provider does not
    /// accept a plain null parameter value.
    /// </summary>
    private static SqliteCommand Command(SqliteConnection connection, SqliteTransaction? transaction, string sql,
        params (string Name, object? Value)[] parameters)
    {
        var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        return command;
    }

    /// <summary>
    /// Validates the scope before binding it. The module is stored as its enum name, which ReadRun
    /// turns back into the enum with Enum.Parse.
    /// </summary>
    private static void Scope(SqliteCommand command, MediaHistoryScope scope)
    {
        scope.Validate();
        command.Parameters.AddWithValue("$profile", scope.ProfileId);
        command.Parameters.AddWithValue("$module", scope.Module.ToString());
        command.Parameters.AddWithValue("$container", scope.ContainerPk);
    }

    /// <summary>
    /// Commits only if the action returns normally. If it throws, the transaction is disposed
    /// without Commit, and Microsoft.Data.Sqlite then rolls it back, so no partial write survives.
    /// </summary>
    private T Write<T>(Func<SqliteConnection, SqliteTransaction, T> action)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        var result = action(connection, transaction);
        transaction.Commit();
        return result;
    }

    public MediaHistoryRun StartQuery(MediaHistoryScope scope, string? source = null, string? startCursor = null) =>
        Write((connection, transaction) =>
            StartQuery(connection, transaction, scope, source, startCursor));

    public MediaHistoryRun StartQuery(SqliteConnection connection, SqliteTransaction transaction,
        MediaHistoryScope scope,
        string? source = null, string? startCursor = null)
    {
        // A null source or cursor is allowed, but an empty or whitespace one is rejected, because
        // null carries meaning: a null startCursor marks a run that begins at the root.
        scope.Validate();
        if (source is not null && string.IsNullOrWhiteSpace(source))
            throw new ArgumentException("Fonte inválida.");
        if (startCursor is not null && string.IsNullOrWhiteSpace(startCursor))
            throw new ArgumentException("Cursor inválido.");
        // Any open (InProgress or Paused) run in the same scope is closed as
        // Interrupted/Superseded before the new run is inserted, so later pages cannot be staged
        // against the older run.
        using var interrupt = Command(connection, transaction,
            "UPDATE media_history_runs SET status='Interrupted',completion_reason='Superseded' WHERE profile_id=$profile AND module=$module AND container_pk=$container AND status IN ('InProgress','Paused');");
        Scope(interrupt, scope);
        interrupt.ExecuteNonQuery();
        // StartedAtRoot is true only when no start cursor is given; ConfirmCore later requires
        // this flag.
        var run = new MediaHistoryRun(Guid.NewGuid(), scope, source, startCursor, MediaHistoryRunStatus.InProgress,
            0, startCursor is null);
        // cursors_json is seeded with the start cursor, if there is one, so a later page cannot
        // report it again as its next cursor without being treated as a cycle.
        using var insert = Command(connection, transaction,
            "INSERT INTO media_history_runs(run_id,profile_id,module,container_pk,source,cursor,status,\r\n    pages_processed,started_at_root,created_at,cursors_json)\r\nVALUES($id,$profile,$module,$container,$source,$cursor,'InProgress',0,$root,$now,$cursors);",
            ("$id", run.RunId.ToString()), ("$source", source), ("$cursor", startCursor),
            ("$root", run.StartedAtRoot ? 1 : 0), ("$now", DateTimeOffset.UtcNow.ToString("O")),
            ("$cursors", JsonSerializer.Serialize(startCursor is null ? Array.Empty<string>() : [startCursor])));
        Scope(insert, scope);
        insert.ExecuteNonQuery();
        return run;
    }

    /// <summary>
    /// Indices follow RunColumns. Nullable columns (source, cursor, completion_reason) are checked
    /// with IsDBNull first, and status and module are parsed from their stored names.
    /// </summary>
    private static MediaHistoryRun ReadRun(SqliteDataReader reader) => new(
        Guid.Parse(reader.GetString(0)),
        new MediaHistoryScope(reader.GetInt64(1), Enum.Parse<MediaHistoryModule>(reader.GetString(2)),
            reader.GetString(3)),
        reader.IsDBNull(4) ? null : reader.GetString(4),
        reader.IsDBNull(5) ? null : reader.GetString(5),
        Enum.Parse<MediaHistoryRunStatus>(reader.GetString(6)),
        reader.GetInt32(7), reader.GetBoolean(8), reader.IsDBNull(9) ? null : reader.GetString(9));

    public MediaHistoryRun? GetLatestRun(MediaHistoryScope scope)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        return GetLatestRun(connection, null, scope);
    }

    /// <summary>
    /// ORDER BY rowid DESC returns the most recently inserted run for the scope, whatever its
    /// status, or null when the scope has none.
    /// </summary>
    public MediaHistoryRun? GetLatestRun(SqliteConnection connection, SqliteTransaction? transaction,
        MediaHistoryScope scope)
    {
        using var command = Command(connection, transaction,
            $"SELECT {RunColumns} FROM media_history_runs WHERE profile_id=$profile AND module=$module AND container_pk=$container ORDER BY rowid DESC LIMIT 1;");
        Scope(command, scope);
        using var reader = command.ExecuteReader();
        return reader.Read() ? ReadRun(reader) : null;
    }

    public MediaHistoryRun GetRun(Guid runId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        return GetRun(connection, null, runId);
    }

    /// <summary>
    /// Unlike GetLatestRun, a missing run is an error rather than null, because the write paths
    /// that call this need an existing run.
    /// </summary>
    public MediaHistoryRun GetRun(SqliteConnection connection, SqliteTransaction? transaction, Guid runId)
    {
        using var command = Command(connection, transaction,
            $"SELECT {RunColumns} FROM media_history_runs WHERE run_id=$id;", ("$id", runId.ToString()));
        using var reader = command.ExecuteReader();
        if (!reader.Read()) throw new InvalidOperationException("Consulta não encontrada.");
        return ReadRun(reader);
    }

    public IReadOnlySet<string> FindKnown(MediaHistoryScope scope, IReadOnlyCollection<string> mediaPks)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        return FindKnown(connection, null, scope, mediaPks);
    }

    public IReadOnlySet<string> FindKnown(SqliteConnection connection, SqliteTransaction? transaction,
        MediaHistoryScope scope,
        IReadOnlyCollection<string> mediaPks)
    {
        // An empty collection yields an empty set without querying. Duplicates are removed with
        // ordinal comparison, and any blank key rejects the whole call before anything is read.
        scope.Validate();
        ArgumentNullException.ThrowIfNull(mediaPks);
        var values = mediaPks.ToArray();
        if (values.Any(string.IsNullOrWhiteSpace)) throw new ArgumentException("PK inválido.");
        var result = new HashSet<string>(StringComparer.Ordinal);
        // Keys are sent in batches of at most 500 parameters, so the IN list stays bounded however
        // many keys the caller passes. For example, 1,200 distinct keys run as queries of 500, 500
        // and 200, and the matches are unioned into one set.
        foreach (var chunk in values.Distinct(StringComparer.Ordinal).Chunk(500))
        {
            // Parameter names are per-batch positions, $pk0..$pk499, which are reused in each
            // batch.
            var names = chunk.Select((_, i) => "$pk" + i).ToArray();
            using var command = Command(connection, transaction,
                $"SELECT media_pk FROM media_history_known WHERE {ScopeWhere} AND media_pk IN ({string.Join(',', names)});");
            Scope(command, scope);
            for (var i = 0; i < chunk.Length; i++) command.Parameters.AddWithValue(names[i], chunk[i]);
            command.Prepare();
            using var reader = command.ExecuteReader();
            while (reader.Read()) result.Add(reader.GetString(0));
        }

        return result;
    }

    public IReadOnlyList<MediaHistoryKnownItem> ListKnown(MediaHistoryScope scope)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = Command(connection, null,
            "SELECT media_pk,taken_at,first_confirmed_at,last_confirmed_at FROM media_history_known WHERE profile_id=$profile AND module=$module AND container_pk=$container ORDER BY media_pk COLLATE BINARY;");
        Scope(command, scope);
        using var reader = command.ExecuteReader();
        var result = new List<MediaHistoryKnownItem>();
        while (reader.Read())
            result.Add(new MediaHistoryKnownItem(scope, reader.GetString(0),
                reader.IsDBNull(1) ? null : reader.GetInt64(1),
                reader.GetString(2), reader.GetString(3)));
        return result;
    }

    public IReadOnlyList<MediaHistoryItem> ListStaged(Guid runId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = Command(connection, null,
            "SELECT media_pk,taken_at FROM media_history_staged WHERE run_id=$id ORDER BY media_pk COLLATE BINARY;",
            ("$id", runId.ToString()));
        using var reader = command.ExecuteReader();
        var result = new List<MediaHistoryItem>();
        while (reader.Read())
            result.Add(new MediaHistoryItem(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetInt64(1)));
        return result;
    }

    public MediaHistoryTrustedState? GetTrusted(MediaHistoryScope scope)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = Command(connection, null,
            "SELECT last_validated_at,last_source,active_count,signature FROM media_history_trusted WHERE profile_id=$profile AND module=$module AND container_pk=$container;");
        Scope(command, scope);
        using var reader = command.ExecuteReader();
        // Returns null when the scope has never been confirmed. active_count and signature may be
        // NULL even when the row exists.
        return reader.Read()
            ? new MediaHistoryTrustedState(scope, reader.GetString(0), reader.GetString(1),
                reader.IsDBNull(2) ? null : reader.GetInt32(2), reader.IsDBNull(3) ? null : reader.GetString(3))
            : null;
    }

    public void StagePage(Guid runId, IReadOnlyList<MediaHistoryItem> items, string source,
        string? inputCursor = null, string? nextCursor = null) => Write((connection, transaction) =>
    {
        StagePage(connection, transaction, runId, items, source, inputCursor, nextCursor);
        return 0;
    });

    /// <summary>
    /// Runs inside a savepoint, so a rejected page leaves no staged rows or cursor change behind,
    /// even when the caller's transaction continues.
    /// </summary>
    public void StagePage(SqliteConnection connection, SqliteTransaction transaction, Guid runId,
        IReadOnlyList<MediaHistoryItem> items,
        string source, string? inputCursor = null, string? nextCursor = null) =>
        Atomic(transaction, () => StagePageCore(connection, transaction, runId, items, source, inputCursor,
            nextCursor));

    private void StagePageCore(SqliteConnection connection, SqliteTransaction transaction, Guid runId,
        IReadOnlyList<MediaHistoryItem> items,
        string source, string? inputCursor, string? nextCursor)
    {
        ArgumentNullException.ThrowIfNull(items);
        var pages = items.ToArray();
        var run = GetRun(connection, transaction, runId);
        // A page is accepted only if all of these hold: the run is InProgress; the source is
        // non-blank and matches any source already fixed on the run; inputCursor equals the run's
        // current cursor; and the run has not already reached its end. That end state is a page
        // processed with the cursor back at null. For example, from a root start (cursor null, 0
        // pages), page 1 with input null and next "A" is accepted, then page 2 with input "A" and
        // next null; a third page is then rejected.
        if (run.Status != MediaHistoryRunStatus.InProgress ||
            string.IsNullOrWhiteSpace(source) ||
            (run.Source is not null && !string.Equals(run.Source, source, StringComparison.Ordinal)) ||
            !string.Equals(run.Cursor, inputCursor, StringComparison.Ordinal) ||
            run.PagesProcessed > 0 && run.Cursor is null ||
            nextCursor is not null && string.IsNullOrWhiteSpace(nextCursor) ||
            pages.Any(item => item is null || string.IsNullOrWhiteSpace(item.MediaPk)))
            throw new InvalidOperationException("Página inválida para esta consulta.");
        using var select = Command(connection, transaction,
            "SELECT cursors_json FROM media_history_runs WHERE run_id=$id;", ("$id", runId.ToString()));
        // cursors_json holds the start cursor plus every next cursor accepted so far, and serves
        // as the history used for cycle detection.
        var cursors = JsonSerializer.Deserialize<List<string>>((string)select.ExecuteScalar()!) ??
                      throw new InvalidOperationException("Evidência de cursores ausente.");
        // A next cursor equal to the input, or to any earlier cursor of this run, would loop the
        // paging, so the page is refused before anything is staged.
        if (nextCursor is not null &&
            (string.Equals(inputCursor, nextCursor, StringComparison.Ordinal) ||
             cursors.Contains(nextCursor, StringComparer.Ordinal)))
            throw new InvalidOperationException("Cursor repetido ou cíclico.");
        if (nextCursor is not null) cursors.Add(nextCursor);
        // "" and null are placeholders that only create the parameters before Prepare; each item
        // overwrites them. On a repeated key within the run, a null taken_at keeps the value
        // already staged.
        using (var stage = Command(connection, transaction,
                   "INSERT INTO media_history_staged(run_id,media_pk,taken_at) VALUES($id,$pk,$taken)\r\nON CONFLICT(run_id,media_pk) DO UPDATE SET taken_at=COALESCE(excluded.taken_at,media_history_staged.taken_at);",
                   ("$id", runId.ToString()), ("$pk", ""), ("$taken", null)))
        {
            stage.Prepare();
            foreach (var item in pages)
            {
                // The null-forgiving operator is backed by the validation above, which rejected
                // any null item.
                stage.Parameters["$pk"].Value = item!.MediaPk;
                stage.Parameters["$taken"].Value = (object?)item.TakenAt ?? DBNull.Value;
                stage.ExecuteNonQuery();
            }
        }

        // Storing nextCursor as the run's cursor makes it the required inputCursor of the next
        // page. A null here marks the run as finished paging.
        using var update = Command(connection, transaction,
            "UPDATE media_history_runs SET source=$source,cursor=$cursor,pages_processed=pages_processed+1,\r\n    cursors_json=$cursors WHERE run_id=$id;",
            ("$source", source), ("$cursor", nextCursor), ("$cursors", JsonSerializer.Serialize(cursors)),
            ("$id", runId.ToString()));
        update.ExecuteNonQuery();
    }

    public void Confirm(Guid runId, int? activeCount = null, string? signature = null, Action? beforeCommit = null) =>
        Write((connection, transaction) =>
        {
            Confirm(connection, transaction, runId, activeCount, signature, beforeCommit);
            return 0;
        });

    /// <summary>
    /// beforeCommit runs after all confirmation writes but inside the savepoint, so if it throws,
    /// the writes are rolled back and the exception propagates.
    /// </summary>
    public void Confirm(SqliteConnection connection, SqliteTransaction transaction, Guid runId,
        int? activeCount = null, string? signature = null, Action? beforeCommit = null) =>
        Atomic(transaction, () => ConfirmCore(connection, transaction, runId, activeCount, signature, beforeCommit));

    private void ConfirmCore(SqliteConnection connection, SqliteTransaction transaction, Guid runId,
        int? activeCount, string? signature, Action? beforeCommit)
    {
        var run = GetRun(connection, transaction, runId);
        // Confirmation demands proof of a complete walk: an InProgress run that started at the
        // root, processed at least one page, ended with a null cursor and has a source. A null
        // activeCount passes, because a lifted comparison with null is false.
        if (run.Status != MediaHistoryRunStatus.InProgress || !run.StartedAtRoot ||
            run.PagesProcessed == 0 ||
            run.Cursor is not null ||
            string.IsNullOrWhiteSpace(run.Source) ||
            activeCount < 0)
            throw new InvalidOperationException("Consulta sem evidência completa desde a raiz.");
        // The three statements run as one command. Known keys keep their first_confirmed_at and
        // get a new last_confirmed_at. taken_at, active_count and signature are overwritten only
        // by non-null values (a blank signature is sent as null). Finally the run is marked
        // Validated, which blocks a second Confirm or further paging.
        using var command = Command(connection, transaction,
            "INSERT INTO media_history_known(profile_id,module,container_pk,media_pk,taken_at,first_confirmed_at,last_confirmed_at)\r\nSELECT $profile,$module,$container,media_pk,taken_at,$now,$now FROM media_history_staged WHERE run_id=$id\r\nON CONFLICT(profile_id,module,container_pk,media_pk) DO UPDATE SET\r\n    taken_at=COALESCE(excluded.taken_at,media_history_known.taken_at),last_confirmed_at=excluded.last_confirmed_at;\r\nINSERT INTO media_history_trusted(profile_id,module,container_pk,last_validated_at,last_source,active_count,signature)\r\nVALUES($profile,$module,$container,$now,$source,$count,$signature)\r\nON CONFLICT(profile_id,module,container_pk) DO UPDATE SET\r\n    last_validated_at=excluded.last_validated_at,last_source=excluded.last_source,\r\n    active_count=COALESCE(excluded.active_count,media_history_trusted.active_count),\r\n    signature=COALESCE(excluded.signature,media_history_trusted.signature);\r\nUPDATE media_history_runs SET status='Validated',completion_reason='Complete' WHERE run_id=$id;",
            ("$id", runId.ToString()), ("$now", DateTimeOffset.UtcNow.ToString("O")),
            ("$source", run.Source), ("$count", activeCount),
            ("$signature", string.IsNullOrWhiteSpace(signature) ? null : signature));
        Scope(command, run.Scope);
        command.ExecuteNonQuery();
        beforeCommit?.Invoke();
    }

    /// <summary>
    /// A uniquely named savepoint lets these helpers nest inside a caller's transaction. On failure
    /// only this step's writes are undone, and the outer transaction stays usable. The savepoint is
    /// released after rollback too, so it is not left open.
    /// </summary>
    private static void Atomic(SqliteTransaction transaction, Action action)
    {
        var savepoint = "history_" + Guid.NewGuid().ToString("N");
        transaction.Save(savepoint);
        try
        {
            action();
            transaction.Release(savepoint);
        }
        catch
        {
            transaction.Rollback(savepoint);
            transaction.Release(savepoint);
            throw;
        }
    }

    public void SetStatus(Guid runId, MediaHistoryRunStatus status, string reason) => Write((connection,
        transaction) =>
    {
        SetStatus(connection, transaction, runId, status, reason);
        return 0;
    });

    public void SetStatus(SqliteConnection connection, SqliteTransaction transaction, Guid runId,
        MediaHistoryRunStatus status, string reason)
    {
        var run = GetRun(connection, transaction, runId);
        // Validated can be reached only through Confirm, a reason is required, and only InProgress
        // or Paused runs can change. Moving to InProgress is allowed only from Paused, so
        // Paused→InProgress works but InProgress→InProgress does not, and Interrupted runs can
        // never change.
        if (!Enum.IsDefined(status) || status == MediaHistoryRunStatus.Validated ||
            string.IsNullOrWhiteSpace(reason) ||
            run.Status != MediaHistoryRunStatus.InProgress && run.Status != MediaHistoryRunStatus.Paused ||
            status == MediaHistoryRunStatus.InProgress && run.Status != MediaHistoryRunStatus.Paused)
            throw new InvalidOperationException("Transição de consulta inválida.");
        using var command = Command(connection, transaction,
            "UPDATE media_history_runs SET status=$status,completion_reason=$reason WHERE run_id=$id;",
            ("$status", status.ToString()), ("$reason", reason), ("$id", runId.ToString()));
        command.ExecuteNonQuery();
    }
}
