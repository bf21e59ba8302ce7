namespace sytaRex.Infrastructure;

public sealed record DuplicateMediaCopy(
    string Id,
    long ProfileId,
    string Username,
    string Module,
    string Identity,
    int Position,
    string Path,
    long? Size);

public sealed record DuplicateMediaGroup(IReadOnlyList<DuplicateMediaCopy> Copies);
/// <summary>
/// Names, by copy Id, the one copy to keep and the copies to delete.
/// </summary>
public sealed record DuplicateMediaSelection(string KeepId, string[] DeleteIds);
public sealed record DuplicateMediaOutcome(string Id, string Status);
