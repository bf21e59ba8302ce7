/*
 * Decides which items count as new movements: a set download window decides alone, otherwise an
 * item counts when it is newer than the start time and its key was not in the initial set.
 */
namespace sytaRex.Infrastructure;

public sealed record NewMovementsModuleCutoff(
    long StartedAtUnix,
    IReadOnlySet<string> InitialMediaPks)
{
    internal InitialDownloadWindow? Window { get; init; }
    internal bool IsLegacy => Window is null;

    /// <summary>
    /// Without a window, timestamp 100 with StartedAtUnix 90 and an unlisted id counts.
    /// </summary>
    internal bool Includes(string id, long timestamp) =>
        Window?.Includes(id, timestamp) ??
        timestamp > StartedAtUnix && !InitialMediaPks.Contains(id);

    /// <summary>
    /// The empty key set is never consulted, because Window is set.
    /// </summary>
    internal static NewMovementsModuleCutoff ForWindow(
        InitialDownloadWindow window) => new(
            window.OldestEligibleTime,
            new HashSet<string>(StringComparer.Ordinal))
        { Window = window };
}

public sealed record NewMovementsBaselineSnapshot(
    long ProfileId,
    long StartedAtUnix,
    string CompletedAtUtc,
    IReadOnlyList<NewMovementsSeenItem> SeenItems);
