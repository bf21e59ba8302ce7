/*
 * Manages the media that a profile's incomplete-download error still lists, and lets callers
 * either drop one item from that list or check one item before a retry. A private candidate query
 * builds per-module rows of pending assets that media_exclusions does not cover. Every public path
 * first reads the error row and then matches the caller's identity against those candidates.
 * Exclusion inserts a media_exclusions row and deletes the local rows in one transaction, then
 * reports whether anything is still pending. Retry checks re-read the asset row, and
 * ConfirmOtherRetry repeats the whole check so a caller can detect a change between validation and
 * use.
 */
using Microsoft.Data.Sqlite;
using System.Text.RegularExpressions;

namespace sytaRex.Infrastructure;

public sealed class MediaExclusionRepository
{
    /// <summary>
    /// Path handed to DatabaseConnection.Open; each public method opens its own connection and
    /// disposes it before returning.
    /// </summary>
    private readonly string _databasePath;
    public MediaExclusionRepository(string databasePath) => _databasePath = databasePath;

    /// <summary>
    /// Runs the shared check inside a transaction of its own, so the error, candidate and asset
    /// queries all see one snapshot; the check only reads, and the commit just ends the
    /// transaction.
    /// </summary>
    public ValidatedOtherMediaRetry ValidateOtherMediaRetry(long errorId, string module, string containerPk,
        string mediaPk, string assetKey)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        var result = ValidateOtherMediaRetry(connection, transaction, errorId, module, containerPk, mediaPk,
            assetKey);
        transaction.Commit(); return result;
    }

    /// <summary>
    /// Throws InvalidOperationException at the first rule that fails. A returned value therefore
    /// means the error is open, the media is still a candidate, and exactly one pending asset
    /// matched.
    /// </summary>
    internal static ValidatedOtherMediaRetry ValidateOtherMediaRetry(SqliteConnection connection,
        SqliteTransaction transaction, long errorId, string module, string containerPk, string mediaPk,
        string assetKey)
    {
        // Only Highlights carries a container key, and it must not be blank; Feed and Stories must
        // pass exactly the empty string, so even a lone space is rejected.
        bool validModule = module is "Feed" or "Stories" or "Highlights";
        if (!validModule || (module == "Highlights"
            ? string.IsNullOrWhiteSpace(containerPk) : containerPk != ""))
            throw new InvalidOperationException("Identidade inválida para retentativa.");
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // The error must be unacknowledged, carry the code media_download_incomplete, and have
        // been raised for this same module; the join supplies the account pk placed in the result.
        command.CommandText = """
SELECT e.profile_id,p.instagram_pk FROM profile_execution_errors e JOIN profiles p ON p.id=e.profile_id
WHERE e.id=$errorId AND e.acknowledged_at IS NULL
  AND e.error_code='media_download_incomplete' AND e.request=$module;
""";
        command.Parameters.AddWithValue("$errorId", errorId);
        command.Parameters.AddWithValue("$module", module);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) throw new InvalidOperationException("Erro inválido ou encerrado.");
        long profileId = reader.GetInt64(0); string accountPk = reader.GetString(1);
        // Closed here because the same command object is given new text and executed again below.
        reader.Close();
        // Matching against the candidate list rather than the raw tables applies exclusions and
        // the per-module key rules; a non-carousel Feed candidate has an empty key, so the caller
        // must pass an empty assetKey for it.
        var candidates = ListCandidates(connection, transaction, profileId, module)
            .Where(c => c.ContainerPk == containerPk && c.MediaPk == mediaPk && c.AssetKey == assetKey).ToArray();
        if (candidates.Length != 1) throw new InvalidOperationException("Mídia ausente ou ambígua para este erro.");
        // CanRetry is false only for Feed rows taken from feed_pending_assets, which have no real
        // asset yet.
        if (!candidates[0].CanRetry)
            throw new InvalidOperationException("Metadados pendentes: consulte o Feed novamente antes de retentar o download.");
        // Each query selects the asset row again and skips it when legacy_media_history records it
        // as downloaded, compared as type plus ':' plus an identity. For Feed, the part of
        // asset_id up to the first ':' is dropped, so an image whose asset_id is 'x:42' is
        // compared as 'image:42'. A carousel video also matches 'video:' plus the post's media_pk.
        command.CommandText = module switch
        {
            "Feed" => """
SELECT a.id,a.position,a.type,p.shortcode,p.is_carousel,NULL
FROM feed_assets a JOIN feed_posts p ON p.id=a.feed_post_id
WHERE p.profile_id=$profileId AND p.media_pk=$mediaPk
  AND ($assetKey='' OR a.asset_id=$assetKey)
  AND a.download_status IN ('pending','failed','refresh_required')
  AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=p.profile_id
    AND lh.module='feed' AND lh.was_downloaded=1 AND (
    lh.asset_identity=a.type || ':' || CASE WHEN instr(a.asset_id,':')>0 THEN substr(a.asset_id,instr(a.asset_id,':')+1) ELSE a.asset_id END
    OR (p.is_carousel=1 AND a.type='video' AND lh.asset_identity='video:' || p.media_pk)));
""",
            "Stories" => """
SELECT a.id,0,a.type,NULL,0,NULL FROM story_assets a JOIN stories s ON s.id=a.story_id
WHERE s.profile_id=$profileId AND s.story_pk=$mediaPk AND a.asset_id=$assetKey
  AND a.download_status IN ('pending','failed','refresh_required')
  AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=s.profile_id
    AND lh.module='story' AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || s.story_pk);
""",
            _ => """
SELECT a.id,i.position,a.type,NULL,0,h.title
FROM highlight_assets a JOIN highlight_items i ON i.id=a.highlight_item_id JOIN highlights h ON h.id=i.highlight_id
WHERE h.profile_id=$profileId AND h.highlight_pk=$containerPk AND i.media_pk=$mediaPk AND a.asset_id=$assetKey
  AND a.download_status IN ('pending','failed','refresh_required')
  AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=h.profile_id
    AND lh.module='highlight' AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || i.media_pk);
"""
        };
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$mediaPk", mediaPk);
        command.Parameters.AddWithValue("$assetKey", assetKey);
        command.Parameters.AddWithValue("$containerPk", containerPk);
        using var assets = command.ExecuteReader();
        // An empty assetKey makes the Feed query accept any asset of the post. A single-image post
        // therefore resolves here, while a post with two eligible assets is rejected as ambiguous
        // below.
        if (!assets.Read()) throw new InvalidOperationException("Asset não está pendente ou já está coberto pelo histórico.");
        // Columns are id, position, type, shortcode, carousel flag and highlight title; Stories
        // and Highlights return a NULL shortcode and a zero flag, and Stories a zero position.
        var result = new ValidatedOtherMediaRetry(errorId, profileId, accountPk, module, containerPk, mediaPk,
            assetKey, assets.GetInt64(0), assets.GetInt32(1), assets.GetString(2),
            assets.IsDBNull(3) ? null : assets.GetString(3), assets.GetInt64(4) != 0,
            assets.IsDBNull(5) ? null : assets.GetString(5));
        // A second row means the key did not pin down one asset.
        if (assets.Read()) throw new InvalidOperationException("Asset ambíguo para retentativa.");
        // && binds tighter than ||, so the type must always match, while the position is compared
        // only for carousels. A non-carousel Feed candidate has a null position while the row
        // holds a number, so comparing positions there would always fail.
        if (result.MediaType != candidates[0].MediaType || result.IsCarousel &&
            result.Position != candidates[0].Position)
            throw new InvalidOperationException("Identidade inconsistente da mídia.");
        return result;
    }

    /// <summary>
    /// Re-runs the full validation inside the caller's transaction and compares the results with
    /// record equality. Any change since the first check in the asset row id, position, type,
    /// shortcode, carousel flag or title throws, as does a module other than the selection's.
    /// </summary>
    internal static void ConfirmOtherRetry(SqliteConnection connection, SqliteTransaction transaction,
        ValidatedOtherMediaRetry selected, string module)
    {
        if (selected.Module != module || selected != ValidateOtherMediaRetry(
            connection, transaction, selected.ErrorId, selected.Module,
            selected.ContainerPk, selected.MediaPk, selected.AssetKey))
            throw new InvalidOperationException("Identidade da mídia alterada.");
    }

    /// <summary>
    /// The reported type must equal the validated MediaType, and the URL must parse as absolute
    /// with the scheme http or https; a relative path or any other scheme throws.
    /// </summary>
    internal static void ValidateRetryAsset(ValidatedOtherMediaRetry selected, string type, string url)
    {
        if (selected.MediaType != type || !Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) ||
            uri.Scheme is not ("http" or "https"))
            throw new InvalidOperationException("Tipo ou URL inválidos para esta mídia.");
    }
    /// <summary>
    /// Reel variant of the retry check. It returns only the reel identity and its shortcode and
    /// does not re-read an asset row.
    /// </summary>
    public ValidatedReelRetry ValidateReelRetry(long errorId, string module, string containerPk,
        string mediaPk, string assetKey)
    {
        // Reels candidates always carry empty container and asset keys, so any other value could
        // never match.
        if (module != "Reels" || containerPk != "" || assetKey != "")
            throw new InvalidOperationException("Mídia inválida para retentativa de Reels.");
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT e.profile_id,p.instagram_pk FROM profile_execution_errors e
JOIN profiles p ON p.id=e.profile_id
WHERE e.id=$id AND e.acknowledged_at IS NULL
  AND e.error_code='media_download_incomplete' AND e.request='Reels';
""";
        command.Parameters.AddWithValue("$id", errorId);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) throw new InvalidOperationException("Erro de Reels inválido ou encerrado.");
        long profileId = reader.GetInt64(0);
        string accountPk = reader.GetString(1);
        reader.Close();
        // Reels candidates are grouped by MediaPk, so at most one can match. Null means the reel
        // was excluded or deleted, or none of its asset rows is pending any more.
        var candidate = ListCandidates(connection, transaction, profileId, "Reels")
            .SingleOrDefault(candidate => candidate.MediaPk == mediaPk && candidate.AssetKey == assetKey &&
                candidate.ContainerPk == containerPk) ?? throw new InvalidOperationException("Reel não está mais pendente neste erro.");
        // The returned record needs a shortcode, so a reel without one cannot be retried even
        // though it is still listed as a candidate.
        if (string.IsNullOrWhiteSpace(candidate.Shortcode))
            throw new InvalidOperationException("Reel sem shortcode válido.");
        transaction.Commit();
        return new ValidatedReelRetry(errorId, profileId, accountPk, candidate.MediaPk, candidate.Shortcode);
    }

    /// <summary>
    /// Reads on a fresh connection with no transaction; an unknown request yields an empty list
    /// rather than an error.
    /// </summary>
    public IReadOnlyList<RemovableMediaCandidate> ListCandidates(long profileId, string request)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        return MediaExclusionRepository.ListCandidates(connection, null, profileId, request);
    }

    /// <summary>
    /// Removes one candidate from an open error. It records the item in media_exclusions so later
    /// listings skip it, deletes its local rows, and reports whether the module still has
    /// candidates, all in one transaction that is discarded if any step throws.
    /// </summary>
    public MediaExclusionResult ExcludeFromError(long errorId, string module, string containerPk,
        string mediaPk, string assetKey)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Unlike the retry checks, this reads the module from the error's request column, and the
        // caller's module must equal it.
        command.CommandText = """
SELECT profile_id,request FROM profile_execution_errors
WHERE id=$id AND acknowledged_at IS NULL AND error_code='media_download_incomplete';
""";
        command.Parameters.AddWithValue("$id", errorId);
        using var reader = command.ExecuteReader();
        if (!reader.Read()) throw new InvalidOperationException("Erro de mídia inválido.");
        long profileId = reader.GetInt64(0);
        string? request = reader.IsDBNull(1) ? null : reader.GetString(1);
        reader.Close();
        bool validModule = request is "Feed" or "Reels" or "Stories" or "Highlights";
        if (!validModule || module != request)
            throw new InvalidOperationException("Mídia inválida para este erro.");
        if (request != "Highlights" && containerPk.Length != 0)
            throw new InvalidOperationException("Container inválido para esta mídia.");
        if (request == "Highlights" && string.IsNullOrWhiteSpace(containerPk))
            throw new InvalidOperationException("Highlight inválido para esta mídia.");
        // Because the match uses the candidate list, an item that is already excluded or no longer
        // pending is refused before anything is written.
        var candidate = ListCandidates(connection, transaction, profileId, request).SingleOrDefault(item =>
            item.Module == module && item.ContainerPk == containerPk && item.MediaPk == mediaPk &&
            item.AssetKey == assetKey) ?? throw new InvalidOperationException("Mídia não está disponível para remoção.");
        using (var exclude = connection.CreateCommand())
        {
            exclude.Transaction = transaction;
            // When the insert would violate a table constraint, OR IGNORE skips it, so a repeated
            // exclusion does not raise.
            exclude.CommandText = """
INSERT OR IGNORE INTO media_exclusions(
    profile_id,module,container_pk,media_pk,asset_key,created_at)
VALUES($profileId,$module,$containerPk,$mediaPk,$assetKey,$createdAt);
""";
            exclude.Parameters.AddWithValue("$profileId", profileId);
            // Stored as the lowercase key from ModuleKey, the same form that the candidate query
            // and IsExcluded compare with.
            exclude.Parameters.AddWithValue("$module", ModuleKey(request));
            exclude.Parameters.AddWithValue("$containerPk", candidate.ContainerPk);
            exclude.Parameters.AddWithValue("$mediaPk", candidate.MediaPk);
            // Stories and Highlights are stored with an empty asset key, which the lookups treat
            // as a wildcard, so the whole story or highlight item is excluded rather than a single
            // asset.
            exclude.Parameters.AddWithValue("$assetKey", request is "Stories" or "Highlights" ? "" : candidate.AssetKey);
            exclude.Parameters.AddWithValue("$createdAt", DateTimeOffset.UtcNow.ToString("O"));
            exclude.ExecuteNonQuery();
        }
        using var delete = connection.CreateCommand();
        delete.Transaction = transaction;
        // A Feed row from feed_pending_assets deletes its pending entries, and then the post only
        // if it has no assets or pending entries left. A carousel asset is deleted with the same
        // cleanup of the emptied post. A non-carousel post, a reel or a story deletes the whole
        // row, and a highlight deletes its item inside the named highlight.
        delete.CommandText = request switch
        {
            "Feed" when !candidate.CanRetry => """
DELETE FROM feed_pending_assets WHERE feed_post_id=(
    SELECT id FROM feed_posts WHERE profile_id=$profileId AND media_pk=$mediaPk)
    AND ($assetKey='' OR COALESCE(asset_id,'missing-position:' || position)=$assetKey);
DELETE FROM feed_posts WHERE profile_id=$profileId AND media_pk=$mediaPk
    AND NOT EXISTS(SELECT 1 FROM feed_assets WHERE feed_post_id=feed_posts.id)
    AND NOT EXISTS(SELECT 1 FROM feed_pending_assets WHERE feed_post_id=feed_posts.id);
""",
            "Feed" when candidate.AssetKey.Length > 0 => """
DELETE FROM feed_assets WHERE asset_id=$assetKey AND feed_post_id=(
    SELECT id FROM feed_posts WHERE profile_id=$profileId AND media_pk=$mediaPk);
DELETE FROM feed_posts WHERE profile_id=$profileId AND media_pk=$mediaPk
    AND NOT EXISTS(SELECT 1 FROM feed_assets WHERE feed_post_id=feed_posts.id)
    AND NOT EXISTS(SELECT 1 FROM feed_pending_assets WHERE feed_post_id=feed_posts.id);
""",
            "Feed" => "DELETE FROM feed_posts WHERE profile_id=$profileId AND media_pk=$mediaPk;",
            "Reels" => "DELETE FROM reels WHERE profile_id=$profileId AND media_pk=$mediaPk;",
            "Stories" => "DELETE FROM stories WHERE profile_id=$profileId AND story_pk=$mediaPk;",
            "Highlights" => """
DELETE FROM highlight_items
WHERE media_pk=$mediaPk AND highlight_id=(
    SELECT id FROM highlights
    WHERE profile_id=$profileId AND highlight_pk=$containerPk);
""",
            _ => throw new InvalidOperationException("Módulo inválido.")
        };
        delete.Parameters.AddWithValue("$profileId", profileId);
        delete.Parameters.AddWithValue("$containerPk", candidate.ContainerPk);
        delete.Parameters.AddWithValue("$mediaPk", candidate.MediaPk);
        delete.Parameters.AddWithValue("$assetKey", candidate.AssetKey);
        delete.ExecuteNonQuery();
        // Counted inside the transaction after the delete, so the item just removed is already
        // gone from the list.
        bool hasMore = ListCandidates(connection, transaction, profileId, request).Count > 0;
        transaction.Commit();
        return new MediaExclusionResult(profileId, request, hasMore);
    }

    /// <summary>
    /// Overload for modules without a container; for Highlights it always throws, because the
    /// container is empty.
    /// </summary>
    public MediaExclusionResult ExcludeFromError(long errorId, string module, string mediaPk, string assetKey) =>
        ExcludeFromError(errorId, module, "", mediaPk, assetKey);

    internal static bool IsExcluded(SqliteConnection connection, SqliteTransaction? transaction,
        long profileId, string module, string mediaPk, string assetKey) =>
        IsExcluded(connection, transaction, profileId, module, "", mediaPk, assetKey);

    /// <summary>
    /// True when an exclusion matches the module, container and media exactly and either has the
    /// same asset key or an empty one, which covers every asset of that media.
    /// </summary>
    internal static bool IsExcluded(SqliteConnection connection, SqliteTransaction? transaction,
        long profileId, string module, string containerPk, string mediaPk, string assetKey)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT COUNT(*) FROM media_exclusions
WHERE profile_id=$profileId AND module=$module AND container_pk=$containerPk
  AND media_pk=$mediaPk AND (asset_key='' OR asset_key=$assetKey);
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$module", module);
        command.Parameters.AddWithValue("$containerPk", containerPk);
        command.Parameters.AddWithValue("$mediaPk", mediaPk);
        command.Parameters.AddWithValue("$assetKey", assetKey);
        return Convert.ToInt64(command.ExecuteScalar()) > 0;
    }

    /// <summary>
    /// Builds one block per candidate, separated by a blank line: the link when present, the
    /// carousel item, the type, the failure text or a default, and the HTTP status when one was
    /// extracted.
    /// </summary>
    public static string FormatCandidates(IReadOnlyList<RemovableMediaCandidate> candidates) =>
        string.Join(Environment.NewLine + Environment.NewLine, candidates.Select(candidate =>
        {
            string type = candidate.MediaType switch { "image" => "imagem", "video" => "vídeo", _ => candidate.MediaType };
            var lines = new List<string>();
            if (!string.IsNullOrWhiteSpace(candidate.InstagramUrl)) lines.Add(candidate.InstagramUrl!);
            // Positions are zero-based, so position 2 is shown as item 3.
            if (candidate.IsCarousel && candidate.Position is { } carouselPosition)
                lines.Add($"Item do carrossel: {carouselPosition + 1}");
            lines.Add("Tipo: " + type);
            lines.Add("Falha: " + (!string.IsNullOrWhiteSpace(candidate.Failure)
                ? candidate.Failure : "Mídia pendente de download."));
            if (candidate.HttpStatus is { } httpStatus) lines.Add($"HTTP {httpStatus}");
            return string.Join(Environment.NewLine, lines);
        }));

    /// <summary>
    /// Every module's query returns the same column layout, read below by index: container key,
    /// media pk, shortcode, carousel flag, asset key, position, type, failure text, and the
    /// username for Stories. Feed adds a can-retry flag and sort columns.
    /// </summary>
    private static IReadOnlyList<RemovableMediaCandidate> ListCandidates(SqliteConnection connection,
        SqliteTransaction? transaction, long profileId, string request)
    {
        if (request is not ("Feed" or "Reels" or "Stories" or "Highlights")) return [];
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Each query keeps only assets in pending, failed or refresh_required and drops any that
        // media_exclusions matches. Feed adds a branch from feed_pending_assets with can-retry 0,
        // keyed 'missing-position:' plus the position when asset_id is null. Reels use a LEFT
        // JOIN, so a reel with no asset row is still listed.
        command.CommandText = request switch
        {
            "Feed" => """
SELECT '',p.media_pk,p.shortcode,p.is_carousel,a.asset_id,a.position,a.type,a.download_error,'',
    1,p.taken_at AS sort_taken,p.id AS sort_post,a.position AS sort_position,a.id AS sort_asset
FROM feed_assets a JOIN feed_posts p ON p.id=a.feed_post_id
WHERE p.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
  AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=p.profile_id
    AND x.module='feed' AND x.container_pk='' AND x.media_pk=p.media_pk
    AND (x.asset_key='' OR x.asset_key=a.asset_id))
