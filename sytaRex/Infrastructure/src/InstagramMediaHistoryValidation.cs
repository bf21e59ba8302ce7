/*
 * Checks parsed Instagram profile responses (feed pages, reels pages, stories, the highlights tray
 * and highlight contents) for internal consistency, throwing instead of returning a verdict. Each
 * public validator first requires the response to be complete with a source and a non-null item
 * list. It then checks that raw counts are not below parsed counts, that media identities agree
 * through ValidateIdentities, and that emptiness is proven through Empty. Feed and reels pages
 * also pass through Cursor, whose failures throw distinct cursor exceptions rather than the
 * InstagramProfileException raised by Structure. The coverage methods validate fully and then
 * report whether anything was dropped, and Signature hashes a set of media ids independently of
 * order.
 */
using sytaRex.Application;
using sytaRex.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace sytaRex.Infrastructure;

public static class InstagramMediaHistoryValidation
{
    /// <summary>
    /// True only when no more pages are reported and no cursor is given; hasMore false with a
    /// non-blank cursor is not a natural end.
    /// </summary>
    public static bool IsNaturalEnd(bool hasMore, string? nextCursor)
    {
        return !hasMore && string.IsNullOrWhiteSpace(nextCursor);
    }

    public static void ValidateFeed(InstagramFeedPageResult page, string? expectedSource = null)
    {
        ArgumentNullException.ThrowIfNull(page);
        // The Items null check must come first because later lines dereference Items; Structure's
        // DoesNotReturnIf attribute lets the compiler treat Items as non-null afterwards.
        Structure(page.Items is not null && page.ResponseComplete && !string.IsNullOrWhiteSpace(page.Source), "Feed incompleto.");
        Cursor(page.HasMore, page.NextCursor, page.Source, expectedSource, reels: false);
        // Reels embedded in the feed are validated together with regular items, so a pk appearing
        // in both lists must carry the same TakenAt.
        InstagramFeedItemResult[] items = page.Items.Concat(page.ReelItems).ToArray();
        // RawItemCount counts entries before parsing, so it may exceed the parsed items but never
        // fall below them.
        Structure(page.RawItemCount >= items.Length && page.RawItemCount >= 0, "Contagem de Feed inconsistente.");
        ValidateIdentities(items.Select(item => new MediaHistoryItem(item.MediaPk, item.TakenAt)));
        Structure(items.All(item => item.Shortcode is not null && item.Assets is not null), "Metadados de Feed ausentes.");
        // Each reel must match a scan entry that is not a feed item; with ScanItems null the
        // comparison to true fails, so any reel is rejected.
        Structure(page.ReelItems.All(reel => page.ScanItems?.Any(item => !item.IsFeedItem && item.MediaPk == reel.MediaPk) == true), "Reel fora da página do Feed.");
        foreach (InstagramFeedItemResult item in items)
        {
            // An asset without Position takes its index, so two unpositioned assets become 0 and
            // 1, and a missing asset at position 1 then collides and fails.
            int[] positions = item.Assets.Select((asset, index) => asset.Position ?? index).Concat(item.MissingAssets.Select(asset => asset.Position)).ToArray();
            Structure(positions.All(position => position >= 0) && positions.Distinct().Count() == positions.Length, "Posições de assets do Feed inconsistentes.");
            // Missing assets without an id are skipped, but an id shared between a present and a
            // missing asset counts as a duplicate.
            string[] ids = item.Assets.Select(asset => asset.AssetId).Concat(item.MissingAssets.Where(asset => asset.AssetId is not null).Select(asset => asset.AssetId!)).ToArray();
            Structure(ids.All(id => !string.IsNullOrWhiteSpace(id)) && ids.Distinct(StringComparer.Ordinal).Count() == ids.Length, "Identidades de assets do Feed inconsistentes.");
            // Each present asset needs an id, type image or video, and an absolute http or https
            // URL; missing assets only need a valid type.
            Structure(item.Assets.All(asset => !string.IsNullOrWhiteSpace(asset.AssetId) && asset.Type is "image" or "video" && Uri.TryCreate(asset.Url, UriKind.Absolute, out Uri? url) && url.Scheme is "http" or "https") &&
                item.MissingAssets.All(asset => asset.Type is "image" or "video"), "Assets de Feed inválidos.");
        }
        // Scan entries flagged as feed items must match a parsed item, so a feed post lost during
        // parsing is caught here.
        if (page.ScanItems is not null) Structure(page.ScanItems.All(item => !string.IsNullOrWhiteSpace(item.MediaPk) &&
                (!item.IsFeedItem || page.Items.Any(media => string.Equals(media.MediaPk, item.MediaPk, StringComparison.Ordinal)))), "Composição do Feed incompleta.");
        if (page.ScanItems is not null) Structure(page.RawItemCount >= page.ScanItems.Count, "Contagem de itens do Feed inconsistente.");
        // Raw entries with no parsed feed items are accepted only when a non-empty scan shows
        // every entry is a non-feed item.
        if (page.Items.Count == 0 && page.RawItemCount > 0) Structure(page.ScanItems is { Count: > 0 } && page.ScanItems.All(item => !item.IsFeedItem), "Feed aparentemente vazio sem evidência.");
        // The page counts as empty only when both parsed and raw counts are zero.
        Empty(page.Items.Count == 0 && page.RawItemCount == 0, page.ExplicitEmpty, page.HasMore);
    }

