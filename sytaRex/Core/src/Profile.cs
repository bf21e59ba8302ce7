/*
 * Immutable profile record whose trailing parameters have defaults, so callers may omit them: the
 * profile is then unverified, has status "unresolved", and its privacy, avatar URL and error
 * fields are null.
 */
namespace sytaRex.Core;

public sealed record Profile(
    long Id,
    string InstagramPk,
    string Username,
    long? FolderId,
    int SortOrder,
    string? AvatarCacheKey,
    string CreatedAt,
    string UpdatedAt,
    bool IdentityVerified = false,
    string? PreviousUsername = null,
    bool? IsPrivate = null,
    string ProfileStatus = "unresolved",
    string? AvatarUrl = null,
    string? LastUpdatedAt = null,
    string? LastErrorCode = null);
