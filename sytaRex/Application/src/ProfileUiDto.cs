/*
 * Immutable records carry one profile's display data to the UI, including per-module content and
 * download counts and a list of duplicate-download entries.
 */
using System.Collections.Generic;

namespace sytaRex.Application
{
    /// <summary>
    /// ErrorAcknowledgedAt defaults to null, so callers may omit it; LastActivityAt is a nullable
    /// number, while the other timestamps are strings.
    /// </summary>
    public sealed record ProfileUiDto(
        long Id,
        string InstagramPk,
        string Username,
        long? FolderId,
        int SortOrder,
        string AvatarCacheKey,
        string AvatarSrc,
        bool IdentityVerified,
        string PreviousUsername,
        bool? IsPrivate,
        string ProfileStatus,
        string LastUpdatedAt,
        string LastErrorCode,
        int FeedCount,
        int ReelsCount,
        int StoriesCount,
        int HighlightsCount,
        int FeedDownloadCount,
        int ReelsDownloadCount,
        int StoriesDownloadCount,
        int HighlightsDownloadCount,
        long? LastActivityAt,
        string LastDownloadAt,
        string CreatedAt,
        string UpdatedAt,
        string ErrorAcknowledgedAt = null)
    {
        /// <summary>
        /// Defaults to an empty array, so the list isn't null when an initializer doesn't set it.
        /// </summary>
        public IReadOnlyList<ProfileDuplicateUiDto> DuplicateDownloads { get; init; } = System.Array.Empty<ProfileDuplicateUiDto>();
    }

    /// <summary>
    /// Positional record, so two entries with equal fields compare as equal.
    /// </summary>
    public sealed record ProfileDuplicateUiDto(
        string Module,
        string SourceModule,
        string SourceUsername,
        int Count);
}
