/*
 * Turns a Companion command into media downloads. It checks the licence, finds the logged-in
 * account, fetches the requested content through the browser bridge and passes each media's assets
 * to StandaloneMediaDownloadService one at a time. A local SaveAsync closure shares the downloaded
 * and existing counters and the issues list across every branch, so the returned totals add up all
 * pages and items. Feed and reels walk cursor pages, while stories and highlights are fetched as
 * lists.
 */
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Code is the InstagramProfileException code, or download_failed for any other error.
/// </summary>
public sealed record CompanionModuleDownloadIssue(string Code, string InstagramUrl);

/// <summary>
/// Downloaded and Existing are sums over every SaveAsync call made for one command.
/// </summary>
public sealed record CompanionModuleDownloadResult(
    int Downloaded,
    int Existing,
    IReadOnlyList<CompanionModuleDownloadIssue> Issues);

public sealed class CompanionModuleDownloadService(
    sytaRex.Application.IBrowserBridge bridge,
    StandaloneMediaDownloadService downloads,
    sytaRex.Application.ILicenseGuard licenseGuard)
{
    /// <summary>
    /// Accepts only 1 to 32 ASCII digits; null, empty, longer or non-ASCII digit strings fail.
    /// </summary>
    private static bool IsPk(string pk) => pk is { Length: > 0 and <= 32 }
        && pk.All(char.IsAsciiDigit);

    /// <summary>
    /// Downloads what a Companion command names (a profile's feed, reels, stories or highlights,
    /// or one highlight) into the one-time downloads folder, one media at a time, through the
    /// account that is logged in now. Files already on disk count as existing. A media that fails
    /// is kept as an issue with its Instagram link and the others go on; a licence refusal or a
    /// cancellation ends the whole command.
    /// </summary>
    public async Task<CompanionModuleDownloadResult> DownloadAsync(CompanionInstagramCommand command, CancellationToken cancellationToken)
    {
        // General licence check, made before any bridge call.
        licenseGuard.Demand(LicensedOperation.UpdateDownload);
        var account = await bridge.DetectCurrentAccountAsync(cancellationToken);
        // accountPk is bound only when InstagramPk is non-empty, so a null account and an empty pk
        // both throw not_logged_in.
        if (account is not { InstagramPk: { Length: > 0 } accountPk })
            throw new InstagramProfileException("not_logged_in", "Selecione uma conta conectada do Instagram.");
        int downloaded = 0, existing = 0;
        var issues = new List<CompanionModuleDownloadIssue>();
        // Every call is awaited in turn, so the shared counters and list are updated one media at
        // a time.
        async Task SaveAsync(string owner, string kind, string identity, string url, string? ownerPk, IReadOnlyList<StandaloneAsset> assets)
        {
            try
            {
                var result = await downloads.DownloadAsync(owner, kind, identity, assets, cancellationToken, ownerPk);
                downloaded += result.Downloaded;
                existing += result.Existing;
            }
            catch (Exception error) when (error is not (LicenseAuthorizationException or OperationCanceledException))
            {
                // Only errors other than licence refusal or cancellation get here. An
                // InstagramProfileException keeps its own code.
                issues.Add(new((error as InstagramProfileException)?.Code ?? "download_failed", url));
            }
        }
        // Maps one story or highlight item to a single asset, keeping its position and video data.
        static StandaloneAsset Asset(InstagramStandalonePreviewItemResult item)
            => new(item.AssetId, item.Type, item.Url, item.Position) { VideoSources = item.VideoSources, VideoPlan = item.VideoPlan };

        if (command.Action == "highlight")
        {
            // A missing HighlightId becomes an empty string, and the title is fixed. ownerPk is
            // null because no profile is looked up on this path.
            var highlight = await bridge.GetHighlightItemsForStandaloneAsync(command.HighlightId ?? "", "Highlight", accountPk, cancellationToken);
            foreach (var item in highlight.Items)
                await SaveAsync(highlight.OwnerUsername ?? "", "HIGHLIGHT", item.MediaPk,
                    $"https://www.instagram.com/stories/highlights/{command.HighlightId}/?story_media_id={item.MediaPk}", null, [Asset(item)]);
            // Returns early, so the profile lookup and the pk-scoped licence check below never run
            // for one highlight.
            return new(downloaded, existing, issues);
        }

        var profile = await bridge.GetProfileAsync(command.Username ?? "", accountPk, cancellationToken: cancellationToken);
        // The pk is checked here because it is used next for licensing and paging.
        if (!IsPk(profile.InstagramPk)) throw new InstagramProfileException("invalid_response", "Perfil inválido.");
        var (owner, pk) = (profile.Username, profile.InstagramPk);
        // Second demand, scoped to the resolved profile pk.
        licenseGuard.Demand(LicensedOperation.UpdateDownload, pk);
        switch (command.Action)
        {
            case "feed":
                for (string? cursor = null; ;)
                {
                    // When an asset has no Position, feed uses its index in the post. For example,
                    // positions null and 2 become 0 and 2.
                    var page = await bridge.GetFeedPageAsync(pk, owner, accountPk, cursor, cancellationToken: cancellationToken);
                    foreach (var post in page.Items)
                        await SaveAsync(owner, "POST", post.Shortcode, $"https://www.instagram.com/p/{post.Shortcode}/", pk,
                            post.Assets.Select((asset, index) => new StandaloneAsset(asset.AssetId, asset.Type, asset.Url, asset.Position ?? index)
                            { VideoSources = asset.VideoSources, VideoPlan = asset.VideoPlan }).ToArray());
                    // Stops when there are no more pages, when no cursor comes back, or when the
                    // same cursor repeats, which would otherwise fetch the same page forever.
                    if (!page.HasMore || string.IsNullOrEmpty(page.NextCursor) || page.NextCursor == cursor) break;
                    cursor = page.NextCursor;
                }
                break;
            case "reels":
                for (string? cursor = null; ;)
                {
                    var page = await bridge.GetReelsPageAsync(pk, accountPk, cursor, cancellationToken: cancellationToken);
                    foreach (var reel in page.Items)
                        await SaveAsync(owner, "REEL", reel.Shortcode, $"https://www.instagram.com/reel/{reel.Shortcode}/", pk,
                            reel.Assets.Select((asset, index) => new StandaloneAsset(asset.AssetId, asset.Type, asset.Url, index)
                            { VideoSources = asset.VideoSources, VideoPlan = asset.VideoPlan }).ToArray());
                    if (!page.HasMore || string.IsNullOrEmpty(page.NextCursor) || page.NextCursor == cursor) break;
                    cursor = page.NextCursor;
                }
                break;
            case "stories":
                // Stories come in a single fetch, and MediaPk is the identity of each saved item.
                foreach (var item in (await bridge.GetStoriesForStandaloneAsync(pk, accountPk, cancellationToken)).Items)
                    await SaveAsync(owner, "STORY", item.MediaPk, $"https://www.instagram.com/stories/{owner}/{item.MediaPk}/", pk, [Asset(item)]);
                break;
            case "highlights":
                // Each highlight's items are fetched with that highlight's own title. An empty
                // list downloads nothing.
                foreach (var summary in (await bridge.GetHighlightsAsync(pk, accountPk, cancellationToken)).Items)
                    foreach (var item in (await bridge.GetHighlightItemsForStandaloneAsync(summary.HighlightPk, summary.Title, accountPk, cancellationToken)).Items)
                        await SaveAsync(owner, "HIGHLIGHT", item.MediaPk,
                            $"https://www.instagram.com/stories/highlights/{summary.HighlightPk}/?story_media_id={item.MediaPk}", pk, [Asset(item)]);
                break;
            default:
                // An unknown action throws only after the profile lookup and the pk licence check
                // have already run.
                throw new InvalidOperationException("Operação inválida.");
        }
        // The totals include media that failed and were kept as issues.
        return new(downloaded, existing, issues);
    }
}
