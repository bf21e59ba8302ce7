/*
 * Persists a profile's feed scan to SQLite and drives a resumable, page-by-page scan against the
 * latest feed history run. GetOrStartScan resumes, restarts or creates the checkpoint row in
 * feed_profile_state. PersistPage then stores each fetched page in one transaction: it upserts
 * posts and assets, records the cursors it has seen, collects up to three anchor candidates and
 * decides whether the boundary of already seen content was reached, at which point the checkpoint
 * is cleared. Download code lists assets with ListAssetsForDownload and reports outcomes through
 * the Mark methods. CompleteDownloadBackfillIfNoPending sets the backfill flag once nothing is
 * left to download.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Holds only the database path and a history repository; state lives in the database, and methods
/// that make several writes wrap them in one transaction, so a thrown exception leaves checkpoint,
/// cursors and history unchanged.
/// </summary>
public sealed class FeedRepository
{
    private readonly string _databasePath;
    /// <summary>
    /// History repository used both on its own connections and inside this class's transactions, so
    /// run status changes commit or roll back together with the feed checkpoint.
    /// </summary>
    private readonly IInstagramMediaHistoryRepository _history;

    public FeedRepository(string databasePath, IInstagramMediaHistoryRepository? historyRepository = null)
    {
        _databasePath = databasePath;
        // When no history repository is supplied, a default one is built on the same database
        // file, so feed state and history runs live in one database.
        _history = historyRepository ?? new InstagramMediaHistoryRepository(_databasePath);
    }

    internal string DatabasePath => _databasePath;

    /// <summary>
    /// Reads the latest feed run through the history repository's own access path, outside any
    /// transaction of this class.
    /// </summary>
    public MediaHistoryRun? GetHistoryRun(long profileId) =>
        _history.GetLatestRun(new(profileId, MediaHistoryModule.Feed));

    /// <summary>
    /// Applies a status only to a latest run that is InProgress or Paused; finished runs and a
    /// missing run are left as they are. A Failed report on an InProgress run becomes Paused when
    /// the checkpoint still matches the run exactly, so GetOrStartScan can resume from that cursor
    /// instead of restarting. Example: run and checkpoint both at cursor "c2", the same non-blank
    /// source and 2 pages gives Paused; a checkpoint at 3 pages keeps Failed.
    /// </summary>
    public void RecordHistoryStatus(long profileId, MediaHistoryRunStatus status, string? reason)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        var scope = new MediaHistoryScope(profileId, MediaHistoryModule.Feed);
        var run = _history.GetLatestRun(connection, transaction, scope);
        // A null run makes this pattern false, so nothing is written and the empty transaction is
        // still committed.
        if (run?.Status is MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused)
        {
            if (status == MediaHistoryRunStatus.Failed && run.Status == MediaHistoryRunStatus.InProgress)
            {
                var state = ReadState(connection, transaction, profileId);
                // Every field must match, with ordinal comparison; a blank cursor or source never
                // qualifies, so a failure before any usable cursor stays Failed.
                if (run.StartedAtRoot && state?.ScanInProgress == true && state.PagesProcessed > 0 &&
                    !string.IsNullOrWhiteSpace(state.NextCursor) &&
                    string.Equals(run.Cursor, state.NextCursor, StringComparison.Ordinal) &&
                    !string.IsNullOrWhiteSpace(state.Source) &&
                    string.Equals(run.Source, state.Source, StringComparison.Ordinal) &&
                    run.PagesProcessed == state.PagesProcessed)
                    status = MediaHistoryRunStatus.Paused;
            }
            _history.SetStatus(connection, transaction, run.RunId, status, reason);
        }
        transaction.Commit();
    }
    /// <summary>
    /// Replaces a retried asset's URL, type, size and video plan and puts it back to pending.
    /// ConfirmOtherRetry runs inside the same transaction, so if the update throws below, its
    /// effects are rolled back too.
    /// </summary>
    public void RefreshAssetForRetry(ValidatedOtherMediaRetry selected,InstagramStandaloneAssetResult asset){
        MediaExclusionRepository.ValidateRetryAsset(selected,asset.Type,asset.Url);
        using var c=DatabaseConnection.Open(_databasePath);using var t=c.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(c,t,selected,"Feed");
        using var cmd=c.CreateCommand();cmd.Transaction=t;
        // The status filter means a downloaded or ignored asset, or a row id that no longer
        // exists, updates zero rows.
        cmd.CommandText="""
        UPDATE feed_assets SET url=$url,type=$type,width=$width,height=$height,video_plan_json=$videoPlan,
            download_status='pending',download_error=NULL,updated_at=$now
        WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
        """;
        cmd.Parameters.AddWithValue("$id",selected.AssetRowId);cmd.Parameters.AddWithValue("$url",asset.Url);
        cmd.Parameters.AddWithValue("$type",asset.Type);cmd.Parameters.AddWithValue("$width",(object?)asset.Width??DBNull.Value);
        cmd.Parameters.AddWithValue("$height",(object?)asset.Height??DBNull.Value);
        // When WriteStoredSources returns null, the column is set to SQL NULL rather than keeping
        // the old plan.
        cmd.Parameters.AddWithValue("$videoPlan",VideoSourceSelection.WriteStoredSources(asset.Type,asset.Url,asset.VideoPlan,asset.VideoSources)??(object)DBNull.Value);
        cmd.Parameters.AddWithValue("$now",DateTimeOffset.UtcNow.ToString("O"));
        // Exactly one row must change; otherwise the exception skips Commit, so the retry
        // confirmation is discarded.
        if(cmd.ExecuteNonQuery()!=1)throw new InvalidOperationException("Asset não está mais pendente.");
        t.Commit();
    }

    /// <summary>
    /// Stores only the error text and keeps the download status. Unlike RefreshAssetForRetry, an
    /// asset outside the three retryable statuses updates zero rows silently and the confirmation
    /// is still committed.
    /// </summary>
    public void RecordRetryFailure(ValidatedOtherMediaRetry selected,string message){
        using var c=DatabaseConnection.Open(_databasePath);using var t=c.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(c,t,selected,"Feed");
        using var cmd=c.CreateCommand();cmd.Transaction=t;
        cmd.CommandText="UPDATE feed_assets SET download_error=$message,updated_at=$now\nWHERE id=$id AND download_status IN ('pending','failed','refresh_required');";
        cmd.Parameters.AddWithValue("$id",selected.AssetRowId);cmd.Parameters.AddWithValue("$message",message);
        cmd.Parameters.AddWithValue("$now",DateTimeOffset.UtcNow.ToString("O"));cmd.ExecuteNonQuery();t.Commit();
    }
    /// <summary>
    /// Chooses between resuming the checkpoint, restarting it or creating it, all in one
    /// transaction, and returns the cursor, source and page count the caller should fetch from. It
    /// also returns whether a download backfill is pending and the interruptedNoPage flag.
    /// </summary>
    public FeedScanState GetOrStartScan(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();

        // Throws before any write when the profile row is missing, so no checkpoint is created for
        // an unknown profile.
        EnsureProfileExists(connection, transaction, profileId);
        var state = ReadState(connection, transaction, profileId);
        var scope = new MediaHistoryScope(profileId, MediaHistoryModule.Feed);
        var history = _history.GetLatestRun(connection, transaction, scope);

        // Matches the state PersistPage leaves when it reached the boundary with awaitDownloads
        // set: scan_in_progress is still 1, cursor and source are cleared, pages were counted, and
        // the run already moved to Validated or Ambiguous with the same page count.
        var interruptedNoPage = state?.ScanInProgress == true && state.PagesProcessed > 0 &&
            state.Source is null && state.NextCursor is null && history?.StartedAtRoot == true &&
            history.PagesProcessed == state.PagesProcessed &&
            history.Status is MediaHistoryRunStatus.Validated or MediaHistoryRunStatus.Ambiguous;
        // A scan is resumable only if the latest run started at the root and is still active.
        var resumable = state?.ScanInProgress == true && history is not null &&
            history.StartedAtRoot && history.Status is
                MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused;
        // Resuming also needs the run and the checkpoint to agree on page count, cursor and
        // source; string == treats two nulls as equal.
        var resumeSameRun = resumable && history!.PagesProcessed == state!.PagesProcessed &&
                history.Cursor == state.NextCursor && history.Source == state.Source;
        // An active checkpoint that cannot be resumed is reset, which also marks an active run
        // Interrupted. The local copy is flipped so the branch below rewrites it as a fresh start.
        if (state?.ScanInProgress == true && !resumeSameRun && !interruptedNoPage)
        {
            ResetScan(connection, transaction, "profile_id = $profileId", profileId);
            state = state with { ScanInProgress = false };
        }
        // Every path that is neither a resume nor the interrupted case opens a new history query,
        // including the very first scan. A paused run that is resumed is switched back to
        // InProgress.
        if (!resumeSameRun && !interruptedNoPage) _history.StartQuery(connection, transaction, scope, null, null);
        else if (resumeSameRun && history!.Status == MediaHistoryRunStatus.Paused)
            _history.SetStatus(connection, transaction, history.RunId, MediaHistoryRunStatus.InProgress, "continue");

        // First scan for this profile: the row is created already in progress with zero pages, and
        // no backfill check is made.
        if (state is null)
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = """
            INSERT INTO feed_profile_state (
                profile_id, scan_in_progress, anchor_match_index,
                pages_processed, updated_at
            ) VALUES ($profileId, 1, 0, 0, $now);
            """;
            command.Parameters.AddWithValue("$profileId", profileId);
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
            transaction.Commit();
            return new(null, null, 0, false, false);
        }

        // Starts a new scan over an idle checkpoint. The anchors and the
        // download_backfill_completed flag are not touched, so the next PersistPage can still stop
        // at the previous scan's first three items.
        if (!state.ScanInProgress)
        {
            using var delete = connection.CreateCommand();
            delete.Transaction = transaction;
            delete.CommandText = "DELETE FROM feed_scan_cursors WHERE profile_id = $profileId;";
            delete.Parameters.AddWithValue("$profileId", profileId);
            delete.ExecuteNonQuery();

            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = """
            UPDATE feed_profile_state
            SET next_cursor = NULL,
                source = NULL,
                scan_in_progress = 1,
                candidate_1 = NULL,
                candidate_2 = NULL,
                candidate_3 = NULL,
                anchor_match_index = 0,
                pages_processed = 0,
                updated_at = $now
            WHERE profile_id = $profileId;
            """;
            command.Parameters.AddWithValue("$profileId", profileId);
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
            // A backfill is requested only while the flag is unset and something for this profile
            // is still undownloaded or pending.
            var retryBackfill = !state.DownloadBackfillCompleted &&
                HasUndownloadedAssets(connection, transaction, profileId);
            transaction.Commit();
            return new(null, null, 0, retryBackfill, false);
        }

        // Resume path: the stored cursor, source and page count are returned unchanged.
        var backfill = !state.DownloadBackfillCompleted &&
            HasUndownloadedAssets(connection, transaction, profileId);
        transaction.Commit();
        return new(state.NextCursor, state.Source, state.PagesProcessed, backfill, interruptedNoPage);
    }

    /// <summary>
    /// Delegates to ProfileNewMovementsRepository with the "feed" module key; a new repository
    /// instance is built on every call.
    /// </summary>
    public NewMovementsModuleCutoff GetNewMovementsCutoff(long profileId) =>
        new ProfileNewMovementsRepository(_databasePath).GetFeedReelsCutoff(profileId, "feed");

    /// <summary>
    /// Each read of this property constructs a new InitialProfileDownloads on the same database
    /// path.
    /// </summary>
    internal InitialProfileDownloads InitialDownloads => new(_databasePath);

    /// <summary>
    /// Commits one fetched page. The checkpoint must exist and be in progress, and the latest run
    /// must have started at the root, match the checkpoint's page count and cursor, and be
    /// InProgress or Paused. Otherwise FeedCursorException tells the caller to restart from the
    /// first page. The result reports items examined, new posts counted, total posts, whether the
    /// boundary was reached and by which rule, and the cursor to fetch next.
    /// </summary>
    public FeedPageCommitResult PersistPage(
        long profileId,
        InstagramFeedPageResult page,
        NewMovementsModuleCutoff? cutoff = null,
        bool awaitDownloads = false,
        bool initialBoundaryReached = false)
    {
        // The page is validated once with no expected source before any database access, and again
        // below against the checkpoint's source.
        InstagramMediaHistoryValidation.ValidateFeed(page, null);
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();

        var state = ReadState(connection, transaction, profileId)
            ?? throw new InvalidOperationException("Checkpoint do Feed não encontrado.");

        if (!state.ScanInProgress)
            throw new InvalidOperationException("Não existe varredura de Feed em andamento.");
        InstagramMediaHistoryValidation.ValidateFeed(page, state.Source);
        var historyScope = new MediaHistoryScope(profileId, MediaHistoryModule.Feed);
        var historyRun = _history.GetLatestRun(connection, transaction, historyScope)
            ?? throw new InvalidOperationException("Consulta histórica do Feed não encontrada.");
        if (!historyRun.StartedAtRoot || historyRun.PagesProcessed != state.PagesProcessed ||
            historyRun.Cursor != state.NextCursor || historyRun.Status is not
                (MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused))
            throw new FeedCursorException("O histórico do Feed exige reinício pela primeira página.");
        // Only Items are looked up in history, not ReelItems; reels that are stored below are
        // therefore never in this known set.
        var known = _history.FindKnown(connection, transaction, historyScope,
            [.. page.Items.Select(static item => item.MediaPk)]);

        // A checkpoint without a source (first page) accepts any source; later pages must repeat
        // it exactly.
        if (state.Source is not null && !string.Equals(state.Source, page.Source, StringComparison.Ordinal))
        {
            throw new FeedCursorException(
                "A fonte de paginação do Feed mudou durante a varredura.");
        }

        var hasCursor = !string.IsNullOrWhiteSpace(page.NextCursor);
        var naturalEnd = InstagramMediaHistoryValidation.IsNaturalEnd(page.HasMore, page.NextCursor);
        // HasMore without a cursor is accepted only when IsNaturalEnd classifies the page as an
        // end.
        if (page.HasMore && !hasCursor && !naturalEnd)
        {
            throw new FeedCursorException(
                "O Instagram informou mais páginas de Feed sem fornecer o cursor seguinte.");
        }

        // A cursor already recorded for this profile's scan means pagination looped; cursors are
        // recorded only while the scan continues and are cleared when a boundary is reached.
        if (hasCursor && CursorExists(connection, transaction, profileId, page.NextCursor!))
            throw new FeedCursorException("O Instagram repetiu um cursor de Feed sem progresso.");

        // While older assets are still undownloaded and the backfill is unfinished, anchor
        // matching and overlap decisions are disabled, so the scan keeps paging past known
        // content.
        var hasUndownloadedBeforePage = !state.DownloadBackfillCompleted &&
            HasUndownloadedAssets(connection, transaction, profileId);
        // Stored anchors are used only when all three are present and distinct; otherwise the list
        // is empty and the anchor check below never runs.
        var boundaryTable = ValidAnchors(state.Anchors);
        // Candidates and matchIndex continue from earlier pages, so both the candidate set and an
        // anchor match can span a page break.
        var candidates = state.Candidates.ToList();
        var matchIndex = state.AnchorMatchIndex;
        var processedThroughBoundary = 0;
        var examinedItems = 0;
        var boundaryMatch = false;
        var boundaryReached = initialBoundaryReached;
        var isLegacyCutoff = cutoff?.IsLegacy == true;
        // Posts and reels are both storable; on a duplicate media pk the first occurrence, feed
        // items first, wins.
        var displayableItems = page.Items.Concat(page.ReelItems).ToArray();
        var displayableByPk = displayableItems
            .GroupBy(static item => item.MediaPk, StringComparer.Ordinal)
            .ToDictionary(
                static group => group.Key,
                static group => group.First(),
                StringComparer.Ordinal);
        // Without explicit scan order, the feed Items themselves become the order, each marked as
        // a feed item with its own pin state.
        var scanItems = page.ScanItems ?? [.. page.Items.Select(static item =>
            new InstagramFeedScanItemResult(
                item.MediaPk,
                item.IsPinned,
                item.PinStateKnown,
                true))];
        // A page whose order lists only non-feed entries, for example only reels. It does not
        // collect candidates or match anchors unless it ends the feed or a legacy cutoff applies.
        var pureReelsBoundaryPage = page.Items.Count == 0 && scanItems.Count > 0 &&
            scanItems.All(static item => !item.IsFeedItem);
        // Legacy history is checked by both shortcode and media pk, so posts seen before the
        // current history tables are not counted as new.
        var legacySeen = LegacyMediaHistoryLookup.LoadSeen(
            connection,
            transaction,
            profileId,
            "feed",
            displayableItems.Select(static item => item.Shortcode),
            displayableItems.Select(static item => item.MediaPk));

        foreach (var item in scanItems)
        {
            examinedItems++;
            // An entry is stored only when a payload exists for its pk and it passes the cutoff;
            // with no cutoff every payload is stored.
            if (displayableByPk.TryGetValue(item.MediaPk, out var displayable) &&
                (cutoff is null || cutoff.Includes(displayable.MediaPk, displayable.TakenAt)))
            {
                // UpsertPost returns 1 only when a new post row was inserted. Example: of 5 posts,
                // 2 known to history and 1 already in the table, at most 2 are counted.
                var inserted = UpsertPost(connection, transaction, profileId, displayable);
                if (!known.Contains(displayable.MediaPk) &&
                    !legacySeen.Contains(displayable.Shortcode, displayable.MediaPk))
                    processedThroughBoundary += inserted;
            }

            // Items with a known pinned state are skipped by all boundary logic: they never become
            // candidates, advance an anchor match or reset it.
            if (!(item.PinStateKnown && item.IsPinned))
            {
                // With a legacy cutoff, reaching a feed item taken at or before the cutoff start,
                // or one of its initial media pks, marks the boundary but does not stop the loop.
                if (cutoff?.IsLegacy == true && item.IsFeedItem &&
                    displayableByPk.TryGetValue(item.MediaPk, out var legacyItem) &&
                    (legacyItem.TakenAt <= cutoff.StartedAtUnix ||
                        cutoff.InitialMediaPks.Contains(legacyItem.MediaPk)))
                    boundaryReached = true;

                // The first three distinct unpinned pks seen in this scan become candidates; reels
                // entries can be candidates on mixed pages.
                if (((!pureReelsBoundaryPage || naturalEnd || isLegacyCutoff) && candidates.Count < 3) &&
                    !candidates.Contains(item.MediaPk, StringComparer.Ordinal))
                {
                    candidates.Add(item.MediaPk);
                }

                // Matching runs only with no download backlog, on a page that is not pure reels
                // (unless legacy), with three valid anchors and no match yet.
                if (!hasUndownloadedBeforePage && (!pureReelsBoundaryPage || isLegacyCutoff) &&
                    boundaryTable.Count == 3 && !boundaryMatch)
                {
                    // Anchors are matched as an ordered subsequence: a non-matching item leaves
                    // the index as it is, and seeing the first anchor again restarts at 1.
                    // Example: anchors A, B, C and items A, X, B, C give indexes 1, 1, 2, 3, which
                    // is a match.
                    if (string.Equals(item.MediaPk, boundaryTable[matchIndex], StringComparison.Ordinal))
                    {
                        matchIndex++;
                        if (matchIndex == 3)
                        {
                            boundaryMatch = true;
                            // With a legacy cutoff the rest of the page is still stored. Otherwise
                            // the loop stops, so items after the third anchor are neither stored
                            // nor counted in examinedItems.
                            if (isLegacyCutoff) continue;
                            break;
                        }
                    }
                    else if (string.Equals(item.MediaPk, boundaryTable[0], StringComparison.Ordinal))
                    {
                        matchIndex = 1;
                    }
                }
            }
        }
        // The overlap check sees only the entries the loop examined. It is told whether the raw
        // item count equals the scan order count, whether it may decide at all (no legacy cutoff,
        // no backlog, no anchor match), and whether this is a pure reels page with more pages to
        // fetch.
        var overlap = new FeedReelsOverlap(connection, transaction, historyRun);
        var overlapMatched = overlap.Observe(
            [.. scanItems.Take(examinedItems).Select(static i => new FeedReelsOverlap.Item(
                i.MediaPk, i.IsPinned, i.PinStateKnown, !i.IsFeedItem))],
            page.RawItemCount == scanItems.Count,
            !isLegacyCutoff && !hasUndownloadedBeforePage && !boundaryMatch,
            pureReelsBoundaryPage && page.HasMore && hasCursor);

        // Any of anchor match, natural end, legacy or initial boundary, or history overlap ends
        // the scan.
        boundaryReached = boundaryMatch || naturalEnd || boundaryReached || overlapMatched;
        // The cursor is recorded only when paging continues, so the repeat check at the top covers
        // just this scan.
        if (!boundaryReached && hasCursor)
        {
            using var cursor = connection.CreateCommand();
            cursor.Transaction = transaction;
            cursor.CommandText = """
            INSERT INTO feed_scan_cursors (profile_id, cursor)
            VALUES ($profileId, $cursor);
            """;
            cursor.Parameters.AddWithValue("$profileId", profileId);
            cursor.Parameters.AddWithValue("$cursor", page.NextCursor!);
            cursor.ExecuteNonQuery();
        }

        using (var update = connection.CreateCommand())
        {
            update.Transaction = transaction;
            // At the boundary, the checkpoint stays in progress only if awaitDownloads is set. The
            // candidates become the new anchors only when three were collected; otherwise the old
            // anchors are kept. The backfill is marked done only on a natural end. Both branches
            // count the page.
            update.CommandText = boundaryReached
                ? """
                UPDATE feed_profile_state
                SET next_cursor = NULL,
                    source = NULL,
                    scan_in_progress = $awaitDownloads,
                    anchor_1 = CASE WHEN $candidateCount = 3 THEN $candidate1 ELSE anchor_1 END,
                    anchor_2 = CASE WHEN $candidateCount = 3 THEN $candidate2 ELSE anchor_2 END,
                    anchor_3 = CASE WHEN $candidateCount = 3 THEN $candidate3 ELSE anchor_3 END,
                    candidate_1 = NULL,
                    candidate_2 = NULL,
                    candidate_3 = NULL,
                    anchor_match_index = 0,
                    pages_processed = pages_processed + 1,
                    download_backfill_completed = CASE
                        WHEN $naturalEnd = 1 THEN 1 ELSE download_backfill_completed END,
                    updated_at = $now
                WHERE profile_id = $profileId;
                """
                : """
                UPDATE feed_profile_state
                SET next_cursor = $nextCursor,
                    source = $source,
                    candidate_1 = $candidate1,
                    candidate_2 = $candidate2,
                    candidate_3 = $candidate3,
                    anchor_match_index = $matchIndex,
                    pages_processed = pages_processed + 1,
                    updated_at = $now
                WHERE profile_id = $profileId;
                """;
            update.Parameters.AddWithValue("$profileId", profileId);
            update.Parameters.AddWithValue("$awaitDownloads", awaitDownloads ? 1 : 0);
            update.Parameters.AddWithValue("$nextCursor", (object?)page.NextCursor ?? DBNull.Value);
            update.Parameters.AddWithValue("$source", page.Source);
            update.Parameters.AddWithValue("$candidateCount", candidates.Count);
            // Missing candidate slots are written as NULL, so fewer than three candidates leave
            // the later columns empty.
            update.Parameters.AddWithValue("$candidate1", Candidate(candidates, 0));
            update.Parameters.AddWithValue("$candidate2", Candidate(candidates, 1));
            update.Parameters.AddWithValue("$candidate3", Candidate(candidates, 2));
            update.Parameters.AddWithValue("$matchIndex", matchIndex);
            update.Parameters.AddWithValue("$naturalEnd", naturalEnd ? 1 : 0);
            update.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            update.ExecuteNonQuery();
        }

        // Reaching the boundary discards this scan's cursor history, so a new scan may reuse those
        // cursors.
        if (boundaryReached)
        {
            using var cursorCleanup = connection.CreateCommand();
            cursorCleanup.Transaction = transaction;
            cursorCleanup.CommandText = "DELETE FROM feed_scan_cursors WHERE profile_id = $profileId;";
            cursorCleanup.Parameters.AddWithValue("$profileId", profileId);
            cursorCleanup.ExecuteNonQuery();
        }

        // Counted inside the transaction, so the total includes posts inserted from this page.
        var totalPosts = CountPosts(connection, transaction, profileId);
        if (historyRun.Status == MediaHistoryRunStatus.Paused)
            _history.SetStatus(connection, transaction, historyRun.RunId,
                MediaHistoryRunStatus.InProgress, "continue");
        // Only feed Items, not reels, are staged. The page is recorded with the cursor it was
        // fetched from and the next cursor, which is null at a natural end.
        _history.StagePage(connection, transaction, historyRun.RunId,
            page.Items.Select(static item => new MediaHistoryItem(item.MediaPk, item.TakenAt)).ToArray(),
            page.Source, state.NextCursor, naturalEnd ? null : page.NextCursor);
        // A natural end confirms the run. Any other boundary leaves it Ambiguous, with the reason
        // in priority order: anchor match, history overlap, then historical limit (legacy cutoff
        // or initialBoundaryReached).
        if (naturalEnd)
            _history.Confirm(connection, transaction, historyRun.RunId);
        else if (boundaryReached)
            _history.SetStatus(connection, transaction, historyRun.RunId, MediaHistoryRunStatus.Ambiguous,
                boundaryMatch ? "anchor_match" : overlapMatched ? "history_overlap" : "historical_limit");
        // Saved before Commit, so the overlap data shares the page's transaction.
        overlap.Save(boundaryReached);
        transaction.Commit();

        // The next cursor is null once the boundary is reached, telling the caller to stop paging.
        return new(examinedItems, processedThroughBoundary, totalPosts, boundaryReached, boundaryMatch,
            boundaryReached ? null : page.NextCursor)
        {
            HistoryOverlapMatched = overlapMatched,
            PaginationDiagnostic = hasUndownloadedBeforePage
                ? "download_backfill_active"
                : cutoff is not null ? "new_movements_cutoff" : boundaryMatch ? "anchor_match" : overlap.Decision
        };
    }

    /// <summary>
    /// Opens a fresh connection and counts without a transaction.
    /// </summary>
    public int CountPosts(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        return CountPosts(connection, null, profileId);
    }

    /// <summary>
    /// Keeps only exclusion candidates that cannot be retried; CompleteDownloadBackfillIfNoPending
    /// treats any of them as a reason to keep the backfill open.
    /// </summary>
    public IReadOnlyList<RemovableMediaCandidate> ListMissingAssets(long profileId) =>
        new MediaExclusionRepository(_databasePath).ListCandidates(profileId, "Feed")
            .Where(candidate => !candidate.CanRetry).ToArray();

    /// <summary>
    /// True only when the item reports at least one missing asset and every expected position is
    /// already stored as downloaded with a matching file. Expected positions combine present assets
    /// (their position, or their index) with the reported missing ones. Example: a carousel image
    /// at 0 plus a missing video at 1 expects exactly positions 0 and 1 in the database.
    /// </summary>
    public bool HasCompletedRecoveryCoverage(long profileId,InstagramFeedItemResult media){
        if(profileId<=0||string.IsNullOrWhiteSpace(media.MediaPk)||string.IsNullOrWhiteSpace(media.Shortcode)||media.MissingAssets.Count==0)return false;
        var expected=new Dictionary<int,(string AssetId,string Type)>();var ids=new HashSet<string>(StringComparer.Ordinal);
        foreach(var m in media.Assets.Select((asset,index)=>new InstagramFeedMissingAssetResult(asset.Position??index,asset.AssetId,asset.Type)).Concat(media.MissingAssets)){
            // Rejects a negative position, a blank id, a type other than image or video, or any id
            // or position that repeats.
            if(m.Position<0||string.IsNullOrWhiteSpace(m.AssetId)||m.Type is not("image" or "video")||!ids.Add(m.AssetId)||!expected.TryAdd(m.Position,(m.AssetId,m.Type))){return false;}
        }
        // Positions must run without gaps from 0. A carousel must have media type "carousel"; a
        // single item must have one asset whose type equals the media type.
        if(Enumerable.Range(0,expected.Count).Any(position=>!expected.ContainsKey(position))||
            (media.IsCarousel?media.MediaType!="carousel":expected.Count!=1||expected[0].Type!=media.MediaType))return false;
        using var c=DatabaseConnection.Open(_databasePath);using var cmd=c.CreateCommand();
        // Matches the post by exact pk and shortcode, carousel flag and type. Posts with pending
        // placeholders or a whole-media exclusion return no rows.
        cmd.CommandText="""
        SELECT a.asset_id,a.position,a.type,a.download_status,a.download_path,a.file_size
        FROM feed_posts p JOIN feed_assets a ON a.feed_post_id=p.id
        WHERE p.profile_id=$profileId AND p.media_pk=$mediaPk COLLATE BINARY
          AND p.shortcode=$shortcode COLLATE BINARY AND p.is_carousel=$carousel AND p.media_type=$type
          AND NOT EXISTS(SELECT 1 FROM feed_pending_assets pending WHERE pending.feed_post_id=p.id)
          AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=p.profile_id
              AND x.module='feed' AND x.container_pk='' AND x.media_pk=p.media_pk)
        LIMIT $limit;
        """;
        cmd.Parameters.AddWithValue("$profileId",profileId);
        cmd.Parameters.AddWithValue("$mediaPk",media.MediaPk);
        cmd.Parameters.AddWithValue("$shortcode",media.Shortcode);
        cmd.Parameters.AddWithValue("$carousel",media.IsCarousel?1:0);
        cmd.Parameters.AddWithValue("$type",media.MediaType);
        // Reading one row past the expected count lets an unexpected extra row be seen and
        // rejected without reading every row.
        cmd.Parameters.AddWithValue("$limit",expected.Count+1);
        var seen=new HashSet<int>();using var r=cmd.ExecuteReader();
        while(r.Read()){
            int position=r.GetInt32(1);
            // Each row must hit an expected position once, with the same id and type, be
            // downloaded, have a path and pass the file check.
            if(!expected.TryGetValue(position,out var expectedAsset)||!seen.Add(position)||
                !string.Equals(r.GetString(0),expectedAsset.AssetId,StringComparison.Ordinal)||
                !string.Equals(r.GetString(2),expectedAsset.Type,StringComparison.Ordinal)||
                r.GetString(3)!="downloaded"||r.IsDBNull(4)||!HasCompletedRecoveryFile(
                    r.GetString(4),r.IsDBNull(5)?null:r.GetInt64(5)))return false;
        }
        // Equal counts mean no expected position was missing from the database.
        return seen.Count==expected.Count;
    }
    /// <summary>
    /// A recorded size of null or zero or less skips the length comparison; the file must still
    /// exist.
    /// </summary>
    private static bool HasCompletedRecoveryFile(string path,long? recordedSize){
        if(!File.Exists(path))return false;
        try{
            return !recordedSize.HasValue || recordedSize.Value<=0 || new FileInfo(path).Length==recordedSize.Value;
        }
        catch(Exception e) when(e is IOException or UnauthorizedAccessException){
            return false;
        }
    }

    /// <summary>
    /// Lists every asset of the profile in any download status, except those legacy history marks
    /// as downloaded. Posts are ordered newest first, assets in position order.
    /// </summary>
    public IReadOnlyList<FeedAssetDownloadCandidate> ListAssetsForDownload(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
        SELECT a.id, p.media_pk, p.shortcode, a.asset_id, a.position,
               a.type, a.url, a.download_status, a.download_path,
               p.is_carousel, a.download_error, a.video_plan_json
        FROM feed_assets a
        JOIN feed_posts p ON p.id = a.feed_post_id
        WHERE p.profile_id = $profileId
          AND NOT EXISTS (
              SELECT 1
              FROM legacy_media_history lh
              WHERE lh.profile_id = p.profile_id
                AND lh.module = 'feed'
                AND lh.was_downloaded = 1
                AND (
                    lh.asset_identity = a.type || ':' ||
                        CASE
                            WHEN instr(a.asset_id, ':') > 0
                            THEN substr(a.asset_id, instr(a.asset_id, ':') + 1)
                            ELSE a.asset_id
                        END
                    OR (
                        p.is_carousel = 1
                        AND a.type = 'video'
                        AND lh.asset_identity = 'video:' || p.media_pk
                    )
                )
          )
        ORDER BY p.taken_at DESC, p.id DESC, a.position ASC, a.id ASC;
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        List<FeedAssetDownloadCandidate> candidates = [];
        while (reader.Read())
        {
            // The stored JSON, or null, is split into the plan and sources set on each candidate.
            var sources = VideoSourceSelection.ReadStoredSources(
                reader.IsDBNull(11) ? null : reader.GetString(11));
            candidates.Add(new(
                reader.GetInt64(0),
                reader.GetString(1),
                reader.GetString(2),
                reader.GetString(3),
                reader.GetInt32(4),
                reader.GetString(5),
                reader.GetString(6),
                reader.GetString(7),
                reader.IsDBNull(8) ? null : reader.GetString(8),
                reader.GetInt32(9) != 0,
                reader.IsDBNull(10) ? null : reader.GetString(10))
            { VideoPlan = sources.Plan, VideoSources = sources.Sources });
        }
        return candidates;
    }

    /// <summary>
    /// Returns each distinct shortcode of a post with an asset still pending, failed or
    /// refresh_required, ordered newest first. The same legacy filter as ListAssetsForDownload
    /// applies.
    /// </summary>
    public IReadOnlyList<string> ListUnresolvedShortcodes(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
        SELECT DISTINCT p.shortcode
        FROM feed_assets a
        JOIN feed_posts p ON p.id = a.feed_post_id
        WHERE p.profile_id = $profileId
          AND a.download_status IN ('pending', 'failed', 'refresh_required')
          AND NOT EXISTS (
              SELECT 1
              FROM legacy_media_history lh
              WHERE lh.profile_id = p.profile_id
                AND lh.module = 'feed'
                AND lh.was_downloaded = 1
                AND (
                    lh.asset_identity = a.type || ':' ||
                        CASE
                            WHEN instr(a.asset_id, ':') > 0
                            THEN substr(a.asset_id, instr(a.asset_id, ':') + 1)
                            ELSE a.asset_id
                        END
                    OR (
                        p.is_carousel = 1
                        AND a.type = 'video'
                        AND lh.asset_identity = 'video:' || p.media_pk
                    )
                )
          )
        ORDER BY p.taken_at DESC, p.id DESC, p.shortcode;
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        List<string> shortcodes = [];
        while (reader.Read())
            shortcodes.Add(reader.GetString(0));
        return shortcodes;
    }

    public void MarkAssetPending(long assetRowId) =>
        UpdateAssetDownload(assetRowId, "pending", null, null, null, null);

    /// <summary>
    /// Only this state sets a path, a timestamp and a size; the other Mark methods clear timestamp
    /// and size but keep any earlier path.
    /// </summary>
    public void MarkAssetDownloaded(long assetRowId, string path, long fileSize) =>
        UpdateAssetDownload(
            assetRowId, "downloaded", path, DateTimeOffset.UtcNow.ToString("O"), fileSize, null);

    public void MarkAssetRefreshRequired(long assetRowId, string error) =>
        UpdateAssetDownload(assetRowId, "refresh_required", null, null, null, error);

    public void MarkAssetIgnored(long assetRowId) =>
        UpdateAssetDownload(assetRowId, "ignored", null, null, null, null);

    public void MarkAssetFailed(long assetRowId, string error) =>
        UpdateAssetDownload(assetRowId, "failed", null, null, null, error);

    /// <summary>
    /// Does nothing while non-retryable missing media exist. Otherwise it sets the flag only if
    /// nothing is undownloaded or pending; the flag only moves from 0 to 1.
    /// </summary>
    public void CompleteDownloadBackfillIfNoPending(long profileId)
    {
        if (ListMissingAssets(profileId).Count > 0)
            return;

        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        if (!HasUndownloadedAssets(connection, transaction, profileId))
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = """
            UPDATE feed_profile_state
            SET download_backfill_completed = 1,
                updated_at = $now
            WHERE profile_id = $profileId
              AND download_backfill_completed = 0;
            """;
            command.Parameters.AddWithValue("$profileId", profileId);
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    /// <summary>
    /// Resets one profile's checkpoint and cursors and interrupts its active run.
    /// </summary>
    public void AbandonScan(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        ResetScan(connection, transaction, "profile_id = $profileId", profileId);
        transaction.Commit();
    }

    /// <summary>
    /// Resets every profile whose scan is in progress; the cursor delete in ResetScan then clears
    /// the cursors of all profiles.
    /// </summary>
    public void AbandonAllScans()
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        ResetScan(connection, transaction, "scan_in_progress = 1", null);
        transaction.Commit();
    }

    /// <summary>
    /// Stores a post with its assets and pending placeholders. It returns 1 only when a new post
    /// row was inserted and 0 otherwise, including when the whole media or every part of it is
    /// excluded.
    /// </summary>
    private static int UpsertPost(
        SqliteConnection connection,
        SqliteTransaction transaction,
        long profileId,
        InstagramFeedItemResult item)
    {
        if (MediaExclusionRepository.IsExcluded(connection,transaction,profileId,"feed",item.MediaPk,"")) return 0;
        // An asset is dropped if excluded by its own id or by its "missing-position:N" key, where
        // N is its position or, failing that, its index.
        var active=item.Assets.Select((asset,index)=>(Asset:asset,Position:asset.Position??index)).Where(entry=>
            !MediaExclusionRepository.IsExcluded(connection,transaction,profileId,"feed",item.MediaPk,entry.Asset.AssetId)&&
            !MediaExclusionRepository.IsExcluded(connection,transaction,profileId,"feed",item.MediaPk,$"missing-position:{entry.Position}")).ToArray();
        // Uses the reported missing parts. If none are reported and there are no assets, one
        // placeholder with no id is created: position -1 for a carousel, 0 otherwise, typed video
        // only when the media type is video.
        var backupMissing=item.MissingAssets.Count>0?item.MissingAssets:item.Assets.Count>0
            ?[] :[new InstagramFeedMissingAssetResult(item.IsCarousel?-1:0,null,item.MediaType=="video"?"video":"image")];
        var missing=backupMissing.Where(part=>!MediaExclusionRepository.IsExcluded(connection,transaction,profileId,"feed",item.MediaPk,part.AssetId??$"missing-position:{part.Position}")&&
            !MediaExclusionRepository.IsExcluded(connection,transaction,profileId,"feed",item.MediaPk,$"missing-position:{part.Position}")).ToArray();
        // Nothing is written when every part was excluded, so an excluded post does not reappear.
        if(active.Length==0&&missing.Length==0)return 0;
        var now=DateTimeOffset.UtcNow.ToString("O");
        using var post = connection.CreateCommand();
        post.Transaction = transaction;
        post.CommandText = """
        INSERT OR IGNORE INTO feed_posts (
            profile_id, media_pk, shortcode, taken_at, media_type,
            is_carousel, caption, is_pinned, pin_state_known,
            created_at, updated_at
        ) VALUES (
            $profileId, $mediaPk, $shortcode, $takenAt, $mediaType,
            $isCarousel, $caption, $isPinned, $pinStateKnown,
            $now, $now
        );
        """;
        AddPostParameters(post, profileId, item, now);
        // INSERT OR IGNORE leaves an existing row alone; the following UPDATE refreshes its
        // metadata, but an empty shortcode never overwrites a stored one.
        var inserted = post.ExecuteNonQuery();
        using var refresh = connection.CreateCommand();
        refresh.Transaction = transaction;
        refresh.CommandText = """
        UPDATE feed_posts
        SET shortcode = CASE WHEN $shortcode='' THEN shortcode ELSE $shortcode END,
            taken_at = $takenAt,
            media_type = $mediaType,
            is_carousel = $isCarousel,
            caption = $caption,
            is_pinned = $isPinned,
            pin_state_known = $pinStateKnown,
            updated_at = $now
        WHERE profile_id = $profileId AND media_pk = $mediaPk;
        """;
        AddPostParameters(refresh,profileId,item,now);refresh.ExecuteNonQuery();
        using var find = connection.CreateCommand();find.Transaction=transaction;
        find.CommandText="SELECT id FROM feed_posts WHERE profile_id = $profileId AND media_pk = $mediaPk;";
        find.Parameters.AddWithValue("$profileId",profileId);find.Parameters.AddWithValue("$mediaPk",item.MediaPk);
        // Looks up the post id afterwards because the insert may have been ignored.
        var postId=(long)(find.ExecuteScalar()??throw new InvalidOperationException("Mídia de Feed não persistida."));
        // Upserts by post and asset id. A refresh_required asset returns to pending with its error
        // cleared; any other status, such as downloaded, is kept.
        foreach(var(asset,position)in active){using var cmd=connection.CreateCommand();cmd.Transaction=transaction;
        cmd.CommandText="""
        INSERT INTO feed_assets (
            feed_post_id, asset_id, position, type, url,
            width, height, created_at, updated_at, video_plan_json
        ) VALUES (
            $postId, $assetId, $position, $type, $url,
            $width, $height, $now, $now, $videoPlan
        )
        ON CONFLICT(feed_post_id, asset_id) DO UPDATE SET
            position = excluded.position,
            type = excluded.type,
            url = excluded.url,
            width = excluded.width,
            height = excluded.height,
            video_plan_json = excluded.video_plan_json,
            download_status = CASE
                WHEN feed_assets.download_status = 'refresh_required'
                THEN 'pending'
                ELSE feed_assets.download_status
            END,
            download_error = CASE
                WHEN feed_assets.download_status = 'refresh_required'
                THEN NULL
                ELSE feed_assets.download_error
            END,
            updated_at = excluded.updated_at;
        """;
        cmd.Parameters.AddWithValue("$postId",postId);
        cmd.Parameters.AddWithValue("$assetId",asset.AssetId);cmd.Parameters.AddWithValue("$position",position);
        cmd.Parameters.AddWithValue("$type",asset.Type);cmd.Parameters.AddWithValue("$url",asset.Url);
        cmd.Parameters.AddWithValue("$width",(object?)asset.Width??DBNull.Value);
        cmd.Parameters.AddWithValue("$height",(object?)asset.Height??DBNull.Value);
        cmd.Parameters.AddWithValue(
            "$videoPlan",
            VideoSourceSelection.WriteStoredSources(
                asset.Type,
                asset.Url,
                asset.VideoPlan,
                asset.VideoSources) is { } stored
                ? stored
                : DBNull.Value);
        cmd.Parameters.AddWithValue("$now",now);cmd.ExecuteNonQuery();
        // Once a real asset is stored, pending rows at position -1, or at its position with no id
        // or the same id, are removed.
        using var prune=connection.CreateCommand();prune.Transaction=transaction;
        prune.CommandText="DELETE FROM feed_pending_assets WHERE feed_post_id=$id AND (position=-1 OR (position=$position AND (asset_id IS NULL OR asset_id=$assetId)));";
        prune.Parameters.AddWithValue("$id",postId);prune.Parameters.AddWithValue("$position",position);
        prune.Parameters.AddWithValue("$assetId",asset.AssetId);prune.ExecuteNonQuery();}
        // Adds a placeholder unless an asset with that id exists or, for an id-less part, one at
        // the same position, or any asset when the position is -1. On a position conflict a known
        // id is kept over a null one.
        foreach(var part in missing){using var cmd=connection.CreateCommand();cmd.Transaction=transaction;
            cmd.CommandText="INSERT INTO feed_pending_assets(feed_post_id,position,asset_id,type)\nSELECT $id,$position,$assetId,$type\nWHERE NOT EXISTS(SELECT 1 FROM feed_assets WHERE feed_post_id=$id\n    AND (asset_id=$assetId OR ($assetId IS NULL AND ($position=-1 OR position=$position))))\nON CONFLICT(feed_post_id,position) DO UPDATE SET\n    asset_id=COALESCE(excluded.asset_id,feed_pending_assets.asset_id),type=excluded.type;";
            cmd.Parameters.AddWithValue("$id",postId);cmd.Parameters.AddWithValue("$position",part.Position);
            cmd.Parameters.AddWithValue("$assetId",part.AssetId??(object)DBNull.Value);cmd.Parameters.AddWithValue("$type",part.Type);
            cmd.ExecuteNonQuery();
        }
        return inserted;
    }

    /// <summary>
    /// Shared by the insert and the refresh update so both bind identical values, including the
    /// same timestamp.
    /// </summary>
    private static void AddPostParameters(
        SqliteCommand command,
        long profileId,
        InstagramFeedItemResult item,
        string now)
    {
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$mediaPk", item.MediaPk);
        command.Parameters.AddWithValue("$shortcode", item.Shortcode);
        command.Parameters.AddWithValue("$takenAt", item.TakenAt);
        command.Parameters.AddWithValue("$mediaType", item.MediaType);
        command.Parameters.AddWithValue("$isCarousel", item.IsCarousel ? 1 : 0);
        command.Parameters.AddWithValue("$caption", (object?)item.Caption ?? DBNull.Value);
        command.Parameters.AddWithValue("$isPinned", item.IsPinned ? 1 : 0);
        command.Parameters.AddWithValue("$pinStateKnown", item.PinStateKnown ? 1 : 0);
        command.Parameters.AddWithValue("$now", now);
    }

    private static int CountPosts(
        SqliteConnection connection,
        SqliteTransaction? transaction,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT COUNT(*) FROM feed_posts WHERE profile_id = $profileId;";
        command.Parameters.AddWithValue("$profileId",profileId);
        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Looks only at this profile's cursors recorded during the current scan.
    /// </summary>
    private static bool CursorExists(
        SqliteConnection connection,
        SqliteTransaction? transaction,
        long profileId,
        string cursor)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
        SELECT COUNT(*) FROM feed_scan_cursors
        WHERE profile_id = $profileId AND cursor = $cursor;
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$cursor", cursor);
        return (long)(command.ExecuteScalar() ?? 0L) > 0L;
    }

    /// <summary>
    /// True when any asset is neither downloaded nor ignored and not covered by legacy history, or
    /// when any pending placeholder exists for the profile.
    /// </summary>
    private static bool HasUndownloadedAssets(
        SqliteConnection connection,
        SqliteTransaction? transaction,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
        SELECT EXISTS (
            SELECT 1
            FROM feed_assets a
            JOIN feed_posts p ON p.id = a.feed_post_id
            WHERE p.profile_id = $profileId
              AND a.download_status NOT IN ('downloaded','ignored')
              AND NOT EXISTS (
                  SELECT 1
                  FROM legacy_media_history lh
                  WHERE lh.profile_id = p.profile_id
                    AND lh.module = 'feed'
                    AND lh.was_downloaded = 1
                    AND (
                        lh.asset_identity = a.type || ':' ||
                            CASE
                                WHEN instr(a.asset_id, ':') > 0
                                THEN substr(a.asset_id, instr(a.asset_id, ':') + 1)
                                ELSE a.asset_id
                            END
                        OR (
                            p.is_carousel = 1
                            AND a.type = 'video'
                            AND lh.asset_identity = 'video:' || p.media_pk
                        )
                    )
              )
        );
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        if (Convert.ToInt32(command.ExecuteScalar()) != 0) return true;
        // The command is reused; its $profileId parameter stays bound for the second query.
        command.CommandText="""
        SELECT EXISTS(SELECT 1 FROM feed_pending_assets a JOIN feed_posts p ON p.id=a.feed_post_id
        WHERE p.profile_id=$profileId);
        """;
        return Convert.ToInt32(command.ExecuteScalar())!=0;
    }

    /// <summary>
    /// Sets one asset's status. The path is kept when null is passed, while timestamp, size and
    /// error are overwritten and cleared when null. Throws when no row has this id.
    /// </summary>
    private void UpdateAssetDownload(
        long assetRowId,
        string status,
        string? path,
        string? downloadedAt,
        long? fileSize,
        string? error)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
        UPDATE feed_assets
        SET download_status = $status,
            download_path = COALESCE($path, download_path),
            downloaded_at = $downloadedAt,
            file_size = $fileSize,
            download_error = $error,
            updated_at = $now
        WHERE id = $id;
        """;
        command.Parameters.AddWithValue("$id", assetRowId);
        command.Parameters.AddWithValue("$status", status);
        command.Parameters.AddWithValue("$path", (object?)path ?? DBNull.Value);
        command.Parameters.AddWithValue("$downloadedAt", (object?)downloadedAt ?? DBNull.Value);
        command.Parameters.AddWithValue("$fileSize", (object?)fileSize ?? DBNull.Value);
        command.Parameters.AddWithValue("$error", (object?)error ?? DBNull.Value);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        if (command.ExecuteNonQuery() != 1)
            throw new InvalidOperationException("Asset do Feed não encontrado.");
    }

    /// <summary>
    /// Returns null when the profile has no checkpoint row. Anchors and candidates come back as
    /// compact lists of their non-null columns.
    /// </summary>
    private static StateRow? ReadState(
        SqliteConnection connection,
        SqliteTransaction? transaction,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
        SELECT next_cursor, source, scan_in_progress,
               anchor_1, anchor_2, anchor_3,
               candidate_1, candidate_2, candidate_3,
               anchor_match_index, pages_processed,
               download_backfill_completed
        FROM feed_profile_state
        WHERE profile_id = $profileId;
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) return null;
        return new(
            GetNullableString(reader, 0),
            GetNullableString(reader, 1),
            reader.GetInt64(2) != 0,
            ReadStrings(reader, 3, 3),
            ReadStrings(reader, 6, 3),
            reader.GetInt32(9),
            reader.GetInt32(10),
            reader.GetInt64(11) != 0);
    }

    /// <summary>
    /// The where fragment selects the profiles both to interrupt and to reset; $profileId is bound
    /// only when an id is given. Each matched profile's active run is marked Interrupted. The
    /// checkpoint is then cleared except its anchors and backfill flag, and cursors are deleted for
    /// that profile, or for all profiles when no id is given.
    /// </summary>
    private void ResetScan(
        SqliteConnection connection,
        SqliteTransaction transaction,
        string where,
        long? profileId)
    {
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "SELECT profile_id FROM feed_profile_state WHERE " + where + ";";
            if (profileId is not null) command.Parameters.AddWithValue("$profileId", profileId.Value);
            List<long> ids = [];
            // The ids are collected first so the reader is closed before SetStatus runs its
            // commands on the same connection.
            using (var reader = command.ExecuteReader())
                while (reader.Read()) ids.Add(reader.GetInt64(0));
            foreach (var id in ids)
            {
                var run = _history.GetLatestRun(connection, transaction,
                    new(id, MediaHistoryModule.Feed));
                if (run?.Status is MediaHistoryRunStatus.InProgress or MediaHistoryRunStatus.Paused)
                    _history.SetStatus(connection, transaction, run.RunId, MediaHistoryRunStatus.Interrupted, "scan_abandoned");
            }
        }
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = """
            UPDATE feed_profile_state
            SET next_cursor = NULL,
                source = NULL,
                scan_in_progress = 0,
                candidate_1 = NULL,
                candidate_2 = NULL,
                candidate_3 = NULL,
                anchor_match_index = 0,
                pages_processed = 0,
                updated_at = $now
            WHERE
            """ + " " + where + ";";
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            if (profileId is not null) command.Parameters.AddWithValue("$profileId", profileId.Value);
            command.ExecuteNonQuery();
        }
        using var cursor = connection.CreateCommand();
        cursor.Transaction = transaction;
        cursor.CommandText = profileId is null
            ? "DELETE FROM feed_scan_cursors;"
            : "DELETE FROM feed_scan_cursors WHERE profile_id = $profileId;";
        if (profileId is not null)
            cursor.Parameters.AddWithValue("$profileId", profileId.Value);
        cursor.ExecuteNonQuery();
    }

    private static void EnsureProfileExists(
        SqliteConnection connection,
        SqliteTransaction transaction,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT COUNT(*) FROM profiles WHERE id = $profileId;";
        command.Parameters.AddWithValue("$profileId", profileId);
        if ((long)(command.ExecuteScalar() ?? 0L) == 0L)
            throw new InvalidOperationException("Perfil não encontrado.");
    }

    private static string? GetNullableString(SqliteDataReader reader, int ordinal) =>
        reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);

    /// <summary>
    /// Exactly three distinct values are required. Example: ["a", "a", "b"] yields an empty list,
    /// which disables anchor matching.
    /// </summary>
    private static IReadOnlyList<string> ValidAnchors(IReadOnlyList<string> values) =>
        values.Count == 3 && values.Distinct(StringComparer.Ordinal).Count() == 3
            ? values
            : Array.Empty<string>();

    /// <summary>
    /// Skips NULL columns, so the result is compact. Example: candidate_1 NULL and candidate_2 "x"
    /// give ["x"], shifting indexes.
    /// </summary>
    private static IReadOnlyList<string> ReadStrings(
        SqliteDataReader reader,
        int start,
        int count)
    {
        List<string> values = [];
        for (var index = 0; index < count; index++)
        {
            if (!reader.IsDBNull(start + index))
                values.Add(reader.GetString(start + index));
        }
        return values;
    }

    /// <summary>
    /// Maps a missing slot to DBNull so the parameter writes SQL NULL.
    /// </summary>
    private static object Candidate(IReadOnlyList<string> candidates, int index) =>
        index < candidates.Count ? candidates[index] : DBNull.Value;

    /// <summary>
    /// In-memory copy of a feed_profile_state row as read inside the caller's transaction.
    /// </summary>
    private sealed record StateRow(
        string? NextCursor,
        string? Source,
        bool ScanInProgress,
        IReadOnlyList<string> Anchors,
        IReadOnlyList<string> Candidates,
        int AnchorMatchIndex,
        int PagesProcessed,
        bool DownloadBackfillCompleted);
}
