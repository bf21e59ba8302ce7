/*
 * Exercises media-related infrastructure against a throwaway SQLite database. It covers excluding
 * failed media from an error, grouping and deleting downloads with the same content, listing a
 * profile folder as a gallery, choosing video sources from DASH manifests, parsing Companion
 * links, and storing media history run statuses. Tests create profiles with
 * TempDatabase.AddProfile and seed feed rows through MediaRows. They then drive repositories and
 * services that open that same database by its path. Each test owns its TempDatabase and disposes
 * it, so the tests share no state.
 */
using sytaRex.Application;
using sytaRex.Infrastructure;
using Xunit;

namespace sytaRex.Infrastructure.Tests;

/// <summary>
/// AddFeedAsset inserts a post and its single asset in one batch. last_insert_rowid() ties the
/// asset to the post inserted just before it, so the two statements must stay in this order. The
/// asset id equals mediaPk at position 0. path and error stay null when a caller does not give
/// them.
/// </summary>
internal static class MediaRows
{
    /// <summary>
    /// A feed post with one asset, as a finished run leaves it.
    /// </summary>
    public static long AddFeedAsset(this TempDatabase db, long profileId, string mediaPk, string shortcode, string status,
        string? path = null, string? error = null) => db.Scalar("""
INSERT INTO feed_posts(profile_id,media_pk,shortcode,taken_at,media_type,is_carousel,is_pinned,pin_state_known,created_at,updated_at)
VALUES($profile,$pk,$code,1700000000,'image',0,0,1,'2026-01-01','2026-01-01');
INSERT INTO feed_assets(feed_post_id,asset_id,position,type,url,created_at,updated_at,download_path,download_status,download_error,file_size)
VALUES(last_insert_rowid(),$pk,0,'image','https://scontent.cdninstagram.com/a.jpg','2026-01-01','2026-01-01',$path,$status,$error,10)
RETURNING id;
""", ("$profile", profileId), ("$pk", mediaPk), ("$code", shortcode), ("$status", status), ("$path", path), ("$error", error));
}

public class MediaExclusionTests
{
    [Fact]
    public void ExcludingTheLastFailedMediaOfAnErrorLeavesNothingToRetry()
    {
        using var db = new TempDatabase();
        // AddProfile returns the profile id that every later call is keyed by.
        var alice = db.AddProfile("alice", "101");
        // Seeds one failed asset whose error text carries a 404. The candidate listed below
        // reports that same status.
        db.AddFeedAsset(alice, "555", "ABC_1", "failed", error: "HTTP 404 ao baixar");
        // Records the media_download_incomplete error for request Feed, which is the error the
        // exclusion is later applied to.
        new ProfileExecutionErrorRepository(db.Path).Record(alice, "Feed", "media_download_incomplete", "Mídia pendente", request: "Feed");
        // Only one error row exists, so the scalar is its id.
        var errorId = db.Scalar("SELECT id FROM profile_execution_errors;");
        var exclusions = new MediaExclusionRepository(db.Path);

        var candidate = Assert.Single(exclusions.ListCandidates(alice, "Feed"));
        Assert.Equal(("https://www.instagram.com/p/ABC_1/", 404), (candidate.InstagramUrl, candidate.HttpStatus));
        // Naming a request other than the error's own throws. The later Feed call still succeeds,
        // which shows this refused call excluded nothing.
        Assert.Throws<InvalidOperationException>(() => exclusions.ExcludeFromError(errorId, "Reels", "555", ""));

        var result = exclusions.ExcludeFromError(errorId, "Feed", "555", "");

        // With its only failed media excluded, the error has nothing left to retry for Feed.
        Assert.False(result.HasRemainingForRequest);
        Assert.Empty(exclusions.ListCandidates(alice, "Feed"));
        // The feed post row is removed. The exclusion is stored under the lowercase module name
        // 'feed' with the media pk.
        Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM feed_posts;"));
        Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM media_exclusions WHERE module='feed' AND media_pk='555';"));
    }
}

