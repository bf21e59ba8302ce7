/*
 * Stores and queries monitored profiles in a SQLite database. Each public method opens its own
 * connection through DatabaseConnection.Open. Multi-step writes run in one transaction, and the
 * private static helpers receive that connection and transaction so they see uncommitted rows.
 * Creation paths first pass a license check, then normalize the username and Instagram PK, compute
 * the next sort order inside the target folder, and turn SQLite constraint failures into
 * user-facing InvalidOperationException messages. Removal is soft (is_monitored = 0) for profiles
 * with any history and physical otherwise, and a soft-removed row can later be restored instead of
 * reinserted. The status and last_error_code columns are recomputed from execution errors and
 * unresolved media downloads by the clear and reconcile methods.
 */
using sytaRex.Application;
using sytaRex.Core;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

/// <summary>
/// Keeps no connection between calls, only a path and a license guard. Every call therefore reads
/// what earlier calls committed, and the sole shared state is the database file.
/// </summary>
public sealed class ProfileRepository
{
    /// <summary>
    /// Passed to DatabaseConnection.Open on every call and to each ProfileNewMovementsRepository
    /// built here. It is assigned only in the constructor.
    /// </summary>
    private string _databasePath;
    private readonly ILicenseGuard _licenseGuard;

    public ProfileRepository(string databasePath, ILicenseGuard? licenseGuard = null)
    {
        _databasePath = databasePath;
        // A null guard is replaced by UnavailableLicenseGuard.Instance, so _licenseGuard is never
        // null and every Demand below has a guard to call.
        _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
    }

    /// <summary>
    /// Runs two checks. First it calls the guard's own Demand for Enrollment with the PK. Then,
    /// only when the plan is exactly "Trial", it requires a PK that is non-blank, made only of the
    /// characters '0' to '9', and ordinally equal to Status.TrialProfilePk. Otherwise it throws
    /// LicenseAuthorizationException with code trial_profile_verification_required. Example on
    /// trial with TrialProfilePk "123": "123" passes, while " 123", "0123" and null all throw.
    /// Other plans rely only on Demand.
    /// </summary>
    private void DemandEnrollment(string? profilePk)
    {
        _licenseGuard.Demand(LicensedOperation.Enrollment, profilePk);
        if (_licenseGuard.Status.Plan == "Trial" &&
            (string.IsNullOrWhiteSpace(profilePk) ||
             profilePk.Any(c => c is < '0' or > '9') ||
             !string.Equals(profilePk, _licenseGuard.Status.TrialProfilePk, StringComparison.Ordinal)))
            throw new LicenseAuthorizationException("trial_profile_verification_required");
    }

    public BatchProfileCreateResult CreatePendingBatch(
        IEnumerable<string> usernames,
        long? folderId,
        string? newFolderName)
    {
	        // Folder access is demanded before enrollment. DemandEnrollment(null) always throws
	        // under the "Trial" plan because a null PK fails its blank check, so batch creation is
	        // refused there before any database work.
	        _licenseGuard.Demand(LicensedOperation.FolderAccess);
	        DemandEnrollment(null);
        // Normalizing before the connection opens means an input with only blank or "@" entries
        // throws without touching the database.
        var normalized = NormalizeBatchUsernames(usernames);
        if (normalized.Usernames.Count == 0)
            throw new InvalidOperationException("Informe pelo menos um username.");

        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();

        // The folder is resolved inside the same transaction, so a folder created from
        // newFolderName is rolled back if any later insert or restore throws.
        var targetFolderId = ResolveBatchFolder(
            connection,
            transaction,
            folderId,
            newFolderName);
        // Case-insensitive set of batch usernames that are already monitored. It is filled from
        // the database spelling but looked up through OrdinalIgnoreCase.
        var existing = GetExistingUsernames(
            connection,
            transaction,
            normalized.Usernames);
        // One round-trip ("O") UTC timestamp is shared by every row inserted in this batch.
        var now = DateTimeOffset.UtcNow.ToString("O");
        // Computed once and then advanced locally, so batch rows get consecutive values after the
        // folder's current maximum. Example: if the folder's highest monitored sort_order is 4,
        // the rows get 5, 6, 7 in input order.
        var sortOrder = GetNextSortOrder(
            connection,
            transaction,
            targetFolderId);

	        var added = 0;
	        foreach (var username in normalized.Usernames)
	        {
	            // Monitored names, in any letter case, are skipped and counted in the skipped
	            // total.
	            if (existing.Contains(username)) continue;
	            // A soft-removed row with this username is re-monitored instead of getting a new
	            // row. The restore asks the database for its own next sort order, which already
	            // counts rows written earlier in this transaction and so equals the local counter;
	            // the increment keeps both in step. A license refusal inside the restore throws
	            // and rolls back the whole batch.
	            if (TryRestoreRemoved(connection, transaction, username, targetFolderId, null) is not null)
	            {
	                sortOrder++;
	                added++;
	                continue;
	            }

	            using var command = connection.CreateCommand();
	            command.Transaction = transaction;
	            // New rows have no PK, identity_verified 0 and status 'unresolved'.
	            // ApplySuccessfulUpdate later fills in their identity through its unverified
	            // branch.
	            command.CommandText = """
                INSERT INTO profiles (
                    instagram_pk, username, folder_id, sort_order,
                    avatar_cache_key, created_at, updated_at,
                    identity_verified, profile_status
                ) VALUES (
                    NULL, $username, $folderId, $sortOrder,
                    NULL, $now, $now, 0, 'unresolved'
                );
                """;
            command.Parameters.AddWithValue("$username", username);
            command.Parameters.AddWithValue(
                "$folderId",
                targetFolderId ?? (object)DBNull.Value);
            // Post-increment binds the current value and advances the counter for the next row.
            command.Parameters.AddWithValue("$sortOrder", sortOrder++);
            command.Parameters.AddWithValue("$now", now);
            command.ExecuteNonQuery();
            // The new name is added to the set so the set keeps listing every name monitored in
            // this transaction.
            existing.Add(username);
            added++;
	        }

        // Nothing is committed until every row is written. An exception before this point leaves
        // the transaction uncommitted, and disposing it rolls the batch back.
        transaction.Commit();
        // The skipped count is NonEmptyCount minus added, so duplicates inside the input count as
        // skipped.
        return new BatchProfileCreateResult(
            added,
            normalized.NonEmptyCount - added,
            targetFolderId);
    }

