/*
 * Builds a baseline snapshot of one profile's media by paging the feed and reels and reading every
 * highlight through the browser bridge, then packs the result into a
 * NewMovementsBootstrapCandidate. CollectAsync runs the three modules in a fixed order (feed,
 * reels, highlights) through a local wrapper that reports each stage to the optional callbacks.
 * Every module appends to one shared seen list, and feed and reels also fill their own list of up
 * to three anchor media ids. A failure that IsLocalFailure accepts is remembered so the next
 * modules still run, and the first one is rethrown after all three finish. Any other exception
 * propagates at once.
 */
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// One media item seen in the baseline. Module is "feed", "reel" or "highlight". ContainerPk is
/// empty for feed and reels and holds the highlight pk for highlights. Ordinal is the first-seen
/// order within the module for feed and reels, and the index inside the highlight for highlights.
/// </summary>
public sealed record NewMovementsSeenItem(
    string Module,
    string ContainerPk,
    string MediaPk,
    int Ordinal);

public sealed class ProfileNewMovementsBootstrapCollector
{
    private readonly IBrowserBridge _browserBridge;
    /// <summary>
    /// Used only to stamp the candidate's start time. It falls back to the system UTC clock when no
    /// clock is passed.
    /// </summary>
    private readonly Func<DateTimeOffset> _utcNow;

    public ProfileNewMovementsBootstrapCollector(
        IBrowserBridge browserBridge,
        Func<DateTimeOffset>? utcNow = null)
    {
        _browserBridge = browserBridge;
        _utcNow = utcNow ?? (() => DateTimeOffset.UtcNow);
    }

    /// <summary>
    /// Returns feedEnd or reelEnd as true when that module paged to its end, and false when it
    /// stopped early after finding three anchors. A run with a local failure never returns, because
    /// that failure is rethrown.
    /// </summary>
    public async Task<NewMovementsBootstrapCandidate> CollectAsync(
        string profilePk,
        string username,
        string expectedAccountPk,
        CancellationToken cancellationToken,
        Action<string, string?, string?>? stageCallback = null,
        Func<string, string, Task>? activityCallback = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(profilePk);
        ArgumentException.ThrowIfNullOrWhiteSpace(username);
        ArgumentException.ThrowIfNullOrWhiteSpace(expectedAccountPk);
        cancellationToken.ThrowIfCancellationRequested();
        // Disposed when the method exits, whether it returns or throws.
        using var diagnosticTarget = InstagramDiagnosticTargetScope.Begin(
            profilePk,
            username,
            "baseline_metadata");
        var seen = new List<NewMovementsSeenItem>();
        var feedAnchors = new List<string>();
        var reelAnchors = new List<string>();
        // Captured before any request is made, as Unix seconds.
        var started = _utcNow().ToUnixTimeSeconds();
        // Written by the local wrapper. Only the first local failure is kept.
        Exception? firstFailure = null;
        var feedEnd = await CollectCheckedAsync(
            "FEED",
            () => CollectFeedAsync(profilePk, username, expectedAccountPk, seen, feedAnchors, cancellationToken));
        var reelEnd = await CollectCheckedAsync(
            "REELS",
            () => CollectReelsAsync(profilePk, expectedAccountPk, seen, reelAnchors, cancellationToken));
        // The highlights collector has no end flag, so the lambda returns true only to fit the
        // wrapper's signature.
        await CollectCheckedAsync(
            "HIGHLIGHTS",
            async () =>
            {
                await CollectHighlightsAsync(profilePk, expectedAccountPk, seen, cancellationToken);
                return true;
            });
        // Checked before the stored failure is rethrown, so a cancellation takes precedence over a
        // recorded module failure.
        cancellationToken.ThrowIfCancellationRequested();
        if (firstFailure is not null)
        {
            // Rethrows the stored exception with its original stack trace instead of wrapping it.
            ExceptionDispatchInfo.Capture(firstFailure).Throw();
        }

        return new NewMovementsBootstrapCandidate(
            started,
            seen.AsReadOnly(),
            feedAnchors.AsReadOnly(),
            reelAnchors.AsReadOnly(),
            feedEnd,
            reelEnd);

        // Stage names are built from the module, e.g. "FEED" gives BASELINE_FEED_REQUESTED, then
        // BASELINE_FEED_COMPLETED or BASELINE_FEED_FAILED.
        async Task<bool> CollectCheckedAsync(string module, Func<Task<bool>> collect)
        {
            cancellationToken.ThrowIfCancellationRequested();
            stageCallback?.Invoke($"BASELINE_{module}_REQUESTED", "started", null);
            if (activityCallback is not null)
            {
                await activityCallback(module, "started");
            }
            try
            {
                var done = await collect();
                stageCallback?.Invoke($"BASELINE_{module}_COMPLETED", "success", null);
                if (activityCallback is not null)
                {
                    await activityCallback(module, "success");
                }

                return done;
            }
            catch (Exception exception)
            {
                // A typed code is passed through only when it is lowercase, starts with a letter
                // and is at most 64 characters long. Anything else is reported as
                // "bootstrap_failed".
                var reason = exception is OperationCanceledException
                    ? "cancelled"
                    : exception is FeedCursorException or ReelsCursorException
                        ? "pagination_inconsistent"
                        : exception is InstagramProfileException typed &&
                          Regex.IsMatch(typed.Code, @"\A[a-z][a-z0-9_]{0,63}\z")
                            ? typed.Code
                            : "bootstrap_failed";
                stageCallback?.Invoke($"BASELINE_{module}_FAILED", "failed", reason);
                if (activityCallback is not null)
                {
                    await activityCallback(module, "failed");
                }

                // Non-local exceptions, including cancellation, skip the remaining modules. The
                // failed stage has already been reported by this point.
                if (!IsLocalFailure(exception))
                {
                    throw;
                }

                firstFailure ??= exception;
                return false;
            }
        }
    }

