/*
 * Stores a profile's initial download limit and, per module, a fixed selection of the newest media
 * chosen under a count limit. PreparePagedAsync walks a remote listing through caller-supplied
 * fetch and describe delegates, ranking items taken before registration. It stops when
 * InitialScanBoundary sees two qualifying pages in a row or the cursor runs out, then saves the
 * selection in a transaction. ForCompleteCollection reaches the same result from an already
 * gathered list. Doubtful dates, conflicting duplicates or repeating cursors raise the Incomplete
 * error rather than guessing.
 */
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.Json;
using Microsoft.Data.Sqlite;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

internal sealed class InitialProfileDownloads(string databasePath)
{
    /// <summary>
    /// A null choice writes no row, so Read later reports no policy; createdAt is parsed
    /// invariantly and stored as Unix seconds, the unit Since and the registration filters compare
    /// against.
    /// </summary>
    internal static void Register(SqliteConnection connection, SqliteTransaction transaction, long profileId, InitialDownloadChoice? choice, string createdAt)
    {
        if (choice is null) return;
        choice.Validate();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
    INSERT INTO profile_initial_downloads(profile_id,mode,amount,registered_at)
    VALUES($id,$mode,$amount,$at);
    """;
        command.Parameters.AddWithValue("$id", profileId);
        command.Parameters.AddWithValue("$mode", choice.Mode);
        command.Parameters.AddWithValue("$amount", choice.Value);
        command.Parameters.AddWithValue("$at", DateTimeOffset.Parse(createdAt, CultureInfo.InvariantCulture).ToUnixTimeSeconds());
        command.ExecuteNonQuery();
    }

    public bool IsConfigured(long profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        // The module only feeds the join, and the answer depends solely on a policy row existing.
        return Read(connection, null, profileId, "highlight").Policy is not null;
    }

    public async Task<InitialDownloadWindow?> PreparePagedAsync<T>(long profileId, string module, Func<string?, string?, Task<T>> fetch, Func<T, string?, InitialPage> describe, Dictionary<string, T> cache, CancellationToken cancellationToken, Func<bool>? pauseRequested)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        var stored = Read(connection, null, profileId, module);
        var policy = stored.Policy; var selected = stored.Selection;
        if (policy is null) return null;
        // Hours mode, a zero count or an already saved selection need no scan; an empty dictionary
        // leaves Includes to the time cutoff alone.
        if (!policy.RequiresSelection || selected is not null)
            return new InitialDownloadWindow(policy, selected ?? new Dictionary<string, long>());
        var rank = new Dictionary<string, InitialMedia>(StringComparer.Ordinal);
        // Min-heap of times holding at most Value entries, so its head is the oldest time still
        // among the newest Value.
        var latestTimes = new PriorityQueue<long, long>();
        var boundary = new InitialScanBoundary();
        // A cursor seen twice means the listing loops back, which is treated as incomplete.
        var cursors = new HashSet<string>(StringComparer.Ordinal);
        string? cursor = null, source = null;
        while (true)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (pauseRequested?.Invoke() == true) throw new InitialDownloadPausedException();
            var page = await fetch(cursor, source);
            var described = describe(page, source);
            // Keeps up to 24 raw pages keyed by their request cursor, with the first page under
            // the empty key.
            if (cache.Count < 24) cache.Add(cursor ?? "", page);
            if (described.NextCursor is not null && !cursors.Add(described.NextCursor)) throw Incomplete();
            // Only media taken before registration compete for the count, and a key reappearing
            // with a different time aborts.
            foreach (var item in described.Media.Where(item => item.TakenAt < policy.RegisteredAt))
            {
                if (rank.TryGetValue(item.Key, out var previous))
                {
                    if (previous.TakenAt != item.TakenAt) throw Incomplete();
                    continue;
                }
                rank.Add(item.Key, item);
                latestTimes.Enqueue(item.TakenAt, item.TakenAt);
                // With Value 3 and times 50, 40, 30, 20 arriving in that order, the fourth enqueue
                // makes four entries and Dequeue drops 20, leaving 30 at the head.
                if (latestTimes.Count > policy.Choice.Value) latestTimes.Dequeue();
            }
            // Until Value items are held the threshold is long.MinValue, so every new unpinned
            // item counts as eligible and the boundary cannot be reached.
            var threshold = latestTimes.Count == policy.Choice.Value ? latestTimes.Peek() : long.MinValue;
            if (boundary.Observe(described.Media, threshold) || described.NextCursor is null) break;
            source = described.Source; cursor = described.NextCursor;
        }
        cancellationToken.ThrowIfCancellationRequested();
        if (pauseRequested?.Invoke() == true) throw new InitialDownloadPausedException();
        using var transaction = connection.BeginTransaction();
        // Rereading inside the transaction keeps a selection saved since the first read instead of
        // inserting another.
        var saved = Read(connection, transaction, profileId, module);
        var window = new InitialDownloadWindow(policy, saved.Selection ?? SaveSelection(connection, transaction, profileId, module, policy, rank.Values));
        transaction.Commit();
        return window;
    }

    internal static InitialDownloadWindow? ForCompleteCollection(SqliteConnection connection, SqliteTransaction transaction, long profileId, string module, IReadOnlyList<InitialMedia> available, bool complete, bool allowIncomplete = false)
    {
        var stored = Read(connection, transaction, profileId, module);
        var policy = stored.Policy;
        var selected = stored.Selection;
        if (policy is null) return null;
        if (policy.RequiresSelection && selected is null)
        {
            // An unfinished list with allowIncomplete gets a window without a selection, and
            // nothing is saved, so a later complete call can still choose.
            if (!complete && allowIncomplete)
                return new InitialDownloadWindow(policy, new Dictionary<string, long>());
            // The newest Value items cannot be known from part of the list or from unknown dates.
            if (!complete || available.Any(item => item.TakenAt <= 0)) throw Incomplete();
            selected = SaveSelection(connection, transaction, profileId, module, policy, available);
        }
        return new InitialDownloadWindow(policy, selected ?? new Dictionary<string, long>());
    }

    private static IReadOnlyDictionary<string, long> SaveSelection(SqliteConnection connection, SqliteTransaction transaction, long profileId, string module, InitialDownloadPolicy policy, IEnumerable<InitialMedia> media)
    {
        var groups = media.GroupBy(item => item.Key, StringComparer.Ordinal).ToArray();
        // Each key must carry a single time across its duplicates, or the ranking would be
        // ambiguous.
        if (groups.Any(group => group.Select(item => item.TakenAt).Distinct().Skip(1).Any())) throw Incomplete();
        // Newest first, ties by ordinal key, gives a repeatable pick: with Value 2 and items a@30,
        // b@30, c@20, a and b are chosen.
        var selected = groups.Select(group => group.First())
            .Where(item => item.TakenAt < policy.RegisteredAt)
            .OrderByDescending(item => item.TakenAt).ThenBy(item => item.Key, StringComparer.Ordinal)
            .Take(policy.Choice.Value).ToDictionary(item => item.Key, item => item.TakenAt, StringComparer.Ordinal);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "INSERT INTO profile_initial_selections(profile_id,module,selection_json) VALUES($id,$module,$json);";
        command.Parameters.AddWithValue("$id", profileId);
        command.Parameters.AddWithValue("$module", module);
        command.Parameters.AddWithValue("$json", JsonSerializer.Serialize(selected));
        command.ExecuteNonQuery();
        return selected;
    }

    private static (InitialDownloadPolicy? Policy, IReadOnlyDictionary<string, long>? Selection) Read(SqliteConnection connection, SqliteTransaction? transaction, long profileId, string module)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
    SELECT p.mode,p.amount,p.registered_at,s.selection_json FROM profile_initial_downloads p
    LEFT JOIN profile_initial_selections s ON s.profile_id=p.profile_id AND s.module=$module
    WHERE p.profile_id=$id;
    """;
        command.Parameters.AddWithValue("$id", profileId);
        command.Parameters.AddWithValue("$module", module);
        using var reader = command.ExecuteReader();
        // A missing policy row means no limit; the LEFT JOIN leaves the selection null until one
        // is saved for this module.
        if (!reader.Read()) return (null, null);
        var policy = new InitialDownloadPolicy(
            new InitialDownloadChoice(reader.GetString(0), reader.GetInt32(1)),
            reader.GetInt64(2));
        var selection = reader.IsDBNull(3) ? null : JsonSerializer.Deserialize<Dictionary<string, long>>(reader.GetString(3));
        return (policy, selection);
    }

