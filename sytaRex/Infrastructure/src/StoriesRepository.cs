/*
 * Stores a profile's Stories and the download state of each story asset in SQLite, opening a new
 * connection for every public call. Persist takes one fetched Stories result and does all of its
 * work in a single transaction. It filters the items, upserts rows into stories and story_assets,
 * writes active_count to story_profile_state, and stages the fetched keys on a media-history run,
 * which it then confirms or marks Ambiguous. StartDiscovery can lease that run before the fetch,
 * and EndDiscovery closes it if Persist never finishes it. A downloader reads the listing queries
 * and reports results back through the Mark and Refresh methods.
 */
using Microsoft.Data.Sqlite;
using sytaRex.Application;
using System.Data;

namespace sytaRex.Infrastructure;

/// <summary>
/// Persiste Stories ativas e estado próprio de assets para o banco SQLite do perfil.
/// </summary>
public sealed class StoriesRepository(string databasePath)
{
    /// <summary>
    /// Returns the profile's assets for diagnostics, newest taken_at first, with ties broken by
    /// story row id and then asset row id. An asset is hidden when legacy_media_history holds its
    /// identity "type:story_pk" as downloaded for the story module. For example, an asset of type T
    /// on story P is skipped when that table has "T:P" with was_downloaded=1. The result is empty
    /// when the profile has no rows.
    /// </summary>
    public IReadOnlyList<StoryDiagnosticAssetSnapshot>
        ListDiagnosticDownloadAssets(long profileId)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT a.id,s.story_pk,a.asset_id,a.download_status,a.download_path
        FROM story_assets a JOIN stories s ON s.id=a.story_id
        WHERE s.profile_id=$profileId
          AND NOT EXISTS(
              SELECT 1 FROM legacy_media_history lh
              WHERE lh.profile_id=s.profile_id
                AND lh.module='story'
                AND lh.was_downloaded=1
                AND lh.asset_identity=a.type || ':' || s.story_pk)
        ORDER BY s.taken_at DESC,s.id DESC,a.id;
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using SqliteDataReader reader = command.ExecuteReader();
        var result = new List<StoryDiagnosticAssetSnapshot>();

        while (reader.Read())
        {
            // Only download_path is checked for NULL. The other four columns are read directly.
            result.Add(new StoryDiagnosticAssetSnapshot(
                reader.GetInt64(0),
                reader.GetString(1),
                reader.GetString(2),
                reader.GetString(3),
                reader.IsDBNull(4) ? null : reader.GetString(4)));
        }