    /// <summary>
    /// Cursor inconsistencies and three specific profile codes count as local. Every validation
    /// error made by Invalid uses one of these codes, so it does not stop later modules.
    /// </summary>
    private static bool IsLocalFailure(Exception exception) =>
        exception is FeedCursorException or ReelsCursorException ||
        exception is InstagramProfileException typed &&
        typed.Code is "network_error" or "instagram_probe_failed" or "invalid_response";

    private async Task<bool> CollectFeedAsync(
        string profilePk,
        string username,
        string accountPk,
        List<NewMovementsSeenItem> seen,
        List<string> anchors,
        CancellationToken token)
    {
        // Both are null for the first request. Later requests send the previous page's next cursor
        // and source.
        string? cursor = null;
        string? source = null;
        // Every next cursor seen so far, used to detect a cursor that repeats without progress.
        var cursors = new HashSet<string>(StringComparer.Ordinal);
        // Deduplicates media across pages. Ordinal is Count-1 after the add, so new items are
        // numbered 0, 1, 2 in first-seen order.
        var identities = new HashSet<string>(StringComparer.Ordinal);
        while (true)
        {
            token.ThrowIfCancellationRequested();
            var page = await _browserBridge.GetFeedPageAsync(
                profilePk,
                username,
                accountPk,
                cursor,
                source,
                token);
            token.ThrowIfCancellationRequested();
            // The feed allows RawItemCount to exceed Items.Count. Reels, by contrast, require the
            // two counts to be equal.
            if (page is null || !page.ResponseComplete || page.Items is null || page.RawItemCount < page.Items.Count ||
                string.IsNullOrWhiteSpace(page.Source) ||
                page.Items.Any(item => item is null || string.IsNullOrWhiteSpace(item.MediaPk)))
            {
                throw Invalid("Feed inválido.");
            }

            // Every page after the first must come from the same pagination source as the page
            // before it.
            if (source is not null && source != page.Source)
            {
                throw new FeedCursorException("A fonte de paginação do Feed mudou durante a coleta.");
            }

            // Both seen items and anchors are taken from the scan list. When the bridge sends no
            // ScanItems, the list is built from Items.
            var scan = page.ScanItems ?? page.Items.Select(item => new InstagramFeedScanItemResult(
                item.MediaPk,
                item.IsPinned,
                item.PinStateKnown,
                true)).ToArray();
            // The scan must match the raw count and cover every item. For example, 12 raw, 10
            // items and 12 scan entries containing all 10 items passes.
            if (page.RawItemCount != scan.Count ||
                scan.Any(item => item is null || string.IsNullOrWhiteSpace(item.MediaPk)) ||
                page.Items.Any(item => !scan.Any(observed => observed.MediaPk == item.MediaPk)))
            {
                throw Invalid("O Feed retornou metadados incompletos.");
            }

            ValidateEmpty(page.RawItemCount == 0, page.ExplicitEmpty, page.HasMore);
            var hasNext = !string.IsNullOrWhiteSpace(page.NextCursor);
            var end = !hasNext && !page.HasMore;
            // HasMore must agree with whether a next cursor exists, so end is reached exactly when
            // there is no next cursor.
            if (page.HasMore != hasNext)
            {
                throw new FeedCursorException("O Feed retornou paginação contraditória.");
            }

            if (hasNext && !cursors.Add(page.NextCursor!))
            {
                throw new FeedCursorException("O Feed repetiu um cursor sem progresso.");
            }

            foreach (var item in scan)
            {
                if (identities.Add(item.MediaPk))
                {
                    seen.Add(new NewMovementsSeenItem("feed", "", item.MediaPk, identities.Count - 1));
                }

                // Only items known to be pinned are excluded. An unknown pin state counts as
                // eligible, and anchors are distinct and kept in page order.
                if ((item.PinStateKnown && item.IsPinned) == false &&
                    anchors.Count < 3 &&
                    !anchors.Contains(item.MediaPk, StringComparer.Ordinal))
                {
                    anchors.Add(item.MediaPk);
                }
            }

            // Stops as soon as three anchors exist, so later pages are never fetched and never
            // reach seen.
            if (anchors.Count == 3)
            {
                return false;
            }

            if (end)
            {
                return true;
            }

            cursor = page.NextCursor;
            source = page.Source;
        }
    }