    /// <summary>
    /// Returns downloaded-asset counts per module, in order feed, reel, story, highlight. Each
    /// count adds two parts: the distinct legacy asset identities marked downloaded, and the
    /// current assets with download_status 'downloaded' that have no matching legacy record. An
    /// asset known both ways is therefore counted once.
    /// </summary>
    public ProfileDownloadCounts GetDownloadCounts(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        // Legacy identities are "type:" plus a key. For feed, the key is asset_id with everything
        // up to its first colon removed: type "image" with asset_id "12:34" matches "image:34",
        // and asset_id "34" also matches "image:34". A carousel video also matches "video:" plus
        // the post media_pk. Reels use the reel media_pk, stories the story_pk, and highlights the
        // item media_pk.
        command.CommandText = """
        SELECT
            (SELECT COUNT(DISTINCT asset_identity)
             FROM legacy_media_history
             WHERE profile_id = $profileId AND module = 'feed'
               AND was_downloaded = 1 AND asset_identity IS NOT NULL)
            + (SELECT COUNT(*)
             FROM feed_assets a
             JOIN feed_posts p ON p.id = a.feed_post_id
             WHERE p.profile_id = $profileId AND a.download_status = 'downloaded'
               AND NOT EXISTS (
                   SELECT 1 FROM legacy_media_history lh
                   WHERE lh.profile_id = p.profile_id AND lh.module = 'feed'
                     AND lh.was_downloaded = 1
                     AND (
                         lh.asset_identity = a.type || ':' ||
                             CASE WHEN instr(a.asset_id, ':') > 0
                                  THEN substr(a.asset_id, instr(a.asset_id, ':') + 1)
                                  ELSE a.asset_id END
                         OR (
                             p.is_carousel = 1
                             AND a.type = 'video'
                             AND lh.asset_identity = 'video:' || p.media_pk
                         )
                     ))),
            (SELECT COUNT(DISTINCT asset_identity)
             FROM legacy_media_history
             WHERE profile_id = $profileId AND module = 'reel'
               AND was_downloaded = 1 AND asset_identity IS NOT NULL)
            + (SELECT COUNT(*)
             FROM reel_assets a
             JOIN reels r ON r.id = a.reel_id
             WHERE r.profile_id = $profileId AND a.download_status = 'downloaded'
               AND NOT EXISTS (
                   SELECT 1 FROM legacy_media_history lh
                   WHERE lh.profile_id = r.profile_id AND lh.module = 'reel'
                     AND lh.was_downloaded = 1
                     AND lh.asset_identity = a.type || ':' || r.media_pk)),
            (SELECT COUNT(DISTINCT asset_identity)
             FROM legacy_media_history
             WHERE profile_id = $profileId AND module = 'story'
               AND was_downloaded = 1 AND asset_identity IS NOT NULL)
            + (SELECT COUNT(*)
             FROM story_assets a
             JOIN stories s ON s.id = a.story_id
             WHERE s.profile_id = $profileId AND a.download_status = 'downloaded'
               AND NOT EXISTS (
                   SELECT 1 FROM legacy_media_history lh
                   WHERE lh.profile_id = s.profile_id AND lh.module = 'story'
                     AND lh.was_downloaded = 1
                     AND lh.asset_identity = a.type || ':' || s.story_pk)),
            (SELECT COUNT(DISTINCT asset_identity)
             FROM legacy_media_history
             WHERE profile_id = $profileId AND module = 'highlight'
               AND was_downloaded = 1 AND asset_identity IS NOT NULL)
            + (SELECT COUNT(*)
             FROM highlight_assets a
             JOIN highlight_items i ON i.id = a.highlight_item_id
             JOIN highlights h ON h.id = i.highlight_id
             WHERE h.profile_id = $profileId AND a.download_status = 'downloaded'
               AND NOT EXISTS (
                   SELECT 1 FROM legacy_media_history lh
                   WHERE lh.profile_id = h.profile_id AND lh.module = 'highlight'
                     AND lh.was_downloaded = 1
                     AND lh.asset_identity = a.type || ':' || i.media_pk));
        """;
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        // A SELECT of scalar subqueries with no FROM always returns exactly one row. Each COUNT is
        // 0 when nothing matches, so all four columns are non-null integers.
        reader.Read();
        return new ProfileDownloadCounts(
            reader.GetInt32(0),
            reader.GetInt32(1),
            reader.GetInt32(2),
            reader.GetInt32(3));
    }

    /// <summary>
    /// Returns monitored profiles only, ordered by folder, then sort_order, then id. SQLite sorts
    /// NULL before other values in ascending order, so root-level profiles (folder_id NULL) come
    /// first.
    /// </summary>
    public IReadOnlyList<Profile> List()
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        // This column order must match the indexes 0 to 14 that ReadProfile reads. The other
        // profile queries here use the same list.
        command.CommandText = """
SELECT id, instagram_pk, username, folder_id, sort_order,
       avatar_cache_key, created_at, updated_at,
       identity_verified, previous_username, is_private,
       profile_status, avatar_url, last_updated_at, last_error_code
FROM profiles
WHERE is_monitored = 1
ORDER BY folder_id, sort_order, id;
""";

        using var reader = command.ExecuteReader();
        var profiles = new List<Profile>();
        while (reader.Read())
            profiles.Add(ReadProfile(reader));

        return profiles;
    }

    /// <summary>
    /// Reads one monitored profile without duplicating the list query’s column
    /// mapping. Returns null when the profile was removed before this snapshot.
    /// </summary>
    public Profile? GetById(long id)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        // The is_monitored = 1 filter makes a soft-removed row return null just like a missing id.
        command.CommandText = """
SELECT id, instagram_pk, username, folder_id, sort_order,
       avatar_cache_key, created_at, updated_at,
       identity_verified, previous_username, is_private,
       profile_status, avatar_url, last_updated_at, last_error_code
FROM profiles
WHERE id = $id AND is_monitored = 1;
""";
        command.Parameters.AddWithValue("$id", id);
        using var reader = command.ExecuteReader();
        return reader.Read() ? ReadProfile(reader) : null;
    }

    /// <summary>
    /// Unlike GetById, this query has no is_monitored filter, so a soft-removed profile is found
    /// too. The PK is trimmed and then compared with plain, case-sensitive equality.
    /// </summary>
    public Profile? FindByInstagramPk(string instagramPk)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT id, instagram_pk, username, folder_id, sort_order,
       avatar_cache_key, created_at, updated_at,
       identity_verified, previous_username, is_private,
       profile_status, avatar_url, last_updated_at, last_error_code
