/*
 * Builds the text of an exported profile-list file in one of three layouts: one profile link per
 * line, links grouped under folder headings, or bare usernames. Folders and profiles are each
 * sorted by SortOrder and then Id. Each layout walks the folders in that order and then the
 * profiles that have no folder. The result starts with a "Total de perfis" header that counts the
 * profiles actually emitted.
 */
using sytaRex.Core;

namespace sytaRex.Desktop;

public enum ProfileListExportFormat
{
    Link,
    LinkWithFolder,
    Username
}

public static class ProfileListExportFormatter
{
    /// <summary>
    /// Suggested file name for each format; an enum value outside the three defined ones throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string DefaultFileName(ProfileListExportFormat format) => format switch
    {
        ProfileListExportFormat.Link => "iCC - Link.txt",
        ProfileListExportFormat.LinkWithFolder => "iCC - Link com pasta.txt",
        ProfileListExportFormat.Username => "iCC - User.txt",
        _ => throw new ArgumentOutOfRangeException(nameof(format))
    };

    public static string Format(
        IReadOnlyList<Profile> profiles,
        IReadOnlyList<Folder> folders,
        ProfileListExportFormat format)
    {
        // The Id tie-break gives a fixed order when several folders or profiles share a SortOrder.
        var orderedFolders = folders.OrderBy(folder => folder.SortOrder).ThenBy(folder => folder.Id).ToArray();
        var orderedProfiles = profiles.OrderBy(profile => profile.SortOrder).ThenBy(profile => profile.Id).ToArray();
        var body = format switch
        {
            ProfileListExportFormat.Link => string.Join(
                Environment.NewLine,
                OrderedProfiles(orderedProfiles, orderedFolders).Select(Link)),
            ProfileListExportFormat.Username => string.Join(
                Environment.NewLine,
                OrderedProfiles(orderedProfiles, orderedFolders).Select(profile => profile.Username)),
            ProfileListExportFormat.LinkWithFolder => FormatWithFolders(orderedProfiles, orderedFolders),
            _ => throw new ArgumentOutOfRangeException(nameof(format))
        };

        // Counted with the same enumeration as the body, so a profile whose FolderId matches none
        // of the given folders is left out of both the lines and the total.
        var count = OrderedProfiles(orderedProfiles, orderedFolders).Count();
        // With no emitted profiles the body is empty and the result is only "Total de perfis: 0",
        // with no trailing blank line.
        return "Total de perfis: " + count + (body.Length > 0 ? Environment.NewLine + Environment.NewLine + body : string.Empty);
    }

    private static IEnumerable<Profile> OrderedProfiles(IReadOnlyList<Profile> profiles, IReadOnlyList<Folder> folders)
    {
        // Each folder scans every profile, so the cost grows with folders times profiles.
        foreach (var folder in folders) foreach (var profile in profiles.Where(profile => profile.FolderId == folder.Id)) yield return profile;
        foreach (var profile in profiles.Where(profile => profile.FolderId is null)) yield return profile;
    }

    private static string FormatWithFolders(IReadOnlyList<Profile> profiles, IReadOnlyList<Folder> folders)
    {
        var groups = new List<string>();
        foreach (var folder in folders)
        {
            var folderProfiles = profiles.Where(profile => profile.FolderId == folder.Id).ToArray();
            if (folderProfiles.Length > 0) groups.Add(FormatGroup(folder.Name, folderProfiles));
        }

        var ungrouped = profiles.Where(profile => profile.FolderId is null).ToArray();
        // The group for profiles without a folder always comes last. Folders with no profiles get
        // no heading at all.
        if (ungrouped.Length > 0) groups.Add(FormatGroup("Sem pasta", ungrouped));
        return string.Join(Environment.NewLine + Environment.NewLine, groups);
    }

    /// <summary>
    /// The username is inserted as stored, with nothing escaped or trimmed.
    /// </summary>
    private static string Link(Profile profile) => "https://www.instagram.com/" + profile.Username + "/";

    private static string FormatGroup(string title, IReadOnlyList<Profile> profiles)
    {
        // Example: a folder "Work" holding two profiles gives "Work 2", an empty line, then the
        // two links.
        var lines = new List<string> { $"{title} {profiles.Count}", string.Empty };
        lines.AddRange(profiles.Select(Link));
        return string.Join(Environment.NewLine, lines);
    }
}
