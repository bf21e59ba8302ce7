/*
 * Groups a start time, seen items, feed and reel anchor ids, and two end flags into one immutable
 * value.
 */
using System.Collections.Generic;

namespace sytaRex.Infrastructure;

/// <summary>
/// Record equality calls each list's own Equals, so lists with equal contents alone may not make
/// two candidates equal.
/// </summary>
public sealed record NewMovementsBootstrapCandidate(
    long StartedAtUnix,
    IReadOnlyList<NewMovementsSeenItem> SeenItems,
    IReadOnlyList<string> FeedAnchorIds,
    IReadOnlyList<string> ReelAnchorIds,
    bool FeedReachedNaturalEnd,
    bool ReelReachedNaturalEnd);