FROM profiles
WHERE instagram_pk = $instagramPk;
""";
        command.Parameters.AddWithValue("$instagramPk", instagramPk.Trim());
        using var reader = command.ExecuteReader();
        return reader.Read() ? ReadProfile(reader) : null;
    }

    /// <summary>
    /// Finds one profile by username, compared case-insensitively through COLLATE NOCASE. With
    /// monitoredOnly false, a monitored row is preferred over removed ones, and ties go to the
    /// lowest id.
    /// </summary>
    public Profile? FindByUsername(
        string username,
        bool monitoredOnly = false)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
SELECT id, instagram_pk, username, folder_id, sort_order,
       avatar_cache_key, created_at, updated_at,
       identity_verified, previous_username, is_private,
       profile_status, avatar_url, last_updated_at, last_error_code
FROM profiles
WHERE username = $username COLLATE NOCASE
  AND ($monitoredOnly = 0 OR is_monitored = 1)
ORDER BY is_monitored DESC, id
LIMIT 1;
""";
        // Trims first and then drops every leading '@'. For example, " @@ana " becomes "ana"
        // before matching.
        command.Parameters.AddWithValue("$username", username.Trim().TrimStart('@'));
        // The bool is bound as an integer 0 or 1, which the "$monitoredOnly = 0" test relies on.
        command.Parameters.AddWithValue("$monitoredOnly", monitoredOnly);
        using var reader = command.ExecuteReader();
        return reader.Read() ? ReadProfile(reader) : null;
    }

    /// <summary>
    /// Runs the private overload in its own transaction and commits. It returns the restored
    /// profile, or null when no removed row matches or the match is already monitored.
    /// </summary>
    internal Profile? TryRestoreRemoved(
        string username,
        long? folderId,
        string? instagramPk = null)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        var restored = TryRestoreRemoved(
            connection,
            transaction,
            username,
            folderId,
            instagramPk);
        transaction.Commit();
        return restored;
    }

    /// <summary>
    /// Looks up by PK when one is given, otherwise by username case-insensitively. Monitored
    /// matches sort first, so any monitored match makes the method return null, and only a removed
    /// row is restored. Example: username "Ana" with a single removed row "ana" (id 7) moves row 7
    /// back into folderId at the folder's next sort order and returns it.
    /// </summary>
    private Profile? TryRestoreRemoved(
        SqliteConnection connection,
        SqliteTransaction transaction,
        string username,
        long? folderId,
        string? instagramPk)
    {
        using var find = connection.CreateCommand();
        find.Transaction = transaction;
        find.CommandText = """
SELECT id, instagram_pk, is_monitored FROM profiles
WHERE ($pk IS NOT NULL AND instagram_pk = $pk)
   OR ($pk IS NULL AND username = $username COLLATE NOCASE)
ORDER BY is_monitored DESC, id
LIMIT 1;
""";
        find.Parameters.AddWithValue(
            "$pk",
            instagramPk ?? (object)DBNull.Value);
        find.Parameters.AddWithValue("$username", username);
        using var reader = find.ExecuteReader();
        // Column 2 is is_monitored. A true value means the matching profile is already active, so
        // nothing is restored.
        if (!reader.Read() || reader.GetBoolean(2)) return null;
        var id = reader.GetInt64(0);
        var pk = reader.IsDBNull(1) ? null : reader.GetString(1);
        // The reader is closed once id and PK are read, so the following license check, sort-order
        // query and UPDATE run with no reader open on this connection.
        reader.Close();
        // The license check uses the PK stored on the row, not the caller's value. A removed
        // unresolved row (NULL PK) therefore fails under Trial. The check comes before any write,
        // so a refusal changes nothing.
        DemandEnrollment(pk);
        using var update = connection.CreateCommand();
        update.Transaction = transaction;
        update.CommandText = """
UPDATE profiles
SET is_monitored = 1, folder_id = $folderId, sort_order = $sortOrder, updated_at = $now
WHERE id = $id;
""";
        update.Parameters.AddWithValue("$folderId", folderId ?? (object)DBNull.Value);
        // The next sort order is computed while the row is still unmonitored, so the row does not
        // count itself in the folder maximum.
        update.Parameters.AddWithValue(
            "$sortOrder",
            GetNextSortOrder(connection, transaction, folderId));
        update.Parameters.AddWithValue(
            "$now",
            DateTimeOffset.UtcNow.ToString("O"));
        update.Parameters.AddWithValue("$id", id);
        update.ExecuteNonQuery();
        // Reading through the same transaction returns the just-updated row before it is
        // committed.
        return GetById(connection, transaction, id);
    }

    /// <summary>
    /// Inserts a profile with a known PK. Only a single leading '@' is removed from the username
    /// and no trimming is done, unlike NormalizeUsername.
    /// </summary>
    public Profile Create(
        string username,
        string instagramPk,
        long? folderId)
    {
        // The license check sees the raw instagramPk, before it is trimmed two lines later.
        DemandEnrollment(instagramPk);
        var normalizedUsername = username.StartsWith('@')
            ? username[1..]
            : username;
        if (string.IsNullOrWhiteSpace(normalizedUsername))
            throw new InvalidOperationException("Informe o username.");

        var normalizedPk = instagramPk.Trim();
        if (string.IsNullOrWhiteSpace(normalizedPk))
            throw new InvalidOperationException("Informe o Instagram PK.");

        var now = DateTimeOffset.UtcNow.ToString("O");

        try
        {
            using var connection = DatabaseConnection.Open(_databasePath);
            using var command = connection.CreateCommand();

            // The sort order is computed inside the INSERT as one more than the folder's highest
            // monitored value. IS makes a NULL folder match other NULL folders (root). An empty
            // folder gives COALESCE(NULL, -1) + 1 = 0. RETURNING supplies the new id and sort
            // order in the same statement.
            command.CommandText = """
INSERT INTO profiles (
    instagram_pk, username, folder_id, sort_order,
    avatar_cache_key, created_at, updated_at
)
VALUES (
    $instagramPk,
    $username,
    $folderId,
    (SELECT COALESCE(MAX(sort_order), -1) + 1
     FROM profiles
     WHERE folder_id IS $folderId AND is_monitored = 1),
    NULL,
    $now,
    $now
)
RETURNING id, sort_order;
""";

            command.Parameters.AddWithValue("$instagramPk", normalizedPk);
            command.Parameters.AddWithValue(
                "$username",
                normalizedUsername);
            command.Parameters.AddWithValue(
                "$folderId",
                folderId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$now", now);

            using var reader = command.ExecuteReader();
            reader.Read();

            // The result is built from the inputs and the two returned columns instead of being
            // read back. Fields not in the INSERT (verification, status) are set here in code.
            return new Profile(
                Id: reader.GetInt64(0),
                InstagramPk: normalizedPk,
                Username: normalizedUsername,
                FolderId: folderId,
                SortOrder: reader.GetInt32(1),
                AvatarCacheKey: null,
                CreatedAt: now,
                UpdatedAt: now,
                IdentityVerified: false,
                PreviousUsername: null,
                IsPrivate: null,
                ProfileStatus: "unresolved",
                AvatarUrl: null,
                LastUpdatedAt: null,
                LastErrorCode: null);
        }
        catch (SqliteException exception)
            when (exception.SqliteErrorCode == 19)
        {
            // SQLite error code 19 is the constraint-violation code, and every such failure of
            // this INSERT is reported as a duplicate Instagram PK.
            throw new InvalidOperationException(
                "Já existe um perfil com este Instagram PK.",
                exception);
        }
    }

    /// <summary>
    /// Inserts an already verified profile and its initial download choices in one transaction. A
    /// private account without content access gets status "private" and error "profile_private";
    /// every other combination gets "ready" with no error. Example: isPrivate true with
    /// canAccessContent true is "ready"; isPrivate true with canAccessContent false is "private".
    /// </summary>
    public Profile CreateVerified(
        string username,
        string instagramPk,
        long? folderId,
        bool isPrivate,
        string? avatarUrl,
        string lastUpdatedAt,
        bool canAccessContent = false,
        InitialDownloadChoice? initialDownloads = null)
    {
        DemandEnrollment(instagramPk);
        var normalizedUsername = NormalizeUsername(username);
        var normalizedPk = NormalizeInstagramPk(instagramPk);
        var now = DateTimeOffset.UtcNow.ToString("O");

        try
        {
            using var connection = DatabaseConnection.Open(_databasePath);
            using var transaction = connection.BeginTransaction();
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = """
INSERT INTO profiles (
    instagram_pk, username, folder_id, sort_order,
    avatar_cache_key, created_at, updated_at,
    identity_verified, previous_username, is_private,
    profile_status, avatar_url, last_updated_at, last_error_code
)
VALUES (
    $instagramPk, $username, $folderId,
    (SELECT COALESCE(MAX(sort_order), -1) + 1
     FROM profiles WHERE folder_id IS $folderId AND is_monitored = 1),
    NULL, $now, $now,
    1, NULL, $isPrivate, $profileStatus, $avatarUrl, $lastUpdatedAt, $lastErrorCode
)
RETURNING id, sort_order;
""";
            command.Parameters.AddWithValue("$instagramPk", normalizedPk);
            command.Parameters.AddWithValue("$username", normalizedUsername);
            command.Parameters.AddWithValue(
                "$folderId",
                folderId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$now", now);
            command.Parameters.AddWithValue(
                "$isPrivate",
                isPrivate ? 1L : 0L);
            var temporarilyInaccessible = isPrivate && !canAccessContent;
            command.Parameters.AddWithValue(
                "$profileStatus",
                temporarilyInaccessible ? "private" : "ready");
            command.Parameters.AddWithValue(
                "$lastErrorCode",
                temporarilyInaccessible ? "profile_private" : DBNull.Value);
            command.Parameters.AddWithValue(
                "$avatarUrl",
                avatarUrl ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$lastUpdatedAt", lastUpdatedAt);
            using var reader = command.ExecuteReader();
            reader.Read();
            var id = reader.GetInt64(0);
            var sortOrder = reader.GetInt32(1);
            // The reader is closed before InitialProfileDownloads.Register issues its own commands
            // on this connection.
            reader.Close();
            // Registered inside the same transaction, so the profile and its initial download
            // choices commit together or not at all.
            InitialProfileDownloads.Register(
                connection,
                transaction,
                id,
                initialDownloads,
                now);
            transaction.Commit();
            return new Profile(
                Id: id,
                InstagramPk: normalizedPk,
                Username: normalizedUsername,
                FolderId: folderId,
                SortOrder: sortOrder,
                AvatarCacheKey: null,
                CreatedAt: now,
                UpdatedAt: now,
                IdentityVerified: true,
                PreviousUsername: null,
                IsPrivate: isPrivate,
                ProfileStatus: temporarilyInaccessible ? "private" : "ready",
                AvatarUrl: avatarUrl,
                LastUpdatedAt: lastUpdatedAt,
                LastErrorCode: temporarilyInaccessible ? "profile_private" : null);
        }
        catch (SqliteException exception)
            when (exception.SqliteErrorCode == 19)
        {
            throw new InvalidOperationException(
                "Este perfil já está cadastrado.",
                exception);
        }
    }

    /// <summary>
    /// Records a profile whose fetch failed. Only the error codes profile_private,
    /// profile_not_found and profile_unavailable are accepted, and they map to statuses private,
    /// not_found and unavailable. The PK is optional: identity_verified is 1 only when a PK is
    /// given. last_updated_at is set to the insert time. New-movements pending state and initial
    /// downloads are registered in the same transaction.
    /// </summary>
    public Profile CreateInaccessible(
        string username,
        string? instagramPk,
        long? folderId,
        bool isPrivate,
        string? avatarUrl,
        string errorCode,
        bool newMovementsPending,
        InitialDownloadChoice? initialDownloads = null)
    {
        // The license check runs before the error code is validated. Under Trial, a null PK is
        // refused here.
        DemandEnrollment(instagramPk);
        if (!(errorCode is "profile_private" or "profile_not_found" or "profile_unavailable"))
            throw new ArgumentException(
                "Falha não permite cadastro inacessível.",
                nameof(errorCode));
        var normalizedUsername = NormalizeUsername(username);
        var normalizedPk = instagramPk is null
            ? null
            : NormalizeInstagramPk(instagramPk);
        // Example: "profile_not_found" maps to "not_found". Any other accepted code that is
        // neither private nor not-found maps to "unavailable".
        var status = errorCode == "profile_private" ? "private" :
            errorCode == "profile_not_found" ? "not_found" : "unavailable";
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
INSERT INTO profiles(instagram_pk,username,folder_id,sort_order,created_at,updated_at,
    identity_verified,is_private,profile_status,avatar_url,last_updated_at,last_error_code)
VALUES($pk,$username,$folder,
    (SELECT COALESCE(MAX(sort_order),-1)+1 FROM profiles WHERE folder_id IS $folder AND is_monitored=1),
    $now,$now,$verified,$private,$status,$avatar,$now,$error)
RETURNING id;
""";
        command.Parameters.AddWithValue(
            "$pk",
            normalizedPk ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$username", normalizedUsername);
        command.Parameters.AddWithValue(
            "$folder",
            folderId ?? (object)DBNull.Value);
        var now = DateTimeOffset.UtcNow.ToString("O");
        command.Parameters.AddWithValue("$now", now);
        command.Parameters.AddWithValue(
            "$verified",
            normalizedPk is null ? 0L : 1L);
        command.Parameters.AddWithValue(
            "$private",
            isPrivate ? 1L : 0L);
        command.Parameters.AddWithValue("$status", status);
        command.Parameters.AddWithValue(
            "$avatar",
            avatarUrl ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$error", errorCode);
        long id;
        try
        {
            // ExecuteScalar returns the RETURNING id, which SQLite hands back as a 64-bit integer.
            id = (long)command.ExecuteScalar()!;
        }
        catch (SqliteException exception)
            when (exception.SqliteErrorCode == 19)
        {
            // Throwing here disposes the transaction uncommitted, so nothing from this call is
            // stored.
            throw new InvalidOperationException(
                "Este perfil já está cadastrado.",
                exception);
        }
        // Pending new-movements state is registered only on request, inside the same transaction
        // as the insert.
        if (newMovementsPending)
            new ProfileNewMovementsRepository(_databasePath).RegisterPending(
                connection,
                transaction,
                id);
        InitialProfileDownloads.Register(
            connection,
            transaction,
            id,
            initialDownloads,
            now);
        // The row is read back in the transaction so the result carries the stored column values.
        // The null-forgiving operator assumes the new row passes GetById's is_monitored = 1
        // filter.
        var profile = GetById(connection, transaction, id)!;
        transaction.Commit();
        return profile;
    }

    /// <summary>
    /// Builds a new movements repository on the same database path for each call.
    /// </summary>
    public bool HasPendingNewMovements(long profileId) =>
        new ProfileNewMovementsRepository(_databasePath).IsPending(profileId);

    /// <summary>
    /// Inserts a verified profile with status 'ready' whatever isPrivate is, and with no error
    /// code. It also marks a new-movements baseline as pending for this id. ApplySuccessfulUpdate
    /// completes that baseline when it is called with completedPendingBaseline.
    /// </summary>
    public Profile CreateVerifiedPendingNewMovements(
        string username,
        string instagramPk,
        long? folderId,
        bool isPrivate,
        string? avatarUrl,
        string lastUpdatedAt)
    {
        DemandEnrollment(instagramPk);
        var normalizedUsername = NormalizeUsername(username);
        var normalizedPk = NormalizeInstagramPk(instagramPk);
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
INSERT INTO profiles(instagram_pk, username, folder_id, sort_order, created_at, updated_at,
    identity_verified, is_private, profile_status, avatar_url, last_updated_at)
VALUES($pk,$username,$folder,
    (SELECT COALESCE(MAX(sort_order),-1)+1 FROM profiles WHERE folder_id IS $folder AND is_monitored=1),
    $now,$now,1,$private,'ready',$avatar,$updated)
RETURNING id;
""";
        command.Parameters.AddWithValue("$pk", normalizedPk);
        command.Parameters.AddWithValue("$username", normalizedUsername);
        command.Parameters.AddWithValue("$folder", folderId ?? (object)DBNull.Value);
        command.Parameters.AddWithValue(
            "$now",
            DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$private", isPrivate ? 1L : 0L);
        command.Parameters.AddWithValue("$avatar", avatarUrl ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$updated", lastUpdatedAt);
        long id;
        try
        {
            id = (long)command.ExecuteScalar()!;
        }
        catch (SqliteException exception)
            when (exception.SqliteErrorCode == 19)
        {
            throw new InvalidOperationException(
                "Este perfil já está cadastrado.",
                exception);
        }
        new ProfileNewMovementsRepository(_databasePath).RegisterPending(
            connection,
            transaction,
            id);
        var profile = GetById(connection, transaction, id)!;
        transaction.Commit();
        return profile;
    }

    /// <summary>
    /// Inserts a verified 'ready' profile together with a completed new-movements baseline built
    /// from the candidate's StartedAtUnix and SeenItems. The license, the null candidate and
    /// content access are checked before the database is opened.
    /// </summary>
    public Profile CreateVerifiedWithNewMovements(
        string username,
        string instagramPk,
        long? folderId,
        bool isPrivate,
        string? avatarUrl,
        string lastUpdatedAt,
        bool canAccessContent,
        NewMovementsBootstrapCandidate candidate)
    {
        DemandEnrollment(instagramPk);
        ArgumentNullException.ThrowIfNull(candidate);
        if (!canAccessContent)
            throw new InvalidOperationException("O conteúdo do perfil não está acessível.");
        var normalizedUsername = NormalizeUsername(username);
        var normalizedPk = NormalizeInstagramPk(instagramPk);
        var now = DateTimeOffset.UtcNow.ToString("O");
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        long id;
        int sortOrder;
        try
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = """
INSERT INTO profiles (
    instagram_pk, username, folder_id, sort_order,
    avatar_cache_key, created_at, updated_at,
    identity_verified, previous_username, is_private,
    profile_status, avatar_url, last_updated_at, last_error_code
)
VALUES (
    $instagramPk, $username, $folderId,
    (SELECT COALESCE(MAX(sort_order), -1) + 1
     FROM profiles WHERE folder_id IS $folderId AND is_monitored = 1),
    NULL, $now, $now,
    1, NULL, $isPrivate, 'ready', $avatarUrl, $lastUpdatedAt, NULL
)
RETURNING id, sort_order;
""";
            command.Parameters.AddWithValue("$instagramPk", normalizedPk);
            command.Parameters.AddWithValue("$username", normalizedUsername);
            command.Parameters.AddWithValue(
                "$folderId",
                folderId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$now", now);
            command.Parameters.AddWithValue(
                "$isPrivate",
                isPrivate ? 1L : 0L);
            command.Parameters.AddWithValue(
                "$avatarUrl",
                avatarUrl ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$lastUpdatedAt", lastUpdatedAt);
            // The reader belongs to the try block, so it is disposed before InsertCompleted uses
            // the connection.
            using var reader = command.ExecuteReader();
            reader.Read();
            id = reader.GetInt64(0);
            sortOrder = reader.GetInt32(1);
        }
        catch (SqliteException exception)
            when (exception.SqliteErrorCode == 19)
        {
            throw new InvalidOperationException(
                "Este perfil já está cadastrado.",
                exception);
        }
        // Runs in the same transaction as the insert, so a failure here leaves neither the profile
        // nor the baseline committed.
        new ProfileNewMovementsRepository(_databasePath).InsertCompleted(
            connection,
            transaction,
            id,
            candidate.StartedAtUnix,
            candidate.SeenItems);
        transaction.Commit();
        return new Profile(
            Id: id,
            InstagramPk: normalizedPk,
            Username: normalizedUsername,
            FolderId: folderId,
            SortOrder: sortOrder,
            AvatarCacheKey: null,
            CreatedAt: now,
            UpdatedAt: now,
            IdentityVerified: true,
            PreviousUsername: null,
            IsPrivate: isPrivate,
            ProfileStatus: "ready",
            AvatarUrl: avatarUrl,
            LastUpdatedAt: lastUpdatedAt,
            LastErrorCode: null);
    }

    /// <summary>
    /// Applies a successful fetch to an existing profile in one transaction. There are three
    /// outcomes. A verified profile whose stored PK differs from the fetched one is marked
    /// identity_mismatch. An unverified profile whose fetched PK belongs to another row is marked
    /// duplicate_profile. Otherwise the identity, privacy, avatar and status are written and the
    /// profile becomes verified. A verified PK is never overwritten.
    /// </summary>
    public ProfileUpdateKind ApplySuccessfulUpdate(
        long profileId,
        string username,
        string instagramPk,
        bool isPrivate,
        bool canAccessContent,
        string? avatarUrl,
        string? avatarCacheKey,
        string lastUpdatedAt,
        NewMovementsBootstrapCandidate? completedPendingBaseline = null)
    {
        var normalizedUsername = NormalizeUsername(username);
        var normalizedPk = NormalizeInstagramPk(instagramPk);
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        // GetById returns monitored rows only, so a removed or missing profile throws here before
        // any license check.
        var current = GetById(connection, transaction, profileId)
            ?? throw new InvalidOperationException("Perfil não encontrado.");
        // A verified profile is checked against its stored PK. An unverified one passes null here
        // and then must also pass enrollment with the newly fetched PK.
        _licenseGuard.Demand(
            LicensedOperation.ProfileUpdate,
            current.IdentityVerified ? current.InstagramPk : null);
        if (!current.IdentityVerified) DemandEnrollment(normalizedPk);
        // The comparison is ordinal. Example: stored "123" and fetched "124" write status and
        // error "identity_mismatch", commit, and return without touching the username, avatar or
        // privacy.
        if (current.IdentityVerified && !string.Equals(
            current.InstagramPk,
            normalizedPk,
            StringComparison.Ordinal))
        {
            UpdateFailure(
                connection,
                transaction,
                profileId,
                "identity_mismatch",
                "identity_mismatch",
                lastUpdatedAt);
            transaction.Commit();
            return ProfileUpdateKind.IdentityMismatch;
        }
        // The ownership check counts removed rows too, so a soft-removed profile still reserves
        // its PK.
        if (!current.IdentityVerified && InstagramPkBelongsToAnotherProfile(
            connection,
            transaction,
            normalizedPk,
            profileId))
        {
            // Another profile already owns this Instagram primary key. Overwriting it would redirect history and downloaded files.
            UpdateFailure(
                connection,
                transaction,
                profileId,
                "error",
                "duplicate_profile",
                lastUpdatedAt);
            transaction.Commit();
            return ProfileUpdateKind.DuplicateInstagramPk;
        }
        // The old name is trimmed and compared ignoring case. A change from "Ana" to "ana" is not
        // a rename, and the stored "Ana" is kept.
        var usernameChanged = !string.Equals(
            current.Username.Trim(),
            normalizedUsername,
            StringComparison.OrdinalIgnoreCase);
        // "media_download_incomplete" survives the update only while it was the last error and
        // downloads are still unresolved.
        var preserveMediaIncomplete = current.LastErrorCode ==
            "media_download_incomplete" &&
            HasUnresolvedMediaDownloads(connection, transaction, profileId);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
UPDATE profiles
SET instagram_pk = $instagramPk,
    username = $username,
    previous_username = $previousUsername,
    identity_verified = 1,
    is_private = $isPrivate,
    profile_status = $profileStatus,
    avatar_url = $avatarUrl,
    avatar_cache_key = $avatarCacheKey,
    last_updated_at = $lastUpdatedAt,
    last_error_code = $lastErrorCode,
    error_acknowledged_at = NULL,
    updated_at = $updatedAt
WHERE id = $id;
""";
        command.Parameters.AddWithValue(
            "$instagramPk",
            current.IdentityVerified ? current.InstagramPk : normalizedPk);
        command.Parameters.AddWithValue(
            "$username",
            usernameChanged ? normalizedUsername : current.Username);
        // On a rename, the old name becomes previous_username. Example: "ana" to "ana_2" stores
        // "ana". Without a rename, the earlier previous_username is kept.
        command.Parameters.AddWithValue(
            "$previousUsername",
            usernameChanged
                ? current.Username
                : current.PreviousUsername ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$isPrivate", isPrivate ? 1L : 0L);
        // Precedence is: preserved incomplete media gives "error", then private without access
        // gives "private", else "ready". last_error_code is NULL in every case except preserved
        // incomplete media.
        command.Parameters.AddWithValue(
            "$profileStatus",
            preserveMediaIncomplete ? "error" :
            isPrivate && !canAccessContent ? "private" : "ready");
        command.Parameters.AddWithValue(
            "$avatarUrl",
            avatarUrl ?? (object)DBNull.Value);
        command.Parameters.AddWithValue(
            "$avatarCacheKey",
            avatarCacheKey ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$lastUpdatedAt", lastUpdatedAt);
        command.Parameters.AddWithValue(
            "$lastErrorCode",
            preserveMediaIncomplete ? "media_download_incomplete" : DBNull.Value);
        command.Parameters.AddWithValue(
            "$updatedAt",
            DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$id", profileId);
        command.ExecuteNonQuery();

        // Completing a pending baseline requires content access and exactly one pending row.
        // Either failure throws before the commit, which also discards the profile update written
        // above.
        if (completedPendingBaseline is not null)
        {
            if (!canAccessContent)
                throw new InvalidOperationException(
                    "O conteúdo do perfil não está acessível.");
            using var count = connection.CreateCommand();
            count.Transaction = transaction;
            count.CommandText =
                "SELECT COUNT(*) FROM profile_new_movements_pending WHERE profile_id=$id;";
            count.Parameters.AddWithValue("$id", profileId);
            if ((long)count.ExecuteScalar()! != 1)
                throw new InvalidOperationException(
                    "Referência inicial pendente não encontrada.");
            var relationship = new ProfileNewMovementsRepository(_databasePath);
            relationship.InsertCompleted(
                connection,
                transaction,
                profileId,
                completedPendingBaseline.StartedAtUnix,
                completedPendingBaseline.SeenItems);
            // The pending marker is removed only after the completed baseline is inserted, in the
            // same transaction.
            relationship.RemovePending(connection, transaction, profileId);
        }
        transaction.Commit();
        return ProfileUpdateKind.Updated;
    }

    /// <summary>
    /// Runs the same check without a transaction, for callers outside one.
    /// </summary>
    public bool HasUnresolvedMediaDownloads(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        return HasUnresolvedMediaDownloads(connection, null, profileId);
    }

    /// <summary>
    /// Clears "media_download_incomplete" back to 'ready' once no download is unresolved and the
    /// profile has no unacknowledged execution error. Otherwise the row is left as it is. The C#
    /// check handles downloads and the SQL WHERE handles the remaining conditions.
    /// </summary>
    public void ClearMediaDownloadIncompleteIfResolved(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        if (HasUnresolvedMediaDownloads(connection, null, profileId))
            return;
        using var command = connection.CreateCommand();
        command.CommandText = """
UPDATE profiles
SET profile_status='ready',last_error_code=NULL,error_acknowledged_at=NULL,updated_at=$now
WHERE id=$profileId
  AND last_error_code='media_download_incomplete'
  AND NOT EXISTS (
      SELECT 1 FROM profile_execution_errors
      WHERE profile_id=$profileId AND acknowledged_at IS NULL);
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Applies only when the last error is one of the listed access or network codes, and only when
    /// no download is unresolved. The status becomes 'error' with the newest unacknowledged
    /// execution error code if any exists, otherwise 'ready' with a NULL code. Example:
    /// last_error_code 'rate_limited' with no unacknowledged errors becomes 'ready' and NULL.
    /// </summary>
    public void ClearProvisionalGetProfileError(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        if (HasUnresolvedMediaDownloads(connection, null, profileId))
            return;
        using var command = connection.CreateCommand();
        command.CommandText = """
UPDATE profiles
SET profile_status=CASE
        WHEN EXISTS (
            SELECT 1 FROM profile_execution_errors
            WHERE profile_id=$profileId AND acknowledged_at IS NULL)
        THEN 'error'
        ELSE 'ready'
    END,
    last_error_code=(
        SELECT error_code
        FROM profile_execution_errors
        WHERE profile_id=$profileId AND acknowledged_at IS NULL
        ORDER BY created_at DESC,id DESC
        LIMIT 1),
    error_acknowledged_at=NULL,
    updated_at=$now
WHERE id=$profileId AND last_error_code IN (
    'profile_private','profile_not_found','profile_unavailable','rate_limited',
    'network_error','http_error','invalid_response','instagram_probe_failed','username_not_found');
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Recomputes status and error code from three sources: unresolved downloads, unacknowledged
    /// execution errors, and the current access status. Example: with no pending downloads and an
    /// unacknowledged GetProfile error 'profile_not_found', the status becomes 'not_found' and the
    /// code becomes the newest unacknowledged error of any module. With nothing outstanding, an
    /// access status such as 'private' keeps its status and code, and anything else becomes 'ready'
    /// with NULL.
    /// </summary>
    public void ReconcileExecutionErrors(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        var unresolvedDownloads = HasUnresolvedMediaDownloads(
            connection,
            null,
            profileId);
        using var command = connection.CreateCommand();
        // The first matching WHEN wins, so the order sets priority. In an UPDATE, SQLite evaluates
        // every SET expression against the row's old values, so the last_error_code CASE sees the
        // original profile_status and last_error_code, not the status just assigned.
        command.CommandText = """
UPDATE profiles
SET profile_status=CASE
        WHEN $unresolvedDownloads=1 AND last_error_code='media_download_incomplete' THEN 'error'
        WHEN EXISTS (SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND module='GetProfile' AND acknowledged_at IS NULL AND error_code='profile_private') THEN 'private'
        WHEN EXISTS (SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND module='GetProfile' AND acknowledged_at IS NULL AND error_code='profile_not_found') THEN 'not_found'
        WHEN EXISTS (SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND module='GetProfile' AND acknowledged_at IS NULL AND error_code='profile_unavailable') THEN 'unavailable'
        WHEN EXISTS (SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND module='GetProfile' AND acknowledged_at IS NULL AND error_code='identity_mismatch') THEN 'identity_mismatch'
        WHEN EXISTS (SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND acknowledged_at IS NULL) THEN 'error'
        WHEN $unresolvedDownloads=1 THEN 'error'
        WHEN profile_status IN ('private','not_found','unavailable','identity_mismatch') THEN profile_status
        ELSE 'ready'
    END,
    last_error_code=CASE
        WHEN $unresolvedDownloads=1 AND last_error_code='media_download_incomplete' THEN 'media_download_incomplete'
        WHEN EXISTS (SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND acknowledged_at IS NULL)
        THEN (SELECT error_code FROM profile_execution_errors WHERE profile_id=$profileId AND acknowledged_at IS NULL ORDER BY created_at DESC,id DESC LIMIT 1)
        WHEN $unresolvedDownloads=1 THEN 'media_download_incomplete'
        WHEN profile_status IN ('private','not_found','unavailable','identity_mismatch') THEN last_error_code
        ELSE NULL
    END,
    error_acknowledged_at=NULL,
    updated_at=$now
WHERE id=$profileId;
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$unresolvedDownloads", unresolvedDownloads ? 1L : 0L);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Overwrites both avatar fields. Null arguments clear them, and a missing id updates nothing
    /// without throwing.
    /// </summary>
    public void UpdateAvatar(
        long profileId,
        string? avatarUrl,
        string? avatarCacheKey)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
UPDATE profiles
SET avatar_url = $avatarUrl,
    avatar_cache_key = $avatarCacheKey,
    updated_at = $updatedAt
WHERE id = $id;
""";
        command.Parameters.AddWithValue("$avatarUrl", avatarUrl ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$avatarCacheKey", avatarCacheKey ?? (object)DBNull.Value);
        command.Parameters.AddWithValue(
            "$updatedAt",
            DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$id", profileId);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Records a synchronization that completed successfully.
    /// </summary>
    public void MarkSuccessfulUpdate(long profileId, string lastUpdatedAt)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = """
UPDATE profiles
SET last_updated_at = $lastUpdatedAt,
    last_error_code = NULL,
    error_acknowledged_at = NULL,
    updated_at = $updatedAt
WHERE id = $id;
""";
        command.Parameters.AddWithValue("$lastUpdatedAt", lastUpdatedAt);
        command.Parameters.AddWithValue(
            "$updatedAt",
            DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$id", profileId);
        // No is_monitored filter applies, so removed rows are updated too. Only an unknown id
        // throws. profile_status is not changed.
        if (command.ExecuteNonQuery() == 0)
            throw new InvalidOperationException("Perfil não encontrado.");
    }

    /// <summary>
    /// Reads the neutral activity summary of a profile.
    /// It aggregates modules instead of exposing module-specific semantics.
    /// </summary>
    public ProfileActivityDetails GetActivityDetails(long profileId)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();

        // Instagram publication recency uses obtained/updated items, not the earliest known
        // publication. This avoids presenting an incomplete scan as the account's age.
        command.CommandText = """
SELECT
    (SELECT MAX(taken_at) FROM (
        SELECT taken_at FROM feed_posts WHERE profile_id = $profileId
        UNION ALL SELECT taken_at FROM reels WHERE profile_id = $profileId
        UNION ALL SELECT taken_at FROM stories WHERE profile_id = $profileId
        UNION ALL
        SELECT i.taken_at
        FROM highlight_items i
        INNER JOIN highlights h ON h.id = i.highlight_id
        WHERE h.profile_id = $profileId
    )),
    (SELECT MAX(downloaded_at) FROM (
        SELECT a.downloaded_at
        FROM feed_assets a
        INNER JOIN feed_posts p ON p.id = a.feed_post_id
        WHERE p.profile_id = $profileId AND a.downloaded_at IS NOT NULL
        UNION ALL
        SELECT a.downloaded_at
        FROM reel_assets a
        INNER JOIN reels r ON r.id = a.reel_id
        WHERE r.profile_id = $profileId AND a.downloaded_at IS NOT NULL
        UNION ALL
        SELECT a.downloaded_at
        FROM story_assets a
        INNER JOIN stories s ON s.id = a.story_id
        WHERE s.profile_id = $profileId AND a.downloaded_at IS NOT NULL
        UNION ALL
        SELECT a.downloaded_at
        FROM highlight_assets a
        INNER JOIN highlight_items i ON i.id = a.highlight_item_id
        INNER JOIN highlights h ON h.id = i.highlight_id
        WHERE h.profile_id = $profileId AND a.downloaded_at IS NOT NULL
    ));
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        using var reader = command.ExecuteReader();
        // The query has no FROM, so it always yields one row. MAX over no rows is NULL, which
        // becomes null in the result; taken_at is read as an integer and downloaded_at as text.
        if (!reader.Read())
            return new ProfileActivityDetails(null, null);
        return new ProfileActivityDetails(
            reader.IsDBNull(0) ? null : reader.GetInt64(0),
            reader.IsDBNull(1) ? null : reader.GetString(1));
    }

    /// <summary>
    /// Centralizes profile-level failures. Account access failures are exclusive statuses,
    /// while technical/execution failures remain in the cross-cutting error field.
    /// </summary>
    public void MarkFailure(
        long profileId,
        string profileStatus,
        string errorCode,
        string lastUpdatedAt)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();
        // The status and error code are written as given, with no validation here. An unknown id
        // throws before Commit, so nothing is stored.
        UpdateFailure(
            connection,
            transaction,
            profileId,
            profileStatus,
            errorCode,
            lastUpdatedAt);
        transaction.Commit();
    }

    /// <summary>
    /// Marks the current errors of monitored profiles as acknowledged.
    /// </summary>
    public void AcknowledgeErrors(string acknowledgedAt)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        // Only monitored rows with an error code or a failure status that are not yet acknowledged
        // are stamped. The update and failure paths reset error_acknowledged_at to NULL, so a
        // later failure shows as unacknowledged again.
        command.CommandText = """
UPDATE profiles
SET error_acknowledged_at = $acknowledgedAt,
    updated_at = $updatedAt
WHERE is_monitored = 1
  AND error_acknowledged_at IS NULL
  AND (last_error_code IS NOT NULL OR profile_status IN ('private', 'not_found', 'unavailable', 'identity_mismatch', 'error'));
""";
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        command.Parameters.AddWithValue(
            "$updatedAt",
            DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Moves profiles to a folder, or to root when folderId is null, appending them in input order
    /// after the target's highest sort order. Duplicate ids are dropped and an empty list does
    /// nothing. Example: target max 2 and ids [5, 9] give 3 and 4. An id that is missing or not
    /// monitored updates nothing but still uses up a sort value.
    /// </summary>
    public void Move(IEnumerable<long> profileIds, long? folderId)
    {
        var ids = profileIds.Distinct().ToArray();
        if (ids.Length == 0) return;

        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();

        if (folderId is long targetFolderId)
        {
            using var existsCommand = connection.CreateCommand();
            existsCommand.Transaction = transaction;
            existsCommand.CommandText = "SELECT COUNT(*) FROM folders WHERE id = $id;";
            existsCommand.Parameters.AddWithValue("$id", targetFolderId);
            // A folder that does not exist throws before any profile is changed.
            if ((long)(existsCommand.ExecuteScalar() ?? 0L) == 0)
                throw new InvalidOperationException("Pasta não encontrada.");
        }

        using var sortCommand = connection.CreateCommand();
        sortCommand.Transaction = transaction;
        sortCommand.CommandText =
            """
            SELECT COALESCE(MAX(sort_order), -1) + 1
            FROM profiles
            WHERE folder_id IS $folderId AND is_monitored = 1;
            """;
        sortCommand.Parameters.AddWithValue(
            "$folderId",
            folderId ?? (object)DBNull.Value);

        // The base is read once, before the loop. A profile moved within its own folder is counted
        // in that maximum and so goes to the end.
        var sortOrder = Convert.ToInt32(sortCommand.ExecuteScalar());
        var now = DateTimeOffset.UtcNow.ToString("O");

        foreach (var id in ids)
        {
            using var updateCommand = connection.CreateCommand();
            updateCommand.Transaction = transaction;
            updateCommand.CommandText = """
UPDATE profiles
SET folder_id = $folderId, sort_order = $sortOrder, updated_at = $now
WHERE id = $id AND is_monitored = 1;
""";
            updateCommand.Parameters.AddWithValue(
                "$folderId",
                folderId ?? (object)DBNull.Value);
            updateCommand.Parameters.AddWithValue("$sortOrder", sortOrder++);
            updateCommand.Parameters.AddWithValue("$now", now);
            updateCommand.Parameters.AddWithValue("$id", id);
            updateCommand.ExecuteNonQuery();
        }

        transaction.Commit();
    }


    /// <summary>
    /// Removes profiles from monitoring only. Historical downloads are never deleted.
    /// A profile with persisted executions keeps its row, its PK and its feed/checkpoint
    /// references intact. Only never-synchronized profiles are physically removed.
    /// </summary>
    public void Delete(IEnumerable<long> profileIds)
    {
        var ids = profileIds.Distinct().ToArray();
        if (ids.Length == 0) return;

        using var connection = DatabaseConnection.Open(_databasePath);
        using var transaction = connection.BeginTransaction();

        // All ids share one transaction, so an exception on any of them rolls back every removal.
        foreach (var id in ids)
            DeleteWithinTransaction(_databasePath, connection, transaction, id);

        transaction.Commit();
    }

    /// <summary>
    /// Removes one profile inside a caller's transaction. A profile with history is soft-removed:
    /// it is unmonitored and loses its folder, but keeps its PK and related rows. A profile without
    /// history is deleted. Pending new-movements state is removed in both cases. Both statements
    /// require is_monitored = 1, so an already removed row is left untouched.
    /// </summary>
    internal static void DeleteWithinTransaction(
        string databasePath,
        SqliteConnection connection,
        SqliteTransaction transaction,
        long profileId)
    {
        // History is checked before any change, so the pending-state removal below cannot affect
        // the decision.
        var hasHistory = HasHistory(connection, transaction, profileId);
        new ProfileNewMovementsRepository(databasePath).RemovePending(
            connection,
            transaction,
            profileId);

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = hasHistory
            ? """
UPDATE profiles
SET is_monitored = 0,
    folder_id = NULL,
    updated_at = $updatedAt
WHERE id = $id AND is_monitored = 1;
"""
            : "DELETE FROM profiles WHERE id = $id AND is_monitored = 1;";
        command.Parameters.AddWithValue("$id", profileId);
        // $updatedAt is bound only for the UPDATE text, which is the only text that uses it.
        if (hasHistory)
            command.Parameters.AddWithValue(
                "$updatedAt",
                DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    private static string NormalizeUsername(string username)
    {
        var normalized = (username.StartsWith('@') ? username[1..] : username).Trim();
        if (string.IsNullOrWhiteSpace(normalized))
            throw new InvalidOperationException("Informe o username.");
        return normalized;
    }

    /// <summary>
    /// Trims each entry, strips one leading '@', trims again and skips empty results. Duplicates
    /// are dropped case-insensitively, keeping the first spelling and the input order.
    /// nonEmptyCount also counts the dropped duplicates, which is why the skipped count includes
    /// them.
    /// </summary>
    private static NormalizedBatchUsernames NormalizeBatchUsernames(
        IEnumerable<string> usernames)
    {
        var normalized = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var ordered = new List<string>();
        var nonEmptyCount = 0;

        foreach (var rawUsername in usernames)
        {
            var username = rawUsername.Trim();
            if (username.StartsWith('@'))
                username = username[1..];
            username = username.Trim();

            if (username.Length == 0) continue;

            nonEmptyCount++;
            if (normalized.Add(username))
                ordered.Add(username);
        }

        return new NormalizedBatchUsernames(ordered, nonEmptyCount);
    }

    /// <summary>
    /// A non-blank new folder name takes precedence over folderId. The folder is created at the end
    /// of the folder sort order, and a constraint failure is reported as a duplicate name. Without
    /// a name, a null folderId means root, and a given id must still exist.
    /// </summary>
    private static long? ResolveBatchFolder(
        SqliteConnection connection,
        SqliteTransaction transaction,
        long? folderId,
        string? newFolderName)
    {
        if (!string.IsNullOrWhiteSpace(newFolderName))
        {
            var normalizedName = newFolderName.Trim();
            try
            {
                using var createCommand = connection.CreateCommand();
                createCommand.Transaction = transaction;
                createCommand.CommandText = """
INSERT INTO folders (name, sort_order, created_at, updated_at)
VALUES ($name, (SELECT COALESCE(MAX(sort_order), -1) + 1 FROM folders), $now, $now)
RETURNING id;
""";
                createCommand.Parameters.AddWithValue("$name", normalizedName);
                createCommand.Parameters.AddWithValue(
                    "$now",
                    DateTimeOffset.UtcNow.ToString("O"));
                return (long)(createCommand.ExecuteScalar()
                    ?? throw new InvalidOperationException("Não foi possível criar a pasta."));
            }
            catch (SqliteException exception)
                when (exception.SqliteErrorCode == 19)
            {
                throw new InvalidOperationException(
                    "Já existe uma pasta com este nome.",
                    exception);
            }
        }

        if (folderId is not long selectedFolderId) return null;

        using var folderCommand = connection.CreateCommand();
        folderCommand.Transaction = transaction;
        folderCommand.CommandText = "SELECT COUNT(*) FROM folders WHERE id = $id;";
        folderCommand.Parameters.AddWithValue("$id", selectedFolderId);
        if ((long)(folderCommand.ExecuteScalar() ?? 0L) == 0)
            throw new InvalidOperationException("A pasta escolhida não existe mais.");

        return selectedFolderId;
    }

    /// <summary>
    /// Reads every monitored username and keeps those that match a candidate ignoring case, so the
    /// cost grows with the number of monitored profiles rather than the batch size.
    /// </summary>
    private static HashSet<string> GetExistingUsernames(
        SqliteConnection connection,
        SqliteTransaction transaction,
        IReadOnlyList<string> usernames)
    {
        var candidates = usernames.ToHashSet(StringComparer.OrdinalIgnoreCase);
        var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT username FROM profiles WHERE is_monitored = 1;";

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var username = reader.GetString(0);
            if (candidates.Contains(username))
                existing.Add(username);
        }

        return existing;
    }

    /// <summary>
    /// Returns one more than the highest sort_order among monitored profiles in the folder, or 0
    /// for an empty folder. IS lets a NULL folder match root profiles.
    /// </summary>
    private static int GetNextSortOrder(
        SqliteConnection connection,
        SqliteTransaction transaction,
        long? folderId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT COALESCE(MAX(sort_order), -1) + 1
FROM profiles
WHERE folder_id IS $folderId AND is_monitored = 1;
""";
        command.Parameters.AddWithValue(
            "$folderId",
            folderId ?? (object)DBNull.Value);

        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Only trims and rejects blank input. Digit rules are applied only by the Trial check in
    /// DemandEnrollment.
    /// </summary>
    private static string NormalizeInstagramPk(string instagramPk)
    {
        var normalized = instagramPk.Trim();
        if (string.IsNullOrWhiteSpace(normalized))
            throw new InvalidOperationException("Instagram PK inválido.");
        return normalized;
    }

    /// <summary>
    /// Same query as the public GetById, but on the caller's connection and transaction, so rows
    /// written and not yet committed are visible.
    /// </summary>
    private static Profile? GetById(SqliteConnection connection, SqliteTransaction transaction, long id)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT id, instagram_pk, username, folder_id, sort_order,
       avatar_cache_key, created_at, updated_at,
       identity_verified, previous_username, is_private,
       profile_status, avatar_url, last_updated_at, last_error_code
FROM profiles WHERE id = $id AND is_monitored = 1;
""";
        command.Parameters.AddWithValue("$id", id);
        using var reader = command.ExecuteReader();
        return reader.Read() ? ReadProfile(reader) : null;
    }

    /// <summary>
    /// Counts rows of any monitoring state, other than the given id, that already hold this PK.
    /// </summary>
    private static bool InstagramPkBelongsToAnotherProfile(
        SqliteConnection connection,
        SqliteTransaction transaction,
        string instagramPk,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT COUNT(*) FROM profiles WHERE instagram_pk = $instagramPk AND id <> $id;
""";
        command.Parameters.AddWithValue("$instagramPk", instagramPk);
        command.Parameters.AddWithValue("$id", profileId);
        return (long)(command.ExecuteScalar() ?? 0L) > 0;
    }
    /// <summary>
    /// True when any asset is still awaiting download. That covers any feed, reel, story or
    /// highlight asset with status pending, failed or refresh_required that has no downloaded
    /// legacy record (identity rules as in GetDownloadCounts). It also covers a feed pending asset
    /// not matched by a media exclusion, and a reel with no asset rows and no legacy record ending
    /// in ":" plus its media_pk. An exclusion matches the whole post (asset_key ''), the asset id,
    /// or "missing-position:" plus the position, such as "missing-position:2".
    /// </summary>
    private static bool HasUnresolvedMediaDownloads(
        SqliteConnection connection,
        SqliteTransaction? transaction,
        long profileId)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT EXISTS(
    SELECT 1 FROM feed_assets a JOIN feed_posts p ON p.id=a.feed_post_id
    WHERE p.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=p.profile_id AND lh.module='feed' AND lh.was_downloaded=1 AND (lh.asset_identity=a.type || ':' || CASE WHEN instr(a.asset_id, ':') > 0 THEN substr(a.asset_id, instr(a.asset_id, ':') + 1) ELSE a.asset_id END OR (p.is_carousel=1 AND a.type='video' AND lh.asset_identity='video:' || p.media_pk)))
    UNION ALL
    SELECT 1 FROM feed_pending_assets a JOIN feed_posts p ON p.id=a.feed_post_id
    WHERE p.profile_id=$profileId
      AND NOT EXISTS(SELECT 1 FROM media_exclusions x WHERE x.profile_id=p.profile_id
        AND x.module='feed' AND x.container_pk='' AND x.media_pk=p.media_pk
        AND (x.asset_key='' OR x.asset_key=a.asset_id OR x.asset_key='missing-position:' || a.position))
    UNION ALL
    SELECT 1 FROM reel_assets a JOIN reels r ON r.id=a.reel_id
    WHERE r.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=r.profile_id AND lh.module='reel' AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || r.media_pk)
    UNION ALL
    SELECT 1 FROM reels r
    WHERE r.profile_id=$profileId AND NOT EXISTS(SELECT 1 FROM reel_assets a WHERE a.reel_id=r.id)
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=r.profile_id AND lh.module='reel' AND lh.was_downloaded=1 AND lh.asset_identity LIKE '%:' || r.media_pk)
    UNION ALL
    SELECT 1 FROM story_assets a JOIN stories s ON s.id=a.story_id
    WHERE s.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=s.profile_id AND lh.module='story' AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || s.story_pk)
    UNION ALL
    SELECT 1 FROM highlight_assets a JOIN highlight_items i ON i.id=a.highlight_item_id JOIN highlights h ON h.id=i.highlight_id
    WHERE h.profile_id=$profileId AND a.download_status IN ('pending','failed','refresh_required')
      AND NOT EXISTS(SELECT 1 FROM legacy_media_history lh WHERE lh.profile_id=h.profile_id AND lh.module='highlight' AND lh.was_downloaded=1 AND lh.asset_identity=a.type || ':' || i.media_pk)
);
""";
        command.Parameters.AddWithValue("$profileId", profileId);
        // EXISTS yields 0 or 1, so comparing with 1 gives the boolean.
        return Convert.ToInt64(command.ExecuteScalar()) == 1;
    }


	    /// <summary>
	    /// A profile has history if it was ever updated or failed, or if any module, scan-state,
	    /// cursor, legacy or checkpoint table has a row for it. Any one source is enough.
	    /// </summary>
	    private static bool HasHistory(
	        SqliteConnection connection,
	        SqliteTransaction transaction,
	        long profileId)
	    {
	        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
SELECT EXISTS (
    SELECT 1 FROM profiles
    WHERE id = $id
      AND (last_updated_at IS NOT NULL OR last_error_code IS NOT NULL)
    UNION ALL SELECT 1 FROM feed_posts WHERE profile_id = $id
    UNION ALL SELECT 1 FROM feed_profile_state WHERE profile_id = $id
    UNION ALL SELECT 1 FROM feed_scan_cursors WHERE profile_id = $id
    UNION ALL SELECT 1 FROM reels WHERE profile_id = $id
    UNION ALL SELECT 1 FROM reel_profile_state WHERE profile_id = $id
    UNION ALL SELECT 1 FROM reel_scan_cursors WHERE profile_id = $id
    UNION ALL SELECT 1 FROM stories WHERE profile_id = $id
    UNION ALL SELECT 1 FROM story_profile_state WHERE profile_id = $id
    UNION ALL SELECT 1 FROM highlights WHERE profile_id = $id
    UNION ALL SELECT 1 FROM highlight_profile_state WHERE profile_id = $id
    UNION ALL SELECT 1 FROM legacy_media_history WHERE profile_id = $id
    UNION ALL SELECT 1 FROM execution_checkpoint_items WHERE profile_id = $id
);
""";
	        command.Parameters.AddWithValue("$id", profileId);
	        return Convert.ToInt64(command.ExecuteScalar()) == 1;
	    }

	    /// <summary>
	    /// Writes the given status and error, resets acknowledgement and stamps last_updated_at. No
	    /// is_monitored filter applies. An unknown id throws, and the caller's transaction then
	    /// stays uncommitted.
	    /// </summary>
	    private static void UpdateFailure(
	        SqliteConnection connection,
	        SqliteTransaction transaction,
	        long profileId,
	        string profileStatus,
	        string errorCode,
	        string lastUpdatedAt)
	    {
	        using var command = connection.CreateCommand();
	        command.Transaction = transaction;
        command.CommandText = """
UPDATE profiles
SET profile_status = $profileStatus,
    last_error_code = $errorCode,
    error_acknowledged_at = NULL,
    last_updated_at = $lastUpdatedAt,
    updated_at = $updatedAt
WHERE id = $id;
""";
        command.Parameters.AddWithValue("$profileStatus", profileStatus);
        command.Parameters.AddWithValue("$errorCode", errorCode);
        command.Parameters.AddWithValue("$lastUpdatedAt", lastUpdatedAt);
        command.Parameters.AddWithValue(
            "$updatedAt",
            DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$id", profileId);
        if (command.ExecuteNonQuery() == 0)
            throw new InvalidOperationException("Perfil não encontrado.");
    }

    /// <summary>
    /// Maps columns by position, so every query feeding this method must list the same 15 columns
    /// in the same order. A NULL PK becomes string.Empty rather than null. IsPrivate stays null
    /// when unknown, and integer flags are true for any nonzero value.
    /// </summary>
    private static Profile ReadProfile(SqliteDataReader reader)
    {
        return new Profile(
            Id: reader.GetInt64(0),
            InstagramPk: reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
            Username: reader.GetString(2),
            FolderId: reader.IsDBNull(3)
                ? null
                : reader.GetInt64(3),
            SortOrder: reader.GetInt32(4),
            AvatarCacheKey: reader.IsDBNull(5)
                ? null
                : reader.GetString(5),
            CreatedAt: reader.GetString(6),
            UpdatedAt: reader.GetString(7),
            IdentityVerified: reader.GetInt64(8) != 0,
            PreviousUsername: reader.IsDBNull(9) ? null : reader.GetString(9),
            IsPrivate: reader.IsDBNull(10) ? null : reader.GetInt64(10) != 0,
            ProfileStatus: reader.GetString(11),
            AvatarUrl: reader.IsDBNull(12) ? null : reader.GetString(12),
            LastUpdatedAt: reader.IsDBNull(13) ? null : reader.GetString(13),
            LastErrorCode: reader.IsDBNull(14) ? null : reader.GetString(14));
    }
}
