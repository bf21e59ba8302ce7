/*
 * Builds the profile list the UI shows from a single SQLite query, either for every monitored
 * profile or for one profile id. List and GetById both go through Read. Read opens a new
 * connection for each call and binds the id filter and the current Unix time. It then calls the
 * optional callback and maps each row with ReadProfile. ProfileSql works out, per profile, item
 * totals, downloaded counts, the latest activity and download times, and a JSON array of
 * duplicate-skip groups. The column ordinals in ReadProfile depend on the exact order of the final
 * SELECT list.
 */
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

/// <summary>
/// Reads UI-owned profile projections without changing the SQLite connection policy.
/// </summary>
public sealed class ProfileUiReadRepository
{
    /// <summary>
    /// Passed to DatabaseConnection.Open on every read, so no connection is kept between calls.
    /// </summary>
    private readonly string databasePath;
    /// <summary>
    /// Runs once per query, just before execution. The no-op default means Read never has to check
    /// for null.
    /// </summary>
    private readonly Action commandExecuted;

    public ProfileUiReadRepository(string databasePath, Action? commandExecuted = null)
    {
        this.databasePath = databasePath;
        this.commandExecuted = commandExecuted ?? (() => { });
    }

    /// <summary>
    /// A null filter returns every monitored profile, ordered by folder_id, sort_order and then id.
    /// </summary>
    public IReadOnlyList<ProfileUiDto> List() => Read(null);

    /// <summary>
    /// Returns null when the id is not a monitored profile. SingleOrDefault would throw if the
    /// query ever returned more than one row for the id.
    /// </summary>
    public ProfileUiDto? GetById(long profileId) => Read(profileId).SingleOrDefault();

    /// <summary>
    /// A null profileId makes the SQL condition `$profileId IS NULL` true, so no id filter applies.
    /// A value limits every CTE to that one profile.
    /// </summary>
    private IReadOnlyList<ProfileUiDto> Read(long? profileId)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = ProfileSql;
        // Casting to object? boxes a null long? as null, so ?? can replace it with DBNull.Value.
        // The cast is needed because long? and DBNull share no common type.
        command.Parameters.AddWithValue("$profileId", (object?)profileId ?? DBNull.Value);
        // Unix seconds. story_counts keeps only stories whose expiring_at is later than this, so
        // the comparison assumes expiring_at uses the same unit.
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        // Fires before ExecuteReader, so it still runs when execution then throws.
        commandExecuted();
        using var reader = command.ExecuteReader();
        var profiles = new List<ProfileUiDto>();
        // Rows arrive in the SQL ORDER BY order. The list is empty when no monitored profile
        // matches.
        while (reader.Read())
            profiles.Add(ReadProfile(reader));
        return profiles;
    }