    internal static Application.InstagramProfileException Incomplete() => new("instagram_probe_failed", "Não foi possível confirmar as datas ou a composição das mídias para o limite inicial.");

    internal static InitialPage DescribeFeed(InstagramFeedPageResult page, string? source)
    {
        InstagramMediaHistoryValidation.ValidateFeed(page, source);
        var media = page.Items.Concat(page.ReelItems).Select(item => new InitialMedia(item.MediaPk, item.TakenAt, item.IsPinned, item.PinStateKnown)).ToArray();
        // The raw count must equal the scan list length when there is one, else the combined
        // items, so no item went undescribed.
        if (page.RawItemCount != (page.ScanItems?.Count ?? media.Length)) throw Incomplete();
        if (page.ScanItems is { } scanned)
        {
            // A scan list, when present, must name exactly the same ids and then supplies the
            // order and pin state of the result.
            var byId = media.GroupBy(item => item.Id, StringComparer.Ordinal).ToDictionary(group => group.Key, group => group.First(), StringComparer.Ordinal);
            if (!scanned.Select(item => item.MediaPk).ToHashSet(StringComparer.Ordinal).SetEquals(byId.Keys)) throw Incomplete();
            media = scanned.Select(item => byId[item.MediaPk] with { Pinned = item.IsPinned, PinKnown = item.PinStateKnown }).ToArray();
        }
        return Describe(media, page.Source, page.NextCursor);
    }

