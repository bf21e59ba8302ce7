/*
 * Decides, page by page within a media history run, whether the items being read overlap media
 * that was already recorded before the run began. The constructor loads a checkpoint for the
 * profile and module, Observe folds each page into that state and sets Decision, and Save writes
 * the state back as JSON in the same transaction. An overlap needs consecutive pages that each add
 * new eligible items to a window. Any unknown item, incomplete coverage, empty page or stalled
 * page clears the window. Reserves kept from completed runs count as known in later runs.
 */
using System.Data.Common;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

internal sealed class FeedReelsOverlap
{
    private readonly State state;
    private readonly SqliteConnection connection;
    private readonly SqliteTransaction transaction;
    private readonly MediaHistoryRun run;
    /// <summary>
    /// Creation time of the run, read once. Only history confirmed strictly before it counts as
    /// previously seen, so media recorded during this run never confirms an overlap.
    /// </summary>
    private readonly string historyBefore;

    internal FeedReelsOverlap(
        SqliteConnection connection,
        SqliteTransaction transaction,
        MediaHistoryRun run
    )
    {
        this.connection = connection;
        this.transaction = transaction;
        this.run = run;
        using var get = Command(
            """
            SELECT state_json FROM feed_reels_overlap
            WHERE profile_id=$profile AND module=$module;
            """
        );
        // A missing row gives a fresh State. A row whose JSON deserializes to null throws instead
        // of starting over.
        var checkpoint = get.ExecuteScalar() is string json
            ? JsonSerializer.Deserialize<State>(json) ?? throw new InvalidOperationException("Checkpoint de referências inválido.")
            : new State();
        // A resumed run keeps its state; a new run discards references but
        // keeps reserves.
        state = checkpoint.RunId == run.RunId
            ? checkpoint
            : new() { RunId = run.RunId, Reserves = checkpoint.Reserves,
                ReelOnlyPages = run.Scope.Module == MediaHistoryModule.Feed && run
                .PagesProcessed == 0
                    ? new(StringComparer.Ordinal)
                    : null,
            };
        // The cast expects the run row to exist with a text created_at.
        using var created = Command("SELECT created_at FROM media_history_runs WHERE run_id=$run;");
        historyBefore = (string)created.ExecuteScalar()!;
    }

    /// <summary>
    /// Reason code for the last Observe call. Every return path of Observe leaves it non-null.
    /// </summary>
    internal string? Decision { get; private set; }