    public static void ValidateReels(InstagramReelsPageResult page, string? expectedSource = null)
    {
        ArgumentNullException.ThrowIfNull(page);
        Structure(page.Items is not null && page.ResponseComplete && !string.IsNullOrWhiteSpace(page.Source), "Reels incompletos.");
        Cursor(page.HasMore, page.NextCursor, page.Source, expectedSource, reels: true);
        Structure(page.RawItemCount >= page.Items.Count && page.RawItemCount >= 0, "Contagem de Reels inconsistente.");
        ValidateIdentities(page.Items.Select(item => new MediaHistoryItem(item.MediaPk, item.TakenAt)));
        Structure(page.Items.All(item => !string.IsNullOrWhiteSpace(item.Shortcode) && item.Assets is not null), "Metadados de Reels ausentes.");
        // Reels have no scan evidence, so raw entries with zero parsed reels fail outright; after
        // this, zero parsed items implies zero raw items.
        Structure(page.Items.Count > 0 || page.RawItemCount == 0, "Reels aparentemente vazios sem evidência.");
        Empty(page.Items.Count == 0, page.ExplicitEmpty, page.HasMore);
    }

    public static void ValidateStories(InstagramStoriesResult response)
    {
        ArgumentNullException.ThrowIfNull(response);
        Structure(response.Items is not null && response.ResponseComplete && !string.IsNullOrWhiteSpace(response.Source), "Stories incompletos.");
        Structure(response.RawItemCount >= response.Items.Count, "Contagem de Stories inconsistente.");
        ValidateIdentities(response.Items.Select(item => new MediaHistoryItem(item.StoryPk, item.TakenAt)));
        // Each story needs an asset and must not expire before it was taken.
        Structure(response.Items.All(item => item.Asset is not null && item.ExpiringAt >= item.TakenAt), "Metadados de Stories inválidos.");
        // Emptiness is judged by the raw count, and hasMore is passed as false, so only the
        // explicit-empty flag can reject an empty response.
        Empty(response.RawItemCount == 0, response.ExplicitEmpty, false);
    }

    public static bool HasCompleteStoriesCoverage(InstagramStoriesResult response)
    {
        ValidateStories(response);
        // Inconsistent responses throw inside ValidateStories; false here means some raw stories
        // were not parsed.
        return response.RawItemCount == response.Items.Count;
    }

    public static void ValidateHighlightsTray(InstagramHighlightsResult response)
    {
        ArgumentNullException.ThrowIfNull(response);
        Structure(response.Items is not null && response.ResponseComplete && !string.IsNullOrWhiteSpace(response.Source), "Bandeja de Highlights incompleta.");
        // The media count is checked only when the tray marks it as known.
        Structure(response.Items.All(item => !string.IsNullOrWhiteSpace(item.HighlightPk) &&
            (!item.MediaCountKnown || item.MediaCount >= 0)), "Identidade ou contagem de Highlight inválida.");
        Structure(response.Items.Select(item => item.HighlightPk).Distinct(StringComparer.Ordinal).Count() == response.Items.Count, "Bandeja de Highlights com identidades duplicadas.");
        Empty(response.Items.Count == 0, response.ExplicitEmpty, false);
    }

