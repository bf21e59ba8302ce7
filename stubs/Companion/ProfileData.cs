// Stand-in for what the Companion reads from Instagram: every answer is built from a folder of
// profile data, laid out as
//   account.json                                    {"username":"viewer","instagramPk":"900"} (the logged-in account)
//   <username>/profile.json                         {"instagramPk":"101","isPrivate":false,"canAccessContent":true}
//   <username>/avatar.jpg                           optional profile picture
//   <username>/feed/<mediaPk>_<takenAt>_<shortcode>/<files>     one post; several files, in name order, make a carousel
//   <username>/reels/<mediaPk>_<takenAt>_<shortcode>.mp4
//   <username>/stories/<storyPk>_<takenAt>.jpg|.mp4             expires 24 h after takenAt
//   <username>/highlights/<highlightPk>_<title>/<mediaPk>_<takenAt>.jpg|.mp4
//   open-story.txt                                  optional: <storyPk> of the story open in the browser's Instagram tab
//   store-version.txt                               optional: the Companion version the store offers (this one runs 1.0.0)
// takenAt is Unix seconds; .mp4 files are videos, anything else an image.
using System.Text.Json;
using sytaRex.Application;

namespace Companion;

public sealed class ProfileData(string root, MediaServer media, int pageSize)
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    public sealed record Account(string Username, string InstagramPk);
    private sealed record ProfileFile(string InstagramPk, bool IsPrivate = false, bool CanAccessContent = true);
    private sealed record Entry(string Pk, long TakenAt, string Code, string Path);

    public Account? LoggedIn() => ReadJson<Account>(System.IO.Path.Combine(root, "account.json"));

    public InstagramProfileResult GetProfile(string username)
    {
        var folder = Folder(username) ?? throw new CompanionException("profile_not_found", $"Perfil {username} não existe.");
        var file = ReadJson<ProfileFile>(System.IO.Path.Combine(folder, "profile.json"))!;
        var avatar = System.IO.Path.Combine(folder, "avatar.jpg");
        return new(System.IO.Path.GetFileName(folder), file.InstagramPk, file.IsPrivate, File.Exists(avatar) ? media.UrlOf(avatar) : null,
            CanAccessContent: !file.IsPrivate || file.CanAccessContent);
    }

    public InstagramFeedPageResult FeedPage(string profilePk, string? cursor)
    {
        var posts = Entries(ByPk(profilePk), "feed", directories: true);
        var (page, next) = Page(posts, cursor);
        return new([.. page.Select(Post)], page.Count, next is not null, next, "graphql", ExplicitEmpty: posts.Count == 0 ? true : null);
    }

    public InstagramReelsPageResult ReelsPage(string profilePk, string? cursor)
    {
        var reels = Entries(ByPk(profilePk), "reels", directories: false);
        var (page, next) = Page(reels, cursor);
        return new([.. page.Select(reel => new InstagramReelItemResult(reel.Pk, reel.Code, reel.TakenAt, "", false, true,
            [new InstagramReelAssetResult(reel.Pk + ":video", "video", media.UrlOf(reel.Path), null, null)]))],
            page.Count, next is not null, next ?? "", "graphql", ExplicitEmpty: reels.Count == 0 ? true : null);
    }

    public InstagramStoriesResult Stories(string profilePk)
    {
        var folder = ByPk(profilePk);
        var stories = StoriesIn(folder);
        return new(stories, stories.Count, "graphql", System.IO.Path.GetFileName(folder), ExplicitEmpty: stories.Count == 0 ? true : null);
    }

    public InstagramStoryItemResult StoryMedia(string storyPk) =>
        Profiles().SelectMany(StoriesIn).FirstOrDefault(story => story.StoryPk == storyPk)
        ?? throw new CompanionException("story_not_found", "Story não está mais disponível.");

    /// <summary>
    /// The story open in the tab, answered with the profile whose stories hold it.
    /// </summary>
    public InstagramActiveStoryResult ActiveStory()
    {
        var file = System.IO.Path.Combine(root, "open-story.txt");
        if (!File.Exists(file)) throw new CompanionException("instagram_tab_not_found", "Nenhum story aberto no navegador.");
        var storyPk = File.ReadAllText(file).Trim();
        var owner = Profiles().FirstOrDefault(profile => StoriesIn(profile).Any(story => story.StoryPk == storyPk))
            ?? throw new CompanionException("story_not_found", "Story não está mais disponível.");
        return new(System.IO.Path.GetFileName(owner), storyPk);
    }

    /// <summary>
    /// The store's version when it is newer than the running one, else null.
    /// </summary>
    public string? NewerVersion(string running)
    {
        var file = System.IO.Path.Combine(root, "store-version.txt");
        var store = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        return store is not null && Version.Parse(store) > Version.Parse(running) ? store : null;
    }

    public InstagramHighlightsResult Highlights(string profilePk)
    {
        var highlights = HighlightFolders(ByPk(profilePk)).Select(folder =>
        {
            var items = HighlightItems(folder.Path);
            return new InstagramHighlightSummaryResult(folder.Pk, folder.Title, items.Count > 0 ? items[0].Asset.Url : null,
                items.OrderByDescending(item => item.TakenAt).FirstOrDefault()?.MediaPk, items.Count);
        }).ToArray();
        return new(highlights, "graphql", ExplicitEmpty: highlights.Length == 0 ? true : null);
    }

    public InstagramHighlightItemsResult HighlightItems(string highlightPk, string title)
    {
        foreach (var profile in Profiles())
            foreach (var folder in HighlightFolders(profile).Where(folder => folder.Pk == highlightPk))
            {
                var items = HighlightItems(folder.Path);
                return new(folder.Pk, folder.Title, items, items.Count, "graphql", System.IO.Path.GetFileName(profile));
            }
        throw new CompanionException("highlight_not_found", "Highlight não existe.");
    }

    public InstagramStandaloneMediaResult ByShortcode(string shortcode)
    {
        foreach (var profile in Profiles())
        {
            var pk = ReadJson<ProfileFile>(System.IO.Path.Combine(profile, "profile.json"))!.InstagramPk;
            if (Entries(profile, "feed", true).FirstOrDefault(post => post.Code == shortcode) is { } post)
            {
                var item = Post(post);
                return new(item.MediaPk, shortcode, System.IO.Path.GetFileName(profile), item.MediaType,
                    [.. item.Assets.Select(asset => new InstagramStandaloneAssetResult(asset.AssetId, asset.Type, asset.Url, asset.Position ?? 0, null, null))])
                { OwnerPk = pk };
            }
            if (Entries(profile, "reels", false).FirstOrDefault(reel => reel.Code == shortcode) is { } reel)
                return new(reel.Pk, shortcode, System.IO.Path.GetFileName(profile), "video",
                    [new InstagramStandaloneAssetResult(reel.Pk + ":video", "video", media.UrlOf(reel.Path), 0, null, null)]) { OwnerPk = pk };
        }
        throw new CompanionException("media_not_found", "Publicação não existe.");
    }

    public InstagramStandalonePreviewCollectionResult Preview(string owner, IEnumerable<(string MediaPk, string Type, string Url)> items) =>
        new(owner, [.. items.Select((item, index) => new InstagramStandalonePreviewItemResult(item.MediaPk, item.Type, index, item.MediaPk,
            item.Type, item.Url, null, null, [item.Url], item.Type == "video" ? item.Url : ""))]);

    public InstagramStandalonePreviewCollectionResult StoriesPreview(string profilePk)
    {
        var folder = ByPk(profilePk);
        return Preview(System.IO.Path.GetFileName(folder), StoriesIn(folder).Select(story => (story.StoryPk, story.Asset!.Type, story.Asset.Url)));
    }

    public InstagramStandalonePreviewCollectionResult HighlightPreview(string highlightPk, string title)
    {
        var detail = HighlightItems(highlightPk, title);
        return Preview(detail.OwnerUsername ?? "", detail.Items.Select(item => (item.MediaPk, item.Asset.Type, item.Asset.Url)));
    }

    private InstagramFeedItemResult Post(Entry post)
    {
        var files = Directory.GetFiles(post.Path).Order(StringComparer.Ordinal).ToArray();
        var carousel = files.Length > 1;
        var assets = files.Select((file, index) => new InstagramFeedAssetResult(
            carousel ? $"{post.Pk}:{post.Pk}{index + 1:00}" : post.Pk, Type(file), media.UrlOf(file), null, null)
        { Position = index }).ToArray();
        return new(post.Pk, post.Code, post.TakenAt, carousel ? "carousel" : assets[0].Type, carousel, "", false, true, assets);
    }

    private List<InstagramStoryItemResult> StoriesIn(string folder) =>
        [.. Entries(folder, "stories", false).Select(story => new InstagramStoryItemResult(story.Pk, story.TakenAt, story.TakenAt + 24 * 3600,
            Type(story.Path), new InstagramStoryAssetResult(story.Pk, Type(story.Path), media.UrlOf(story.Path), null, null, null)))];

    private static IEnumerable<(string Pk, string Title, string Path)> HighlightFolders(string profile)
    {
        var folder = System.IO.Path.Combine(profile, "highlights");
        if (!Directory.Exists(folder)) return [];
        return Directory.GetDirectories(folder).Order(StringComparer.Ordinal).Select(path =>
        {
            var name = System.IO.Path.GetFileName(path);
            var split = name.IndexOf('_');
            return (name[..split], name[(split + 1)..], path);
        });
    }

    /// <summary>
    /// A highlight's items run oldest first, as positions 0, 1, ...
    /// </summary>
    private List<InstagramHighlightItemResult> HighlightItems(string folder) =>
        [.. Directory.GetFiles(folder).Select(file => System.IO.Path.GetFileNameWithoutExtension(file).Split('_') is var parts
                ? (Pk: parts[0], TakenAt: long.Parse(parts[1]), File: file) : default)
            .OrderBy(item => item.TakenAt).ThenBy(item => item.Pk, StringComparer.Ordinal)
            .Select((item, position) => new InstagramHighlightItemResult(item.Pk, item.TakenAt, Type(item.File), position,
                new InstagramHighlightAssetResult(item.Pk, Type(item.File), media.UrlOf(item.File), null, null, null)))];

    /// <summary>
    /// Entries named "pk_takenAt[_code]", newest first.
    /// </summary>
    private static List<Entry> Entries(string profile, string module, bool directories)
    {
        var folder = System.IO.Path.Combine(profile, module);
        if (!Directory.Exists(folder)) return [];
        return [.. (directories ? Directory.GetDirectories(folder) : Directory.GetFiles(folder)).Select(path =>
        {
            var parts = System.IO.Path.GetFileNameWithoutExtension(path).Split('_', 3);
            return new Entry(parts[0], long.Parse(parts[1]), parts.Length > 2 ? parts[2] : "", path);
        }).OrderByDescending(entry => entry.TakenAt).ThenBy(entry => entry.Pk, StringComparer.Ordinal)];
    }

    /// <summary>
    /// The cursor is the offset of the next page.
    /// </summary>
    private (List<Entry> Page, string? Next) Page(List<Entry> entries, string? cursor)
    {
        var offset = string.IsNullOrEmpty(cursor) ? 0 : int.Parse(cursor);
        var page = entries.Skip(offset).Take(pageSize).ToList();
        return (page, offset + page.Count < entries.Count ? (offset + page.Count).ToString() : null);
    }

    private IEnumerable<string> Profiles() => Directory.GetDirectories(root).Where(folder => File.Exists(System.IO.Path.Combine(folder, "profile.json")));

    private string? Folder(string username) =>
        Profiles().FirstOrDefault(folder => string.Equals(System.IO.Path.GetFileName(folder), username, StringComparison.OrdinalIgnoreCase));

    private string ByPk(string profilePk) =>
        Profiles().FirstOrDefault(folder => ReadJson<ProfileFile>(System.IO.Path.Combine(folder, "profile.json"))?.InstagramPk == profilePk)
        ?? throw new CompanionException("profile_not_found", "Perfil não existe.");

    private static string Type(string path) => path.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ? "video" : "image";

    private static T? ReadJson<T>(string path) => File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Json) : default;
}

public sealed class CompanionException(string code, string message) : Exception(message)
{
    public string Code { get; } = code;
}
