/*
 * Immutable records carry Instagram results: pages of reel items with paging and status fields,
 * reel paging options, and story items that each hold at most one optional asset.
 */
using System;
using System.Collections.Generic;

namespace sytaRex.Application
{
    public sealed record InstagramReelItemResult(
        string MediaPk,
        string Shortcode,
        long TakenAt,
        string Caption,
        bool IsPinned,
        bool PinStateKnown,
        IReadOnlyList<InstagramReelAssetResult> Assets);

    public sealed record InstagramReelsPageResult(
        IReadOnlyList<InstagramReelItemResult> Items,
        int RawItemCount,
        bool HasMore,
        string NextCursor,
        string Source,
        string? Diagnostic = null,
        bool ResponseComplete = true,
        bool? ExplicitEmpty = null)
    {
        /// <summary>
        /// Being init-only rather than positional, this is set only through an object initializer
        /// or a with-expression.
        /// </summary>
        public bool HydrationDeferred { get; init; }
    }

    public sealed record InstagramReelsPageOptions(bool ListingOnly = false);

    public sealed record InstagramStoryItemResult(
        string StoryPk,
        long TakenAt,
        long ExpiringAt,
        string MediaType,
        InstagramStoryAssetResult? Asset);

    public sealed record InstagramStoryAssetResult(
        string AssetId,
        string Type,
        string Url,
        int? Width,
        int? Height,
        int? Bandwidth)
    {
        public MediaVideoSources? VideoSources { get; init; }

        public MediaVideoPlan? VideoPlan { get; init; }
    }
}