    public static void ValidateHighlightItems(InstagramHighlightSummaryResult summary, InstagramHighlightItemsResult detail)
    {
        ArgumentNullException.ThrowIfNull(summary);
        ArgumentNullException.ThrowIfNull(detail);
        Structure(!string.IsNullOrWhiteSpace(summary.HighlightPk) && detail.Items is not null && detail.ResponseComplete &&
            !string.IsNullOrWhiteSpace(detail.Source) && string.Equals(summary.HighlightPk, detail.HighlightPk, StringComparison.Ordinal),
            "Composição de Highlight inválida.");
        Structure(detail.RawItemCount >= detail.Items.Count, "Contagem recebida de Highlight inconsistente.");
        ValidateIdentities(detail.Items.Select(item => new MediaHistoryItem(item.MediaPk, item.TakenAt)));
        Structure(detail.Items.All(item => item.Asset is not null), "Metadados de Highlight ausentes.");
        // Kept for the latest-media check below.
        HashSet<string> mediaPks = detail.Items.Select(item => item.MediaPk).ToHashSet(StringComparer.Ordinal);
        // A pk may repeat, but all its copies must agree on TakenAt, MediaType and Asset as
        // compared with ==.
        foreach (IGrouping<string, InstagramHighlightItemResult> duplicate in detail.Items.GroupBy(item => item.MediaPk, StringComparer.Ordinal))
        {
            InstagramHighlightItemResult first = duplicate.First();
            Structure(duplicate.All(item => item.TakenAt == first.TakenAt && item.MediaType == first.MediaType && item.Asset == first.Asset),
                "Composição de Highlight com metadados conflitantes.");
        }
        // A position may repeat only for the same pk; items A and B both at position 2 fail.
        Structure(detail.Items.All(item => item.Position >= 0) &&
            detail.Items.GroupBy(item => item.Position).All(group => group.Select(item => item.MediaPk).Distinct(StringComparer.Ordinal).Count() == 1),
            "Posições de Highlight inválidas.");
        if (summary.MediaCountKnown)
        {
            Structure(summary.MediaCount >= 0, "Contagem de Highlight inválida.");
        }
        if (!string.IsNullOrWhiteSpace(summary.LatestMediaPk))
        {
            Structure(mediaPks.Contains(summary.LatestMediaPk), "Composição de Highlight incompleta: mídia de referência ausente.");
        }
        // An empty detail is accepted only when the raw count is zero and the summary reports a
        // known count of zero; an unknown count cannot prove emptiness.
        Structure(detail.Items.Count > 0 || (detail.RawItemCount == 0 && summary.MediaCountKnown && summary.MediaCount == 0), "Contagem desconhecida não comprova Highlight vazio.");
        Empty(detail.RawItemCount == 0, detail.ExplicitEmpty, false);
    }

    public static bool HasCompleteHighlightCoverage(InstagramHighlightSummaryResult summary, InstagramHighlightItemsResult detail)
    {
        ValidateHighlightItems(summary, detail);
        if (detail.RawItemCount != detail.Items.Count) return false;
        // Distinct pks are compared because duplicates pass validation: items A, A, B with
        // MediaCount 2 give true.
        if (summary.MediaCountKnown) return summary.MediaCount == detail.Items.Select(item => item.MediaPk).Distinct(StringComparer.Ordinal).Count();
        return true;
    }

    public static string Signature(IEnumerable<string> mediaPks)
    {
        StringBuilder builder = new();
        // Removing duplicates and sorting ordinally make the result independent of input order and
        // repeats.
        foreach (string mediaPk in mediaPks.Distinct(StringComparer.Ordinal).OrderBy(pk => pk, StringComparer.Ordinal))
        {
            // The length prefix keeps concatenation unambiguous: {"ab","c"} yields "2:ab1:c" while
            // {"a","bc"} yields "1:a2:bc".
            builder.Append(mediaPk.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(mediaPk);
        }
        // Returns the uppercase hex SHA-256 of the UTF-8 text, 64 characters.
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(builder.ToString())));
    }

    private static void ValidateIdentities(IEnumerable<MediaHistoryItem> items)
    {
        Dictionary<string, long?> identities = new(StringComparer.Ordinal);
        foreach (MediaHistoryItem item in items)
        {
            Structure(!string.IsNullOrWhiteSpace(item.MediaPk), "Identidade de mídia ausente.");
            // The first occurrence of a pk records its TakenAt; later ones must match it exactly,
            // with two nulls counting as equal.
            if (identities.TryGetValue(item.MediaPk, out long? takenAt))
            {
                Structure(takenAt == item.TakenAt, "Identidade de mídia duplicada com metadados conflitantes.");
                continue;
            }
            identities.Add(item.MediaPk, item.TakenAt);
        }
    }

    private static void Empty(bool empty, bool? explicitEmpty, bool hasMore)
    {
        // An explicit empty flag requires an empty response; when empty, a flag of false or more
        // pages available fails, while a null flag is accepted.
        Structure(explicitEmpty != true || empty, "Resposta vazia contraditória.");
        if (empty)
        {
            Structure(explicitEmpty != false, "Resposta vazia inconclusiva.");
            Structure(!hasMore, "Resposta vazia inconclusiva.");
        }
    }

    private static void Cursor(bool more, string? next, string? source, string? expected, bool reels)
    {
        // More pages must come with a non-blank cursor and no more pages with none; the source is
        // compared only when an expected value is given.
        if ((more && string.IsNullOrWhiteSpace(next)) || (!more && !string.IsNullOrWhiteSpace(next)) ||
            (expected is not null && !string.Equals(source, expected, StringComparison.Ordinal)))
        {
            if (reels) throw new ReelsCursorException("A fonte ou o cursor de Reels está inconsistente.");
            throw new FeedCursorException("A fonte ou o cursor do Feed está inconsistente.");
        }
    }

    /// <summary>
    /// DoesNotReturnIf(false) lets callers' nullability analysis rely on the checked condition
    /// after the call.
    /// </summary>
    private static void Structure([DoesNotReturnIf(false)] bool valid, string message)
    {
        if (!valid)
        {
            throw new InstagramProfileException("instagram_probe_failed", message);
        }
    }
}