UNION ALL
SELECT '',p.media_pk,p.shortcode,p.is_carousel,
    COALESCE(a.asset_id,'missing-position:' || a.position),a.position,a.type,
    'Arquivo não identificado (metadados pendentes).','',0,p.taken_at,p.id,a.position,0
FROM feed_pending_assets a JOIN feed_posts p ON p.id=a.feed_post_id
WHERE p.profile_id=$profileId
  AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=p.profile_id
    AND x.module='feed' AND x.container_pk='' AND x.media_pk=p.media_pk
    AND (x.asset_key='' OR x.asset_key=COALESCE(a.asset_id,'missing-position:' || a.position)))
ORDER BY sort_taken DESC,sort_post DESC,sort_position,sort_asset;
""",
            "Reels" => """
SELECT '',r.media_pk,r.shortcode,0,COALESCE(a.asset_id,''),NULL,'video',a.download_error,''
FROM reels r LEFT JOIN reel_assets a ON a.reel_id=r.id
WHERE r.profile_id=$profileId
  AND (a.id IS NULL OR a.download_status IN ('pending','failed','refresh_required'))
  AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=r.profile_id
    AND x.module='reel' AND x.container_pk='' AND x.media_pk=r.media_pk AND x.asset_key='')
ORDER BY r.taken_at DESC,r.id DESC;
""",
            "Stories" => """