    internal static InitialPage DescribeReels(InstagramReelsPageResult page, string? source)
    {
        InstagramMediaHistoryValidation.ValidateReels(page, source);
        if (page.RawItemCount != page.Items.Count) throw Incomplete();
        return Describe(page.Items.Select(item => new InitialMedia(item.MediaPk, item.TakenAt, item.IsPinned, item.PinStateKnown)).ToArray(), page.Source, page.NextCursor);
    }

    private static InitialPage Describe(InitialMedia[] items, string? source, string? next)
    {
        // A nonpositive time means the date is unknown, which would make cutoff comparisons
        // meaningless.
        if (items.Any(item => item.TakenAt <= 0)) throw Incomplete();
        // A blank cursor becomes null, which ends paging.
        return new(items, source, string.IsNullOrWhiteSpace(next) ? null : next);
    }
}
internal sealed record InitialPage(IReadOnlyList<InitialMedia> Media, string? Source, string? NextCursor);
internal sealed class InitialDownloadPausedException() : Exception;
internal sealed class InitialScanBoundary
{
    private readonly HashSet<string> _seen = new(StringComparer.Ordinal);
    /// <summary>
    /// Starts at the maximum so the first item cannot break the ordering.
    /// </summary>
    private long _last = long.MaxValue;
    /// <summary>
    /// Once false it stays false, so an out-of-order listing never stops early and is read to the
    /// end.
    /// </summary>
    private bool _ordered = true;
    /// <summary>
    /// Counts consecutive qualifying pages; any other page resets it to zero.
    /// </summary>
    private int _olderPages;

    /// <summary>
    /// A page qualifies when it has items, every pin state is known, it adds at least one new
    /// unpinned item, the run stays in non-increasing time order, and each new unpinned item is
    /// older than the threshold.
    /// </summary>
    public bool Observe(IReadOnlyList<InitialMedia> page, long oldestEligible)
    {
        var newMedia = 0;
        var reachedBoundary = page.Count > 0;
        foreach (var item in page)
        {
            if (!item.PinKnown) { reachedBoundary = false; continue; }
            // Pinned items and repeats are left out of the ordering and threshold checks.
            if (item.Pinned || !_seen.Add(item.Key)) continue;
            newMedia++;
            if (item.TakenAt > _last) _ordered = false;
            _last = item.TakenAt;
            if (item.TakenAt >= oldestEligible) reachedBoundary = false;
        }
        _olderPages = _ordered && reachedBoundary && newMedia > 0 ? _olderPages + 1 : 0;
        return _olderPages >= 2;
    }
}
