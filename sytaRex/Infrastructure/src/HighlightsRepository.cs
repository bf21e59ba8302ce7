/*
 * Keeps Instagram highlights for a profile in SQLite: a highlights row with scan bookkeeping, its
 * items, one asset per item and the asset's download state. Persist is the discovery write path
 * and runs in one transaction. It upserts the highlight, filters the selected items through
 * new-movements membership and baseline, the initial-download window and exclusions, then inserts
 * items and upserts their assets. LoadScanStates reads back the bookkeeping Persist saved.
 * ListAssetsForDownload feeds downloaders, which report back through the Mark methods, and the two
 * retry methods serve a manual retry confirmed through MediaExclusionRepository inside their own
 * transactions.
 */
using System.Text.Json;
using Microsoft.Data.Sqlite;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Highlights, their items and their assets in the profile's SQLite database. Every method opens
/// its own connection.
/// </summary>
public sealed class HighlightsRepository(string databasePath)
{
    /// <summary>
    /// Like the Stories and Feed retries: the selection is confirmed again inside the transaction,
    /// and only a pending, failed or refresh_required asset is reset to pending with the new URL.
    /// </summary>
    public void RefreshAssetForRetry(ValidatedOtherMediaRetry selected, InstagramHighlightAssetResult asset)
    {
        // The asset is checked against the selection before a connection opens, so a rejected
        // asset never starts a transaction.
        MediaExclusionRepository.ValidateRetryAsset(selected, asset.Type, asset.Url);
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        // The confirmation runs in the same transaction as the UPDATE, so the check and the write
        // see the same rows.
        MediaExclusionRepository.ConfirmOtherRetry(connection, transaction, selected, "Highlights");
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
UPDATE highlight_assets SET url=$url,type=$type,width=$width,height=$height,bandwidth=$bandwidth,video_plan_json=$videoPlan,
    download_status='pending',download_error=NULL,updated_at=$now
WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
""";
        command.Parameters.AddWithValue("$id", selected.AssetRowId);
        command.Parameters.AddWithValue("$url", asset.Url);
        command.Parameters.AddWithValue("$type", asset.Type);
        command.Parameters.AddWithValue("$width", (object?)asset.Width ?? DBNull.Value);
        command.Parameters.AddWithValue("$height", (object?)asset.Height ?? DBNull.Value);
        command.Parameters.AddWithValue("$bandwidth", (object?)asset.Bandwidth ?? DBNull.Value);
        command.Parameters.AddWithValue("$videoPlan", VideoSourceSelection.WriteStoredSources(
            asset.Type, asset.Url, asset.VideoPlan, asset.VideoSources) ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        // Zero affected rows means the asset is no longer in a retryable state. The throw comes
        // before Commit, so disposing the uncommitted transaction rolls it back.
        if (command.ExecuteNonQuery() != 1) throw new InvalidOperationException("Asset não está mais pendente.");
        transaction.Commit();
    }

    /// <summary>
    /// Only the error text changes; the status is left as it is.
    /// </summary>
    public void RecordRetryFailure(ValidatedOtherMediaRetry selected, string message)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(connection, transaction, selected, "Highlights");
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
UPDATE highlight_assets SET download_error=$message,updated_at=$now
WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
""";
        command.Parameters.AddWithValue("$id", selected.AssetRowId);
        command.Parameters.AddWithValue("$message", message);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        // The affected-row count is ignored here. An asset that left the retryable states is
        // simply not touched and raises no error, unlike in RefreshAssetForRetry.
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// What the last run saved about each highlight of the profile, keyed by highlight pk; a
    /// highlight never scanned has no entry.
    /// </summary>
    public IReadOnlyDictionary<string, HighlightTrayScanState> LoadScanStates(long profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT highlight_pk,latest_media_pk,media_count,scan_complete,detail_incomplete,listing_count,received_count,
    anchor_1,anchor_2,anchor_3,scan_item_ids,scan_saved_at
FROM highlights WHERE profile_id=$profileId;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        // Keys are compared ordinally, matching the ordinal comparisons Persist uses for pks.
        var states = new Dictionary<string, HighlightTrayScanState>(StringComparer.Ordinal);
        // Each row becomes one state keyed by highlight pk. A NULL latest_media_pk or
        // scan_saved_at becomes an empty string, and the two flags are nonzero tests. Only the
        // non-NULL anchors are kept, in column order, and scan_item_ids is parsed as a JSON string
        // array, with a JSON null giving an empty array.
        while (reader.Read())
            states[reader.GetString(0)] = new(reader.GetString(0), reader.IsDBNull(1) ? "" : reader.GetString(1), reader.GetInt32(2),
                reader.GetInt64(3) != 0, reader.GetInt64(4) != 0, reader.GetInt32(5), reader.GetInt32(6),
                [.. new[] { 7, 8, 9 }.Where(column => !reader.IsDBNull(column)).Select(reader.GetString)],
                JsonSerializer.Deserialize<string[]>(reader.GetString(10)) ?? [], reader.IsDBNull(11) ? "" : reader.GetString(11));
        return states;
    }

    /// <summary>
    /// Stores one highlight as the tray and its detail describe it, with the selected items and
    /// their assets. Items an exclusion, the new-movements baseline or the initial-download window
    /// leave out are not stored. A fresh link resets a refresh_required asset to pending; every
    /// other download state is kept.
    /// </summary>
    public HighlightsCommitResult Persist(long profileId, InstagramHighlightSummaryResult summary, InstagramHighlightItemsResult detail,
        IReadOnlyList<InstagramHighlightItemResult> selected)
    {
        InstagramMediaHistoryValidation.ValidateHighlightItems(summary, detail);
        // The scan is complete only if every raw item was parsed and, when the tray count is
        // known, the detail matches it. For example, RawItemCount 12 with 12 items and MediaCount
        // 12 is complete, while MediaCount 13 is incomplete. With an unknown count only the first
        // test applies.
        var complete = detail.RawItemCount == detail.Items.Count && (!summary.MediaCountKnown || summary.MediaCount == detail.Items.Count);
        var now = DateTimeOffset.UtcNow.ToString("O");
        // Media pks are sorted newest first by TakenAt, and duplicates are dropped keeping the
        // newest occurrence. The first three become anchor_1 to anchor_3 and the whole list is
        // stored as scan_item_ids.
        var newestFirst = detail.Items.OrderByDescending(item => item.TakenAt).Select(item => item.MediaPk).Distinct(StringComparer.Ordinal).ToArray();
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        long highlightId;
        using (var upsert = connection.CreateCommand())
        {
            upsert.Transaction = transaction;
            // An existing highlight keeps its row id and created_at while every scan field is
            // replaced. RETURNING yields the id whether the row was inserted or updated.
            upsert.CommandText = """
INSERT INTO highlights(profile_id,highlight_pk,title,cover_url,latest_media_pk,media_count,last_seen_at,created_at,updated_at,
    scan_complete,detail_incomplete,listing_count,received_count,anchor_1,anchor_2,anchor_3,scan_item_ids,scan_saved_at)
VALUES($profileId,$pk,$title,$cover,$latest,$count,$now,$now,$now,$complete,$incomplete,$count,$received,$a1,$a2,$a3,$ids,$now)
ON CONFLICT(profile_id,highlight_pk) DO UPDATE SET title=excluded.title,cover_url=excluded.cover_url,
    latest_media_pk=excluded.latest_media_pk,media_count=excluded.media_count,last_seen_at=excluded.last_seen_at,
    updated_at=excluded.updated_at,scan_complete=excluded.scan_complete,detail_incomplete=excluded.detail_incomplete,
    listing_count=excluded.listing_count,received_count=excluded.received_count,anchor_1=excluded.anchor_1,
    anchor_2=excluded.anchor_2,anchor_3=excluded.anchor_3,scan_item_ids=excluded.scan_item_ids,scan_saved_at=excluded.scan_saved_at
RETURNING id;
""";
            upsert.Parameters.AddWithValue("$profileId", profileId);
            upsert.Parameters.AddWithValue("$pk", summary.HighlightPk);
            upsert.Parameters.AddWithValue("$title", summary.Title ?? "");
            upsert.Parameters.AddWithValue("$cover", (object?)summary.CoverUrl ?? DBNull.Value);
            upsert.Parameters.AddWithValue("$latest", (object?)summary.LatestMediaPk ?? DBNull.Value);
            // $count fills both media_count and listing_count. When the tray reports no count, the
            // number of detail items is used instead.
            upsert.Parameters.AddWithValue("$count", summary.MediaCountKnown ? summary.MediaCount : detail.Items.Count);
            upsert.Parameters.AddWithValue("$complete", complete ? 1 : 0);
            upsert.Parameters.AddWithValue("$incomplete", complete ? 0 : 1);
            upsert.Parameters.AddWithValue("$received", detail.Items.Count);
            // Fewer than three items leave the remaining anchors NULL; with two items, for
            // example, anchor_3 is NULL.
            for (var index = 0; index < 3; index++)
                upsert.Parameters.AddWithValue("$a" + (index + 1), index < newestFirst.Length ? newestFirst[index] : DBNull.Value);
            upsert.Parameters.AddWithValue("$ids", JsonSerializer.Serialize(newestFirst));
            upsert.Parameters.AddWithValue("$now", now);
            highlightId = Convert.ToInt64(upsert.ExecuteScalar());
        }
        var newMovements = new ProfileNewMovementsRepository(databasePath);
        IReadOnlySet<(string, string)>? membership = null;
        HashSet<string>? initialIds = null;
        // With new movements enabled, known highlight memberships and baseline ids filter the
        // selection and no initial-download window is built. Otherwise the window is built from
        // every detail item, not only the selected ones, and is passed the completeness flag with
        // allowIncomplete set.
        if (newMovements.IsEnabled(profileId))
        {
            membership = newMovements.LoadHighlightMembership(connection, transaction, profileId);
            initialIds = ProfileNewMovementsRepository.LoadInitialIds(connection, transaction, profileId).Ids;
        }
        var window = membership is null ? InitialProfileDownloads.ForCompleteCollection(connection, transaction, profileId, "highlight",
            [.. detail.Items.Select(item => new InitialMedia(item.MediaPk, item.TakenAt))], complete, allowIncomplete: true) : null;
        // Legacy history is looked up only for the selected pks. A pk it has seen is still stored
        // but is not counted as inserted.
        var legacySeen = LegacyMediaHistoryLookup.LoadSeen(connection, transaction, profileId, "highlight", [], selected.Select(item => item.MediaPk));
        int inserted = 0, stored = 0;
        // A media pk repeated in the selection is handled once, using its first occurrence.
        foreach (var item in selected.DistinctBy(item => item.MediaPk, StringComparer.Ordinal))
        {
            // Any one of four tests skips the item: the highlight and media pair is already a
            // member, its baseline key is among the initial ids, the window exists and excludes
            // it, or MediaExclusionRepository reports it excluded. Comparing with == true and ==
            // false makes a null set or window count as not skipping.
            if (membership?.Contains((summary.HighlightPk, item.MediaPk)) == true ||
                initialIds?.Contains(CentralMediaDownloads.BaselineKey(item.MediaPk)) == true ||
                window?.Includes(item.MediaPk, item.TakenAt) == false ||
                MediaExclusionRepository.IsExcluded(connection, transaction, profileId, "highlight", summary.HighlightPk, item.MediaPk, item.Asset.AssetId))
                continue;
            // stored counts every item that passed the filters, whether new or already present.
            stored++;
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = """
INSERT OR IGNORE INTO highlight_items(highlight_id,media_pk,taken_at,media_type,position,last_seen_at,created_at,updated_at)
VALUES($highlightId,$mediaPk,$takenAt,$type,$position,$now,$now,$now);
""";
            command.Parameters.AddWithValue("$highlightId", highlightId);
            command.Parameters.AddWithValue("$mediaPk", item.MediaPk);
            command.Parameters.AddWithValue("$takenAt", item.TakenAt);
            command.Parameters.AddWithValue("$type", item.MediaType);
            command.Parameters.AddWithValue("$position", item.Position);
            command.Parameters.AddWithValue("$now", now);
            // INSERT OR IGNORE returns 1 only for a new item. A new item already seen in legacy
            // history is not counted, so it lands in the stored minus inserted figure.
            if (command.ExecuteNonQuery() == 1 && !legacySeen.Contains(null, item.MediaPk)) inserted++;
            // The same command object is reused, so the item parameters stay and the asset
            // parameters are added. The UPDATE refreshes an item the insert ignored. The asset is
            // linked through a SELECT on the item row, so it is written only once that row exists.
            command.CommandText = """
UPDATE highlight_items SET taken_at=$takenAt,media_type=$type,position=$position,last_seen_at=$now,updated_at=$now
WHERE highlight_id=$highlightId AND media_pk=$mediaPk;
INSERT INTO highlight_assets(highlight_item_id,asset_id,type,url,width,height,bandwidth,created_at,updated_at,video_plan_json)
SELECT id,$assetId,$assetType,$url,$width,$height,$bandwidth,$now,$now,$videoPlan FROM highlight_items
WHERE highlight_id=$highlightId AND media_pk=$mediaPk
ON CONFLICT(highlight_item_id,asset_id) DO UPDATE SET type=excluded.type,url=excluded.url,width=excluded.width,
    height=excluded.height,bandwidth=excluded.bandwidth,video_plan_json=excluded.video_plan_json,
    download_status=CASE WHEN highlight_assets.download_status='refresh_required' THEN 'pending' ELSE highlight_assets.download_status END,
    download_error=CASE WHEN highlight_assets.download_status='refresh_required' THEN NULL ELSE highlight_assets.download_error END,
    updated_at=excluded.updated_at;
""";
            var asset = item.Asset;
            command.Parameters.AddWithValue("$assetId", asset.AssetId);
            command.Parameters.AddWithValue("$assetType", asset.Type);
            command.Parameters.AddWithValue("$url", asset.Url);
            command.Parameters.AddWithValue("$width", (object?)asset.Width ?? DBNull.Value);
            command.Parameters.AddWithValue("$height", (object?)asset.Height ?? DBNull.Value);
            command.Parameters.AddWithValue("$bandwidth", (object?)asset.Bandwidth ?? DBNull.Value);
            command.Parameters.AddWithValue("$videoPlan", VideoSourceSelection.WriteStoredSources(
                asset.Type, asset.Url, asset.VideoPlan, asset.VideoSources) ?? (object)DBNull.Value);
            command.ExecuteNonQuery();
        }
        // Every Persist call stamps last_checked_at for the profile, so the value follows the most
        // recently committed highlight.
        using (var state = connection.CreateCommand())
        {
            state.Transaction = transaction;
            state.CommandText = """
INSERT INTO highlight_profile_state(profile_id,last_checked_at) VALUES($profileId,$now)
ON CONFLICT(profile_id) DO UPDATE SET last_checked_at=excluded.last_checked_at;
""";
            state.Parameters.AddWithValue("$profileId", profileId);
            state.Parameters.AddWithValue("$now", now);
            state.ExecuteNonQuery();
        }
        transaction.Commit();
        // Returns the number of detail items, the newly inserted count and the count stored but
        // not new. For example, 10 detail items with 4 passing the filters, 1 of them new, gives
        // (10, 1, 3).
        return new(detail.Items.Count, inserted, stored - inserted);
    }

    /// <summary>
    /// Every asset of the profile's highlights in any state, highlight by highlight in item order;
    /// assets a legacy import already downloaded are left out.
    /// </summary>
    public IReadOnlyList<HighlightAssetDownloadCandidate> ListAssetsForDownload(long profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        // A legacy row hides an asset when its asset_identity equals the asset type and media pk
        // joined by a colon. Rows are ordered by highlight row id, then item position, item id and
        // asset id, so equal positions fall back to insertion order.
        command.CommandText = """
SELECT a.id,h.highlight_pk,h.title,i.media_pk,i.taken_at,a.type,a.url,a.download_status,a.download_path,a.video_plan_json
FROM highlight_assets a JOIN highlight_items i ON i.id=a.highlight_item_id JOIN highlights h ON h.id=i.highlight_id
WHERE h.profile_id=$profileId
  AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=h.profile_id AND lh.module='highlight'
    AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || i.media_pk)
ORDER BY h.id,i.position,i.id,a.id;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var result = new List<HighlightAssetDownloadCandidate>();
        while (reader.Read())
        {
            // A NULL video_plan_json is passed to ReadStoredSources as null, and the resulting
            // Plan and Sources are set on the candidate.
            var sources = VideoSourceSelection.ReadStoredSources(reader.IsDBNull(9) ? null! : reader.GetString(9));
            result.Add(new(reader.GetInt64(0), reader.GetString(1), reader.GetString(2), reader.GetString(3), reader.GetInt64(4),
                reader.GetString(5), reader.GetString(6), reader.GetString(7), reader.IsDBNull(8) ? null : reader.GetString(8))
            { VideoPlan = sources.Plan, VideoSources = sources.Sources });
        }
        return result;
    }

    /// <summary>
    /// Downloaded sets the path, time and size and clears the error. Ignored keeps the stored path
    /// and clears time, size and error. Failed does the same as ignored but stores the error text.
    /// </summary>
    public void MarkAssetDownloaded(long id, string path, long size) => UpdateAsset(id, "downloaded", path, DateTimeOffset.UtcNow.ToString("O"), size, null);
    public void MarkAssetIgnored(long id) => UpdateAsset(id, "ignored", null, null, null, null);
    public void MarkAssetFailed(long id, string error) => UpdateAsset(id, "failed", null, null, null, error);

    /// <summary>
    /// A null path keeps the stored one; time, size and error are always replaced.
    /// </summary>
    private void UpdateAsset(long id, string status, string? path, string? downloadedAt, long? size, string? error)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
UPDATE highlight_assets SET download_status=$status,download_path=COALESCE($path,download_path),downloaded_at=$downloadedAt,
    file_size=$size,download_error=$error,updated_at=$now WHERE id=$id;
""";
        command.Parameters.AddWithValue("$id", id);
        command.Parameters.AddWithValue("$status", status);
        command.Parameters.AddWithValue("$path", (object?)path ?? DBNull.Value);
        command.Parameters.AddWithValue("$downloadedAt", (object?)downloadedAt ?? DBNull.Value);
        command.Parameters.AddWithValue("$size", (object?)size ?? DBNull.Value);
        command.Parameters.AddWithValue("$error", (object?)error ?? DBNull.Value);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        // The row is matched by id alone, whatever its current status; an id that matches no row
        // throws.
        if (command.ExecuteNonQuery() != 1) throw new InvalidOperationException("Asset do Highlight não encontrado.");
    }
}
