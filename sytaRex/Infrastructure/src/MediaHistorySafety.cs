/*
 * Defines the media history records for each profile and module: known items, a signed trusted
 * state and paging runs, each keyed by a MediaHistoryScope that Validate checks for a consistent
 * key.
 */
namespace sytaRex.Infrastructure;

public readonly record struct MediaHistoryScope(
    long ProfileId,
    MediaHistoryModule Module,
    string ContainerPk = "")
{
    public void Validate()
    {
        // Only Highlights takes a container, and its ContainerPk must be non-blank; every other
        // module needs it empty. So (5, Highlights, "") throws, and default(MediaHistoryScope)
        // fails on ProfileId 0.
        if (ProfileId <= 0 ||
            !Enum.IsDefined(Module) ||
            ContainerPk is null ||
            (Module == MediaHistoryModule.Highlights ? string.IsNullOrWhiteSpace(ContainerPk) : ContainerPk.Length != 0))
        {
            throw new ArgumentException("Escopo de histórico inválido.");
        }
    }
}

public sealed record MediaHistoryItem(string MediaPk, long? TakenAt = null);

public sealed record MediaHistoryKnownItem(
    MediaHistoryScope Scope,
    string MediaPk,
    long? TakenAt,
    string FirstConfirmedAt,
    string LastConfirmedAt);

public sealed record MediaHistoryTrustedState(
    MediaHistoryScope Scope,
    string LastValidatedAt,
    string LastSource,
    int? ActiveCount,
    string Signature);

public sealed record MediaHistoryRun(
    Guid RunId,
    MediaHistoryScope Scope,
    string? Source,
    string? Cursor,
    MediaHistoryRunStatus Status,
    int PagesProcessed,
    bool StartedAtRoot,
    string? CompletionReason = null);
