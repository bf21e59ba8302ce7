/*
 * Decides how each highlight is rescanned by comparing its current summary with the saved scan
 * state, trims the sorted item list for incremental scans using the three saved anchor ids, and
 * counts progress over received items. Decide's result is the decision that SelectItems takes. The
 * tracker reads summaries, saved states and decisions keyed by highlight pk, and adds to a
 * known-items set shared with its caller.
 */
namespace sytaRex.Infrastructure;

using System;
using System.Collections.Generic;
using System.Linq;
using sytaRex.Application;
using sytaRex.Core;

/// <summary>
/// Saved state per highlight: Decide compares LatestMediaPk and MediaCount with it, and SelectItems
/// uses AnchorIds only when there are exactly three of them.
/// </summary>
public sealed record HighlightTrayScanState(
    string HighlightPk,
    string LatestMediaPk,
    int MediaCount,
    bool Complete,
    bool DetailIncomplete,
    int ListingCount,
    int ReceivedCount,
    IReadOnlyList<string> AnchorIds,
    IReadOnlyList<string> ItemIds,
    string SavedAt);

public static class HighlightScanPlanner
{
    public static HighlightScanDecision Decide(
        InstagramHighlightSummaryResult current,
        HighlightTrayScanState? previous,
        bool metadataPending)
    {
        // Without a usable baseline (unknown count, no saved state or timestamp, or a blank latest
        // pk on either side), a full scan is chosen.
        if (!current.MediaCountKnown ||
            previous is null ||
            string.IsNullOrWhiteSpace(previous.SavedAt) ||
            string.IsNullOrWhiteSpace(current.LatestMediaPk) ||
            string.IsNullOrWhiteSpace(previous.LatestMediaPk))
            return HighlightScanDecision.ScanFull;

        // A different newest pk or a different count means media changed, so only the newest part
        // needs rereading.
        if (!string.Equals(current.LatestMediaPk, previous.LatestMediaPk, StringComparison.Ordinal) ||
            current.MediaCount != previous.MediaCount)
            return HighlightScanDecision.ScanIncremental;

        // If nothing changed, a pending scan resumes a previous run whose metadata, completion,
        // detail, listing or received counts fell short of MediaCount; otherwise a full scan is
        // chosen.
        return metadataPending || !previous.Complete || previous.DetailIncomplete ||
            previous.ListingCount != previous.MediaCount || previous.ReceivedCount != previous.MediaCount
            ? HighlightScanDecision.ScanPending
            : HighlightScanDecision.ScanFull;
    }

    public static IReadOnlyList<InstagramHighlightItemResult> SelectItems(
        IReadOnlyList<InstagramHighlightItemResult> items,
        InstagramHighlightSummaryResult current,
        HighlightTrayScanState? previous,
        HighlightScanDecision decision)
    {
        // Newest first, so the walk starts where new media appear.
        var ordered = items.OrderByDescending(item => item.TakenAt).ToArray();
        // Any decision other than incremental, or an anchor count other than three, returns the
        // whole sorted list.
        if (decision != HighlightScanDecision.ScanIncremental || previous is null || previous.AnchorIds.Count != 3)
            return ordered;

        var anchors = previous.AnchorIds;
        // For example, 12 now and 10 before gives 2; it is zero or negative when media were
        // removed.
        var expectedNew = current.MediaCount - previous.MediaCount;
        var selected = new List<InstagramHighlightItemResult>();
        var anchorIndex = 0;
        var completed = false;
        var unknownBeforeLatest = 0;

        foreach (var item in ordered)
        {
            selected.Add(item);
            // Counts every non-anchor item, including items seen after the anchors are matched.
            if (!anchors.Contains(item.MediaPk, StringComparer.Ordinal))
                unknownBeforeLatest++;

            // The anchors must appear one after another. With anchors A,B,C and items X,A,B,A,B,C,
            // the index goes 0,1,2, then back to 1 on the second A, then 2 and 3.
            if (!completed && string.Equals(item.MediaPk, anchors[anchorIndex], StringComparison.Ordinal))
            {
                anchorIndex++;
                if (anchorIndex == anchors.Count)
                    completed = true;
            }
            else if (!completed && string.Equals(item.MediaPk, anchors[0], StringComparison.Ordinal))
            {
                anchorIndex = 1;
            }
            else if (!completed)
            {
                anchorIndex = 0;
            }

            if (!completed)
                continue;

            // Also accepts LatestMediaPk equal to the text form of an item's TakenAt.
            var latestPresent = selected.Any(candidate =>
                string.Equals(candidate.MediaPk, current.LatestMediaPk, StringComparison.Ordinal) ||
                string.Equals(candidate.TakenAt.ToString(), current.LatestMediaPk, StringComparison.Ordinal));
            // After the anchors match, the walk continues until it has collected at least
            // expectedNew non-anchor items. When the count did not grow, it continues until the
            // latest pk is among the selected items.
            if (expectedNew > 0 && unknownBeforeLatest < expectedNew)
                continue;
            if (expectedNew <= 0 && !latestPresent)
                continue;
            return selected;
        }

        // If no stop condition is met, every item ends up selected.
        return selected;
    }
}