/// <summary>
/// Reads by ordinal in the SELECT order: 0–12 are profile columns, 13–16 are totals, 17–20 are
/// downloaded counts, 21 is last activity, 22 is last download, 23–24 are created/updated, and 25
/// is the duplicates JSON. Column 12 is read further down but still maps to error_acknowledged_at.
/// </summary>
private static ProfileUiDto ReadProfile(SqliteDataReader reader)
{
    var avatarCacheKey = reader.IsDBNull(5) ? null : reader.GetString(5);
    var profileId = reader.GetInt64(0);
    // A null instagram_pk becomes an empty string, not null.
    var instagramPk = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
    var username = reader.GetString(2);
    long? folderId = reader.IsDBNull(3) ? null : reader.GetInt64(3);
    var sortOrder = reader.GetInt32(4);
    var rawAvatarCacheKey = avatarCacheKey;
    // A null or whitespace key gives no path. Otherwise the key is percent-escaped, so "a b/c"
    // becomes ".../a%20b%2Fc".
    var avatarPath = string.IsNullOrWhiteSpace(avatarCacheKey) ? null : "https://avatar-cache.local/" + Uri.EscapeDataString(avatarCacheKey);
    // Reads the identity_verified column. Any non-zero integer counts as true.
    var previewVerified = reader.GetInt64(6) != 0;
    var previousUsername = reader.IsDBNull(7) ? null : reader.GetString(7);
    // Three states: null when is_private is unknown, otherwise non-zero means true.
    bool? isPrivate = reader.IsDBNull(8) ? null : reader.GetInt64(8) != 0;
    var profileStatus = reader.GetString(9);
    var lastUpdated = reader.IsDBNull(10) ? null : reader.GetString(10);
    var lastErrorCode = reader.IsDBNull(11) ? null : reader.GetString(11);
    // The COALESCE calls in the SQL make ordinals 13–20 non-null, so they can be read without a
    // null check.
    var feedTotal = reader.GetInt32(13);
    var reelTotal = reader.GetInt32(14);
    // Counts only stories that have not expired and whose story_pk appears in the staged media of
    // the most recent 'Validated' Stories run. That run must have an empty container_pk, and "most
    // recent" means highest rowid.
    var storyTotal = reader.GetInt32(15);
    // Counts distinct media_pk across all of a profile's highlights, so an item that appears in
    // two highlights counts once.
    var highlightTotal = reader.GetInt32(16);
    // Each downloaded count adds two parts. The first is the distinct legacy history identities
    // marked downloaded for that module. The second is current assets with status 'downloaded'
    // whose type:pk identity is not already in legacy history. For example, 3 legacy feed
    // identities plus 5 downloaded feed assets, 2 of which match history, gives 3 + 3 = 6.
    var feedDownloaded = reader.GetInt32(17);
    // For feed assets, the text before the first ':' in asset_id is stripped before matching. A
    // carousel video also matches history 'video:' plus the post media_pk.
    var reelDownloaded = reader.GetInt32(18);
    var storyDownloaded = reader.GetInt32(19);
    var highlightDownloaded = reader.GetInt32(20);
    // The latest taken_at across feed posts, reels, stories and highlight items, read as an
    // integer. It is null when the profile has none of these.
    long? lastActivity = reader.IsDBNull(21) ? null : reader.GetInt64(21);
    // The latest downloaded_at across all four asset tables, read as text. It is null when no
    // asset has a download time.
    var lastDownload = reader.IsDBNull(22) ? null : reader.GetString(22);
    var createdAt = reader.GetString(23);
    var updatedAt = reader.GetString(24);
    var errorAcknowledgedAt = reader.IsDBNull(12) ? null : reader.GetString(12);
    // json_group_array yields "[]" when there are no rows, so GetString gets a value. The ??
    // covers a literal JSON null. The keys Module, SourceModule, SourceUsername and Count come
    // from json_object.
    var duplicateDownloads = System.Text.Json.JsonSerializer.Deserialize<ProfileDuplicateUiDto[]>(reader.GetString(25))
        ?? Array.Empty<ProfileDuplicateUiDto>();
    return new ProfileUiDto(profileId, instagramPk, username, folderId, sortOrder, rawAvatarCacheKey, avatarPath,
        previewVerified, previousUsername, isPrivate, profileStatus, lastUpdated, lastErrorCode, feedTotal, reelTotal,
        storyTotal, highlightTotal, feedDownloaded, reelDownloaded, storyDownloaded, highlightDownloaded, lastActivity,
        lastDownload, createdAt, updatedAt, errorAcknowledgedAt) { DuplicateDownloads = duplicateDownloads };
}

