/*
 * Decides which media already on a profile fall inside its initial download limit. The limit is
 * either a count of the newest items or a lookback in hours. It is resolved against the
 * registration time into a cutoff, and the window admits an item either by its stored selection
 * key or by that cutoff.
 */
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

public sealed record InitialDownloadChoice(string Mode, int Value)
{
    public void Validate()
    {
        if (Mode is not ("count" or "hours") || Value < 0)
            throw new ArgumentException("Informe um limite inicial inteiro e não negativo.");
    }
}
internal sealed record InitialDownloadPolicy(InitialDownloadChoice Choice, long RegisteredAt)
{
    public bool RequiresSelection => Choice is { Mode: "count", Value: > 0 };
    /// <summary>
    /// With mode hours and Value 24, Since is RegisteredAt minus 86400 seconds, while count mode
    /// keeps RegisteredAt itself as the cutoff.
    /// </summary>
    public long Since => Choice.Mode == "hours" ? RegisteredAt - 3600L * Choice.Value : RegisteredAt;
}
internal readonly record struct InitialMedia(string Id, long TakenAt, bool Pinned = false, bool PinKnown = false)
{
    public string Key => CentralMediaDownloads.BaselineKey(Id);
}
internal sealed class InitialDownloadWindow
{
    private InitialDownloadPolicy policy;
    private IReadOnlyDictionary<string, long> selected;

    public InitialDownloadWindow(InitialDownloadPolicy policy, IReadOnlyDictionary<string, long> selected)
    {
        this.policy = policy;
        this.selected = selected;
        // With a stored selection, the oldest selected time is reported instead of the policy
        // cutoff.
        OldestEligibleTime = this.selected.Count == 0 ? this.policy.Since : this.selected.Values.Min();
    }

    public long OldestEligibleTime { get; }
    public bool Includes(string id, long time)
    {
        // Selected keys are checked before the time, so a selected item passes even with an
        // unknown time.
        if (selected.ContainsKey(CentralMediaDownloads.BaselineKey(id))) return true;
        if (time <= 0) throw InitialProfileDownloads.Incomplete();
        return time >= policy.Since;
    }
}