    /// <summary>
    /// Folds one page into the state. It returns true only when a page adds new eligible items
    /// after the previous page already met the confirmation threshold. With enabled false it still
    /// updates coverage, pins and candidates, but it always ends in a reset.
    /// </summary>
    internal bool Observe(
        IReadOnlyList<Item> items,
        bool fullCoverage,
        bool enabled,
        bool advancingReelOnlyFeedPage = false
    )
    {
        // Coverage is sticky: one incomplete page keeps CoverageComplete false for the rest of the
        // run. That forces overlap_incomplete and blocks reserve promotion in Save.
        state.CoverageComplete &= fullCoverage;
        // A pinned item stays ineligible for the whole run.
        foreach (var item in items.Where(static i => i.Pinned))
            state.Pinned.Add(item.Pk);
        // If any windowed pk has turned out to be pinned, the window is cleared. The flag is kept
        // so neutral reel pages can report a pin conflict.
        var overlaps = state.Window.Overlaps(state.Pinned);
        if (overlaps)
            Reset();
        state.Candidates.RemoveAll(state.Pinned.Contains);
        // Only the first page of the run captures the head. Items on it with unknown pin status
        // stay ineligible for the run. Unknown-pin items on later pages are eligible once the head
        // is captured.
        if (run.PagesProcessed == 0)
        {
            state.HeadCaptured = true;
            foreach (var item in items.Where(static i => !i.PinKnown))
                state.UncertainHead.Add(item.Pk);
        }
        // Reserved pks are treated as known in the unknown checks below, and embedded reels among
        // them are not queried.
        var reserves = state.Reserves.ToHashSet(StringComparer.Ordinal);
        var previous = new HashSet<string>(StringComparer.Ordinal);
        // Looks up regular items in chunks of 400 pks, one numbered parameter each. The lookup is
        // against this module's top-level history confirmed before the run began.
        foreach (
            var pages in items.Where(i => !i.EmbeddedReel)
                .Select(i => i.Pk)
                .Distinct(StringComparer.Ordinal)
                .Chunk(400)
        )
        {
            var parameters = pages.Select((_, i) => "$pk" + i).ToArray();
            using var command = Command(
                $"""
                SELECT media_pk FROM media_history_known
                WHERE profile_id=$profile AND module=$module
                AND container_pk='' AND first_confirmed_at < $before AND media_pk IN ({string.Join(',', parameters)});
                """
            );
            command.Parameters.AddWithValue("$before", historyBefore);
            for (var i = 0; i < pages.Length; i++)
                command.Parameters.AddWithValue(parameters[i], pages[i]);
            using var old = command.ExecuteReader();
            while (old.Read())
                previous.Add(old.GetString(0));
        }
        // Embedded reels count as previously seen if the reels table or the Reels module history
        // has them from before the run.
        var priorReels = new HashSet<string>(StringComparer.Ordinal);
        foreach (
            var pages in items.Where(i => i.EmbeddedReel && !reserves.Contains(i.Pk))
                .Select(i => i.Pk)
                .Distinct(StringComparer.Ordinal)
                .Chunk(400)
        )
        {
            var parameters = pages.Select((_, i) => "$pk" + i).ToArray();
            using var command = Command(
                $"""
                SELECT media_pk FROM reels
                WHERE profile_id=$profile AND created_at < $before
                AND media_pk IN ({string.Join(',', parameters)})
                UNION
                SELECT media_pk FROM media_history_known
                WHERE profile_id=$profile AND module='Reels'
                AND container_pk='' AND first_confirmed_at < $before AND media_pk IN ({string.Join(',', parameters)});
                """
            );
            command.Parameters.AddWithValue("$before", historyBefore);
            for (var i = 0; i < pages.Length; i++)
                command.Parameters.AddWithValue(parameters[i], pages[i]);
            using var old = command.ExecuteReader();
            while (old.Read())
                priorReels.Add(old.GetString(0));
        }
        // Candidates keep the first 30 distinct eligible regular pks in order of arrival, even on
        // pages that later fail. Save turns them into reserves.
        foreach (var item in items.Where(i => !i.EmbeddedReel && Eligible(i)))
        {
            if (
                state.Candidates.Count < 30
                && !state.Candidates.Contains(item.Pk, StringComparer.Ordinal)
            )
                state.Candidates.Add(item.Pk);
        }
        // An item is unknown when it is neither previously seen nor reserved. One such item
        // anywhere on the page fails the page.
        var unknownRegular = items.Any(i =>
            !i.EmbeddedReel && !previous.Contains(i.Pk) && !reserves.Contains(i.Pk));
        var unknownEmbeddedReel = items.Any(i =>
            i.EmbeddedReel && !priorReels.Contains(i.Pk) && !reserves.Contains(i.Pk));
        // Reel-only feed pages are tracked only while ReelOnlyPages exists. A new Feed run
        // starting on its first page creates it, and Save drops it when the run completes.
        var pageAdvances =
            advancingReelOnlyFeedPage && fullCoverage && state.ReelOnlyPages != null;
        var repeatedReelPage = false;
        if (pageAdvances)
        {
            var pks = items.Select(i => i.Pk).ToArray();
            // A page repeats if its signature was already seen in this run, or if it lists the
            // same pk twice.
            repeatedReelPage = !state.ReelOnlyPages!.Add(InstagramMediaHistoryValidation.Signature(
                pks
            )) || pks.Distinct(StringComparer.Ordinal).Count() != pks.Length;
        }
        // The checks run in this order, so disabled wins over incomplete, which wins over empty.
        // Both kinds of unknown item together get their own code.
        Decision =
            !enabled ? "overlap_disabled"
            : !state.CoverageComplete ? "overlap_incomplete"
            : items.Count == 0 ? "overlap_empty"
            : unknownRegular && unknownEmbeddedReel ? "overlap_unknown_feed_and_reel"
            : unknownRegular ? "overlap_unknown_media"
            : unknownEmbeddedReel ? "overlap_unknown_reel"
            : null;
        if (Decision != null)
        {
            Reset();
            return false;
        }
        // A reel-only page that passes the checks neither adds to the window nor counts as clean.
        // Only a repeated one clears progress.
        if (pageAdvances)
        {
            if (repeatedReelPage)
            {
                Decision = "overlap_repeated_reel_page";
                Reset();
            }
            else
                Decision = overlaps ? "overlap_pin_conflict" : "overlap_neutral_reel_page";
            return false;
        }
        // Only pks new to the window count, so a page that repeats already windowed items makes no
        // progress and resets.
        var captured = 0;
        foreach (var item in items.Where(i => !i.EmbeddedReel && Eligible(i)))
            if (state.Window.Add(item.Pk))
                captured++;
        if (captured == 0)
        {
            Decision = "overlap_no_distinct_progress";
            Reset();
            return false;
        }
        state.CleanPages++;
        // Confirmation needs one more progressing page after the threshold. For example, pages
        // adding 6 and then 5 new items reach CleanPages 2 with 11 in the window, which sets
        // ConfirmNext. A third page with any new item then returns true.
        if (state.ConfirmNext)
        {
            Decision = "overlap_matched";
            return true;
        }
        state.ConfirmNext = state.CleanPages >= 2 && state.Window.Count >= 10;
        Decision = state.ConfirmNext ? "overlap_awaiting_confirmation" : "overlap_collecting";
        return false;
    }

