/*
 * Immutable row that pairs a profile's identity with separate counts for feed, reels, stories and
 * highlights.
 */
namespace sytaRex.Core;

public sealed record ProfileHistoryEntry(
    long ProfileId,
    string InstagramPk,
    string Username,
    string? AvatarCacheKey,
    bool IsMonitored,
    int FeedCount,
    int ReelsCount,
    int StoriesCount,
    int HighlightsCount);