/// <summary>
/// Controla o progresso da página de Stories em destaques. O denominador é o número de mídias
/// distintas recebidas por destaque e o incremento ocorre somente em mídias ainda não registradas
/// nem vistas anteriormente.
/// </summary>
public sealed class HighlightsProgressTracker
{
    private readonly IReadOnlyDictionary<string, InstagramHighlightSummaryResult> _summaries;
    private readonly IReadOnlyDictionary<string, HighlightTrayScanState> _previousStates;
    private readonly IReadOnlyDictionary<string, HighlightScanDecision> _decisions;
    /// <summary>
    /// Count adds to this set, so a pair counted in one call is not counted again in a later call.
    /// </summary>
    private readonly HashSet<(string HighlightPk, string MediaPk)> _knownItems;
    private readonly IReadOnlySet<string> _legacySeen;

    public HighlightsProgressTracker(
        IReadOnlyDictionary<string, InstagramHighlightSummaryResult> summaries,
        IReadOnlyDictionary<string, HighlightTrayScanState> previousStates,
        IReadOnlyDictionary<string, HighlightScanDecision> decisions,
        HashSet<(string HighlightPk, string MediaPk)> knownItems,
        IReadOnlySet<string> legacySeen)
    {
        _summaries = summaries;
        _previousStates = previousStates;
        _decisions = decisions;
        _knownItems = knownItems;
        _legacySeen = legacySeen;
    }

    public HighlightsProgressDelta Count(
        IReadOnlyList<InstagramHighlightItemsResult> details)
    {
        var denominator = 0;
        var increment = 0;

        foreach (var detail in details)
        {
            // A detail without a summary aborts the whole count.
            if (!_summaries.TryGetValue(detail.HighlightPk, out var current))
                throw new InvalidOperationException("Resumo do Highlight não encontrado para o progresso.");

            _previousStates.TryGetValue(detail.HighlightPk, out var previous);
            _decisions.TryGetValue(detail.HighlightPk, out var decision);

            // Duplicates within one highlight count once. The same media in two highlights counts
            // in both.
            foreach (var item in detail.Items.DistinctBy(item => item.MediaPk, StringComparer.Ordinal))
            {
                denominator++;
                // Add records the pair even when legacySeen holds the media, so such an item never
                // adds to increment.
                if (_knownItems.Add((detail.HighlightPk, item.MediaPk)) &&
                    !_legacySeen.Contains(item.MediaPk))
                {
                    increment++;
                }
            }
        }

        return new HighlightsProgressDelta(denominator, increment);
    }
}

public sealed record HighlightDiagnosticAssetSnapshot(
    long AssetRowId,
    string HighlightPk,
    string MediaPk,
    string? AssetId,
    string? DownloadStatus,
    string? DownloadPath);