    /// <summary>
    /// Clears progress toward a match but keeps pins, candidates, head data and coverage.
    /// </summary>
    private void Reset()
    {
        state.Window.Clear();
        state.CleanPages = 0;
        state.ConfirmNext = false;
    }

    /// <summary>
    /// Pinned pks are never eligible. An item with unknown pin status is eligible only after the
    /// first page was captured, and only if it was not on that page.
    /// </summary>
    private bool Eligible(Item item) =>
        !state.Pinned.Contains(item.Pk)
        && (item.PinKnown || state.HeadCaptured && !state.UncertainHead.Contains(item.Pk));

    internal void Save(bool completed)
    {
        // Reserves are refreshed only after a completed run with full coverage. This run's
        // candidates go first, then the old reserves, deduplicated and capped at 30.
        if (completed && state.CoverageComplete)
            state.Reserves = state
                .Candidates.Concat(state.Reserves)
                .Distinct(StringComparer.Ordinal)
                .Take(30)
                .ToArray();
        // Null is left out of the JSON, so a later load of this run id gets no reel-only page
        // tracking.
        if (completed)
            state.ReelOnlyPages = null;
        using var save = Command(
            """
            INSERT INTO feed_reels_overlap(profile_id,module,state_json) VALUES($profile,$module,$state)
            ON CONFLICT(profile_id,module) DO UPDATE SET state_json=excluded.state_json;
            """
        );
        save.Parameters.AddWithValue("$state", JsonSerializer.Serialize(state));
        save.ExecuteNonQuery();
    }

    /// <summary>
    /// Every command joins the shared transaction and carries $profile, $module and $run, so
    /// callers add only their own parameters.
    /// </summary>
    private SqliteCommand Command(string sql)
    {
        var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.Parameters.AddWithValue("$profile", run.Scope.ProfileId);
        command.Parameters.AddWithValue("$module", run.Scope.Module.ToString());
        command.Parameters.AddWithValue("$run", run.RunId.ToString());
        return command;
    }

    /// <summary>
    /// Pinned makes a pk ineligible for the run even when PinKnown is false. EmbeddedReel sends the
    /// item to the reel lookup and keeps it out of the window and candidates.
    /// </summary>
    internal sealed record Item(
        string Pk,
        bool Pinned,
        bool PinKnown,
        bool EmbeddedReel = false
    );
    /// <summary>
    /// Serialized as the checkpoint JSON, so its property names and types are the stored format.
    /// </summary>
    public sealed record State
    {
        public Guid RunId { get; init; }
        public string[] Reserves { get; set; } = [];
        public List<string> Candidates { get; init; } = [];
        public HashSet<string> Window { get; init; } =
            new(StringComparer.Ordinal);
        public int CleanPages { get; set; }
        public bool ConfirmNext { get; set; }
        /// <summary>
        /// Starts true for a new state and is only ever cleared during a run.
        /// </summary>
        public bool CoverageComplete { get; set; } = true;
        public bool HeadCaptured { get; set; }
        public HashSet<string> UncertainHead { get; init; } = new(StringComparer.Ordinal);
        public HashSet<string> Pinned { get; init; } = new(StringComparer.Ordinal);
        [System.Text.Json.Serialization.JsonIgnore(
            Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        )]
        public HashSet<string>? ReelOnlyPages { get; set; }
    }
}