/// <summary>
/// Every CTE joins target_profiles before grouping, so only monitored profiles that pass the id
/// filter are aggregated. A profile with no rows in a CTE still appears through the LEFT JOINs and
/// gets 0 from COALESCE. The duplicates subquery groups this profile's central_media_skips by
/// skipped module, origin module and origin profile. Its source_username is null when the origin is
/// the same profile. Otherwise it uses the owner's current username, falling back to the username
/// stored on the origin row.
/// </summary>
private const string ProfileSql = """
WITH target_profiles AS (
    SELECT *
    FROM profiles
    WHERE is_monitored = 1
      AND ($profileId IS NULL OR id = $profileId)
),
feed_counts AS (
    SELECT p.profile_id, COUNT(*) AS item_count
    FROM feed_posts p
    JOIN target_profiles target ON target.id = p.profile_id
    GROUP BY p.profile_id
),
reel_counts AS (
    SELECT r.profile_id, COUNT(*) AS item_count
    FROM reels r
    JOIN target_profiles target ON target.id = r.profile_id
    GROUP BY r.profile_id
),
story_counts AS (
    SELECT story.profile_id, COUNT(*) AS item_count
    FROM stories story
    JOIN target_profiles target ON target.id = story.profile_id
    WHERE story.expiring_at > $now
      AND story.story_pk IN (
          SELECT media_pk FROM media_history_staged WHERE run_id = (
              SELECT run_id FROM media_history_runs
              WHERE profile_id = story.profile_id AND module = 'Stories' AND container_pk = ''
                AND status = 'Validated'
              ORDER BY rowid DESC LIMIT 1))
    GROUP BY story.profile_id
),
highlight_counts AS (
    SELECT h.profile_id, COUNT(DISTINCT i.media_pk) AS item_count
    FROM highlights h
    JOIN target_profiles target ON target.id = h.profile_id
    JOIN highlight_items i ON i.highlight_id = h.id
    GROUP BY h.profile_id
),
legacy_downloads AS (
    SELECT history.profile_id,
           COUNT(DISTINCT CASE WHEN history.module = 'feed' AND history.was_downloaded = 1
                               THEN history.asset_identity END) AS feed_count,
           COUNT(DISTINCT CASE WHEN history.module = 'reel' AND history.was_downloaded = 1
                               THEN history.asset_identity END) AS reel_count,
           COUNT(DISTINCT CASE WHEN history.module = 'story' AND history.was_downloaded = 1
                               THEN history.asset_identity END) AS story_count,
           COUNT(DISTINCT CASE WHEN history.module = 'highlight' AND history.was_downloaded = 1
                               THEN history.asset_identity END) AS highlight_count
    FROM legacy_media_history history
    JOIN target_profiles target ON target.id = history.profile_id
    WHERE history.asset_identity IS NOT NULL
    GROUP BY history.profile_id
),
feed_downloads AS (
    SELECT p.profile_id, COUNT(*) AS item_count
    FROM feed_assets asset
    JOIN feed_posts p ON p.id = asset.feed_post_id
    JOIN target_profiles target ON target.id = p.profile_id
    WHERE asset.download_status = 'downloaded'
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history history
          WHERE history.profile_id = p.profile_id
            AND history.module = 'feed'
            AND history.was_downloaded = 1
            AND (
                history.asset_identity = asset.type || ':' ||
                    CASE WHEN instr(asset.asset_id, ':') > 0
                         THEN substr(asset.asset_id, instr(asset.asset_id, ':') + 1)
                         ELSE asset.asset_id END
                OR (p.is_carousel = 1 AND asset.type = 'video'
                    AND history.asset_identity = 'video:' || p.media_pk)
            ))
    GROUP BY p.profile_id
),
reel_downloads AS (
    SELECT r.profile_id, COUNT(*) AS item_count
    FROM reel_assets asset
    JOIN reels r ON r.id = asset.reel_id
    JOIN target_profiles target ON target.id = r.profile_id
    WHERE asset.download_status = 'downloaded'
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history history
          WHERE history.profile_id = r.profile_id
            AND history.module = 'reel'
            AND history.was_downloaded = 1
            AND history.asset_identity = asset.type || ':' || r.media_pk)
    GROUP BY r.profile_id
),
story_downloads AS (
    SELECT story.profile_id, COUNT(*) AS item_count
    FROM story_assets asset
    JOIN stories story ON story.id = asset.story_id
    JOIN target_profiles target ON target.id = story.profile_id
    WHERE asset.download_status = 'downloaded'
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history history
          WHERE history.profile_id = story.profile_id
            AND history.module = 'story'
            AND history.was_downloaded = 1
            AND history.asset_identity = asset.type || ':' || story.story_pk)
    GROUP BY story.profile_id
),
highlight_downloads AS (
    SELECT highlight.profile_id, COUNT(*) AS item_count
    FROM highlight_assets asset
    JOIN highlight_items item ON item.id = asset.highlight_item_id
    JOIN highlights highlight ON highlight.id = item.highlight_id
    JOIN target_profiles target ON target.id = highlight.profile_id
    WHERE asset.download_status = 'downloaded'
      AND NOT EXISTS (
          SELECT 1 FROM legacy_media_history history
          WHERE history.profile_id = highlight.profile_id
            AND history.module = 'highlight'
            AND history.was_downloaded = 1
            AND history.asset_identity = asset.type || ':' || item.media_pk)
    GROUP BY highlight.profile_id
),
activity_values AS (
    SELECT post.profile_id, post.taken_at
    FROM feed_posts post JOIN target_profiles target ON target.id = post.profile_id
    UNION ALL
    SELECT reel.profile_id, reel.taken_at
    FROM reels reel JOIN target_profiles target ON target.id = reel.profile_id
    UNION ALL
    SELECT story.profile_id, story.taken_at
    FROM stories story JOIN target_profiles target ON target.id = story.profile_id
    UNION ALL
    SELECT highlight.profile_id, item.taken_at
    FROM highlight_items item
    JOIN highlights highlight ON highlight.id = item.highlight_id
    JOIN target_profiles target ON target.id = highlight.profile_id
),
last_activity AS (
    SELECT profile_id, MAX(taken_at) AS taken_at
    FROM activity_values
    GROUP BY profile_id
),
download_values AS (
    SELECT post.profile_id, asset.downloaded_at
    FROM feed_assets asset
    JOIN feed_posts post ON post.id = asset.feed_post_id
    JOIN target_profiles target ON target.id = post.profile_id
    WHERE asset.downloaded_at IS NOT NULL
    UNION ALL
    SELECT reel.profile_id, asset.downloaded_at
    FROM reel_assets asset
    JOIN reels reel ON reel.id = asset.reel_id
    JOIN target_profiles target ON target.id = reel.profile_id
    WHERE asset.downloaded_at IS NOT NULL
    UNION ALL
    SELECT story.profile_id, asset.downloaded_at
    FROM story_assets asset
    JOIN stories story ON story.id = asset.story_id
    JOIN target_profiles target ON target.id = story.profile_id
    WHERE asset.downloaded_at IS NOT NULL
    UNION ALL
    SELECT highlight.profile_id, asset.downloaded_at
    FROM highlight_assets asset
    JOIN highlight_items item ON item.id = asset.highlight_item_id
    JOIN highlights highlight ON highlight.id = item.highlight_id
    JOIN target_profiles target ON target.id = highlight.profile_id
    WHERE asset.downloaded_at IS NOT NULL
),
last_download AS (
    SELECT profile_id, MAX(downloaded_at) AS downloaded_at
    FROM download_values
    GROUP BY profile_id
)
SELECT profile.id, profile.instagram_pk, profile.username, profile.folder_id,
       profile.sort_order, profile.avatar_cache_key, profile.identity_verified,
       profile.previous_username, profile.is_private, profile.profile_status,
       profile.last_updated_at, profile.last_error_code, profile.error_acknowledged_at,
       COALESCE(feed.item_count, 0), COALESCE(reel.item_count, 0),
       COALESCE(story.item_count, 0), COALESCE(highlight.item_count, 0),
       COALESCE(legacy.feed_count, 0) + COALESCE(feed_download.item_count, 0),
       COALESCE(legacy.reel_count, 0) + COALESCE(reel_download.item_count, 0),
       COALESCE(legacy.story_count, 0) + COALESCE(story_download.item_count, 0),
       COALESCE(legacy.highlight_count, 0) + COALESCE(highlight_download.item_count, 0),
       activity.taken_at, downloaded.downloaded_at,
       profile.created_at, profile.updated_at,
       (
           SELECT json_group_array(json_object('Module',module,'SourceModule',source_module,
                                              'SourceUsername',source_username,'Count',item_count))
           FROM (
               SELECT skip.module, origin.module AS source_module,
                      CASE WHEN origin.profile_id<>profile.id THEN COALESCE(owner.username,origin.username) END AS source_username,
                      COUNT(DISTINCT skip.media_pk) AS item_count
               FROM central_media_skips skip
               JOIN central_media_downloads origin ON origin.media_pk=skip.media_pk
               LEFT JOIN profiles owner ON owner.id=origin.profile_id
               WHERE skip.profile_id=profile.id
               GROUP BY skip.module,origin.module,origin.profile_id,source_username
               ORDER BY skip.module,origin.module,source_username
           )
       )
FROM target_profiles profile
LEFT JOIN feed_counts feed ON feed.profile_id = profile.id
LEFT JOIN reel_counts reel ON reel.profile_id = profile.id
LEFT JOIN story_counts story ON story.profile_id = profile.id
LEFT JOIN highlight_counts highlight ON highlight.profile_id = profile.id
LEFT JOIN legacy_downloads legacy ON legacy.profile_id = profile.id
LEFT JOIN feed_downloads feed_download ON feed_download.profile_id = profile.id
LEFT JOIN reel_downloads reel_download ON reel_download.profile_id = profile.id
LEFT JOIN story_downloads story_download ON story_download.profile_id = profile.id
LEFT JOIN highlight_downloads highlight_download ON highlight_download.profile_id = profile.id
LEFT JOIN last_activity activity ON activity.profile_id = profile.id
LEFT JOIN last_download downloaded ON downloaded.profile_id = profile.id
ORDER BY profile.folder_id, profile.sort_order, profile.id;
""";
}
