/*
 * Reads and writes per-profile update summaries stored as JSON in the main SQLite database. List
 * returns the stored summaries for monitored profiles. For verified profiles without a usable
 * summary, it tries to rebuild one from a separate read-only diagnostics database, and caches each
 * attempt, including failures as null, in a lock-guarded dictionary for the life of the instance.
 * Save runs in one transaction: it merges an incoming summary with the stored one, recounts errors
 * for the run's time window and upserts the result.
 */
using System.Data;
using System.Globalization;
using System.Text.Json;
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class ProfileUpdateSummaryRepository(string databasePath, string? diagnosticsPath = null)
{
    private readonly string path = databasePath;
    private readonly string? diagnosticsPath = diagnosticsPath;
    private readonly object historyLock = new();
    /// <summary>
    /// A null value means the lookup was made and nothing could be derived. The key is a record, so
    /// a changed created_at gives a new key.
    /// </summary>
    private readonly Dictionary<ProfileIdentity, ProfileUpdateSummary?> history = [];

    public IReadOnlyList<ProfileUpdateSummary> List()
    {
        using var connection = DatabaseConnection.Open(path);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT p.id, p.instagram_pk, p.created_at, p.identity_verified, s.summary_json\r\n" +
                              "FROM profiles p\r\n" +
                              "LEFT JOIN profile_update_summaries s ON s.profile_id=p.id\r\n" +
                              "WHERE p.is_monitored=1;";
        var result = new List<ProfileUpdateSummary>();
        var missing = new List<ProfileIdentity>();
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            // Stored JSON that fails to deserialize falls through to the derivation branch, the
            // same as a missing row.
            if (!reader.IsDBNull(4) && Read(reader.GetString(4)) is { } stored) result.Add(stored);
            else if (reader.GetBoolean(3) && !reader.IsDBNull(1))
            {
                var pk = reader.GetString(1);
                // Rows whose pk is not 1 to 30 ASCII digits, or whose created_at does not parse,
                // are skipped silently.
                if (pk.Length is > 0 and <= 30 && pk.All(char.IsAsciiDigit)
                    && TryReadTimestamp(reader.GetString(2), out var createdAt))
                    missing.Add(new(reader.GetInt64(0), pk, createdAt));
            }
        }
        // Without a diagnostics path, profiles lacking a stored summary are simply left out.
        if (missing.Count == 0 || diagnosticsPath is null) return result;
        lock (historyLock)
        {
        // Identities already cached, including cached nulls, are never looked up again.
        var uncached = missing.Where(identity => !history.ContainsKey(identity)).ToArray();
        // When the file is absent nothing is cached, so a later call tries again.
        if (uncached.Length > 0 && File.Exists(diagnosticsPath))
        {
            try
            {
                // No pooling, so the diagnostics file is released when the connection is disposed;
                // the one-second timeout limits waiting on a locked file.
                var builder = new SqliteConnectionStringBuilder
                {
                    DataSource = diagnosticsPath,
                    Mode = SqliteOpenMode.ReadOnly,
                    DefaultTimeout = 1,
                    Pooling = false
                };
                using var historical = new SqliteConnection(builder.ToString());
                historical.Open();
                foreach (var identity in uncached)
                    history[identity] = ReadHistorical(historical, identity);
            }
            catch (SqliteException)
            {
                // TryAdd keeps entries derived before the exception and marks the rest null, so
                // they are not retried.
                foreach (var identity in uncached)
                    history.TryAdd(identity, null);
            }
        }
        // Derived summaries are appended after all stored ones, in the order the profiles were
        // read.
        foreach (var identity in missing)
            if (history.TryGetValue(identity, out var derived) && derived is not null) result.Add(derived);
        }
        return result;
    }

    /// <summary>
    /// One command is reused for four queries, and its parameters accumulate. Each later query
    /// depends on $pk, $session, $execution and $start being added by the earlier steps.
    /// </summary>
    private static ProfileUpdateSummary? ReadHistorical(SqliteConnection connection, ProfileIdentity profile)
    {
        using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("$pk", profile.Pk);
        // The creation time is passed as round-trip UTC text, so the comparison with recorded_at
        // is on text.
        command.Parameters.AddWithValue("$created", profile.CreatedAt.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture));
        command.CommandText = "SELECT s.session_id, s.execution_id, s.recorded_at\r\n" +
                              "FROM diagnostic_stages s\r\n" +
                              "JOIN diagnostic_executions e ON e.execution_id=s.execution_id AND e.session_id=s.session_id\r\n" +
                              "WHERE s.target_profile_pk=$pk AND s.module='Queue' AND s.stage_name='QUEUE_PROFILE_STARTED'\r\n" +
                              "    AND s.recorded_at >= $created AND e.mode IN ('green','blue')\r\n" +
                              "ORDER BY s.recorded_at DESC, s.id DESC LIMIT 1;";
        string startedAt;
        Guid runId;
        using (var reader = command.ExecuteReader())
        {
            // Returns null when there is no start stage, its timestamp does not parse, or the
            // execution id is not a GUID.
            if (!reader.Read()
                || !TryReadTimestamp(reader.GetString(2), out _)
                || !Guid.TryParse(reader.GetString(1), out runId))
                return null;
            startedAt = reader.GetString(2);
            command.Parameters.AddWithValue("$session", reader.GetString(0));
            command.Parameters.AddWithValue("$execution", reader.GetString(1));
        }
        // The raw stored text is used, so later comparisons match the column's own format.
        command.Parameters.AddWithValue("$start", startedAt);
        command.CommandText = "SELECT recorded_at, stage_status FROM diagnostic_stages\r\n" +
                              "WHERE target_profile_pk=$pk AND module='Queue' AND session_id=$session AND execution_id=$execution\r\n" +
                              "    AND recorded_at >= $start AND stage_name IN ('QUEUE_PROFILE_RESULT','QUEUE_ITEM_EXCEPTION')\r\n" +
                              "ORDER BY recorded_at, id LIMIT 1;";
        // This parse already succeeded above, so its result is not checked.
        TryReadTimestamp(startedAt, out var startedInstant);
        DateTimeOffset? finishedAt = null;
        string? outcome = null;
        string? finishedText = null;
        using (var reader = command.ExecuteReader())
            if (reader.Read() && TryReadTimestamp(reader.GetString(0), out var recordedAt) && recordedAt >= startedInstant)
            {
                finishedAt = recordedAt;
                finishedText = reader.GetString(0);
                // An unrecognized status leaves outcome null while finishedAt is still set.
                outcome = reader.GetString(1) switch
                {
                    "success" => "completed",
                    "partial" or "failed" => "error",
                    "paused" => "paused",
                    "stopped" => "interrupted",
                    _ => null
                };
            }
        // With no finish row, $end is NULL and the later queries take every row from the start
        // onward.
        command.Parameters.AddWithValue("$end", (object?)finishedText ?? DBNull.Value);
        var counts = new Dictionary<string, (int? Verified, int? New, int? Downloaded)>(StringComparer.Ordinal);
        var duplicates = new HashSet<string>(StringComparer.Ordinal);
        command.CommandText = "SELECT module, items_verified, items_new, files_downloaded, final_state\r\n" +
                              "FROM diagnostic_module_results\r\n" +
                              "WHERE target_profile_pk=$pk AND session_id=$session AND execution_id=$execution\r\n" +
                              "    AND recorded_at >= $start AND ($end IS NULL OR recorded_at <= $end)\r\n" +
                              "    AND module IN ('Feed','Reels','Stories','Highlights');";
        using (var reader = command.ExecuteReader())
            while (reader.Read())
            {
                var module = reader.GetString(0);
                // The downloaded count is kept only when the module's final_state is completed.
                var completed = reader.GetString(4) == "completed";
                if (!counts.TryAdd(module, (ReadCount(reader, 1), ReadCount(reader, 2), completed ? ReadCount(reader, 3) : null)))
                    duplicates.Add(module);
            }
        // A module reported more than once is dropped, so its counts come out null. For example,
        // two Feed rows remove Feed, and feed becomes (null, null, null).
        foreach (var module in duplicates) counts.Remove(module);
        // The CASE yields a value only when exactly one tray row matches; zero or several rows
        // give NULL.
        command.CommandText = "SELECT CASE WHEN COUNT(*)=1 THEN MAX(items_received) END FROM diagnostic_stages\r\n" +
                              "WHERE target_profile_pk=$pk AND module='Highlights' AND session_id=$session AND execution_id=$execution\r\n" +
                              "    AND recorded_at >= $start AND ($end IS NULL OR recorded_at <= $end) AND stage_name='TRAY_RECEIVED'\r\n" +
                              "    AND stage_status IN ('success','empty');";
        using var trayReader = command.ExecuteReader();
        var highlightUsers = trayReader.Read() ? ReadCount(trayReader, 0) : null;
        // A missing module yields the default tuple, with every count null.
        var feed = counts.GetValueOrDefault("Feed");
        var reels = counts.GetValueOrDefault("Reels");
        var stories = counts.GetValueOrDefault("Stories");
        var highlights = counts.GetValueOrDefault("Highlights");
        // For example, a start at 10:00:00 and a finish at 10:00:02.5 give 2500 ms.
        return new ProfileUpdateSummary(profile.Id, runId, startedInstant, finishedAt,
            finishedAt is null ? null : (long)(finishedAt.Value - startedInstant).TotalMilliseconds, outcome,
            new(null, null, null, feed.Verified, feed.New, feed.Downloaded, reels.Verified, reels.New, reels.Downloaded,
                stories.Verified, stories.New, stories.Downloaded, highlightUsers, highlights.New, highlights.Downloaded),
            null, true);
    }

    /// <summary>
    /// Returns null for NULL, negative values or values above int.MaxValue.
    /// </summary>
    private static int? ReadCount(SqliteDataReader reader, int ordinal) =>
        !reader.IsDBNull(ordinal) && reader.GetInt64(ordinal) is >= 0 and <= int.MaxValue
            ? reader.GetInt32(ordinal) : null;

    /// <summary>
    /// With DateTimeStyles.None, text without an offset is read as local time.
    /// </summary>
    private static bool TryReadTimestamp(string value, out DateTimeOffset date) =>
        DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

    public ProfileUpdateSummary Save(ProfileUpdateSummary summary)
    {
        using var connection = DatabaseConnection.Open(path);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("$profile", summary.ProfileId);
        command.CommandText = "SELECT summary_json FROM profile_update_summaries WHERE profile_id=$profile;";
        // A corrupt stored value counts as none and gets overwritten.
        var existing = Read(command.ExecuteScalar() as string);
        // Same run: an incoming summary that finishes no later than the stored one is ignored.
        // Otherwise the earlier start is kept and the durations are summed, so 3000 plus 2000
        // gives 5000, and a null on either side gives null. For a different run, a summary that
        // starts earlier than the stored one is refused.
        if (existing?.RunId == summary.RunId)
        {
            if (existing.FinishedAt >= summary.FinishedAt) return existing;
            summary = summary with
            {
                StartedAt = existing.StartedAt,
                DurationMs = existing.DurationMs + summary.DurationMs
            };
        }
        else if (existing is not null && existing.StartedAt > summary.StartedAt) return existing;

        command.CommandText = "SELECT COUNT(*) FROM profile_execution_errors\r\n" +
                              "WHERE profile_id=$profile AND created_at >= $started AND created_at <= $finished;";
        command.Parameters.AddWithValue("$started", summary.StartedAt.ToString("O"));
        // FinishedAt must be set; a null throws here, and the uncommitted transaction is rolled
        // back when it is disposed.
        command.Parameters.AddWithValue("$finished", summary.FinishedAt!.Value.ToString("O"));
        var errorCount = Convert.ToInt32(command.ExecuteScalar());
        // An error outcome forces a count of at least 1, even if no error rows fall in the window.
        summary = summary with { ErrorCount = Math.Max(errorCount, summary.Outcome == "error" ? 1 : 0) };

        // One summary row per profile; a conflict replaces the start time and the JSON.
        command.CommandText = "INSERT INTO profile_update_summaries(profile_id, started_at, summary_json)\r\n" +
                              "VALUES($profile,$started,$summary)\r\n" +
                              "ON CONFLICT(profile_id) DO UPDATE SET started_at=excluded.started_at, summary_json=excluded.summary_json;";
        command.Parameters.AddWithValue("$summary", JsonSerializer.Serialize(summary));
        command.ExecuteNonQuery();
        // Early returns skip the commit, so nothing is written on those paths.
        transaction.Commit();
        return summary;
    }

    private static ProfileUpdateSummary? Read(string? json)
    {
        if (json is null)
            return null;

        try
        {
            return JsonSerializer.Deserialize<ProfileUpdateSummary>(json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Key for the history cache, compared by value.
    /// </summary>
    private sealed record ProfileIdentity(long Id, string Pk, DateTimeOffset CreatedAt);
}