public class DuplicateMediaTests
{
    [Fact]
    public void FindsCopiesWithTheSameContentAndDeletesTheOnesNotKept()
    {
        using var db = new TempDatabase();
        var alice = db.AddProfile("alice", "101");
        var bob = db.AddProfile("bob", "102");
        // Local helper that writes text into the database folder and returns the full path. Equal
        // text gives byte-identical files.
        string File(string name, string text) { var path = Path.Combine(db.Directory, name); System.IO.File.WriteAllText(path, text); return path; }
        // a.jpg and b.jpg have the same content and belong to different profiles. c.jpg, added
        // below, has content of its own.
        var first = File("a.jpg", "same bytes");
        var second = File("b.jpg", "same bytes");
        db.AddFeedAsset(alice, "1", "P1", "downloaded", first);
        db.AddFeedAsset(bob, "2", "P2", "downloaded", second);
        db.AddFeedAsset(bob, "3", "P3", "downloaded", File("c.jpg", "other bytes"));
        var repository = new DuplicateMediaRepository(db.Path);
        // Fingerprints live in a separate SQLite file that is passed to every FindGroups call.
        var fingerprints = Path.Combine(db.Directory, "media-fingerprints.sqlite");
        // Under the default mode no group is found, even though two files match. Grouping by
        // content begins only after SetMode(ContentMode).
        Assert.Empty(DuplicateMediaRepository.FindGroups(db.Path, fingerprints, repository.GetMode(), null));

        repository.SetMode(DuplicateMediaRepository.ContentMode);
        // Exactly one group forms, made of a.jpg and b.jpg. c.jpg has no copy.
        var group = Assert.Single(DuplicateMediaRepository.FindGroups(db.Path, fingerprints, repository.GetMode(), null));
        Assert.Equal(["alice", "bob"], group.Copies.Select(copy => copy.Username));
        // A filter list holding only 999, which matches none of the seeded rows, yields no group.
        Assert.Empty(DuplicateMediaRepository.FindGroups(db.Path, fingerprints, repository.GetMode(), [999L]));

        // The reviewed copies keyed by id form the set ResolveAndDelete checks each requested id
        // against.
        var reviewed = group.Copies.ToDictionary(copy => copy.Id);
        var keep = group.Copies[0].Id;
        var discard = group.Copies[1].Id;
        // With sameProfileOnly the request is refused because the kept copy is alice's and the
        // discarded one is bob's. The next assertion shows nothing was deleted before the throw.
        Assert.Throws<InvalidOperationException>(() => DuplicateMediaService.ResolveAndDelete(repository, reviewed, [new(keep, [discard])], sameProfileOnly: true));
        Assert.True(System.IO.File.Exists(second));

        // One outcome is returned per discarded id, here a single one.
        var outcome = Assert.Single(DuplicateMediaService.ResolveAndDelete(repository, reviewed, [new(keep, [discard])], sameProfileOnly: false));

        Assert.Equal((discard, "deleted"), (outcome.Id, outcome.Status));
        Assert.False(System.IO.File.Exists(second));
        Assert.True(System.IO.File.Exists(first));
        // Once b.jpg is gone only one copy of that content remains, so no group is reported.
        Assert.Empty(DuplicateMediaRepository.FindGroups(db.Path, fingerprints, repository.GetMode(), null));
    }
}

public class MediaGalleryTests
{
    [Fact]
    public void ListsThePhotosAndVideosOfTheProfileFolder()
    {
        using var db = new TempDatabase();
        var downloads = Path.Combine(db.Directory, "downloads");
        // Setting the base directory makes the gallery look for alice's files in downloads/alice.
        new DownloadSettingsService(new DownloadSettingsRepository(db.Path)).SetDownloadBaseDirectory(downloads);
        var alice = db.AddProfile("alice", "101");
        var folder = Directory.CreateDirectory(Path.Combine(downloads, "alice")).FullName;
        // Alongside one photo and one video, the folder holds a text file, a partial .part
        // download and a hidden dot-file. Only post.jpg and reel.mp4 are expected in the listing.
        foreach (var name in new[] { "post.jpg", "reel.mp4", "notes.txt", "reel.mp4.part", ".hidden.jpg" })
            File.WriteAllText(Path.Combine(folder, name), name);
        // Only post.jpg has a database row, and the assertion expects a publication date for it
        // alone.
        db.AddFeedAsset(alice, "1", "P1", "downloaded", Path.Combine(folder, "post.jpg"));

        var gallery = new MediaGalleryService(db.Path).List(alice);

        Assert.False(gallery.MissingFolder);
        // Items are sorted by name here because the listing order is not part of what is checked.
        Assert.Equal([("post.jpg", "photo", true), ("reel.mp4", "video", false)],
            gallery.Items.Select(item => (item.Name, item.Kind, item.HasPublicationDate)).OrderBy(item => item.Name));
        // A relative path that climbs out of the profile folder is refused with
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => new MediaGalleryService(db.Path).ResolveFile(alice, "../icc.db"));
    }
}

public class VideoSourceSelectionTests
{
    private const string Cdn = "https://scontent.cdninstagram.com/v/";

    /// <summary>
    /// Builds a static DASH manifest lasting PT10S. It has two AVC video representations, 1080x1920
    /// at 6000000 and 720x1280 at 3000000, plus one AAC-LC (mp4a.40.2) audio track. The extra text
    /// is injected inside the video adaptation set.
    /// </summary>
    private static string Manifest(string extra = "") => $"""
<?xml version="1.0"?>
<MPD xmlns="urn:mpeg:dash:schema:mpd:2011" type="static" mediaPresentationDuration="PT10S">
  <Period>
    <AdaptationSet contentType="video">{extra}
      <Representation id="v1" codecs="avc1.64001f" width="1080" height="1920" frameRate="30" bandwidth="6000000">
        <BaseURL>{Cdn}video-1080.mp4</BaseURL>
      </Representation>
      <Representation id="v2" codecs="avc1.64001f" width="720" height="1280" frameRate="30" bandwidth="3000000">
        <BaseURL>{Cdn}video-720.mp4</BaseURL>
      </Representation>
    </AdaptationSet>
    <AdaptationSet contentType="audio">
      <Representation id="a1" codecs="mp4a.40.2" bandwidth="128000"><BaseURL>{Cdn}audio.mp4</BaseURL></Representation>
    </AdaptationSet>
  </Period>
</MPD>
""";

