/*
 * Stores a profile's Reels in SQLite and drives a resumable, page-by-page scan of them. A scan
 * begins with GetOrStartScan, which creates or resets the checkpoint row in reel_profile_state.
 * Each fetched page then goes through PersistPage, which upserts reels and assets, tracks anchor
 * and candidate media pks, records seen cursors and decides whether the scan is finished.
 * ResetScans clears the checkpoint again. Scan start, page commits and resets also keep the Reels
 * media history run in step, and they reset or refuse work when run and checkpoint disagree.
 * Download methods list, revalidate, refresh and mark assets, skipping anything
 * legacy_media_history records as downloaded.
 */
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

/// <summary>
/// Keeps only the database path and the history repository between calls. Every public method opens
/// its own connection, so each call works on whatever is committed at that moment; multi-step
/// changes are wrapped in a single transaction per call.
/// </summary>
public sealed class ReelsRepository
{
    private readonly string _databasePath;
    private readonly IInstagramMediaHistoryRepository _history;

    public ReelsRepository(string databasePath, IInstagramMediaHistoryRepository? historyRepository = null)
    {
        _databasePath = databasePath;
        // Without an injected history repository, one is built on the same database path, so
        // history rows and reel rows live in the same file and can share the transactions opened
        // below.
        _history = historyRepository ?? new InstagramMediaHistoryRepository(_databasePath);
    }

    /// <summary>
    /// Reels history is always scoped by profile with an empty container pk; every history call in
    /// this class builds the same scope, so they all read and write one run sequence per profile.
    /// Returns null when no run exists yet.
    /// </summary>
    public MediaHistoryRun? GetHistoryRun(long profileId)
        => _history.GetLatestRun(new MediaHistoryScope(profileId, MediaHistoryModule.Reels, string.Empty));

