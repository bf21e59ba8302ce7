namespace sytaRex.Application
{
    /// <summary>
    /// List page UI DTO (Phase 1A-2).
    /// Contains display-ready media counts for rendering.
    /// This is NOT a rebuild input model; media domain objects are excluded intentionally.
    /// </summary>
    public sealed record ProfileHistoryUiDto(
        long ProfileId,
        string InstagramPk,
        string Username,
        string AvatarSrc,
        bool IsMonitored,
        int FeedCount,
        int ReelsCount,
        int StoriesCount,
        int HighlightsCount
    );
}