    private async Task<bool> CollectReelsAsync(
        string profilePk,
        string accountPk,
        List<NewMovementsSeenItem> seen,
        List<string> anchors,
        CancellationToken token)
    {
        string? cursor = null;
        string? source = null;
        var firstPage = true;
        var cursors = new HashSet<string>(StringComparer.Ordinal);
        var identities = new HashSet<string>(StringComparer.Ordinal);
        while (true)
        {
            token.ThrowIfCancellationRequested();
            var page = await _browserBridge.GetReelsPageAsync(
                profilePk,
                accountPk,
                cursor,
                source,
                token);
            token.ThrowIfCancellationRequested();
            if (page is null ||
                !page.ResponseComplete ||
                page.Items is null ||
                string.IsNullOrWhiteSpace(page.Source) ||
                page.RawItemCount != page.Items.Count ||
                page.Items.Any(item => item is null || string.IsNullOrWhiteSpace(item.MediaPk)))
            {
                throw Invalid("O Instagram respondeu, mas não foi possível interpretar os dados dos Reels.");
            }

            if (source is not null && source != page.Source)
            {
                throw new ReelsCursorException("A fonte de paginação dos Reels mudou durante a coleta.");
            }

            ValidateEmpty(page.RawItemCount == 0, page.ExplicitEmpty, page.HasMore);
            var hasNext = !string.IsNullOrWhiteSpace(page.NextCursor);
            var end = !hasNext && !page.HasMore;
            if (page.HasMore != hasNext)
            {
                throw new ReelsCursorException("Os Reels retornaram paginação contraditória.");
            }

            if (hasNext && !cursors.Add(page.NextCursor!))
            {
                throw new ReelsCursorException("Os Reels repetiram um cursor sem progresso.");
            }

            // On the first page, up to three items with an unknown pin state are still recorded in
            // seen but cannot become anchors. For example, with A?, B?, C unpinned, D?, E?, the
            // items A, B and D are skipped and the anchors are C and E.
            var classifiedLeadingItems = 0;
            foreach (var item in page.Items)
            {
                if (identities.Add(item.MediaPk))
                {
                    seen.Add(new NewMovementsSeenItem("reel", "", item.MediaPk, identities.Count - 1));
                }

                if (firstPage && !item.PinStateKnown && classifiedLeadingItems < 3)
                {
                    classifiedLeadingItems++;
                    continue;
                }

                if ((item.PinStateKnown && item.IsPinned) == false &&
                    anchors.Count < 3 &&
                    !anchors.Contains(item.MediaPk, StringComparer.Ordinal))
                {
                    anchors.Add(item.MediaPk);
                }
            }

            if (anchors.Count == 3)
            {
                return false;
            }

            if (end)
            {
                return true;
            }

            cursor = page.NextCursor;
            source = page.Source;
            // From the second page on, items with an unknown pin state may become anchors.
            firstPage = false;
        }
    }

