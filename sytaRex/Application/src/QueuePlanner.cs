using sytaRex.Core;

namespace sytaRex.Application;

/// <summary>Próxima execução planejada para seguimento em Instagram.</summary>
/// <param name="ProfileId">Identificador local do perfil a seguir.</param>
/// <param name="InstagramPk">Identificador social do perfil, quando disponível.</param>
/// <param name="Username">Username visível do perfil.</param>
/// <param name="FolderId">Pasta de origem do perfil; <see langword="null"/> representa a raiz.</param>
/// <param name="Position">Ordinal único e estável da execução, iniciando em 1.</param>
public sealed record QueueItem(
    long ProfileId,
    string? InstagramPk,
    string Username,
    long? FolderId,
    int Position);

/// <summary>Planeja a ordem das jornadas sem acoplar a decisão a uma biblioteca de UI.</summary>
public static class QueuePlanner
{
    /// <summary>Achata pastas e raiz em ordem determinística, preservando a seleção do usuário.</summary>
    /// <returns>Itens de fila com posições 1..n, sem duplicar perfis.</returns>
    /// <exception cref="InvalidOperationException">Não há seleção ou algum perfil selecionado não existe.</exception>
    public static IReadOnlyList<QueueItem> BuildGreenQueue(
        IEnumerable<Folder> folders,
        IEnumerable<Profile> profiles,
        IEnumerable<long> selectedProfileIds)
    {
        var profileList = profiles.ToArray();
        var selectedIds = selectedProfileIds.Distinct().ToHashSet();
        if (selectedIds.Count == 0)
        {
            throw new InvalidOperationException("Selecione pelo menos um perfil para iniciar.");
        }

        // Any selected id with no matching profile rejects the whole selection instead of queuing
        // the ones that remain.
        if (selectedIds.Any(id => profileList.All(profile => profile.Id != id)))
        {
            throw new InvalidOperationException("Um ou mais perfis selecionados não existem mais.");
        }

        // Folders are ordered by SortOrder with Id breaking ties. Only profiles whose FolderId
        // matches a folder passed in here, or is null, can enter the queue.
        var folderProfiles = folders
            .OrderBy(folder => folder.SortOrder)
            .ThenBy(folder => folder.Id)
            .SelectMany(folder => OrderProfiles(
                profileList.Where(profile => profile.FolderId == folder.Id && selectedIds.Contains(profile.Id))));
        // Root profiles are always queued after every folder's profiles.
        var rootProfiles = OrderProfiles(
            profileList.Where(profile => profile.FolderId is null && selectedIds.Contains(profile.Id)));

        // Example: folder F holds selected P2 and P5, and the root holds P9. The positions come
        // out as P2=1, P5=2, P9=3.
        return ToQueueItems(folderProfiles.Concat(rootProfiles));
    }

    /// <summary>Controla um perfil isolado seguido dos perfis posteriores da mesma pasta.</summary>
    /// <returns>Itens de fila com posições 1..n; vazio se o perfil não existir.</returns>
    public static IReadOnlyList<QueueItem> BuildBlueQueue(
        IEnumerable<Profile> profiles,
        long selectedProfileId)
    {
        var profileList = profiles.ToArray();
        // SingleOrDefault throws if two profiles share the same Id.
        var selectedProfile = profileList.SingleOrDefault(profile => profile.Id == selectedProfileId);
        if (selectedProfile is null)
        {
            return Array.Empty<QueueItem>();
        }

        // The scope is the selected profile's whole folder, or the whole root when FolderId is
        // null, whatever the selection.
        var scopedProfiles = OrderProfiles(profileList.Where(profile => profile.FolderId == selectedProfile.FolderId));
        // Profiles ordered before the selected one are dropped, so the selected profile is always
        // position 1. Example: in folder order A, B, C, choosing B gives B=1, C=2.
        return ToQueueItems(scopedProfiles.SkipWhile(profile => profile.Id != selectedProfileId));
    }

    /// <summary>
    /// The Id tiebreak keeps profiles with equal SortOrder in the same order on every run.
    /// </summary>
    private static IOrderedEnumerable<Profile> OrderProfiles(IEnumerable<Profile> profiles) =>
        profiles.OrderBy(profile => profile.SortOrder).ThenBy(profile => profile.Id);

    private static IReadOnlyList<QueueItem> ToQueueItems(IEnumerable<Profile> profiles) =>
        profiles
            .Select((profile, index) => new QueueItem(
                profile.Id,
                profile.InstagramPk,
                profile.Username,
                profile.FolderId,
                index + 1))
            .ToArray();
}
