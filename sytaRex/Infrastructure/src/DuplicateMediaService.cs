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

/// <summary>
/// Applies the user's choices from a duplicate review: one copy kept, the others deleted from
/// disk and recorded as discarded.
/// </summary>
public static class DuplicateMediaService
{
    /// <summary>
    /// Every choice is checked against the reviewed copies before any file is touched: ids must
    /// come from the review, a kept copy is never deleted, and with sameProfileOnly a deleted
    /// copy must belong to the kept copy's profile.
    /// </summary>
    public static IReadOnlyList<DuplicateMediaOutcome> ResolveAndDelete(DuplicateMediaRepository repository,
        IReadOnlyDictionary<string, DuplicateMediaCopy> reviewed, IReadOnlyList<DuplicateMediaSelection> selections,
        bool sameProfileOnly)
    {
        var kept = selections.Select(selection => selection.KeepId).ToHashSet(StringComparer.Ordinal);
        var deleting = new HashSet<string>(StringComparer.Ordinal);
        foreach (var selection in selections)
        {
            if (!reviewed.TryGetValue(selection.KeepId, out var keep))
                throw new InvalidOperationException("Cópia mantida não pertence a esta revisão.");
            foreach (var id in selection.DeleteIds)
            {
                if (!reviewed.TryGetValue(id, out var copy) || kept.Contains(id) || !deleting.Add(id))
                    throw new InvalidOperationException("Seleção de exclusão inválida.");
                if (sameProfileOnly && copy.ProfileId != keep.ProfileId)
                    throw new InvalidOperationException("Só é possível excluir cópias do mesmo perfil.");
            }
        }
        var outcomes = new List<DuplicateMediaOutcome>();
        foreach (var selection in selections)
            foreach (var id in selection.DeleteIds)
            {
                var copy = reviewed[id];
                string status;
                try
                {
                    var path = DuplicateMediaRepository.SafeRecordedPath(copy.Path);
                    if (File.Exists(path)) { File.Delete(path); status = "deleted"; }
                    else status = "notFound";
                }
                catch (IOException) when (!File.Exists(copy.Path)) { status = "noPath"; }
                repository.RecordDecision(id, selection.KeepId, copy.Path, status);
                outcomes.Add(new(id, status));
            }
        return outcomes;
    }
}
