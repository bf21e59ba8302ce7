using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

/// <summary>
/// Stored by name in media_history_* rows, so the names are the on-disk values.
/// </summary>
public enum MediaHistoryModule { Feed, Reels, Stories, Highlights }

/// <summary>
/// Stored by name in media_history_runs.status. Leased is the name Stories gives a run that its
/// discovery started and that is still open, which is InProgress.
/// </summary>
public enum MediaHistoryRunStatus
{
    InProgress,
    Paused,
    Validated,
    Ambiguous,
    Failed,
    Interrupted,
    Leased = InProgress
}

/// <summary>
/// Media history as the Feed, Reels and Stories repositories use it; each overload with a
/// connection runs inside the caller's transaction.
/// </summary>
public interface IInstagramMediaHistoryRepository
{
    MediaHistoryRun StartQuery(MediaHistoryScope scope, string? source = null, string? startCursor = null);
    MediaHistoryRun StartQuery(SqliteConnection connection, SqliteTransaction transaction, MediaHistoryScope scope, string? source = null, string? startCursor = null);
    MediaHistoryRun? GetLatestRun(MediaHistoryScope scope);
    MediaHistoryRun? GetLatestRun(SqliteConnection connection, SqliteTransaction? transaction, MediaHistoryScope scope);
    MediaHistoryRun GetRun(Guid runId);
    MediaHistoryRun GetRun(SqliteConnection connection, SqliteTransaction? transaction, Guid runId);
    IReadOnlySet<string> FindKnown(MediaHistoryScope scope, IReadOnlyCollection<string> mediaPks);
    IReadOnlySet<string> FindKnown(SqliteConnection connection, SqliteTransaction? transaction, MediaHistoryScope scope, IReadOnlyCollection<string> mediaPks);
    IReadOnlyList<MediaHistoryKnownItem> ListKnown(MediaHistoryScope scope);
    IReadOnlyList<MediaHistoryItem> ListStaged(Guid runId);
    MediaHistoryTrustedState? GetTrusted(MediaHistoryScope scope);
    void StagePage(Guid runId, IReadOnlyList<MediaHistoryItem> items, string source, string? inputCursor = null, string? nextCursor = null);
    void StagePage(SqliteConnection connection, SqliteTransaction transaction, Guid runId, IReadOnlyList<MediaHistoryItem> items, string source, string? inputCursor = null, string? nextCursor = null);
    void Confirm(Guid runId, int? activeCount = null, string? signature = null, Action? beforeCommit = null);
    void Confirm(SqliteConnection connection, SqliteTransaction transaction, Guid runId, int? activeCount = null, string? signature = null, Action? beforeCommit = null);
    void SetStatus(Guid runId, MediaHistoryRunStatus status, string reason);
    void SetStatus(SqliteConnection connection, SqliteTransaction transaction, Guid runId, MediaHistoryRunStatus status, string reason);
}

/// <summary>
/// What the imported legacy history marks as already seen for one profile and module, by
/// shortcode or by media pk.
/// </summary>
public sealed class LegacySeenMatches(IReadOnlySet<string> shortcodes, IReadOnlySet<string> mediaPks)
{
    public bool Contains(string? shortcode, string? mediaPk) =>
        shortcode is not null && shortcodes.Contains(shortcode) || mediaPk is not null && mediaPks.Contains(mediaPk);
}

public static class LegacyMediaHistoryLookup
{
    /// <summary>
    /// Reads the was_seen rows of legacy_media_history that match the given shortcodes or media
    /// pks; module is the stored key ('feed', 'reel', 'story' or 'highlight').
    /// </summary>
    public static LegacySeenMatches LoadSeen(SqliteConnection connection, SqliteTransaction? transaction,
        long profileId, string module, IEnumerable<string?> shortcodes, IEnumerable<string?> mediaPks) =>
        new(Load(connection, transaction, profileId, module, "shortcode", shortcodes),
            Load(connection, transaction, profileId, module, "media_pk", mediaPks));

    private static IReadOnlySet<string> Load(SqliteConnection connection, SqliteTransaction? transaction,
        long profileId, string module, string column, IEnumerable<string?> values)
    {
        var wanted = values.Where(value => !string.IsNullOrEmpty(value)).Select(value => value!).ToHashSet(StringComparer.Ordinal);
        var found = new HashSet<string>(StringComparer.Ordinal);
        if (wanted.Count == 0) return found;
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // column is one of two fixed names chosen above; the values are bound as parameters.
        command.CommandText = $"SELECT {column} FROM legacy_media_history WHERE profile_id=$profileId AND module=$module AND was_seen=1 AND {column}=$value;";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$module", module);
        var value = command.Parameters.Add("$value", SqliteType.Text);
        foreach (var item in wanted)
        {
            value.Value = item;
            if (command.ExecuteScalar() is not null) found.Add(item);
        }
        return found;
    }
}