    [Fact]
    public void PicksTheBestDashVideoWithAudioOverAWeakerProgressiveFile()
    {
        var progressive = Cdn + "progressive-480.mp4";
        // The progressive file is 480x854 at 800000, below both DASH video representations.
        var sources = new MediaVideoSources([new(progressive, 480, 854, 800000, 30, "avc1.4d401e")], [Manifest()], HasAudio: true);

        var plan = VideoSourceSelection.CreatePlan(sources, progressive);

        Assert.NotNull(plan);
        // The highest-bandwidth representation wins: 6000000 beats 3000000 and the 800000
        // progressive file. Its separate audio track is taken for muxing.
        Assert.Equal(Cdn + "video-1080.mp4", plan.Video.Url);
        Assert.Equal(Cdn + "audio.mp4", plan.Audio?.Url);
        Assert.True(plan.PreferDash);
        // The duration comes from the manifest's PT10S, which gives 10 seconds.
        Assert.Equal(10, plan.Video.DurationSeconds);
        // Once a SegmentTemplate sits in the video set, CreatePlan returns null instead of a plan.
        Assert.Null(VideoSourceSelection.CreatePlan(sources with { DashManifests = [Manifest("<SegmentTemplate media=\"x\"/>")] }, progressive));
    }

    [Fact]
    public void HeAacAudioIsNotTakenForMuxing()
    {
        var progressive = Cdn + "progressive-480.mp4";
        // The audio codec is switched to mp4a.40.5 (HE-AAC) while everything else stays the same.
        var sources = new MediaVideoSources([new(progressive, 480, 854, 800000, 30, "avc1.4d401e")],
            [Manifest().Replace("mp4a.40.2", "mp4a.40.5")], HasAudio: true);

        // The whole plan is null, not a plan that drops the audio.
        Assert.Null(VideoSourceSelection.CreatePlan(sources, progressive));
    }
}

public class CompanionCommandTests
{
    [Fact]
    public void ParsesLinksIntoImportItemsAndRefusesAnyBadOne()
    {
        var post = "https://www.instagram.com/p/ABC_1/";
        // The repeated post link collapses into one item. The highlight link yields its media id
        // from story_media_id and its highlight id from the path.
        var command = CompanionInstagramCommand.Parse("items", [post, post, "https://www.instagram.com/stories/highlights/17/?story_media_id=42"]);

        Assert.NotNull(command);
        Assert.Equal([("POST", "ABC_1", null, null), ("HIGHLIGHT", null, "42", "17")],
            command.Items.Select(item => (item.Kind, item.Shortcode, item.MediaId, item.HighlightId)));
        // A profile command takes the username from the first path segment.
        Assert.Equal("alice", CompanionInstagramCommand.Parse("profile", ["https://www.instagram.com/alice/"])?.Username);
        // A single link on another host rejects the whole command instead of being dropped.
        Assert.Null(CompanionInstagramCommand.Parse("items", [post, "https://evil.example/p/ABC/"]));
        // explore is not taken as a username.
        Assert.Null(CompanionInstagramCommand.Parse("profile", ["https://www.instagram.com/explore/"]));
        // An unrecognised command name gives null even when its links are valid.
        Assert.Null(CompanionInstagramCommand.Parse("feed", [post, post]));
    }
}

public class MediaHistoryTests
{
    [Fact]
    public void RunStatusesAreStoredUnderTheNamesTheQueriesLookFor()
    {
        using var db = new TempDatabase();
        var alice = db.AddProfile("alice", "101");
        var history = new InstagramMediaHistoryRepository(db.Path);
        var scope = new MediaHistoryScope(alice, MediaHistoryModule.Feed);
        // StartQuery opens a run for the scope and returns its RunId.
        var run = history.StartQuery(scope);
        history.SetStatus(run.RunId, MediaHistoryRunStatus.Paused, "pause");
        history.SetStatus(run.RunId, MediaHistoryRunStatus.InProgress, "continue");
        // The status is stored as the enum name, InProgress, after a Paused and then an InProgress
        // transition.
        Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM media_history_runs WHERE status='InProgress';"));

        // A new query supersedes the open one only when its stored status is InProgress or Paused.
        history.StartQuery(scope);
        // The earlier run, still open, is marked Interrupted.
        Assert.Equal(MediaHistoryRunStatus.Interrupted, history.GetRun(run.RunId).Status);

        // Stories end a discovery run only while it is still open (Leased).
        var stories = new StoriesRepository(db.Path);
        // The discovery id is read back through history.GetRun, so discovery runs live in the same
        // run store as queries.
        var discovery = stories.StartDiscovery(alice);
        stories.EndDiscovery(discovery, MediaHistoryRunStatus.Failed, "bridge_disconnected");
        Assert.Equal(MediaHistoryRunStatus.Failed, history.GetRun(discovery).Status);
    }
}