    /// <summary>
    /// Returns, keyed by media pk, only reels whose stored assets are all downloaded videos with a
    /// non-empty id, url and path, a positive size, a file on disk of exactly that size and an
    /// absolute http or https url. Requested pks that are missing, belong to another profile pk or
    /// fail any check are simply absent from the result.
    /// </summary>
    public IReadOnlyDictionary<string, sytaRex.Application.InstagramReelItemResult> FindDownloadedReels(long profileId, string profilePk, IReadOnlyList<string> mediaPks)
    {
        var result = new Dictionary<string, sytaRex.Application.InstagramReelItemResult>(StringComparer.Ordinal);
        using var connection = DatabaseConnection.Open(_databasePath);
        // Distinct removes duplicate pks before batching, and each batch of at most 50 gets its
        // own query, so the number of bound parameters stays bounded. For example 120 distinct pks
        // run as batches of 50, 50 and 20, all adding to the same result.
        foreach (var chunk in mediaPks.Distinct(StringComparer.Ordinal).Chunk(50))
        {
            using var cmd = connection.CreateCommand();
            // Builds names $pk0, $pk1 and so on for this batch only; they are joined into the IN
            // list and bound to values below, so media pks never enter the SQL text.
            var parameters = chunk.Select((pk, index) => "$pk" + index).ToArray();
            // The join on profiles requires the stored instagram_pk to equal profilePk, so a wrong
            // profile pair returns nothing. The NOT EXISTS drops a whole reel when any one of its
            // assets is not a fully recorded downloaded video, and the ordering keeps each reel's
            // assets in position order.
            cmd.CommandText = """
SELECT r.media_pk,r.shortcode,r.taken_at,r.caption,
       a.asset_id,a.type,a.url,a.width,a.height,a.video_plan_json,a.download_path,a.file_size
FROM reels r JOIN profiles p ON p.id=r.profile_id JOIN reel_assets a ON a.reel_id=r.id
WHERE r.profile_id=$profileId AND p.instagram_pk=$profilePk
  AND r.media_pk IN (
""" + string.Join(",", parameters) + """
)
  AND NOT EXISTS(SELECT 1 FROM reel_assets other WHERE other.reel_id=r.id
      AND (other.download_status<>'downloaded' OR other.type<>'video'
           OR COALESCE(other.asset_id,'')='' OR COALESCE(other.url,'')=''
           OR COALESCE(other.download_path,'')='' OR COALESCE(other.file_size,0)<=0))
ORDER BY r.id,a.position,a.id;
""";
            cmd.Parameters.AddWithValue("$profileId", profileId);
            cmd.Parameters.AddWithValue("$profilePk", profilePk);
            for (var i = 0; i < chunk.Length; i++)
                cmd.Parameters.AddWithValue(parameters[i], chunk[i]);
            var assetsByReel = new Dictionary<string, List<sytaRex.Application.InstagramReelAssetResult>>(StringComparer.Ordinal);
            var invalidReels = new HashSet<string>(StringComparer.Ordinal);
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                var mediaPk = reader.GetString(0);
                // The database already claims the asset is downloaded; this rechecks the file on
                // disk and the url scheme. One failing asset marks the whole reel invalid,
                // matching the all-or-nothing rule of the query.
                var invalid =
                    !IsConfirmedDownload(reader.GetString(10), reader.GetInt64(11)) ||
                    !Uri.TryCreate(reader.GetString(6), UriKind.Absolute, out var assetUri) ||
                    assetUri.Scheme is not ("http" or "https");
                // The reel is only noted here and still built below, because its other rows may
                // come later in the reader; removal waits until the batch has been read.
                if (invalid)
                    invalidReels.Add(mediaPk);
                if (!assetsByReel.TryGetValue(mediaPk, out var assets))
                {
                    // The item is created on the reel's first row and holds the same list instance
                    // that later rows append to, so it ends up with every asset in query order.
                    // Both boolean arguments are passed as false.
                    assetsByReel[mediaPk] = assets = [];
                    result[mediaPk] = new sytaRex.Application.InstagramReelItemResult(
                        mediaPk,
                        reader.GetString(1),
                        reader.GetInt64(2),
                        Nullable(reader, 3),
                        false,
                        false,
                        assets);
                }
                var sources = VideoSourceSelection.ReadStoredSources(
                    reader.IsDBNull(9) ? null : reader.GetString(9));
                assets.Add(new sytaRex.Application.InstagramReelAssetResult(
                    reader.GetString(4),
                    reader.GetString(5),
                    reader.GetString(6),
                    reader.IsDBNull(7) ? null : reader.GetInt32(7),
                    reader.IsDBNull(8) ? null : reader.GetInt32(8))
                {
                    VideoPlan = sources.Plan,
                    VideoSources = sources.Sources
                });
            }
            // Removal happens after the whole batch is read, since an invalid asset may come after
            // valid ones of the same reel and the item was already placed in the result.
            foreach (var invalidMediaPk in invalidReels)
                result.Remove(invalidMediaPk);
        }
        return result;
    }

    /// <summary>
    /// True only when the file exists, the recorded size is positive and the file length equals it
    /// exactly. For example a recorded 1048576 bytes against a file of 1048000 bytes gives false.
    /// Path or access errors give false instead of throwing.
    /// </summary>
    private static bool IsConfirmedDownload(string path, long expectedSize)
    {
        try
        {
            var file = new FileInfo(path);
            return file.Exists && expectedSize > 0 && file.Length == expectedSize;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException
            or ArgumentException or NotSupportedException)
        {
            return false;
        }
    }

    /// <summary>
    /// Applies the status only to a latest run that is still InProgress or Paused; other runs and a
    /// missing run are left untouched, and the transaction still commits. A requested Failed on an
    /// InProgress run is turned into Paused when the stored checkpoint still matches the run
    /// exactly.
    /// </summary>
    public void RecordHistoryStatus(long profileId, MediaHistoryRunStatus status, string reason)
    {
        using var c = DatabaseConnection.Open(_databasePath);
        using var t = c.BeginTransaction();
        var run = _history.GetLatestRun(c, t, new MediaHistoryScope(profileId,
            MediaHistoryModule.Reels, string.Empty));
        if (run?.Status is MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused)
        {
            if (status == MediaHistoryRunStatus.Failed &&
                run.Status == MediaHistoryRunStatus.InProgress)
            {
                var state = ReadState(c, t, profileId);
                // These conditions are the ones GetOrStartScan uses for sameCheckpointRun, plus a
                // non-blank cursor and source. For example a run at 3 pages with cursor "c3"
                // against a checkpoint at 3 pages and cursor "c3" is paused, so a later start can
                // resume it instead of resetting to the first page.
                if (run.StartedAtRoot && state?.ScanInProgress == true && state.PagesProcessed > 0 &&
                    !string.IsNullOrWhiteSpace(state.NextCursor) &&
                    string.Equals(run.Cursor, state.NextCursor, StringComparison.Ordinal) &&
                    !string.IsNullOrWhiteSpace(state.Source) &&
                    string.Equals(run.Source, state.Source, StringComparison.Ordinal) &&
                    run.PagesProcessed == state.PagesProcessed)
                    status = MediaHistoryRunStatus.Paused;
            }
            _history.SetStatus(c, t, run.RunId, status, reason);
        }
        t.Commit();
    }

    /// <summary>
    /// Lists every asset of the profile whatever its download status, leaving out only those whose
    /// identity, built as type, colon, media pk (for example "video:123"), is recorded as
    /// downloaded in legacy history. Newest reels come first, ties broken by reel id, then by asset
    /// position.
    /// </summary>
    public IReadOnlyList<ReelDiagnosticAssetSnapshot> ListDiagnosticDownloadAssets(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT a.id,r.media_pk,a.asset_id,a.download_status,a.download_path
FROM reel_assets a JOIN reels r ON r.id=a.reel_id
WHERE r.profile_id=$profileId
  AND NOT EXISTS(
      SELECT 1 FROM legacy_media_history lh
      WHERE lh.profile_id=r.profile_id
        AND lh.module='reel'
        AND lh.was_downloaded=1
        AND lh.asset_identity=a.type || ':' || r.media_pk)
ORDER BY r.taken_at DESC,r.id DESC,a.position,a.id;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var rows = new List<ReelDiagnosticAssetSnapshot>();
        while (reader.Read())
            rows.Add(new ReelDiagnosticAssetSnapshot(
                reader.GetInt64(0),
                reader.GetString(1),
                reader.GetString(2),
                reader.GetString(3),
                reader.IsDBNull(4) ? null : reader.GetString(4)));
        return rows;
    }

    /// <summary>
    /// Counts reels that have no asset rows at all. A legacy downloaded identity ending in a colon
    /// and the media pk clears a reel whatever type prefix it carries, so "video:987" clears reel
    /// 987.
    /// </summary>
    public int CountUnresolvedAssetlessReels(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT COUNT(*) FROM reels r WHERE r.profile_id=$profileId
  AND NOT EXISTS(SELECT 1 FROM reel_assets a WHERE a.reel_id=r.id)
  AND NOT EXISTS(
      SELECT 1 FROM legacy_media_history lh
      WHERE lh.profile_id=r.profile_id AND lh.module='reel' AND lh.was_downloaded=1
        AND lh.asset_identity LIKE '%:' || r.media_pk);
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Runs in one transaction and returns the checkpoint the caller should page from; throws when
    /// the profile row does not exist. With no state row it inserts a fresh scan. With an idle row
    /// it restarts from the first page. With a scan in progress it either keeps the checkpoint,
    /// when the history run agrees with it, or resets it to the first page.
    /// </summary>
    public ReelsScanState GetOrStartScan(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        EnsureProfileExists(connection, transaction, profileId);
        var state = ReadState(connection, transaction, profileId);
        var scope = new MediaHistoryScope(profileId, MediaHistoryModule.Reels, string.Empty);
        var run = _history.GetLatestRun(connection, transaction, scope);
        // Matches the state PersistPage leaves when it completes a scan with awaitDownloads: still
        // in progress, pages counted, cursor and source cleared, while the run at the same page
        // count already ended Validated or Ambiguous. This state is kept without a reset or a new
        // history query, and the return value reports it through its last flag.
        var interruptedBeforeRootPage = state?.ScanInProgress == true &&
                                        state.PagesProcessed > 0 &&
                                        state.Source == null &&
                                        state.NextCursor == null &&
                                        run?.StartedAtRoot == true &&
                                        run.PagesProcessed == state.PagesProcessed &&
                                        run.Status is MediaHistoryRunStatus.Validated or MediaHistoryRunStatus.Ambiguous;
        // The `or` pattern binds to `is`, so this requires an in-progress checkpoint, a run
        // started at the root and a run status of InProgress or Paused.
        var resumableRun = state?.ScanInProgress == true &&
                           run?.StartedAtRoot == true &&
                           run.Status is MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused;
        // Only when page count, cursor and source of run and checkpoint are all equal does paging
        // continue from the stored cursor. For example run and checkpoint both at 4 pages with
        // cursor "c4" resume; a checkpoint at 5 pages against a run at 4 is reset.
        var sameCheckpointRun = resumableRun && run!.PagesProcessed == state!.PagesProcessed &&
                                run.Cursor == state.NextCursor && run.Source == state.Source;
        // The reset clears cursor, source, candidates, match bits, page count and the seen
        // cursors, but keeps scan_in_progress, the anchors and scan_start_max_asset_id. The
        // in-memory copy is updated as well, so the code below and the returned state agree with
        // the row.
        if (state?.ScanInProgress == true && !sameCheckpointRun && !interruptedBeforeRootPage)
        {
            using var reset = connection.CreateCommand();
            reset.Transaction = transaction;
            reset.CommandText = """
UPDATE reel_profile_state SET next_cursor=NULL,source=NULL,candidate_1=NULL,candidate_2=NULL,
    candidate_3=NULL,anchor_match_index=0,pages_processed=0 WHERE profile_id=$profileId;
DELETE FROM reel_scan_cursors WHERE profile_id=$profileId;
""";
            reset.Parameters.AddWithValue("$profileId", profileId);
            reset.ExecuteNonQuery();
            state = state with
            {
                NextCursor = null,
                Source = null,
                Candidates = [],
                AnchorMatchIndex = 0,
                PagesProcessed = 0
            };
        }
        // Every fresh start or reset opens a new history query. A matching paused run is switched
        // back to InProgress instead, and the interrupted-before-root state makes no history call
        // at all.
        if (!sameCheckpointRun && !interruptedBeforeRootPage)
            _history.StartQuery(connection, transaction, scope, null, null);
        else if (sameCheckpointRun && run!.Status == MediaHistoryRunStatus.Paused)
            _history.SetStatus(connection, transaction, run.RunId,
                MediaHistoryRunStatus.InProgress, "continue");
        // A scan in progress reuses the start boundary it stored, so resuming never moves it;
        // otherwise the profile's current highest asset row id is taken, which is 0 when it has no
        // assets.
        var startMax = state?.ScanInProgress == true && state.ScanStartMaxAssetId.HasValue
            ? state.ScanStartMaxAssetId.Value
            : GetMaxAssetId(connection, transaction, profileId);
        // First scan for this profile: inserts a row that is in progress at page 0 with no
        // anchors, and returns without checking for undownloaded assets.
        if (state is null)
        {
            using var insert = connection.CreateCommand();
            insert.Transaction = transaction;
            insert.CommandText = """
INSERT INTO reel_profile_state (
    profile_id, scan_in_progress, anchor_match_index,
    pages_processed, updated_at, scan_start_max_asset_id
) VALUES ($profileId, 1, 0, 0, $now, $maxAssetId);
""";
            insert.Parameters.AddWithValue("$profileId", profileId);
            insert.Parameters.AddWithValue("$maxAssetId", startMax);
            insert.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            insert.ExecuteNonQuery();
            transaction.Commit();
            return new ReelsScanState(null, null, 0, false, startMax, false);
        }
        // Starting from an idle row clears the previous scan's seen cursors and recorded download
        // attempts, then resets the checkpoint while keeping the anchors. The backfill flag is
        // then forced to 0 when undownloaded work exists.
        if (!state.ScanInProgress)
        {
            using var cleanup = connection.CreateCommand();
            cleanup.Transaction = transaction;
            cleanup.CommandText = "DELETE FROM reel_scan_cursors WHERE profile_id=$profileId; DELETE FROM reel_scan_download_attempts WHERE profile_id=$profileId;";
            cleanup.Parameters.AddWithValue("$profileId", profileId);
            cleanup.ExecuteNonQuery();
            using var update = connection.CreateCommand();
            update.Transaction = transaction;
            update.CommandText = """
UPDATE reel_profile_state SET
    next_cursor=NULL, source=NULL, scan_in_progress=1,
    candidate_1=NULL, candidate_2=NULL, candidate_3=NULL,
    anchor_match_index=0, pages_processed=0, updated_at=$now,
    scan_start_max_asset_id=$maxAssetId
WHERE profile_id=$profileId;
""";
            update.Parameters.AddWithValue("$profileId", profileId);
            update.Parameters.AddWithValue("$maxAssetId", startMax);
            update.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            update.ExecuteNonQuery();
            var hasAssets = HasUndownloadedAssets(connection, transaction, profileId);
            ReconcileDownloadBackfillFlag(connection, transaction, profileId, hasAssets);
            transaction.Commit();
            return new ReelsScanState(null, null, 0, hasAssets, startMax, false);
        }
        // An in-progress row without a stored boundary gets the one computed above, so later
        // resumes of this scan read the same value.
        if (state.ScanStartMaxAssetId is null)
        {
            using var persistStart = connection.CreateCommand();
            persistStart.Transaction = transaction;
            persistStart.CommandText = "UPDATE reel_profile_state SET scan_start_max_asset_id=$max WHERE profile_id=$profileId;";
            persistStart.Parameters.AddWithValue("$max", startMax);
            persistStart.Parameters.AddWithValue("$profileId", profileId);
            persistStart.ExecuteNonQuery();
        }
        var profileHasAssets = HasUndownloadedAssets(connection, transaction, profileId);
        ReconcileDownloadBackfillFlag(connection, transaction, profileId, profileHasAssets);
        transaction.Commit();
        // The last flag is true only for a row that counted pages but has neither source nor
        // cursor; after any reset the page count is 0, so it is false.
        return new ReelsScanState(
            state.NextCursor,
            state.Source,
            state.PagesProcessed,
            profileHasAssets,
            startMax,
            state.PagesProcessed > 0 && state.Source is null && state.NextCursor is null);
    }

    /// <summary>
    /// Builds a fresh repository on the same path for each call and asks it for the cutoff of the
    /// "reel" module.
    /// </summary>
    public NewMovementsModuleCutoff GetNewMovementsCutoff(long profileId)
        => new ProfileNewMovementsRepository(_databasePath).GetFeedReelsCutoff(profileId, "reel");

    internal InitialProfileDownloads InitialDownloads => new(_databasePath);

    /// <summary>
    /// Commits one fetched page in a single transaction. It checks that the page continues the
    /// checkpoint and the run, upserts reels, updates anchor matching and candidates, then decides
    /// between continuing and completing. Finally it writes the checkpoint and cursor and stages
    /// the page into the history run. Any exception before Commit rolls everything back, reel
    /// upserts included.
    /// </summary>
    public ReelsPageCommitResult PersistPage(
        long profileId,
        sytaRex.Application.InstagramReelsPageResult page,
        bool awaitDownloads = false,
        NewMovementsModuleCutoff? cutoff = null,
        bool initialBoundaryReached = false)
    {
        // Validation runs twice: first with no source before touching the database, then with the
        // stored source once the checkpoint has been read.
        InstagramMediaHistoryValidation.ValidateReels(page, null);
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        var state = ReadState(connection, transaction, profileId)
                    ?? throw new InvalidOperationException("Checkpoint de Reels não encontrado.");
        if (!state.ScanInProgress)
            throw new InvalidOperationException("Não existe varredura de Reels em andamento.");
        InstagramMediaHistoryValidation.ValidateReels(page, state.Source);
        var scope = new MediaHistoryScope(profileId, MediaHistoryModule.Reels, string.Empty);
        var run = _history.GetLatestRun(connection, transaction, scope)
                  ?? throw new InvalidOperationException("Consulta histórica de Reels não encontrada.");
        // The page must continue exactly where the run stands: started at the root, same page
        // count and cursor, and still active. Anything else throws ReelsCursorException, and the
        // scan has to start again from the first page.
        if (!run.StartedAtRoot || run.PagesProcessed != state.PagesProcessed ||
            run.Cursor != state.NextCursor ||
            run.Status is not (MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused))
            throw new ReelsCursorException("O histórico de Reels exige reinício pela primeira página.");
        // Pks already present in the history scope; together with the legacy lookup below they
        // decide which inserted reels count as new.
        var known = _history.FindKnown(connection, transaction, scope,
            [.. page.Items.Select(item => item.MediaPk)]);
        // The pagination source is fixed by the first page; a stored source that differs from this
        // page's source ends the page with an error.
        if (state.Source is not null && state.Source != page.Source)
            throw new ReelsCursorException("A fonte de paginação de Reels mudou durante a varredura.");
        var hasCursor = !string.IsNullOrWhiteSpace(page.NextCursor);
        var acceptedNaturalEnd = InstagramMediaHistoryValidation.IsNaturalEnd(
            page.HasMore,
            page.NextCursor);
        // More pages with no cursor is accepted only when IsNaturalEnd says the page is a natural
        // end; otherwise the page is rejected.
        if (page.HasMore && !hasCursor && !acceptedNaturalEnd)
            throw new ReelsCursorException("O Instagram informou mais páginas de Reels sem cursor.");
        // A cursor already recorded during this scan means the listing repeated itself, so the
        // page is refused rather than looping forever.
        if (hasCursor && CursorExists(connection, transaction, profileId, page.NextCursor!))
            throw new ReelsCursorException("O Instagram repetiu um cursor de Reels sem progresso.");
        // Candidates and match bits carry over from earlier pages of the same scan. Anchors are
        // used only when exactly three distinct values are stored, otherwise ValidAnchors returns
        // an empty list and matching is off.
        var candidates = state.Candidates.ToList();
        var anchors = ValidAnchors(state.Anchors);
        var match = state.AnchorMatchIndex;
        var newReels = 0;
        var checkedItems = 0;
        var anchorMatched = false;
        // With a legacy cutoff a full anchor match does not stop the loop, so the rest of the page
        // is still stored and checked for the initial boundary.
        var acceptLiveAnchor = cutoff?.IsLegacy == true;
        // Counts how many items with unknown pin state have been skipped on the first page; at
        // most three are.
        var pinSkipsRemaining = 0;
        var legacyHistory = LegacyMediaHistoryLookup.LoadSeen(
            connection,
            transaction,
            profileId,
            "reel",
            page.Items.Select(item => item.Shortcode),
            page.Items.Select(item => item.MediaPk));
        foreach (var item in page.Items)
        {
            // Counted before any skip, so checkedItems includes the item on which an anchor match
            // breaks the loop; the overlap check below sees exactly these items.
            checkedItems++;
            // Items outside the cutoff are not stored but still take part in anchor matching and
            // candidate selection. newReels grows only when a row was actually inserted and the pk
            // is unknown to both history and legacy records.
            if (cutoff is null || cutoff.Includes(item.MediaPk, item.TakenAt))
            {
                var inserted = UpsertReel(connection, transaction, profileId, item);
                if (!known.Contains(item.MediaPk) &&
                    !legacyHistory.Contains(item.Shortcode, item.MediaPk))
                    newReels += inserted;
            }
            // Bit i of match is set when anchors[i] is seen, and the bits are stored as
            // anchor_match_index between pages, so the three anchors may appear across several
            // pages in any order. For example anchor 0 on one page gives 0b001, anchors 2 and 1 on
            // the next give 0b111, which is a match.
            if (anchors.Count == 3)
            {
                var index = -1;
                for (var i = 0; i < anchors.Count; i++)
                    if (anchors[i] == item.MediaPk) { index = i; break; }
                if (index >= 0)
                {
                    match |= 1 << index;
                    if (match == 0b111)
                    {
                        anchorMatched = true;
                        if (!acceptLiveAnchor)
                            break;
                    }
                }
            }
            // Only on the first page, the first three items with unknown pin state are kept out of
            // the boundary check and candidates; the anchor check for them has already run. Later
            // unknown items are handled like unpinned ones by the next condition.
            if (state.PagesProcessed == 0 && !item.PinStateKnown && pinSkipsRemaining < 3)
            {
                pinSkipsRemaining++;
                continue;
            }
            if (!item.PinStateKnown || !item.IsPinned)
            {
                // With a legacy cutoff, an item taken at or before the cutoff start, or listed
                // among its initial pks, marks the boundary. A TakenAt of 0 never triggers the
                // time test, and the flag may also arrive already true from the caller.
                if (cutoff?.IsLegacy == true &&
                    ((item.TakenAt > 0 && item.TakenAt <= cutoff.StartedAtUnix) ||
                    cutoff.InitialMediaPks.Contains(item.MediaPk)))
                    initialBoundaryReached = true;
                // The first three distinct unpinned pks of the scan become candidates; when the
                // scan completes with three of them they replace the anchors, so the next scan
                // stops once it sees all three again.
                if (candidates.Count < 3 && !candidates.Contains(item.MediaPk, StringComparer.Ordinal))
                    candidates.Add(item.MediaPk);
            }
        }
        // Only the items that were checked are passed. The second argument is true when no raw
        // item was dropped from Items, and the check is disabled under a legacy cutoff or once the
        // anchors have matched.
        var overlap = new FeedReelsOverlap(connection, transaction, run);
        var historyOverlap = overlap.Observe(
            page.Items.Take(checkedItems)
                .Select(i => new FeedReelsOverlap.Item(i.MediaPk, i.IsPinned, i.PinStateKnown, false))
                .ToArray(),
            page.RawItemCount == page.Items.Count,
            enabled: !acceptLiveAnchor && !anchorMatched,
            advancingReelOnlyFeedPage: false);
        // Any one of four signals finishes the scan: all anchors matched, a natural end, the
        // initial boundary, or overlap with history.
        var shouldComplete = anchorMatched || acceptedNaturalEnd || initialBoundaryReached ||
                             historyOverlap;
        // A cursor is recorded only when the scan continues, so the repeat check on later pages
        // works; on completion all of the profile's cursors are deleted below.
        if (!shouldComplete && hasCursor)
        {
            using var cursor = connection.CreateCommand();
            cursor.Transaction = transaction;
            cursor.CommandText = "INSERT INTO reel_scan_cursors(profile_id,cursor) VALUES($profileId,$cursor);";
            cursor.Parameters.AddWithValue("$profileId", profileId);
            cursor.Parameters.AddWithValue("$cursor", page.NextCursor);
            cursor.ExecuteNonQuery();
        }
        using var update = connection.CreateCommand();
        update.Transaction = transaction;
        // The completion form clears cursor and candidates and keeps scan_in_progress at 1 only
        // when awaitDownloads is set. It replaces anchors only when three candidates were
        // gathered, otherwise keeping the old ones, and sets the backfill flag only on a natural
        // end. The continuing form saves cursor, source, candidates and match bits. Both forms add
        // one to the page count.
        update.CommandText = shouldComplete ? """
UPDATE reel_profile_state SET
    next_cursor=NULL, source=NULL, scan_in_progress=$awaitDownloads,
    anchor_1=CASE WHEN $count=3 THEN $one ELSE anchor_1 END,
    anchor_2=CASE WHEN $count=3 THEN $two ELSE anchor_2 END,
    anchor_3=CASE WHEN $count=3 THEN $three ELSE anchor_3 END,
    candidate_1=NULL, candidate_2=NULL, candidate_3=NULL,
    anchor_match_index=0, pages_processed=pages_processed+1,
    download_backfill_completed=CASE WHEN $naturalEnd=1 THEN 1 ELSE download_backfill_completed END,
    updated_at=$now WHERE profile_id=$profileId;
""" : """
UPDATE reel_profile_state SET
    next_cursor=$cursor, source=$source,
    candidate_1=$one, candidate_2=$two, candidate_3=$three,
    anchor_match_index=$match, pages_processed=pages_processed+1,
    updated_at=$now WHERE profile_id=$profileId;
""";
        update.Parameters.AddWithValue("$profileId", profileId);
        update.Parameters.AddWithValue("$awaitDownloads", awaitDownloads ? 1 : 0);
        update.Parameters.AddWithValue("$cursor", (object?)page.NextCursor ?? DBNull.Value);
        update.Parameters.AddWithValue("$source", page.Source);
        update.Parameters.AddWithValue("$count", candidates.Count);
        // Missing candidate slots are bound as NULL, so fewer than three candidates clear the
        // remaining columns.
        update.Parameters.AddWithValue("$one", Candidate(candidates, 0));
        update.Parameters.AddWithValue("$two", Candidate(candidates, 1));
        update.Parameters.AddWithValue("$three", Candidate(candidates, 2));
        update.Parameters.AddWithValue("$match", match);
        update.Parameters.AddWithValue("$naturalEnd", acceptedNaturalEnd ? 1 : 0);
        update.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        update.ExecuteNonQuery();
        if (shouldComplete)
        {
            using var cleanup = connection.CreateCommand();
            cleanup.Transaction = transaction;
            cleanup.CommandText = "DELETE FROM reel_scan_cursors WHERE profile_id=$profileId;";
            cleanup.Parameters.AddWithValue("$profileId", profileId);
            cleanup.ExecuteNonQuery();
        }
        var reels = CountReels(connection, transaction, profileId);
        // A paused run is switched back to InProgress before the page is staged into it.
        if (run.Status == MediaHistoryRunStatus.Paused)
            _history.SetStatus(connection, transaction, run.RunId, MediaHistoryRunStatus.InProgress, "continue");
        // Each staged page carries the cursor it was fetched with and the cursor after it; after a
        // natural end the next cursor is staged as null.
        _history.StagePage(connection, transaction, run.RunId,
            page.Items.Select(item => new MediaHistoryItem(item.MediaPk, item.TakenAt)).ToArray(),
            page.Source,
            state.NextCursor,
            acceptedNaturalEnd ? null : page.NextCursor);
        // A natural end confirms the run unless downloads are awaited and some staged reel still
        // has no assets, which makes it Ambiguous with "missing_assets". Any other completion is
        // Ambiguous with the first matching reason in the order anchor match, history overlap,
        // historical limit. A continuing page leaves the run InProgress.
        if (acceptedNaturalEnd && (!awaitDownloads || !HasAssetlessRunItems(
            connection, transaction, profileId, run.RunId)))
            _history.Confirm(connection, transaction, run.RunId);
        else if (acceptedNaturalEnd)
            _history.SetStatus(connection, transaction, run.RunId, MediaHistoryRunStatus.Ambiguous, "missing_assets");
        else if (shouldComplete)
            _history.SetStatus(connection, transaction, run.RunId, MediaHistoryRunStatus.Ambiguous,
                anchorMatched ? "anchor_match" :
                historyOverlap ? "history_overlap" : "historical_limit");
        // Overlap state is saved inside the same transaction, with the completion flag, before the
        // commit.
        overlap.Save(shouldComplete);
        transaction.Commit();
        // The next cursor is returned only while the scan continues; a completed scan returns
        // null.
        return new ReelsPageCommitResult(checkedItems, newReels, reels, shouldComplete,
            anchorMatched, shouldComplete ? null : page.NextCursor)
            { HistoryOverlapMatched = historyOverlap };
    }

    /// <summary>
    /// True when any pk staged in this run belongs to a reel of the profile that has no asset rows
    /// and no legacy downloaded identity ending in a colon and its pk.
    /// </summary>
    private static bool HasAssetlessRunItems(SqliteConnection connection, SqliteTransaction transaction,
        long profileId, Guid runId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT EXISTS (
    SELECT 1 FROM media_history_staged s
    JOIN reels r ON r.profile_id=$profileId AND r.media_pk=s.media_pk
    WHERE s.run_id=$runId
      AND NOT EXISTS (SELECT 1 FROM reel_assets a WHERE a.reel_id=r.id)
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history h
          WHERE h.profile_id=r.profile_id AND h.module='reel' AND h.was_downloaded=1
            AND h.asset_identity LIKE '%:' || r.media_pk)
);
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$runId", runId.ToString());
        return Convert.ToInt32(command.ExecuteScalar()) != 0;
    }

    public int CountReels(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        return CountReels(connection, null, profileId);
    }

    public long GetMaxAssetId(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        return GetMaxAssetId(connection, null, profileId);
    }

    /// <summary>
    /// COALESCE turns a profile with no assets into 0 rather than NULL.
    /// </summary>
    private static long GetMaxAssetId(SqliteConnection connection, SqliteTransaction? transaction, long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT COALESCE(MAX(a.id), 0)
FROM reel_assets a JOIN reels r ON r.id=a.reel_id
WHERE r.profile_id=$profileId;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        return Convert.ToInt64(command.ExecuteScalar());
    }

    /// <summary>
    /// The reel must still exist with the same pk and shortcode. The lowest-id asset still pending,
    /// failed or refresh_required is reset to pending with the new url. If there is none but the
    /// reel has other assets, the call throws. If the reel has no assets, one video asset is
    /// inserted at position 0 with id pk plus ":video". Returns the asset row id.
    /// </summary>
    public long RefreshAssetForRetry(
        ValidatedReelRetry selected,
        sytaRex.Application.InstagramStandaloneAssetResult asset)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using (var find = connection.CreateCommand())
        {
            find.Transaction = transaction;
            find.CommandText = "SELECT id FROM reels WHERE profile_id=$profileId AND media_pk=$pk AND shortcode=$shortcode;";
            find.Parameters.AddWithValue("$profileId", selected.ProfileId);
            find.Parameters.AddWithValue("$pk", selected.MediaPk);
            find.Parameters.AddWithValue("$shortcode", selected.Shortcode);
            // A missing row makes ExecuteScalar return null, which fails the pattern and throws.
            if (find.ExecuteScalar() as long? is not { } reelId)
                throw new InvalidOperationException("Reel não está mais disponível para retentativa.");
            using var assets = connection.CreateCommand();
            assets.Transaction = transaction;
            assets.CommandText = """
SELECT id FROM reel_assets WHERE reel_id=$reelId AND download_status IN ('pending','failed','refresh_required')
ORDER BY id LIMIT 1;
""";
            assets.Parameters.AddWithValue("$reelId", reelId);
            var rowId = assets.ExecuteScalar() as long?;
            // Reuses the same command, so $reelId stays bound for the count query.
            if (rowId is null)
            {
                assets.CommandText = "SELECT COUNT(*) FROM reel_assets WHERE reel_id=$reelId;";
                if (Convert.ToInt64(assets.ExecuteScalar()) > 0)
                    throw new InvalidOperationException("Reel não está mais pendente.");
            }
            using var write = connection.CreateCommand();
            write.Transaction = transaction;
            // The insert returns last_insert_rowid and the update returns $id, so ExecuteScalar
            // yields the row id either way. The update path keeps the stored asset_id and
            // position.
            write.CommandText = rowId is null
                ? """
INSERT INTO reel_assets(reel_id,asset_id,position,type,url,width,height,created_at,updated_at,video_plan_json)
VALUES($reelId,$assetId,0,'video',$url,$width,$height,$now,$now,$videoPlan);
SELECT last_insert_rowid();
"""
                : """
UPDATE reel_assets SET url=$url,type='video',width=$width,height=$height,video_plan_json=$videoPlan,
    download_status='pending',download_error=NULL,updated_at=$now WHERE id=$id;
SELECT $id;
""";
            write.Parameters.AddWithValue("$reelId", reelId);
            write.Parameters.AddWithValue("$id", (object?)rowId ?? DBNull.Value);
            write.Parameters.AddWithValue("$assetId", selected.MediaPk + ":video");
            write.Parameters.AddWithValue("$url", asset.Url);
            write.Parameters.AddWithValue("$width", asset.Width ?? (object)DBNull.Value);
            write.Parameters.AddWithValue("$height", asset.Height ?? (object)DBNull.Value);
            write.Parameters.AddWithValue("$videoPlan", VideoSourceSelection.WriteStoredSources(
                asset.Type, asset.Url, asset.VideoPlan, asset.VideoSources) ?? (object)DBNull.Value);
            write.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            var id = Convert.ToInt64(write.ExecuteScalar());
            transaction.Commit();
            return id;
        }
    }

    /// <summary>
    /// One command runs two statements without a transaction. The first stores the message on the
    /// reel's unresolved assets. The second appends a diagnostic to the matching unacknowledged
    /// Reels error, but only when the reel has no asset rows at all.
    /// </summary>
    public void RecordRetryFailure(ValidatedReelRetry selected, string message)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var update = connection.CreateCommand();
        update.CommandText = """
UPDATE reel_assets SET download_error=$message,updated_at=$now
WHERE reel_id=(SELECT id FROM reels WHERE profile_id=$profileId AND media_pk=$pk)
  AND download_status IN ('pending','failed','refresh_required');
UPDATE profile_execution_errors SET diagnostic=COALESCE(diagnostic,'') || char(10) || $retryDiagnostic
WHERE id=$errorId AND profile_id=$profileId AND acknowledged_at IS NULL
  AND error_code='media_download_incomplete' AND request='Reels'
  AND NOT EXISTS(SELECT 1 FROM reel_assets a JOIN reels r ON r.id=a.reel_id
      WHERE r.profile_id=$profileId AND r.media_pk=$pk);
""";
        update.Parameters.AddWithValue("$message", message);
        // Collapses each run of line-break characters to one space, so the message stays on its
        // own "retry_reel_error=" line. For example "timeout\r\nretry" becomes "timeout retry".
        var retryDiagnostic = Regex.Replace(message, @"[\r\n\u0085\u2028\u2029]+", " ");
        update.Parameters.AddWithValue("$retryDiagnostic",
            "retry_reel_media_pk=" + selected.MediaPk + "\nretry_reel_error=" + retryDiagnostic);
        update.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        update.Parameters.AddWithValue("$profileId", selected.ProfileId);
        update.Parameters.AddWithValue("$pk", selected.MediaPk);
        update.Parameters.AddWithValue("$errorId", selected.ErrorId); update.ExecuteNonQuery();
    }

    /// <summary>
    /// Returns the asset row ids recorded for the profile's current scan; restarting a scan and
    /// ResetScans both delete them.
    /// </summary>
    public HashSet<long> GetCompletedDownloadAttempts(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT asset_row_id FROM reel_scan_download_attempts WHERE profile_id=$profileId;";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var result = new HashSet<long>();
        while (reader.Read()) result.Add(reader.GetInt64(0));
        return result;
    }

    /// <summary>
    /// The SELECT yields a row only when the asset belongs to the profile, so a foreign asset id
    /// writes nothing. OR IGNORE turns a constraint conflict into a no-op instead of an error.
    /// </summary>
    public void RecordCompletedDownloadAttempt(long profileId, long assetRowId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
INSERT OR IGNORE INTO reel_scan_download_attempts(profile_id,asset_row_id)
SELECT $profileId,a.id FROM reel_assets a JOIN reels r ON r.id=a.reel_id
WHERE a.id=$assetId AND r.profile_id=$profileId;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$assetId", assetRowId);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Same as abandoning: any active history run is marked Interrupted and the checkpoint, cursors
    /// and attempts are cleared.
    /// </summary>
    public void CompleteScanDownloads(long profileId) => ResetScans(profileId);

    public IReadOnlyList<ReelAssetDownloadCandidate> ListRecoverablePendingAssets(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        return ListRecoverablePendingAssets(connection, null, profileId);
    }

    /// <summary>
    /// Strict filter for pending videos with no error. It excludes profiles with a pending
    /// new-movements marker and reels covered by a new-movements boundary or seen list. It also
    /// drops reels seen or downloaded in legacy history by pk, shortcode or identity, and excluded
    /// media. An asset must be staged in a root-started run with pages that was created no later
    /// than the asset.
    /// </summary>
    private static IReadOnlyList<ReelAssetDownloadCandidate> ListRecoverablePendingAssets(
        SqliteConnection connection,
        SqliteTransaction? transaction,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // The last column is 1 when the asset was updated at or after the creation of the newest
        // Reels run. Timestamps are compared as text; the UTC round-trip strings written in this
        // class sort in time order.
        command.CommandText = """
SELECT a.id,r.media_pk,r.shortcode,a.position,a.type,a.url,a.download_status,a.download_path,a.video_plan_json,
    CASE WHEN a.updated_at >= (SELECT h.created_at FROM media_history_runs h
        WHERE h.profile_id=r.profile_id AND h.module='Reels' AND h.container_pk=''
        ORDER BY h.rowid DESC LIMIT 1) THEN 1 ELSE 0 END
FROM reel_assets a JOIN reels r ON r.id=a.reel_id
WHERE r.profile_id=$profileId AND a.type='video' AND a.download_status='pending'
  AND a.download_error IS NULL
  AND NOT EXISTS(SELECT 1 FROM profile_new_movements_pending WHERE profile_id=r.profile_id)
  AND NOT EXISTS(SELECT 1 FROM profile_new_movements n WHERE n.profile_id=r.profile_id
      AND (r.taken_at<=n.started_at_unix OR EXISTS(SELECT 1 FROM profile_new_movements_seen s
          WHERE s.profile_id=r.profile_id AND s.module='reel' AND s.container_pk='' AND s.media_pk=r.media_pk)))
  AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=r.profile_id AND lh.module='reel'
      AND (lh.was_seen=1 OR lh.was_downloaded=1)
      AND (lh.media_pk=r.media_pk OR lh.shortcode=r.shortcode OR lh.asset_identity=a.type || ':' || r.media_pk))
  AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=r.profile_id AND x.module='reel'
      AND x.container_pk='' AND x.media_pk=r.media_pk)
  AND EXISTS(SELECT 1 FROM media_history_runs h JOIN media_history_staged s ON s.run_id=h.run_id
      WHERE h.profile_id=r.profile_id AND h.module='Reels' AND h.container_pk=''
        AND h.started_at_root=1 AND h.pages_processed>0 AND s.media_pk=r.media_pk
        AND a.created_at>=h.created_at)
ORDER BY r.taken_at DESC,r.id DESC,a.position,a.id;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var rows = new List<ReelAssetDownloadCandidate>();
        while (reader.Read())
        {
            var sources = VideoSourceSelection.ReadStoredSources(
                reader.IsDBNull(8) ? null : reader.GetString(8));
            rows.Add(new ReelAssetDownloadCandidate(
                    reader.GetInt64(0),
                    reader.GetString(1),
                    reader.GetString(2),
                    reader.GetInt32(3),
                    reader.GetString(4),
                    reader.GetString(5),
                    reader.GetString(6),
                    reader.IsDBNull(7) ? null : reader.GetString(7))
            {
                VideoPlan = sources.Plan,
                VideoSources = sources.Sources,
                MetadataUpdatedInCurrentScan = reader.GetInt64(9) == 1
            });
        }
        return rows;
    }

    /// <summary>
    /// Revalidates freshly fetched media against one selected pending asset before overwriting its
    /// url and size. Each failed check returns a rejection with its code; success returns the
    /// source through which the owner was accepted. Input checks come first, then database checks
    /// in one transaction, and the final update is guarded again by status.
    /// </summary>
    public PendingReelValidation RefreshPendingAsset(
        long profileId,
        ReelAssetDownloadCandidate selected,
        sytaRex.Application.InstagramStandaloneMediaResult media)
    {
        PendingReelValidation Reject(string code)
            => new(false, code, selected.MediaPk, selected.Shortcode, media.Assets.Count);
        // Turns "digits_digits" into its first part when the second part equals the media owner
        // pk. For example with owner "55", "123_55" becomes "123", while "123_66" and "abc" stay
        // unchanged.
        string NormalizeMediaPk(string value)
        {
            var sections = value.Split('_');
            return sections.Length == 2 &&
                   sections.All(part => part.Length > 0 && part.All(char.IsAsciiDigit)) &&
                   sections[1] == media.OwnerPk
                ? sections[0]
                : value;
        }
        // Accepts two colon-separated parts whose first part normalizes to the selected pk, and
        // whose second is "video", the pk again, or "0" when standalone is set. For example with
        // selected "123" and owner "55", "123_55:video" passes and "123:0" passes only as
        // standalone.
        bool IsAssetId(string? value, bool standalone = false)
        {
            var sections = value?.Split(':') ?? [];
            return sections.Length == 2 &&
                   NormalizeMediaPk(sections[0]) == NormalizeMediaPk(selected.MediaPk) &&
                   (sections[1] == "video" ||
                    NormalizeMediaPk(sections[1]) == NormalizeMediaPk(selected.MediaPk) ||
                    standalone && sections[1] == "0");
        }
        if (media.OwnerIdentityInvalid ||
            (media.OwnerPk is not null && !IsAccountPk(media.OwnerPk)))
            return Reject("owner_identity_invalid");
        // More than 32 confirmed coauthors, or any that is not a valid account pk, rejects the
        // media.
        if (media.CoauthorIdentityInvalid ||
            media.ConfirmedCoauthorPks is { } coauthors &&
            (coauthors.Count > 32 || coauthors.Any(id => !IsAccountPk(id))))
            return Reject("coauthor_identity_invalid");
        // Stays as the result when the owner is matched by username; the pk branch below replaces
        // it.
        var acceptedOwnerSource = "accepted_owner_username";
        if (NormalizeMediaPk(media.MediaPk) != NormalizeMediaPk(selected.MediaPk))
            return Reject("media_pk_mismatch");
        if (media.Shortcode != selected.Shortcode) return Reject("shortcode_mismatch");
        if (media.MediaType != "video") return Reject("media_type_mismatch");
        if (media.Assets.Count != 1) return Reject("asset_count_mismatch");
        var asset = media.Assets[0];
        if (asset.Type != "video") return Reject("asset_type_mismatch");
        if (string.IsNullOrWhiteSpace(asset.AssetId)) return Reject("asset_identity_missing");
        // Only absolute http or https urls without user info are stored.
        if (!Uri.TryCreate(asset.Url, UriKind.Absolute, out var assetUri) ||
            assetUri.Scheme is not ("https" or "http") || assetUri.UserInfo.Length != 0)
            return Reject("asset_url_invalid");
        if (asset.Position != selected.Position) return Reject("asset_position_mismatch");
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using (var profile = connection.CreateCommand())
        {
            profile.Transaction = transaction;
            profile.CommandText = "SELECT instagram_pk,username FROM profiles WHERE id=$id;";
            profile.Parameters.AddWithValue("$id", profileId);
            using var reader = profile.ExecuteReader();
            // A profile missing at this point is reported as a changed pending state.
            if (!reader.Read()) return Reject("pending_state_changed");
            var currentPk = reader.IsDBNull(0) ? null : reader.GetString(0);
            var currentUsername = reader.GetString(1);
            // With an owner pk, the profile's own pk must be a valid account pk and equal the
            // owner or appear among the confirmed coauthors. Without one, the owner username must
            // equal the profile username, ignoring case.
            if (media.OwnerPk is not null)
            {
                if (!IsAccountPk(currentPk))
                    return Reject("owner_unconfirmed");
                if (media.OwnerPk == currentPk)
                    acceptedOwnerSource = "accepted_primary_owner";
                else if (media.ConfirmedCoauthorPks is null)
                    return Reject("owner_pk_mismatch_coauthors_missing");
                else if (media.ConfirmedCoauthorPks.Contains(currentPk, StringComparer.Ordinal))
                    acceptedOwnerSource = "accepted_confirmed_coauthor";
                else return Reject("owner_pk_mismatch_coauthor_not_confirmed");
            }
            else
            {
                if (string.IsNullOrWhiteSpace(media.OwnerUsername))
                    return Reject("owner_unconfirmed");
                if (!string.Equals(currentUsername, media.OwnerUsername, StringComparison.OrdinalIgnoreCase))
                    return Reject("owner_username_mismatch");
            }
        }
        using var assets = connection.CreateCommand();
        assets.Transaction = transaction;
        assets.CommandText = """
SELECT a.asset_id,a.download_status,a.download_error,
    EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=r.profile_id
        AND x.module='reel' AND x.container_pk='' AND x.media_pk=r.media_pk)
FROM reel_assets a JOIN reels r ON r.id=a.reel_id WHERE a.id=$id AND r.profile_id=$profile;
""";
        assets.Parameters.AddWithValue("$id", selected.AssetRowId);
        assets.Parameters.AddWithValue("$profile", profileId);
        using var assetReader = assets.ExecuteReader();
        // The asset must still be pending with no error, meaning nothing has touched it since it
        // was listed.
        if (!assetReader.Read() || assetReader.GetString(1) != "pending" || !assetReader.IsDBNull(2))
            return Reject("pending_state_changed");
        if (assetReader.GetInt64(3) != 0) return Reject("asset_excluded");
        var storedAssetId = assetReader.GetString(0);
        // A different asset id is tolerated only at position 0, when the stored id is in the older
        // form and the returned one is the standalone form. The update below keeps the stored id.
        if (storedAssetId != asset.AssetId)
        {
            var canonicalV1Upgrade = selected.Position == 0 &&
                                     IsAssetId(storedAssetId) &&
                                     IsAssetId(asset.AssetId, standalone: true);
            if (!canonicalV1Upgrade)
                return Reject("asset_identity_mismatch");
        }
        // The recoverable list is rebuilt inside this transaction, so the asset must still pass
        // every filter of ListRecoverablePendingAssets right now.
        var recoverable = ListRecoverablePendingAssets(connection, transaction, profileId);
        var exact = recoverable.SingleOrDefault(candidate => candidate.AssetRowId == selected.AssetRowId);
        if (exact is null) return Reject("recovery_evidence_missing");
        if (exact.MediaPk != selected.MediaPk || exact.Shortcode != selected.Shortcode || exact.Position != selected.Position)
            return Reject("pending_state_changed");
        using var update = connection.CreateCommand();
        update.Transaction = transaction;
        update.CommandText = """
UPDATE reel_assets SET url=$url,width=$width,height=$height,video_plan_json=$plan,updated_at=$now
WHERE id=$id AND download_status='pending' AND download_error IS NULL;
""";
        update.Parameters.AddWithValue("$id", exact.AssetRowId);
        update.Parameters.AddWithValue("$url", asset.Url);
        update.Parameters.AddWithValue("$width", asset.Width ?? (object)DBNull.Value);
        update.Parameters.AddWithValue("$height", asset.Height ?? (object)DBNull.Value);
        update.Parameters.AddWithValue("$plan", VideoSourceSelection.WriteStoredSources(
            asset.Type, asset.Url, asset.VideoPlan, asset.VideoSources) ?? (object)DBNull.Value);
        update.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        // The update repeats the pending and no-error guard; zero changed rows turns success into
        // a rejection.
        var updated = update.ExecuteNonQuery() == 1;
        transaction.Commit();
        return updated
            ? new PendingReelValidation(
                  true,
                  acceptedOwnerSource,
                  selected.MediaPk,
                  selected.Shortcode,
                  media.Assets.Count)
            : Reject("pending_state_changed");
    }

    /// <summary>
    /// Lists every asset of the profile, whatever its status, except those recorded as downloaded
    /// in legacy history, newest reels first.
    /// </summary>
    public IReadOnlyList<ReelAssetDownloadCandidate> ListAssetsForDownload(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT a.id,r.media_pk,r.shortcode,a.position,a.type,a.url,a.download_status,a.download_path,a.video_plan_json
FROM reel_assets a JOIN reels r ON r.id=a.reel_id
WHERE r.profile_id=$profileId
  AND NOT EXISTS(
      SELECT 1 FROM legacy_media_history lh
      WHERE lh.profile_id=r.profile_id
        AND lh.module='reel'
        AND lh.was_downloaded=1
        AND lh.asset_identity=a.type || ':' || r.media_pk)
ORDER BY r.taken_at DESC,r.id DESC,a.position,a.id;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var rows = new List<ReelAssetDownloadCandidate>();
        while (reader.Read())
        {
            var sources = VideoSourceSelection.ReadStoredSources(
                reader.IsDBNull(8) ? null : reader.GetString(8));
            rows.Add(new ReelAssetDownloadCandidate(
                reader.GetInt64(0),
                reader.GetString(1),
                reader.GetString(2),
                reader.GetInt32(3),
                reader.GetString(4),
                reader.GetString(5),
                reader.GetString(6),
                reader.IsDBNull(7) ? null : reader.GetString(7))
            {
                VideoPlan = sources.Plan,
                VideoSources = sources.Sources
            });
        }
        return rows;
    }

    /// <summary>
    /// EXISTS over the UNION yields 0 or 1, so the comparison with 1 is the whole answer. This is
    /// the same test as HasUndownloadedAssets, run on its own connection.
    /// </summary>
    public bool HasUnresolvedAssets(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT EXISTS(
    SELECT 1 FROM reel_assets a JOIN reels r ON r.id=a.reel_id
    WHERE r.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=r.profile_id AND lh.module='reel' AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || r.media_pk)
    UNION ALL
    SELECT 1 FROM reels r WHERE r.profile_id=$profileId
      AND NOT EXISTS(SELECT 1 FROM reel_assets a WHERE a.reel_id=r.id)
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=r.profile_id AND lh.module='reel' AND lh.was_downloaded=1 AND lh.asset_identity LIKE '%:' || r.media_pk));
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        return Convert.ToInt64(command.ExecuteScalar()) == 1;
    }

    /// <summary>
    /// Combines reels with unresolved assets and reels with no assets at all. Grouping lists each
    /// shortcode once, newest first by its largest taken_at, then by reel id, then by shortcode.
    /// </summary>
    public IReadOnlyList<string> ListUnresolvedShortcodes(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT shortcode
FROM (
    SELECT r.shortcode, r.taken_at, r.id
    FROM reel_assets a
    JOIN reels r ON r.id = a.reel_id
    WHERE r.profile_id = $profileId
      AND a.download_status IN ('pending', 'failed', 'refresh_required')
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history lh
          WHERE lh.profile_id = r.profile_id
            AND lh.module = 'reel'
            AND lh.was_downloaded = 1
            AND lh.asset_identity = a.type || ':' || r.media_pk)
    UNION ALL
    SELECT r.shortcode, r.taken_at, r.id
    FROM reels r
    WHERE r.profile_id = $profileId
      AND NOT EXISTS (SELECT 1 FROM reel_assets a WHERE a.reel_id = r.id)
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history lh
          WHERE lh.profile_id = r.profile_id
            AND lh.module = 'reel'
            AND lh.was_downloaded = 1
            AND lh.asset_identity LIKE '%:' || r.media_pk)
) unresolved
GROUP BY shortcode
ORDER BY MAX(taken_at) DESC, MAX(id) DESC, shortcode;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var values = new List<string>();
        while (reader.Read())
            values.Add(reader.GetString(0));
        return values;
    }

    /// <summary>
    /// Each status change overwrites path, time, size and error together, so only downloaded keeps
    /// a path and size, and only refresh_required and failed keep an error.
    /// </summary>
    public void MarkAssetPending(long id) => UpdateAsset(id, "pending", null, null, null, null);
    public void MarkAssetDownloaded(long id, string path, long size) => UpdateAsset(id, "downloaded", path, DateTimeOffset.UtcNow.ToString("O"), size, null);
    public void MarkAssetRefreshRequired(long id, string error) => UpdateAsset(id, "refresh_required", null, null, null, error);
    public void MarkAssetIgnored(long id) => UpdateAsset(id, "ignored", null, null, null, null);
    public void MarkAssetFailed(long id, string error) => UpdateAsset(id, "failed", null, null, null, error);

    /// <summary>
    /// Always writes the flag: 1 when no undownloaded work remains, otherwise 0.
    /// </summary>
    public void CompleteDownloadBackfillIfNoPending(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        var hasAssets = HasUndownloadedAssets(connection, transaction, profileId);
        using var update = connection.CreateCommand();
        update.Transaction = transaction;
        update.CommandText = """
UPDATE reel_profile_state SET
    download_backfill_completed=$completed,
    updated_at=$now
WHERE profile_id=$profileId;
""";
        update.Parameters.AddWithValue("$profileId", profileId);
        update.Parameters.AddWithValue("$completed", hasAssets ? 0 : 1);
        update.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        update.ExecuteNonQuery();
        transaction.Commit();
    }

    public void AbandonScan(long profileId) => ResetScans(profileId);
    public void AbandonAllScans() => ResetScans(null);

    /// <summary>
    /// With no profile it resets every profile whose scan is in progress; with a profile it resets
    /// that row even when idle. Active runs become Interrupted and checkpoint fields and the start
    /// boundary are cleared, while anchors and the backfill flag stay. Without a profile, cursors
    /// and attempts of all profiles are deleted.
    /// </summary>
    private void ResetScans(long? profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using (var affected = connection.CreateCommand())
        {
            affected.Transaction = transaction;
            // Profile ids are collected and the reader closed before any history update runs on
            // the same connection.
            affected.CommandText = "SELECT profile_id FROM reel_profile_state"
                                   + (profileId is null ? " WHERE scan_in_progress=1;" : " WHERE profile_id=$profileId;");
            if (profileId is not null) affected.Parameters.AddWithValue("$profileId", profileId);
            var ids = new List<long>();
            using (var reader = affected.ExecuteReader())
                while (reader.Read()) ids.Add(reader.GetInt64(0));
            foreach (var id in ids)
            {
                var run = _history.GetLatestRun(connection, transaction, new MediaHistoryScope(id,
                    MediaHistoryModule.Reels, string.Empty));
                if (run?.Status is MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused)
                    _history.SetStatus(connection, transaction, run!.RunId,
                        MediaHistoryRunStatus.Interrupted, "scan_abandoned");
            }
        }
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "UPDATE reel_profile_state SET next_cursor=NULL,source=NULL,scan_in_progress=0,"
                                  + "candidate_1=NULL,candidate_2=NULL,candidate_3=NULL,anchor_match_index=0,pages_processed=0,"
                                  + "scan_start_max_asset_id=NULL,updated_at=$now"
                                  + (profileId is null ? " WHERE scan_in_progress=1;" : " WHERE profile_id=$profileId;");
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            if (profileId is not null) command.Parameters.AddWithValue("$profileId", profileId);
            command.ExecuteNonQuery();
        }
        using (var cursors = connection.CreateCommand())
        {
            cursors.Transaction = transaction;
            cursors.CommandText = profileId is null ? "DELETE FROM reel_scan_cursors;" : "DELETE FROM reel_scan_cursors WHERE profile_id=$profileId;";
            if (profileId is not null) cursors.Parameters.AddWithValue("$profileId", profileId);
            cursors.ExecuteNonQuery();
        }
        using (var attempts = connection.CreateCommand())
        {
            attempts.Transaction = transaction;
            attempts.CommandText = profileId is null ? "DELETE FROM reel_scan_download_attempts;" : "DELETE FROM reel_scan_download_attempts WHERE profile_id=$profileId;";
            if (profileId is not null) attempts.Parameters.AddWithValue("$profileId", profileId);
            attempts.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    /// <summary>
    /// Returns 0 for excluded media without writing anything, 1 when a new reel row was inserted,
    /// and 0 when it already existed. Insert-or-ignore followed by update refreshes existing rows;
    /// taken_at is overwritten only when positive, and pin fields only when the pin state is known.
    /// </summary>
    private static int UpsertReel(SqliteConnection c, SqliteTransaction t, long profileId, sytaRex.Application.InstagramReelItemResult item)
    {
        if (MediaExclusionRepository.IsExcluded(c, t, profileId, "reel", item.MediaPk, string.Empty))
            return 0;
        var now = DateTimeOffset.UtcNow.ToString("O");
        using var insert = c.CreateCommand();
        insert.Transaction = t;
        insert.CommandText = """
INSERT OR IGNORE INTO reels(profile_id,media_pk,shortcode,taken_at,caption,is_pinned,pin_state_known,created_at,updated_at)
VALUES($profileId,$pk,$code,$taken,$caption,$pinned,$known,$now,$now);
""";
        AddReelParameters(insert, profileId, item, now);
        var inserted = insert.ExecuteNonQuery();
        using var update = c.CreateCommand();
        update.Transaction = t;
        update.CommandText = """
UPDATE reels SET shortcode=$code,taken_at=CASE WHEN $taken > 0 THEN $taken ELSE taken_at END,caption=$caption,
    is_pinned=CASE WHEN $known = 1 THEN $pinned ELSE is_pinned END,
    pin_state_known=CASE WHEN $known = 1 THEN 1 ELSE pin_state_known END,updated_at=$now
WHERE profile_id=$profileId AND media_pk=$pk;
""";
        AddReelParameters(update, profileId, item, now);
        update.ExecuteNonQuery();
        using var id = c.CreateCommand();
        id.Transaction = t;
        id.CommandText = "SELECT id FROM reels WHERE profile_id=$profileId AND media_pk=$pk;";
        id.Parameters.AddWithValue("$profileId", profileId);
        id.Parameters.AddWithValue("$pk", item.MediaPk);
        // The id is read separately because INSERT OR IGNORE gives no id for a row that already
        // existed.
        var reelId = (long)(id.ExecuteScalar() ?? throw new InvalidOperationException("Reel não persistido."));
        for (var position = 0; position < item.Assets.Count; position++)
        {
            var asset = item.Assets[position];
            var assetId = asset.AssetId;
            var assetPosition = position;
            // When a single video comes back and the reel's only stored asset has id pk plus
            // ":video", the stored id and position are reused, so the conflict clause updates that
            // row instead of adding a second asset. For example with pk "123", a stored
            // "123:video" and a returned "123_55", the "123:video" row is updated.
            if (item.Assets.Count == 1 && asset.Type == "video")
            {
                using var upgrade = c.CreateCommand();
                upgrade.Transaction = t;
                upgrade.CommandText = """
SELECT asset_id,position FROM reel_assets
WHERE reel_id=$reelId AND asset_id=$canonicalId
  AND (SELECT COUNT(*) FROM reel_assets WHERE reel_id=$reelId)=1
  AND NOT EXISTS(SELECT 1 FROM reel_assets WHERE reel_id=$reelId AND asset_id=$returnedId);
""";
                upgrade.Parameters.AddWithValue("$reelId", reelId);
                upgrade.Parameters.AddWithValue("$canonicalId", item.MediaPk + ":video");
                upgrade.Parameters.AddWithValue("$returnedId", asset.AssetId);
                using var reader = upgrade.ExecuteReader();
                if (reader.Read())
                {
                    assetId = reader.GetString(0);
                    assetPosition = reader.GetInt32(1);
                }
            }
            using var assetInsert = c.CreateCommand();
            assetInsert.Transaction = t;
            // On a conflict over reel and asset id, url and metadata are refreshed.
            // refresh_required goes back to pending with its error cleared; every other status,
            // downloaded included, is kept.
            assetInsert.CommandText = """
INSERT INTO reel_assets(reel_id,asset_id,position,type,url,width,height,created_at,updated_at,video_plan_json)
VALUES($reelId,$assetId,$position,$type,$url,$width,$height,$now,$now,$videoPlan)
ON CONFLICT(reel_id,asset_id) DO UPDATE SET
    position=excluded.position,type=excluded.type,url=excluded.url,width=excluded.width,height=excluded.height,
    video_plan_json=excluded.video_plan_json,
    download_status=CASE WHEN reel_assets.download_status='refresh_required' THEN 'pending' ELSE reel_assets.download_status END,
    download_error=CASE WHEN reel_assets.download_status='refresh_required' THEN NULL ELSE reel_assets.download_error END,
    updated_at=excluded.updated_at;
""";
            assetInsert.Parameters.AddWithValue("$reelId", reelId);
            assetInsert.Parameters.AddWithValue("$assetId", assetId);
            assetInsert.Parameters.AddWithValue("$position", assetPosition);
            assetInsert.Parameters.AddWithValue("$type", asset.Type);
            assetInsert.Parameters.AddWithValue("$url", asset.Url);
            assetInsert.Parameters.AddWithValue("$width", asset.Width ?? (object)DBNull.Value);
            assetInsert.Parameters.AddWithValue("$height", asset.Height ?? (object)DBNull.Value);
            assetInsert.Parameters.AddWithValue("$videoPlan", VideoSourceSelection.WriteStoredSources(
                asset.Type, asset.Url, asset.VideoPlan, asset.VideoSources) ?? (object)DBNull.Value);
            assetInsert.Parameters.AddWithValue("$now", now);
            assetInsert.ExecuteNonQuery();
        }
        return inserted;
    }

    /// <summary>
    /// Insert and update share these parameter names, so one helper binds both; a null caption is
    /// stored as NULL.
    /// </summary>
    private static void AddReelParameters(SqliteCommand command, long profileId, sytaRex.Application.InstagramReelItemResult item, string now)
    {
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$pk", item.MediaPk);
        command.Parameters.AddWithValue("$code", item.Shortcode);
        command.Parameters.AddWithValue("$taken", item.TakenAt);
        command.Parameters.AddWithValue("$caption", item.Caption ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$pinned", item.IsPinned ? 1 : 0);
        command.Parameters.AddWithValue("$known", item.PinStateKnown ? 1 : 0);
        command.Parameters.AddWithValue("$now", now);
    }

    /// <summary>
    /// Returns null when the profile has no state row. Anchors and candidates are each read from
    /// three columns with NULLs dropped, so each list holds 0 to 3 values.
    /// </summary>
    private static StateRow? ReadState(SqliteConnection c, SqliteTransaction t, long profileId)
    {
        using var command = c.CreateCommand();
        command.Transaction = t;
        command.CommandText = """
SELECT next_cursor,source,scan_in_progress,anchor_1,anchor_2,anchor_3,
       candidate_1,candidate_2,candidate_3,anchor_match_index,pages_processed,
       download_backfill_completed,scan_start_max_asset_id
FROM reel_profile_state WHERE profile_id=$profileId;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) return null;
        return new StateRow(
            Nullable(reader, 0),
            Nullable(reader, 1),
            reader.GetInt64(2) != 0,
            Strings(reader, 3),
            Strings(reader, 6),
            reader.GetInt32(9),
            reader.GetInt32(10),
            reader.GetInt64(11) != 0,
            reader.IsDBNull(12) ? null : reader.GetInt64(12));
    }

    private static bool CursorExists(SqliteConnection c, SqliteTransaction t, long profileId, string cursor)
    {
        using var command = c.CreateCommand();
        command.Transaction = t;
        command.CommandText = "SELECT COUNT(*) FROM reel_scan_cursors WHERE profile_id=$profileId AND cursor=$cursor;";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$cursor", cursor);
        return (long)(command.ExecuteScalar() ?? 0L) > 0;
    }

    private static int CountReels(SqliteConnection c, SqliteTransaction? t, long profileId)
    {
        using var command = c.CreateCommand();
        command.Transaction = t;
        command.CommandText = "SELECT COUNT(*) FROM reels WHERE profile_id=$profileId;";
        command.Parameters.AddWithValue("$profileId", profileId);
        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Counts two kinds of work: assets pending, failed or refresh_required without a legacy
    /// download, and reels with no assets whose pk ends no legacy downloaded identity. Downloaded
    /// and ignored assets do not count.
    /// </summary>
    private static bool HasUndownloadedAssets(
        SqliteConnection c,
        SqliteTransaction t,
        long profileId)
    {
        using var command = c.CreateCommand();
        command.Transaction = t;
        command.CommandText = """
SELECT EXISTS(
    SELECT 1 FROM reel_assets a JOIN reels r ON r.id=a.reel_id
    WHERE r.profile_id=$profileId
      AND a.download_status IN ('pending','failed','refresh_required')
      AND NOT EXISTS(
          SELECT 1 FROM legacy_media_history lh
          WHERE lh.profile_id=r.profile_id
            AND lh.module='reel'
            AND lh.was_downloaded=1
            AND lh.asset_identity=a.type || ':' || r.media_pk)
    UNION ALL
    SELECT 1 FROM reels r
    WHERE r.profile_id=$profileId
      AND NOT EXISTS(SELECT 1 FROM reel_assets a WHERE a.reel_id=r.id)
      AND NOT EXISTS(
          SELECT 1 FROM legacy_media_history lh
          WHERE lh.profile_id=r.profile_id
            AND lh.module='reel'
            AND lh.was_downloaded=1
            AND lh.asset_identity LIKE '%:' || r.media_pk));
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        return (long)(command.ExecuteScalar() ?? 0L) > 0;
    }

    /// <summary>
    /// Only ever clears the flag, and only when undownloaded work exists; setting it to 1 happens
    /// in PersistPage on a natural end and in CompleteDownloadBackfillIfNoPending.
    /// </summary>
    private static void ReconcileDownloadBackfillFlag(
        SqliteConnection c,
        SqliteTransaction t,
        long profileId,
        bool hasUndownloadedAssets)
    {
        if (!hasUndownloadedAssets) return;
        using var command = c.CreateCommand();
        command.Transaction = t;
        command.CommandText = """
UPDATE reel_profile_state SET download_backfill_completed=0
WHERE profile_id=$profileId AND download_backfill_completed<>0;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.ExecuteNonQuery();
    }

    private void UpdateAsset(long id, string status, string? path, string? downloadedAt, long? size, string? error)
    {
        using var c = DatabaseConnection.Open(_databasePath);
        using var command = c.CreateCommand();
        command.CommandText = """
UPDATE reel_assets SET download_status=$status,download_path=$path,downloaded_at=$downloadedAt,
    file_size=$size,download_error=$error,updated_at=$now WHERE id=$id;
""";
        command.Parameters.AddWithValue("$id", id);
        command.Parameters.AddWithValue("$status", status);
        command.Parameters.AddWithValue("$path", path ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$downloadedAt", downloadedAt ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$size", size ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$error", error ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        // Any count other than exactly one changed row throws, so an unknown asset id fails
        // loudly.
        if (command.ExecuteNonQuery() != 1)
            throw new InvalidOperationException("Asset de Reel não encontrado.");
    }

    private static void EnsureProfileExists(SqliteConnection c, SqliteTransaction t, long profileId)
    {
        using var command = c.CreateCommand();
        command.Transaction = t;
        command.CommandText = "SELECT COUNT(*) FROM profiles WHERE id=$profileId;";
        command.Parameters.AddWithValue("$profileId", profileId);
        if ((long)(command.ExecuteScalar() ?? 0L) == 0)
            throw new InvalidOperationException("Perfil não encontrado.");
    }

    private static string? Nullable(SqliteDataReader r, int i) => r.IsDBNull(i) ? null : r.GetString(i);

    /// <summary>
    /// Fewer than three values, or any duplicate among them, yields an empty list, which switches
    /// anchor matching off.
    /// </summary>
    private static IReadOnlyList<string> ValidAnchors(IReadOnlyList<string> values)
        => values.Count == 3 && values.Distinct(StringComparer.Ordinal).Count() == 3 ? values : [];

    private static IReadOnlyList<string> Strings(SqliteDataReader r, int start)
        => Enumerable.Range(start, 3).Where(i => !r.IsDBNull(i)).Select(r.GetString).ToArray();

    private static object Candidate(IReadOnlyList<string> values, int i)
        => i < values.Count ? values[i] : DBNull.Value;

    /// <summary>
    /// Accepts 1 to 32 ASCII digits with no leading zero. For example "12345" passes, while "012"
    /// and "0" fail.
    /// </summary>
    internal static bool IsAccountPk(string? value)
        => value is { Length: > 0 and <= 32 } && value[0] != '0' && value.All(char.IsAsciiDigit);

    /// <summary>
    /// Mirrors one reel_profile_state row. ScanStartMaxAssetId is null for rows that never stored a
    /// start boundary.
    /// </summary>
    private sealed record StateRow(
        string? NextCursor,
        string? Source,
        bool ScanInProgress,
        IReadOnlyList<string> Anchors,
        IReadOnlyList<string> Candidates,
        int AnchorMatchIndex,
        int PagesProcessed,
        bool DownloadBackfillCompleted,
        long? ScanStartMaxAssetId);
}