    private async Task CollectHighlightsAsync(
        string profilePk,
        string accountPk,
        List<NewMovementsSeenItem> seen,
        CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var highlights = await _browserBridge.GetHighlightsAsync(profilePk, accountPk, token);
        token.ThrowIfCancellationRequested();
        // The listing must have unique highlight pks, and no media count that is known and
        // negative.
        if (highlights is null ||
            !highlights.ResponseComplete ||
            highlights.Items is null ||
            string.IsNullOrWhiteSpace(highlights.Source) ||
            highlights.Items.Any(item => item is null ||
                string.IsNullOrWhiteSpace(item.HighlightPk) ||
                (item.MediaCountKnown && item.MediaCount < 0)) ||
            highlights.Items.Select(item => item.HighlightPk).Distinct(StringComparer.Ordinal).Count() !=
            highlights.Items.Count)
        {
            throw Invalid("Listagem de Highlights inválida.");
        }

        // The highlight listing is not paged, so hasMore is passed as false.
        ValidateEmpty(highlights.Items.Count == 0, highlights.ExplicitEmpty, false);
        const int maximumConcurrentHighlightRequests = 3;
        // Details are fetched with one bridge call per chunk. For example, seven highlights give
        // calls of 3, 3 and 1.
        foreach (var batch in highlights.Items.Chunk(maximumConcurrentHighlightRequests))
        {
            token.ThrowIfCancellationRequested();
            var results = await _browserBridge.GetHighlightItemsBatchAsync(
                batch.Select(item => new InstagramHighlightItemsRequest(item.HighlightPk, item.Title)).ToArray(),
                accountPk,
                token);
            token.ThrowIfCancellationRequested();
            // The batch results must match the requested pks one to one: same count, no
            // duplicates, no unknown pks.
            if (results is null || results.Count != batch.Length ||
                results.Any(item => item is null || string.IsNullOrWhiteSpace(item.HighlightPk)) ||
                results.Select(item => item.HighlightPk).Distinct(StringComparer.Ordinal).Count() != results.Count ||
                results.Any(item => !batch.Any(expected => expected.HighlightPk == item.HighlightPk)))
            {
                throw Invalid("O lote de Highlights retornou identidades ausentes, duplicadas ou divergentes.");
            }

            foreach (var summary in batch)
            {
                // Exactly one result matches here, because of the one-to-one check above.
                var detail = results.Single(item => item.HighlightPk == summary.HighlightPk);
                // A known media count must equal the detail count, so an empty detail passes only
                // when the summary's count is known to be zero. When LatestMediaPk is set it must
                // be present, and both media pks and positions must be unique and non-negative.
                if (!detail.ResponseComplete || detail.Items is null || string.IsNullOrWhiteSpace(detail.Source) ||
                    detail.RawItemCount != detail.Items.Count ||
                    summary.MediaCountKnown && summary.MediaCount != detail.Items.Count ||
                    detail.Items.Count == 0 && !summary.MediaCountKnown ||
                    detail.Items.Any(item => item is null || string.IsNullOrWhiteSpace(item.MediaPk) || item.Position < 0) ||
                    !string.IsNullOrWhiteSpace(summary.LatestMediaPk) && !detail.Items.Any(item => item.MediaPk == summary.LatestMediaPk) ||
                    detail.Items.Select(item => item.MediaPk).Distinct(StringComparer.Ordinal).Count() != detail.Items.Count ||
                    detail.Items.Select(item => item.Position).Distinct().Count() != detail.Items.Count)
                {
                    throw Invalid("O Highlight retornou um conjunto incompleto ou inconsistente.");
                }

                ValidateEmpty(detail.Items.Count == 0, detail.ExplicitEmpty, false);
                // Ordinal is the item's index in the returned list, not its Position field.
                for (var position = 0; position < detail.Items.Count; position++)
                {
                    seen.Add(new NewMovementsSeenItem(
                        "highlight",
                        summary.HighlightPk,
                        detail.Items[position].MediaPk,
                        position));
                }
            }
        }
    }

    private static InstagramProfileException Invalid(string message) =>
        new("instagram_probe_failed", message);

    /// <summary>
    /// If explicitEmpty is true, the response must be empty. An empty response must not be marked
    /// false and must not claim more pages. For example, an empty response with null and no more
    /// pages passes, but the same response with hasMore true throws.
    /// </summary>
    private static void ValidateEmpty(bool empty, bool? explicitEmpty, bool hasMore)
    {
        if ((explicitEmpty == true && !empty) || (empty && (explicitEmpty == false || hasMore)))
        {
            throw Invalid("Resposta vazia inconclusiva ou contraditória.");
        }
    }
}