        return result;
    }

    /// <summary>
    /// Replaces the URL and media metadata of an asset the user chose to retry. The asset is first
    /// checked against the validated selection, outside any transaction. ConfirmOtherRetry then
    /// runs inside the transaction with the "Stories" label, so the confirmation and the row update
    /// commit together or not at all.
    /// </summary>
    public void RefreshAssetForRetry(
        ValidatedOtherMediaRetry selected,
        InstagramStoryAssetResult asset)
    {
        MediaExclusionRepository.ValidateRetryAsset(selected, asset.Type, asset.Url);
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(
            connection, transaction, selected, "Stories");
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        // The status filter lets the update match only while the asset is pending, failed or
        // refresh_required; a downloaded, ignored or expired asset matches nothing. A matched row
        // goes back to pending and its old error is cleared.
        command.CommandText = """
        UPDATE story_assets SET url=$url,type=$type,width=$width,height=$height,bandwidth=$bandwidth,video_plan_json=$videoPlan,
            download_status='pending',download_error=NULL,updated_at=$now
        WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
        """;
        command.Parameters.AddWithValue("$id", selected.AssetRowId);
        command.Parameters.AddWithValue("$url", asset.Url);
        command.Parameters.AddWithValue("$type", asset.Type);
        // Missing width, height and bandwidth are bound as SQL NULL through DBNull.Value.
        command.Parameters.AddWithValue("$width", asset.Width ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$height", asset.Height ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$bandwidth", asset.Bandwidth ?? (object)DBNull.Value);
        // WriteStoredSources packs type, URL, plan and source list into the video_plan_json text.
        // A null result is stored as NULL.
        command.Parameters.AddWithValue("$videoPlan",
            VideoSourceSelection.WriteStoredSources(
                asset.Type,
                asset.Url,
                asset.VideoPlan,
                asset.VideoSources) ?? (object)DBNull.Value);
        // Timestamps are UTC strings in the round-trip "O" format, as in every write in this
        // class.
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        // Zero affected rows means the asset has left the retryable statuses or its id no longer
        // exists. Throwing skips Commit, so disposing the transaction rolls back the retry
        // confirmation as well.
        if (command.ExecuteNonQuery() != 1)
        {
            throw new InvalidOperationException("Asset não está mais pendente.");
        }
        transaction.Commit();
    }

    /// <summary>
    /// Stores an error message for a failed retry and leaves download_status unchanged. It uses the
    /// same confirmation and status filter as RefreshAssetForRetry, but the row count is not
    /// checked. When no asset matches, nothing changes and the confirmation is still committed.
    /// </summary>
    public void RecordRetryFailure(
        ValidatedOtherMediaRetry selected,
        string message)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(
            connection, transaction, selected, "Stories");
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
        UPDATE story_assets SET download_error=$message,updated_at=$now
        WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
        """;
        command.Parameters.AddWithValue("$id", selected.AssetRowId);
        command.Parameters.AddWithValue("$message", message);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Leases a Stories media-history run for the profile with an empty container key and returns
    /// its id. Pass that id to Persist as discoveryRunId or to EndDiscovery.
    /// </summary>
    public Guid StartDiscovery(long profileId)
    {
        return new InstagramMediaHistoryRepository(databasePath).StartQuery(
            new MediaHistoryScope(profileId, MediaHistoryModule.Stories, ""),
            null,
            null).RunId;
    }

    public void EndDiscovery(Guid runId, MediaHistoryRunStatus status, string reason)
    {
        var history = new InstagramMediaHistoryRepository(databasePath);
        // Only a run that is still Leased is changed. A run that Persist already confirmed or
        // marked Ambiguous is left as it is.
        if (history.GetRun(runId).Status == MediaHistoryRunStatus.Leased)
        {
            history.SetStatus(runId, status, reason);
        }
    }

    /// <summary>
    /// Persists one fetch result and returns the fetched count, the count of newly created stories
    /// and the stored active count. The run, whether passed in or started here, must be Leased and
    /// in this profile's Stories scope. Any exception before Commit rolls back every row written
    /// here.
    /// </summary>
    public StoriesCommitResult Persist(
        long profileId,
        InstagramStoriesResult result,
        Guid? discoveryRunId = null)
    {
        // complete feeds the initial-window calculation and decides at the end whether the run is
        // confirmed or marked Ambiguous.
        bool complete = InstagramMediaHistoryValidation.HasCompleteStoriesCoverage(result);
        var history = new InstagramMediaHistoryRepository(databasePath);
        var scope = new MediaHistoryScope(profileId, MediaHistoryModule.Stories, "");
        // Counts distinct unexpired story pks using ordinal comparison. For example, pks A, A and
        // B, where B has already expired, give 1. The value becomes active_count and the confirmed
        // count. It uses its own clock reading, taken before the transaction opens.
        int stored = result.Items
            .Where(item => item.ExpiringAt > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            .Select(item => item.StoryPk)
            .Distinct(StringComparer.Ordinal)
            .Count();
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        // A missing profile row throws before anything is written.
        EnsureProfileExists(connection, transaction, profileId);
        // known holds the fetched pks, expired ones included, that the media history already has
        // for this scope. It is read before this run stages anything and only affects
        // totalCreated.
        IReadOnlySet<string> known = history.FindKnown(
            connection, transaction, scope,
            result.Items.Select(item => item.StoryPk).ToArray());
        // Without discoveryRunId a new run is leased inside this transaction; with one, the
        // existing run is loaded. A run from another scope, or one that is no longer Leased, is
        // rejected.
        MediaHistoryRun run = discoveryRunId is null
            ? history.StartQuery(connection, transaction, scope, result.Source, null)
            : history.GetRun(connection, transaction, discoveryRunId.Value);
        if (run.Scope != scope || run.Status != MediaHistoryRunStatus.Leased)
            throw new InvalidOperationException("Consulta de Stories incompatível com a persistência.");
        // One timestamp string is shared by every row this call writes, so the rows of one persist
        // carry the same last_seen_at and updated_at.
        string now = DateTimeOffset.UtcNow.ToString("O");
        // Repeats the expiry filter against the shared timestamp, converted back to Unix seconds.
        // An item whose expiring_at equals now is excluded, because the comparison is strict.
        InstagramStoryItemResult[] commitItems = result.Items
            .Where(item => item.ExpiringAt > DateTimeOffset.Parse(now).ToUnixTimeSeconds())
            .ToArray();
        // The unexpired items are passed as "story" media. When the window is null, the loop below
        // applies no window or expiry filter, so expired items are written too.
        InitialDownloadWindow? window =
            InitialProfileDownloads.ForCompleteCollection(
                connection,
                transaction,
                profileId,
                "story",
                commitItems.Select(item =>
                    new InitialMedia(item.StoryPk, item.TakenAt, false, false)).ToArray(),
                complete,
                allowIncomplete: true);
        int totalCreated = 0;
        // legacySeen holds fetched pks that legacy history records as already seen. Like known, it
        // only affects totalCreated.
        LegacySeenMatches legacySeen = LegacyMediaHistoryLookup.LoadSeen(connection,
            transaction, profileId, "story", [], result.Items.Select(item => item.StoryPk));

        foreach (InstagramStoryItemResult item in result.Items)
        {
            // When a window exists, an item is skipped if it has expired (not in commitItems) or
            // if the window does not include its pk and taken_at.
            if (window is not null && (!commitItems.Contains(item) ||
                !window.Includes(item.StoryPk, item.TakenAt)))
            {
                continue;
            }
            // The exclusion is matched on profile, "story", an empty container, story pk and asset
            // id. An excluded item gets neither a story row nor an asset row.
            if (MediaExclusionRepository.IsExcluded(
                connection,
                transaction,
                profileId,
                "story",
                "",
                item.StoryPk,
                item.Asset.AssetId))
            {
                continue;
            }

            using (SqliteCommand insertCommand = connection.CreateCommand())
            {
                insertCommand.Transaction = transaction;
                // INSERT OR IGNORE yields 1 when it adds a story row and 0 when the insert is
                // ignored because the row already exists.
                insertCommand.CommandText = """
                INSERT OR IGNORE INTO stories(
                    profile_id,story_pk,taken_at,expiring_at,media_type,last_seen_at,created_at,updated_at)
                VALUES($profileId,$pk,$taken,$expires,$type,$now,$now,$now);
                """;
                AddStoryParameters(insertCommand, profileId, item, now);
                int created = insertCommand.ExecuteNonQuery();
                // A newly inserted row counts only if its pk is in neither the media history nor
                // legacy seen history. A new row whose pk legacy history has seen adds 0.
                if (!known.Contains(item.StoryPk) && !legacySeen.Contains(null, item.StoryPk))
                {
                    totalCreated += created;
                }

                using SqliteCommand updateCommand = connection.CreateCommand();
                updateCommand.Transaction = transaction;
                // The update always runs, so an existing story takes the fresh times, type and
                // last_seen_at. For a row just inserted it writes the same values again.
                updateCommand.CommandText = """
                UPDATE stories SET taken_at=$taken,expiring_at=$expires,media_type=$type,
                    last_seen_at=$now,updated_at=$now
                WHERE profile_id=$profileId AND story_pk=$pk;
                """;
                AddStoryParameters(updateCommand, profileId, item, now);
                updateCommand.ExecuteNonQuery();

                using SqliteCommand storyIdCommand = connection.CreateCommand();
                storyIdCommand.Transaction = transaction;
                // The id is read back by profile and pk because the insert may have been ignored.
                // No row throws, which aborts the whole transaction.
                storyIdCommand.CommandText = """
                SELECT id FROM stories WHERE profile_id=$profileId AND story_pk=$pk;
                """;
                storyIdCommand.Parameters.AddWithValue("$profileId", profileId);
                storyIdCommand.Parameters.AddWithValue("$pk", item.StoryPk);
                long storyId = (long)(storyIdCommand.ExecuteScalar()
                    ?? throw new InvalidOperationException("Story não persistido."));

                InstagramStoryAssetResult asset = item.Asset;
                using SqliteCommand assetCommand = connection.CreateCommand();
                assetCommand.Transaction = transaction;
                // On conflict the metadata is always replaced. Status returns to pending and the
                // error is cleared only when the status was refresh_required or expired. For
                // example, an expired asset seen again becomes pending, while a failed or
                // downloaded one keeps its status and error.
                assetCommand.CommandText = """
                INSERT INTO story_assets(
                    story_id,asset_id,type,url,width,height,bandwidth,created_at,updated_at,video_plan_json)
                VALUES($storyId,$assetId,$type,$url,$width,$height,$bandwidth,$now,$now,$videoPlan)
                ON CONFLICT(story_id,asset_id) DO UPDATE SET
                    type=excluded.type,url=excluded.url,width=excluded.width,height=excluded.height,
                    bandwidth=excluded.bandwidth,
                    video_plan_json=excluded.video_plan_json,
                    download_status=CASE
                        WHEN story_assets.download_status IN ('refresh_required','expired')
                        THEN 'pending' ELSE story_assets.download_status END,
                    download_error=CASE
                        WHEN story_assets.download_status IN ('refresh_required','expired')
                        THEN NULL ELSE story_assets.download_error END,
                    updated_at=excluded.updated_at;
                """;
                assetCommand.Parameters.AddWithValue("$storyId", storyId);
                assetCommand.Parameters.AddWithValue("$assetId", asset.AssetId);
                assetCommand.Parameters.AddWithValue("$type", asset.Type);
                assetCommand.Parameters.AddWithValue("$url", asset.Url);
                assetCommand.Parameters.AddWithValue("$width", asset.Width ?? (object)DBNull.Value);
                assetCommand.Parameters.AddWithValue("$height", asset.Height ?? (object)DBNull.Value);
                assetCommand.Parameters.AddWithValue("$bandwidth", asset.Bandwidth ?? (object)DBNull.Value);
                assetCommand.Parameters.AddWithValue("$videoPlan",
                    VideoSourceSelection.WriteStoredSources(
                        asset.Type,
                        asset.Url,
                        asset.VideoPlan,
                        asset.VideoSources) ?? (object)DBNull.Value);
                assetCommand.Parameters.AddWithValue("$now", now);
                assetCommand.ExecuteNonQuery();
            }
        }

        // Upserts the per-profile state with the stored count and this check time. It is written
        // even when no item passed the filters.
        using (SqliteCommand command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = """
            INSERT INTO story_profile_state(profile_id,active_count,last_checked_at)
            VALUES($profileId,$count,$now)
            ON CONFLICT(profile_id) DO UPDATE SET
                active_count=excluded.active_count,last_checked_at=excluded.last_checked_at;
            """;
            command.Parameters.AddWithValue("$profileId", profileId);
            command.Parameters.AddWithValue("$count", stored);
            command.Parameters.AddWithValue("$now", now);
            command.ExecuteNonQuery();
        }

        // Stages the pk and taken_at of every fetched item, including expired, excluded and
        // out-of-window items.
        history.StagePage(connection, transaction, run.RunId,
            result.Items.Select(item => new MediaHistoryItem(item.StoryPk, item.TakenAt))
                .ToArray(),
            result.Source,
            null,
            null);
        // A complete result confirms the run with the stored count and a signature over all
        // fetched pks. Otherwise the run becomes Ambiguous with reason
        // "RawNormalizedCountMismatch".
        if (complete)
        {
            history.Confirm(connection, transaction, run.RunId, stored,
                InstagramMediaHistoryValidation.Signature(
                    result.Items.Select(item => item.StoryPk)));
        }
        else
        {
            history.SetStatus(
                connection, transaction, run.RunId,
                MediaHistoryRunStatus.Ambiguous, "RawNormalizedCountMismatch");
        }
        transaction.Commit();
        return new StoriesCommitResult(result.Items.Count, totalCreated, stored);
    }

    /// <summary>
    /// Counts the unexpired stories whose pk was staged in the newest Validated run (highest rowid)
    /// for the profile, the Stories module and an empty container. If no such run exists, the
    /// subquery yields NULL, IN matches nothing and the count is 0.
    /// </summary>
    public int CountActiveStories(long profileId)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT COUNT(*) FROM stories
        WHERE profile_id=$profileId AND expiring_at>$now
          AND story_pk IN (
              SELECT media_pk FROM media_history_staged WHERE run_id=(
                  SELECT run_id FROM media_history_runs
                  WHERE profile_id=$profileId AND module='Stories' AND container_pk=''
                    AND status='Validated'
                  ORDER BY rowid DESC LIMIT 1));
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        // expiring_at is compared in Unix seconds, the same unit Persist checks against.
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        return Convert.ToInt32(command.ExecuteScalar());
    }

    public int CountStories(long profileId)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        // Counts every story row of the profile, including expired ones.
        command.CommandText = "SELECT COUNT(*) FROM stories WHERE profile_id=$profileId;";
        command.Parameters.AddWithValue("$profileId", profileId);
        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Uses the same legacy filter and order as ListDiagnosticDownloadAssets. It also returns
    /// expiry, type, URL and the decoded video sources that the downloader needs.
    /// </summary>
    public IReadOnlyList<StoryAssetDownloadCandidate> ListAssetsForDownload(long profileId)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        SELECT a.id,s.story_pk,s.expiring_at,a.type,a.url,a.download_status,a.download_path,a.video_plan_json
        FROM story_assets a JOIN stories s ON s.id=a.story_id
        WHERE s.profile_id=$profileId
          AND NOT EXISTS(
              SELECT 1 FROM legacy_media_history lh
              WHERE lh.profile_id=s.profile_id
                AND lh.module='story'
                AND lh.was_downloaded=1
                AND lh.asset_identity=a.type || ':' || s.story_pk)
        ORDER BY s.taken_at DESC,s.id DESC,a.id;
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using SqliteDataReader reader = command.ExecuteReader();
        var result = new List<StoryAssetDownloadCandidate>();
        while (reader.Read())
        {
            (MediaVideoPlan VideoPlan, MediaVideoSources VideoSources) sources =
                VideoSourceSelection.ReadStoredSources(
                    reader.IsDBNull(7) ? null : reader.GetString(7));
            result.Add(new StoryAssetDownloadCandidate(
                reader.GetInt64(0), reader.GetString(1), reader.GetInt64(2),
                reader.GetString(3), reader.GetString(4), reader.GetString(5),
                reader.IsDBNull(6) ? null : reader.GetString(6))
            {
                VideoPlan = sources.VideoPlan,
                VideoSources = sources.VideoSources
            });
        }
        return result;
    }

    /// <summary>
    /// Each Mark method overwrites status, path, downloaded_at, file_size and error together.
    /// Moving to any status other than downloaded therefore clears the path, size and time.
    /// </summary>
    public void MarkAssetPending(long id) =>
        UpdateAsset(id, "pending", null, null, null, null);

    /// <summary>
    /// Only this transition records the path, the size and a UTC download time; it clears the
    /// error.
    /// </summary>
    public void MarkAssetDownloaded(long id, string path, long size) =>
        UpdateAsset(id, "downloaded", path, DateTimeOffset.UtcNow.ToString("O"), size, null);

    public void MarkAssetRefreshRequired(long id, string error) =>
        UpdateAsset(id, "refresh_required", null, null, null, error);

    public void MarkAssetIgnored(long id) =>
        UpdateAsset(id, "ignored", null, null, null, null);

    public void MarkAssetExpired(long id, string error) =>
        UpdateAsset(id, "expired", null, null, null, error);

    public void MarkAssetFailed(long id, string error) =>
        UpdateAsset(id, "failed", null, null, null, error);

    /// <summary>
    /// Replaces a story's times and its asset's metadata in one transaction. The asset returns to
    /// pending whatever its current status, because this update has no status filter. A missing
    /// story or asset throws, and both updates roll back.
    /// </summary>
    public void RefreshAsset(long profileId, InstagramStoryItemResult item)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteTransaction transaction = connection.BeginTransaction();
        string now = DateTimeOffset.UtcNow.ToString("O");
        using (SqliteCommand storyCommand = connection.CreateCommand())
        {
            storyCommand.Transaction = transaction;
            storyCommand.CommandText = """
            UPDATE stories SET taken_at=$taken,expiring_at=$expires,media_type=$type,
                last_seen_at=$now,updated_at=$now
            WHERE profile_id=$profileId AND story_pk=$pk;
            """;
            AddStoryParameters(storyCommand, profileId, item, now);
            if (storyCommand.ExecuteNonQuery() != 1)
            {
                throw new InvalidOperationException("Story para atualização não encontrado.");
            }
        }

        using (SqliteCommand assetCommand = connection.CreateCommand())
        {
            assetCommand.Transaction = transaction;
            assetCommand.CommandText = """
            UPDATE story_assets SET type=$type,url=$url,width=$width,height=$height,
                bandwidth=$bandwidth,video_plan_json=$videoPlan,download_status='pending',download_error=NULL,updated_at=$now
            WHERE story_id=(
                SELECT id FROM stories WHERE profile_id=$profileId AND story_pk=$pk)
                AND asset_id=$assetId;
            """;
            assetCommand.Parameters.AddWithValue("$profileId", profileId);
            assetCommand.Parameters.AddWithValue("$pk", item.StoryPk);
            assetCommand.Parameters.AddWithValue("$assetId", item.Asset.AssetId);
            assetCommand.Parameters.AddWithValue("$type", item.Asset.Type);
            assetCommand.Parameters.AddWithValue("$url", item.Asset.Url);
            assetCommand.Parameters.AddWithValue("$width", item.Asset.Width ?? (object)DBNull.Value);
            assetCommand.Parameters.AddWithValue("$height", item.Asset.Height ?? (object)DBNull.Value);
            assetCommand.Parameters.AddWithValue("$bandwidth", item.Asset.Bandwidth ?? (object)DBNull.Value);
            assetCommand.Parameters.AddWithValue("$videoPlan",
                VideoSourceSelection.WriteStoredSources(
                    item.Asset.Type,
                    item.Asset.Url,
                    item.Asset.VideoPlan,
                    item.Asset.VideoSources) ?? (object)DBNull.Value);
            assetCommand.Parameters.AddWithValue("$now", now);
            // The asset is found by story pk through the subquery and by asset id. Zero rows means
            // that pair does not exist.
            if (assetCommand.ExecuteNonQuery() != 1)
            {
                throw new InvalidOperationException("Asset do Story para atualização não encontrado.");
            }
        }
        transaction.Commit();
    }

    /// <summary>
    /// Sets every asset of the story that is not yet downloaded to expired with the given error. An
    /// unknown story matches nothing, and the row count is not checked.
    /// </summary>
    public void MarkStoryExpired(long profileId, string storyPk, string error)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE story_assets SET download_status='expired',download_error=$error,updated_at=$now
        WHERE download_status!='downloaded' AND story_id=(
            SELECT id FROM stories WHERE profile_id=$profileId AND story_pk=$pk);
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$pk", storyPk);
        command.Parameters.AddWithValue("$error", error);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Writes all download-state columns of one asset by row id, with no status filter. An id that
    /// matches no row throws.
    /// </summary>
    private void UpdateAsset(
        long id,
        string status,
        string? path,
        string? downloadedAt,
        long? size,
        string? error)
    {
        using SqliteConnection connection = DatabaseConnection.Open(databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
        UPDATE story_assets SET download_status=$status,download_path=$path,
            downloaded_at=$downloadedAt,file_size=$size,download_error=$error,updated_at=$now
        WHERE id=$id;
        """;
        command.Parameters.AddWithValue("$id", id);
        command.Parameters.AddWithValue("$status", status);
        command.Parameters.AddWithValue("$path", path ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$downloadedAt", downloadedAt ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$size", size ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$error", error ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        if (command.ExecuteNonQuery() != 1)
        {
            throw new InvalidOperationException("Asset de Story não encontrado.");
        }
    }

    /// <summary>
    /// Binds the six parameters that the story insert and update statements share by name.
    /// </summary>
    private static void AddStoryParameters(
        SqliteCommand command,
        long profileId,
        InstagramStoryItemResult item,
        string now)
    {
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$pk", item.StoryPk);
        command.Parameters.AddWithValue("$taken", item.TakenAt);
        command.Parameters.AddWithValue("$expires", item.ExpiringAt);
        command.Parameters.AddWithValue("$type", item.MediaType);
        command.Parameters.AddWithValue("$now", now);
    }

    private static void EnsureProfileExists(
        SqliteConnection connection, SqliteTransaction transaction, long profileId)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT COUNT(*) FROM profiles WHERE id=$profileId;";
        command.Parameters.AddWithValue("$profileId", profileId);
        // A profile count of zero throws, and the caller's transaction is then rolled back.
        if ((long)(command.ExecuteScalar() ?? 0L) == 0L)
        {
            throw new InvalidOperationException("Perfil não encontrado.");
        }
    }
}