SELECT '',s.story_pk,NULL,0,a.asset_id,NULL,a.type,a.download_error,p.username
FROM story_assets a JOIN stories s ON s.id=a.story_id
JOIN profiles p ON p.id=s.profile_id
WHERE s.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
  AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=s.profile_id
    AND x.module='story' AND x.container_pk='' AND x.media_pk=s.story_pk
    AND (x.asset_key='' OR x.asset_key=a.asset_id))
ORDER BY s.taken_at DESC,s.id DESC,a.id;
""",
            _ => """
SELECT h.highlight_pk,i.media_pk,NULL,0,a.asset_id,i.position,a.type,a.download_error,''
FROM highlight_assets a JOIN highlight_items i ON i.id=a.highlight_item_id
JOIN highlights h ON h.id=i.highlight_id
WHERE h.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
  AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=h.profile_id
    AND x.module='highlight' AND x.container_pk=h.highlight_pk AND x.media_pk=i.media_pk
    AND (x.asset_key='' OR x.asset_key=a.asset_id))
ORDER BY h.id,i.position,i.id,a.id;
"""
        };
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        var results = new List<RemovableMediaCandidate>();
        while (reader.Read())
        {
            string containerPk = reader.GetString(0);
            string mediaPk = reader.GetString(1);
            string? shortcode = reader.IsDBNull(2) ? null : reader.GetString(2);
            // The carousel flag counts only for Feed; the other queries select a constant 0.
            bool isCarousel = request == "Feed" && reader.GetInt64(3) != 0;
            // Reels and single-item Feed posts get an empty asset key, so exclusions and retries
            // address the whole media; Stories, Highlights and carousel items use the asset id.
            string assetKey = request switch { "Reels" => "",
                "Feed" when !isCarousel => "", _ => reader.GetString(4) };
            string? failure = reader.IsDBNull(7) ? null : reader.GetString(7);
            string? subtitle = reader.GetString(8);
            // A link is built only when its parts exist. A Feed shortcode must also consist only
            // of letters, digits, '_' or '-', and Stories need the username; otherwise the URL is
            // empty.
            string? instagramUrl = request switch
            {
                "Feed" when !string.IsNullOrWhiteSpace(shortcode) && Regex.IsMatch(shortcode, "^[A-Za-z0-9_-]+$") =>
                    "https://www.instagram.com/p/" + shortcode + "/",
                "Reels" when !string.IsNullOrWhiteSpace(shortcode) =>
                    "https://www.instagram.com/reel/" + shortcode + "/",
                "Stories" when !string.IsNullOrWhiteSpace(subtitle) =>
                    $"https://www.instagram.com/stories/{subtitle}/{mediaPk}/",
                "Highlights" when !string.IsNullOrWhiteSpace(containerPk) =>
                    "https://www.instagram.com/stories/highlights/" + containerPk + "/?story_media_id=" + mediaPk,
                _ => ""
            };
            // The position is kept only for carousel items and highlights, and a null or negative
            // value becomes null. Column 9 exists only in the Feed query, and the short-circuit on
            // request keeps the other modules from reading it.
            results.Add(new RemovableMediaCandidate(request, containerPk, mediaPk, assetKey,
                shortcode, isCarousel || request == "Highlights"
                    ? reader.IsDBNull(5) || reader.GetInt32(5) < 0 ? null : reader.GetInt32(5) : null,
                reader.GetString(6), isCarousel, instagramUrl, failure, ExtractHttpStatus(failure)) with
            { CanRetry = request != "Feed" || reader.GetInt64(9) != 0 });
        }
        // Reels are grouped for the public model, aggregating only the real
        // failures of files that remain visible and pending.
        return request != "Reels" ? results : results.GroupBy(candidate => candidate.MediaPk).Select(group =>
        {
            var candidate = group.First();
            string[] failures = [.. group.Select(candidate => candidate.Failure)
                .Where(failure => !string.IsNullOrWhiteSpace(failure)).Distinct()];
            // Failures are joined with newlines, and the status is recomputed from the joined
            // text, so two different codes yield no status.
            string? failure = failures.Length == 0 ? null : string.Join(Environment.NewLine, failures);
            return candidate with { Failure = failure, HttpStatus = ExtractHttpStatus(failure) };
        }).ToArray();
    }

    /// <summary>
    /// Maps a request name to the module key stored in media_exclusions; any other name throws.
    /// </summary>
    private static string ModuleKey(string request) => request switch
    {
        "Feed" => "feed", "Reels" => "reel", "Stories" => "story",
        "Highlights" => "highlight", _ => throw new InvalidOperationException("Módulo inválido.")
    };

    /// <summary>Extracts the only complete HTTP status safely available locally.</summary>
    private static int? ExtractHttpStatus(string? failure)
    {
        if (string.IsNullOrWhiteSpace(failure)) return null;
        // Accepts the 'HTTP 404' form or a code followed by a parenthesised reason, such as '503
        // (Service Unavailable)'. Distinct collapses repeats, so two 'HTTP 403' mentions give 403,
        // while 'HTTP 403' together with '500 (x)' gives null.
        int[] statuses = [.. Regex.Matches(failure,
            @"\bHTTP\s+([1-5]\d{2})\b|(?<!\w)([1-5]\d{2})\s+\([^\)\r\n]*\)",
            RegexOptions.IgnoreCase)
            .Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value)
            .Select(int.Parse).Distinct()];
        return statuses.Length == 1 ? statuses[0] : null;
    }
}
