/*
 * Keeps per-profile "new movements" state in SQLite. That state is a pending-request marker, a
 * completed baseline row with its start time, the seen media items per module (feed, reel,
 * highlight), and a set of initial media keys. IsPending, IsEnabled, GetFeedReelsCutoff,
 * GetSnapshot and ReplaceHighlightMembership each open their own connection. The methods that take
 * a connection and transaction run inside the caller's unit of work and never commit.
 * InsertCompleted writes the baseline, its seen items and its initial keys under a savepoint. The
 * highlight membership methods require the baseline row to exist first.
 */
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class ProfileNewMovementsRepository
{
    /// <summary>
    /// Passed to DatabaseConnection.Open on every self-contained call; no connection is held
    /// between calls.
    /// </summary>
    private string databasePath;

    public ProfileNewMovementsRepository(string databasePath)
    {
        this.databasePath = databasePath;
    }

    public bool IsPending(long profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
                              SELECT EXISTS(SELECT 1 FROM profile_new_movements_pending WHERE profile_id=$id);
                              """;
        command.Parameters.AddWithValue("$id", profileId);
        // EXISTS always yields one row holding 0 or 1 as a SQLite integer, so the scalar is
        // non-null and unboxes as long.
        return (long)command.ExecuteScalar()! == 1;
    }

    /// <summary>
    /// Adds a pending row only when the profile has no completed baseline. ON CONFLICT keeps an
    /// existing pending row, so the first requested time survives repeated calls. For example, two
    /// calls insert once, and a profile that already has a baseline gets nothing.
    /// </summary>
    public void RegisterPending(SqliteConnection connection, SqliteTransaction transaction, long profileId)
    {
        // Rejects a transaction from another connection before any SQL runs, so the insert is
        // guaranteed to join the caller's unit of work.
        if (!ReferenceEquals(transaction.Connection, connection))
            throw new ArgumentException("A transação deve pertencer à conexão recebida.", nameof(transaction));
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
                              INSERT INTO profile_new_movements_pending(profile_id,requested_at_utc)
                              SELECT $id,$now WHERE NOT EXISTS(SELECT 1 FROM profile_new_movements WHERE profile_id=$id)
                              ON CONFLICT(profile_id) DO NOTHING;
                              """;
        command.Parameters.AddWithValue("$id", profileId);
        // The round-trip "O" format stores an ISO 8601 text timestamp with its UTC offset.
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Deleting a profile that has no pending row affects zero rows and is not treated as an error.
    /// </summary>
    public void RemovePending(SqliteConnection connection, SqliteTransaction transaction, long profileId)
    {
        if (!ReferenceEquals(transaction.Connection, connection))
            throw new ArgumentException("A transação deve pertencer à conexão recebida.", nameof(transaction));
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """DELETE FROM profile_new_movements_pending WHERE profile_id=$id;""";
        command.Parameters.AddWithValue("$id", profileId);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Returns null when the profile has no baseline, otherwise the baseline start time and the
    /// media keys already seen for that module.
    /// </summary>
    public NewMovementsModuleCutoff? GetFeedReelsCutoff(long profileId, string module)
    {
        if(module is not("feed" or "reel")) throw new ArgumentException("Módulo deve ser feed ou reel.", nameof(module));
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        // The LEFT JOIN gives one row per seen item, or a single row with a NULL media_pk when
        // none exist. container_pk='' matches the rule in Validate that feed and reel items have
        // an empty container.
        command.CommandText = """
                              SELECT baseline.started_at_unix, seen.media_pk
                              FROM profile_new_movements AS baseline
                              LEFT JOIN profile_new_movements_seen AS seen
                                  ON seen.profile_id=baseline.profile_id AND seen.module=$module AND seen.container_pk=''
                              WHERE baseline.profile_id=$profileId;
                              """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$module", module);
        using var reader = command.ExecuteReader();
        if(!reader.Read()) return null;
        // started_at_unix repeats on every joined row, so reading it once is enough. For example,
        // rows (1000,a) and (1000,b) give a cutoff of 1000 with {a,b}.
        long startedAt=reader.GetInt64(0);
        var ids=new HashSet<string>(StringComparer.Ordinal);
        // A do-while is needed because the first row was already consumed by the Read above. A
        // NULL column means a baseline with no seen items, which yields an empty set rather than
        // null.
        do { if(!reader.IsDBNull(1)) ids.Add(reader.GetString(1)); }
        while(reader.Read());
        return new NewMovementsModuleCutoff(startedAt, ids);
    }

    public bool IsEnabled(long profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
                              SELECT EXISTS(SELECT 1 FROM profile_new_movements WHERE profile_id=$profileId);
                              """;
        command.Parameters.AddWithValue("$profileId", profileId);
        return (long)command.ExecuteScalar()! == 1;
    }

    /// <summary>
    /// Both reads run in one deferred transaction, so the baseline row and its seen items come from
    /// the same database state.
    /// </summary>
    public NewMovementsBaselineSnapshot? GetSnapshot(long profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction(true);
        long startedAt;
        string completedAt;
        using (var baseline = connection.CreateCommand())
        {
            baseline.Transaction = transaction;
            baseline.CommandText = """SELECT started_at_unix,completed_at_utc FROM profile_new_movements WHERE profile_id=$profileId;""";
            baseline.Parameters.AddWithValue("$profileId", profileId);
            using var reader = baseline.ExecuteReader();
            // Returning here disposes the uncommitted transaction, which is harmless because it
            // only read.
            if (!reader.Read()) return null;
            startedAt = reader.GetInt64(0); completedAt = reader.GetString(1);
        }
        var items = new List<NewMovementsSeenItem>();
        using (var references = connection.CreateCommand())
        {
            references.Transaction = transaction;
            references.CommandText = """
                                     SELECT module,container_pk,media_pk,ordinal FROM profile_new_movements_seen
                                     WHERE profile_id=$profileId ORDER BY module,container_pk,ordinal,media_pk;
                                     """;
            references.Parameters.AddWithValue("$profileId", profileId);
            using var reader = references.ExecuteReader();
            while (reader.Read())
                items.Add(new NewMovementsSeenItem(reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetInt32(3)));
        }
        transaction.Commit();
        return new NewMovementsBaselineSnapshot(profileId, startedAt, completedAt, items);
    }

    /// <summary>
    /// All validation happens before any write. Items are rejected when they are malformed or
    /// duplicated by (module, container, media), and the profile must exist in profiles. The same
    /// media key may appear under different modules.
    /// </summary>
    public void InsertCompleted(SqliteConnection connection,SqliteTransaction transaction,long profileId,
            long startedAtUnix,IReadOnlyList<NewMovementsSeenItem> items)
    {
        ArgumentNullException.ThrowIfNull(items);
        // Copying to an array ensures validation and insertion walk the same sequence even if the
        // source list changes.
        var values=items.ToArray();
        var identities=new HashSet<(string Module,string Container,string Media)>();
        foreach(var item in values){Validate(item); if(!identities.Add((item.Module,item.ContainerPk,item.MediaPk))) throw new ArgumentException("Identidade duplicada na referência inicial.",nameof(items));}
        if(!ReferenceEquals(transaction.Connection,connection)) throw new ArgumentException("A transação deve pertencer à conexão recebida.",nameof(transaction));
        using(var exists=connection.CreateCommand()) { exists.Transaction=transaction; exists.CommandText="SELECT EXISTS(SELECT 1 FROM profiles WHERE id=$profileId);";
            exists.Parameters.AddWithValue("$profileId",profileId); if((long)exists.ExecuteScalar()!=1) throw new InvalidOperationException("Perfil inexistente."); }
        // Guid format "N" gives 32 hex digits without hyphens, so the savepoint name is a valid
        // bare identifier and unique per call, even when the caller nests several calls in one
        // transaction.
        var savepoint="icc_baseline_"+Guid.NewGuid().ToString("N");
        ExecuteControl(connection,transaction,"SAVEPOINT "+savepoint+";");
        try
        {
            using var command=connection.CreateCommand(); command.Transaction=transaction;
            command.CommandText="""
                INSERT INTO profile_new_movements(profile_id,started_at_unix,completed_at_utc)
                VALUES($profileId,$started,$completed);
                """;
            command.Parameters.AddWithValue("$profileId",profileId); command.Parameters.AddWithValue("$started",startedAtUnix);
            command.Parameters.AddWithValue("$completed",DateTimeOffset.UtcNow.ToString("O")); command.ExecuteNonQuery();
            foreach(var item in values) InsertItem(connection,transaction,profileId,item);
            // Initial keys are collected from the media of every module, not just one.
            RememberInitialIds(connection,transaction,profileId,values.Select(item=>item.MediaPk));
            // RELEASE folds this work into the caller's transaction, which still has to commit.
            ExecuteControl(connection,transaction,"RELEASE "+savepoint+";");
        }
        catch
        {
            // ROLLBACK TO undoes only this method's writes, and RELEASE then drops the savepoint.
            // The outer transaction stays usable, and the original exception is rethrown.
            ExecuteControl(connection,transaction,$"ROLLBACK TO {savepoint}; RELEASE {savepoint};"); throw;
        }
    }

    /// <summary>
    /// Maps each id through CentralMediaDownloads.BaselineKey, removes ordinal duplicates, and
    /// reuses one command by changing only the $pk value. INSERT OR IGNORE skips keys already
    /// stored.
    /// </summary>
    internal static void RememberInitialIds(SqliteConnection connection,SqliteTransaction transaction,long profileId,IEnumerable<string> ids)
    {
        using var command=connection.CreateCommand(); command.Transaction=transaction;
        command.CommandText="INSERT OR IGNORE INTO profile_new_movements_initial_ids(profile_id,media_pk) VALUES($profile,$pk);";
        command.Parameters.AddWithValue("$profile",profileId); var pk=command.Parameters.Add("$pk",SqliteType.Text);
        foreach(var id in ids.Select(CentralMediaDownloads.BaselineKey).Distinct(StringComparer.Ordinal)){pk.Value=id;command.ExecuteNonQuery();}
    }
    /// <summary>
    /// Uses the same LEFT JOIN pattern as GetFeedReelsCutoff but throws when no baseline exists.
    /// The returned set holds the already-mapped keys written by RememberInitialIds.
    /// </summary>
    internal static (long StartedAt,HashSet<string> Ids) LoadInitialIds(SqliteConnection connection,SqliteTransaction transaction,long profileId)
    {
        using var command=connection.CreateCommand(); command.Transaction=transaction;
        command.CommandText="""
        SELECT baseline.started_at_unix, initial.media_pk FROM profile_new_movements baseline
        LEFT JOIN profile_new_movements_initial_ids initial ON initial.profile_id=baseline.profile_id
        WHERE baseline.profile_id=$profile;
        """; command.Parameters.AddWithValue("$profile",profileId);
        using var r=command.ExecuteReader(); if(!r.Read())throw new InvalidOperationException("O perfil não possui referência concluída.");
        var started=r.GetInt64(0); var ids=new HashSet<string>(StringComparer.Ordinal);
        do {if(!r.IsDBNull(1))ids.Add(r.GetString(1));}while(r.Read());
        return (started,ids);
    }

    /// <summary>
    /// Each media key's ordinal is its position in the list. For example, ["a","b"] becomes
    /// (highlight, pk, a, 0) and (highlight, pk, b, 1). An empty list clears the highlight.
    /// </summary>
    public void ReplaceHighlightMembership(long profileId,string highlightPk,IReadOnlyList<string> mediaPks)
    {
        ArgumentNullException.ThrowIfNull(mediaPks);
        var items=mediaPks.Select((pk,ordinal)=>new NewMovementsSeenItem("highlight",highlightPk,pk,ordinal)).ToArray();
        if(string.IsNullOrWhiteSpace(highlightPk)) throw new ArgumentException("PK do Highlight obrigatório.",nameof(highlightPk));
        var ids=new HashSet<string>(StringComparer.Ordinal);
        // Validate also rejects blank media keys and a blank container. Duplicate media within the
        // one highlight are rejected here, before the database is opened.
        foreach(var item in items){Validate(item); if(!ids.Add(item.MediaPk))throw new ArgumentException("Mídia duplicada no Highlight.",nameof(mediaPks));}
        using var connection=DatabaseConnection.Open(databasePath);
        // The delete and the inserts share this transaction. If any insert throws, disposing
        // without Commit discards the delete as well.
        using var transaction=connection.BeginTransaction();
        using(var exists=connection.CreateCommand())
        {
            exists.Transaction=transaction;
            exists.CommandText="SELECT EXISTS(SELECT 1 FROM profile_new_movements WHERE profile_id=$profileId);";
            exists.Parameters.AddWithValue("$profileId",profileId);
            if((long)exists.ExecuteScalar()!=1) throw new InvalidOperationException("O perfil não possui referência concluída.");
        }
        using(var delete=connection.CreateCommand())
        {
            delete.Transaction=transaction;
            delete.CommandText="DELETE FROM profile_new_movements_seen WHERE profile_id=$profileId AND module='highlight' AND container_pk=$container;";
            delete.Parameters.AddWithValue("$profileId",profileId); delete.Parameters.AddWithValue("$container",highlightPk);
            delete.ExecuteNonQuery();
        }
        foreach(var item in items) InsertItem(connection,transaction,profileId,item);
        transaction.Commit();
    }

    /// <summary>
    /// Returns (container, media) pairs across every highlight of the profile, read inside the
    /// caller's transaction after confirming the baseline exists.
    /// </summary>
    public IReadOnlySet<(string ContainerPk,string MediaPk)> LoadHighlightMembership(
        SqliteConnection connection,SqliteTransaction transaction,long profileId)
    {
        RequireCompletedBaseline(connection,transaction,profileId);
        using var command=connection.CreateCommand();
        command.Transaction=transaction;
        command.CommandText="SELECT container_pk,media_pk FROM profile_new_movements_seen WHERE profile_id=$profileId AND module='highlight';";
        command.Parameters.AddWithValue("$profileId",profileId);
        using var reader=command.ExecuteReader();
        var result=new HashSet<(string,string)>();
        while(reader.Read()) result.Add((reader.GetString(0),reader.GetString(1)));
        return result;
    }

    /// <summary>
    /// Replaces the whole highlight set in the caller's transaction. Any highlight absent from
    /// items loses all its rows. Only highlight items are accepted, and a (container, media) pair
    /// may appear once.
    /// </summary>
    public void ReplaceAllHighlightMembership(
        SqliteConnection connection,SqliteTransaction transaction,long profileId,IReadOnlyList<NewMovementsSeenItem> items)
    {
        ArgumentNullException.ThrowIfNull(items);
        var values=items.ToArray(); var identities=new HashSet<(string,string)>();
        foreach(var item in values)
        {
            Validate(item);
            if(item.Module!="highlight"||!identities.Add((item.ContainerPk,item.MediaPk))) throw new ArgumentException("Composição de Highlights inválida ou duplicada.",nameof(items));
        }
        RequireCompletedBaseline(connection,transaction,profileId);
        using var delete=connection.CreateCommand();
        delete.Transaction=transaction;
        delete.CommandText="DELETE FROM profile_new_movements_seen WHERE profile_id=$profileId AND module='highlight';";
        delete.Parameters.AddWithValue("$profileId",profileId); delete.ExecuteNonQuery();
        foreach(var item in values) InsertItem(connection,transaction,profileId,item);
    }

    /// <summary>
    /// Also enforces that the transaction belongs to the connection, so the callers above need no
    /// separate check.
    /// </summary>
    private static void RequireCompletedBaseline(SqliteConnection connection,SqliteTransaction transaction,long profileId)
    {
        if(!ReferenceEquals(transaction.Connection,connection)) throw new ArgumentException("A transação deve pertencer à conexão recebida.",nameof(transaction));
        using var command=connection.CreateCommand();
        command.Transaction=transaction;
        command.CommandText="SELECT EXISTS(SELECT 1 FROM profile_new_movements WHERE profile_id=$profileId);";
        command.Parameters.AddWithValue("$profileId",profileId);
        if((long)command.ExecuteScalar()!=1) throw new InvalidOperationException("O perfil não possui referência concluída.");
    }
    /// <summary>
    /// The rules are: module is feed, reel or highlight; the media key is non-blank; the ordinal is
    /// zero or more. A highlight needs a non-blank container, while feed and reel need exactly "".
    /// For example, a reel item with container " " fails.
    /// </summary>
    private static void Validate(NewMovementsSeenItem item)
    {
        ArgumentNullException.ThrowIfNull(item);
        if(item.Module is not("feed" or "reel" or "highlight") || string.IsNullOrWhiteSpace(item.MediaPk) || item.Ordinal<0 ||
           (item.Module=="highlight" ? string.IsNullOrWhiteSpace(item.ContainerPk) : item.ContainerPk!=""))
            throw new ArgumentException("Elemento inválido na referência inicial.",nameof(item));
    }
    /// <summary>
    /// Runs one insert per item. Every command is bound to the transaction because
    /// Microsoft.Data.Sqlite refuses to execute a command without it while the connection has an
    /// open transaction.
    /// </summary>
    private static void InsertItem(
        SqliteConnection connection,SqliteTransaction transaction,long profileId,NewMovementsSeenItem item)
    {
        using var command=connection.CreateCommand();
        command.Transaction=transaction;
        command.CommandText="""
            INSERT INTO profile_new_movements_seen(profile_id,module,container_pk,media_pk,ordinal)
            VALUES($profileId,$module,$container,$media,$ordinal);
            """;
        command.Parameters.AddWithValue("$profileId",profileId);
        command.Parameters.AddWithValue("$module",item.Module);
        command.Parameters.AddWithValue("$container",item.ContainerPk);
        command.Parameters.AddWithValue("$media",item.MediaPk);
        command.Parameters.AddWithValue("$ordinal",item.Ordinal);
        command.ExecuteNonQuery();
    }
    /// <summary>
    /// Runs savepoint statements through a command bound to the caller's transaction, for the same
    /// reason. The SQL here is built only from the generated savepoint name.
    /// </summary>
    private static void ExecuteControl(SqliteConnection connection,SqliteTransaction transaction,string sql)
    {
        using var command=connection.CreateCommand();
        command.Transaction=transaction;
        command.CommandText=sql;
        command.ExecuteNonQuery();
    }
}
