/*
 * Checks ProfileListExportFormatter.Format for each ProfileListExportFormat value, together with
 * DefaultFileName. P and F build profiles and folders using only the fields these cases depend on.
 * The three tests cover the plain lists, the grouped list, and the empty and invalid cases.
 */
using Xunit;
using sytaRex.Core;
using sytaRex.Desktop;

namespace sytaRex.Desktop.Tests;

public class ProfileListExportFormatterTests
{
    private static readonly string N = Environment.NewLine;
    private static Profile P(long id, string username, long? folderId, int sort) => new(id, id.ToString(), username, folderId, sort, null, "", "");
    private static Folder F(long id, string name, int sort) => new(id, name, sort, "", "");

    // Folders by SortOrder then Id, profiles likewise inside each folder, profiles without a folder
    // last; a profile of an unknown folder is neither listed nor counted.
    private static readonly Profile[] Profiles = [P(1, "ana", 20, 2), P(2, "bia", 10, 0), P(3, "caio", null, 0), P(4, "davi", 20, 1), P(5, "eva", 99, 0)];
    /// <summary>
    /// Amigos (20) and Trabalho (10) tie on sort 1, so Id puts Trabalho first. Vazia sorts first
    /// with 0 but holds no profiles.
    /// </summary>
    private static readonly Folder[] Folders = [F(20, "Amigos", 1), F(10, "Trabalho", 1), F(30, "Vazia", 0)];

    [Fact]
    public void Link_and_username_formats_follow_folder_order_and_count_listed_profiles()
    {
        // Total is 4 of the 5 profiles. The order is bia, then davi (sort 1) before ana (sort 2)
        // in Amigos, then caio without a folder. A blank line follows the header, lines are joined
        // with Environment.NewLine, and there is no trailing newline.
        Assert.Equal($"Total de perfis: 4{N}{N}https://www.instagram.com/bia/{N}https://www.instagram.com/davi/{N}https://www.instagram.com/ana/{N}https://www.instagram.com/caio/",
            ProfileListExportFormatter.Format(Profiles, Folders, ProfileListExportFormat.Link));
        Assert.Equal($"Total de perfis: 4{N}{N}bia{N}davi{N}ana{N}caio",
            ProfileListExportFormatter.Format(Profiles, Folders, ProfileListExportFormat.Username));
    }

    [Fact]
    public void Link_with_folder_groups_each_folder_with_its_count_and_skips_empty_folders()
    {
        // Each folder heading is the folder's name followed by its listed count. Vazia is left out
        // even though it sorts first. Profiles without a folder come last under the Sem pasta
        // heading.
        Assert.Equal(
            $"Total de perfis: 4{N}{N}Trabalho 1{N}{N}https://www.instagram.com/bia/{N}{N}" +
            $"Amigos 2{N}{N}https://www.instagram.com/davi/{N}https://www.instagram.com/ana/{N}{N}" +
            $"Sem pasta 1{N}{N}https://www.instagram.com/caio/",
            ProfileListExportFormatter.Format(Profiles, Folders, ProfileListExportFormat.LinkWithFolder));
    }

    [Fact]
    public void An_empty_list_is_only_the_header_and_each_format_has_its_file_name()
    {
        foreach (var format in Enum.GetValues<ProfileListExportFormat>())
            Assert.Equal("Total de perfis: 0", ProfileListExportFormatter.Format([P(9, "x", 77, 0)], Folders, format));
        Assert.Equal(["iCC - Link.txt", "iCC - Link com pasta.txt", "iCC - User.txt"],
            Enum.GetValues<ProfileListExportFormat>().Select(ProfileListExportFormatter.DefaultFileName));
        // An undefined enum value throws ArgumentOutOfRangeException, even with empty inputs.
        Assert.Throws<ArgumentOutOfRangeException>(() => ProfileListExportFormatter.Format([], [], (ProfileListExportFormat)7));
    }
}
