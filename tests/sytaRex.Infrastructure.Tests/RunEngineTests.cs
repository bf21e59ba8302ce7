/*
 * Drives whole runs end to end. RunEngine wires the queue, execution, update and download services
 * over one temporary database to CompanionStandIn, reached through BrowserBridgeService on a named
 * pipe unique to each engine. The media it serves comes from files written under its data folder.
 * A test creates profiles and media, calls ConnectAsync to register the Companion's account, then
 * builds a Green or Blue queue that RunAsync starts and polls until the queue is no longer active.
 * Assertions read the downloaded files, database rows, the checkpoint, recorded errors and the
 * Companion's request log. The last test talks to the bridge pipe directly, without RunEngine.
 */
using Companion;
using sytaRex.Application;
using sytaRex.Core;
using sytaRex.Infrastructure;
using Xunit;

namespace sytaRex.Infrastructure.Tests;

/// <summary>
/// The run engine joined as the desktop joins it, with the stand-in Companion on a private pipe
/// and its media served from a folder on loopback. No licence exists, so every guard refuses: a run
/// starts at ExecutionQueueService.Start (behind TryStart's demand) and runs each item through
/// ProfileExecutionService.ExecuteModulesAsync (behind the profile stage's demands); the profiles
/// are rows a licensed session would have left.
/// </summary>
internal sealed class RunEngine : IAsyncDisposable
{
    /// <summary>
    /// Every folder the engine uses sits under Db.Directory, and Db is disposed last.
    /// </summary>
    public readonly TempDatabase Db = new();
    /// <summary>
    /// Data is the Companion's source tree: account.json plus one folder per user. Downloads is the
    /// base directory the downloader writes into, with one subfolder per username.
    /// </summary>
    public readonly string Data, Downloads;
    public readonly CompanionStandIn Companion;
    public readonly BrowserBridgeService Bridge;
    public readonly ProfileRepository Profiles;
    public readonly ProfileExecutionErrorRepository Errors;
    public readonly FeedMediaDownloadService Downloader;
    public readonly ProfileExecutionService Execution;
    /// <summary>
    /// Summaries and AutoPauses collect the queue's callbacks in the order they arrive.
    /// </summary>
    public readonly List<ProfileUpdateSummary> Summaries = [];
    public readonly List<ExecutionAutoPauseNotification> AutoPauses = [];
    /// <summary>
    /// NewQueue replaces Queue. The execution delegate reads Queue on every call, so pause requests
    /// and the current stage always come from the latest queue service.
    /// </summary>
    public ExecutionQueueService Queue;
    /// <summary>
    /// Called after the queue's own activity callback. Tests set it to act in the middle of a run
    /// and clear it inside the handler so it fires only once.
    /// </summary>
    public Action<ExecutionActivity>? OnActivity;
    /// <summary>
    /// By default a file name conflict cancels. Tests replace this before running.
    /// </summary>
    public Func<string, FileConflictDecision> Conflict = _ => new(FileConflictAction.Cancel, false);
    private readonly MediaServer _media;
    private readonly CancellationTokenSource _stop = new();
    private readonly Task _companion;

    /// <summary>
    /// pageSize goes to ProfileData. With the default of 2, alice's three posts span two feed
    /// pages, which is why the request "feed.page 101 2" shows up.
    /// </summary>
    public RunEngine(int pageSize = 2)
    {
        Data = Directory.CreateDirectory(Path.Combine(Db.Directory, "companion")).FullName;
        Downloads = Path.Combine(Db.Directory, "downloads");
        // This file names the Companion's logged-in account. Deleting or rewriting it produces the
        // not_logged_in and account_mismatch pauses.
        File.WriteAllText(Path.Combine(Data, "account.json"), """{"username":"viewer","instagramPk":"900"}""");
        // A fresh pipe name per engine keeps tests running in parallel from reaching each other's
        // bridge.
        var pipe = "sytaRex.Tests." + Guid.NewGuid().ToString("N");
        _media = new MediaServer(Data);
        Companion = new CompanionStandIn(new ProfileData(Data, _media, pageSize), pipe);
        Bridge = new BrowserBridgeService(pipe);
        Bridge.Start();
        // The Companion keeps serving until _stop is cancelled in DisposeAsync.
        _companion = Companion.RunAsync(_stop.Token);
        var settings = new DownloadSettingsService(new DownloadSettingsRepository(Db.Path));
        settings.SetDownloadBaseDirectory(Downloads);
        Profiles = new ProfileRepository(Db.Path);
        Errors = new ProfileExecutionErrorRepository(Db.Path);
        var accounts = new InstagramAccountRepository(Db.Path);
        // One HttpClient is shared by the avatar cache and the downloader. It fetches the URLs
        // that MediaServer serves from Data.
        var http = new HttpClient();
        // Videos are checked with the bundled Windows ffmpeg, which is not here; a file that
        // arrived whole passes.
        Downloader = new FeedMediaDownloadService(new FeedRepository(Db.Path), settings, http,
            (path, _) => Task.FromResult(Conflict(path)), progressiveVideoValidator: (path, _, _, _) =>
                new FileInfo(path).Length > 0 ? Task.CompletedTask : throw new IOException("empty video"));
        // The five module services share Profiles, the bridge, the downloader and Errors, so all
        // modules of an item report into the same error and profile tables.
        Execution = new ProfileExecutionService(
            new ProfileUpdateService(Profiles, accounts, Bridge, new AvatarCacheService(Path.Combine(Db.Directory, "avatars"), http), Errors),
            new FeedUpdateService(Profiles, accounts, Bridge, new FeedRepository(Db.Path), Downloader, Errors),
            new ReelsUpdateService(Profiles, accounts, Bridge, new ReelsRepository(Db.Path), Downloader, Errors),
            new StoriesUpdateService(Profiles, accounts, Bridge, new StoriesRepository(Db.Path), Downloader, Errors),
            new HighlightsUpdateService(Profiles, accounts, Bridge, new HighlightsRepository(Db.Path), Downloader, Errors));
        // The constructor ends by building the first queue service, which any saved checkpoint in
        // the database would feed.
        Queue = NewQueue();
    }

    /// <summary>
    /// A queue service over the same database, as the desktop builds it when it starts.
    /// </summary>
    public ExecutionQueueService NewQueue() => Queue = new ExecutionQueueService(new ExecutionCheckpointRepository(Db.Path),
        (item, modules, token, activity) => Execution.ExecuteModulesAsync(Profiles.GetById(item.ProfileId)!, token,
            () => Queue.PauseRequested, value => { activity(value); OnActivity?.Invoke(value); }, Queue.CurrentProgress.Stage, modules),
        notice =>
        {
            // As the desktop's callback (MainWindow.OnLoaded) records an automatic pause.
            AutoPauses.Add(notice);
            // Any earlier automatic pause is acknowledged before the new one is recorded. The
            // queue's code, consecutive-profile count and module go into the diagnostic and
            // request.
            Errors.AcknowledgeAutomaticPause(notice.ProfileId, DateTimeOffset.UtcNow.ToString("O"));
            Errors.Record(notice.ProfileId, "Execução", "execution_auto_paused", notice.Message,
                $"last_error_code={notice.Code}{Environment.NewLine}consecutive_profiles={notice.ConsecutiveProfiles}", request: notice.Module);
            // Reconciling after recording lets the profile row pick up the new error. The
            // account-change test reads the status "error" from it.
            Profiles.ReconcileExecutionErrors(notice.ProfileId);
            return Task.CompletedTask;
        }, _ => { }, null,
        item => Profiles.GetById(item.ProfileId) is { } profile ? item with { Username = profile.Username } : item, Summaries.Add);

    /// <summary>
    /// Connects the stand-in and takes its account as the active one, as a run's start does.
    /// </summary>
    public async Task<RunEngine> ConnectAsync()
    {
        // Waits at most 10 seconds for the Companion. WaitAsync throws a TimeoutException if it is
        // not ready by then.
        await Companion.Ready.WaitAsync(TimeSpan.FromSeconds(10));
        // Registers the account the Companion reports, so later runs compare against "viewer".
        await new InstagramAccountConnectionService(new InstagramAccountRepository(Db.Path), Bridge).DetectAndAddCurrentAccountAsync();
        return this;
    }

    /// <summary>
    /// Writes profile.json with the pk the Companion serves for this user and adds the profile row,
    /// optionally inside a folder.
    /// </summary>
    public long Profile(string user, string pk, long? folderId = null)
    {
        Directory.CreateDirectory(Media(user));
        File.WriteAllText(Media(Path.Combine(user, "profile.json")), $$"""{"instagramPk":"{{pk}}"}""");
        return Db.AddProfile(user, pk, folderId);
    }

    /// <summary>
    /// Each file is one asset of the post folder pk_takenAt_code.
    /// Post("alice","1003",t,"A3","1.jpg","2.mp4") makes a two-asset post that is saved as
    /// alice_POST_A3_01.jpg and alice_POST_A3_02.mp4.
    /// </summary>
    public void Post(string user, string pk, long takenAt, string code, params string[] files)
    {
        foreach (var file in files) Write(Path.Combine(user, "feed", $"{pk}_{takenAt}_{code}", file));
    }

    public void Reel(string user, string pk, long takenAt, string code) => Write(Path.Combine(user, "reels", $"{pk}_{takenAt}_{code}.mp4"));
    public void Story(string user, string pk, long takenAt, string extension = "jpg") => Write(Path.Combine(user, "stories", $"{pk}_{takenAt}.{extension}"));
    public void HighlightItem(string user, string highlightPk, string title, string pk, long takenAt) =>
        Write(Path.Combine(user, "highlights", $"{highlightPk}_{title}", $"{pk}_{takenAt}.jpg"));

    public string Media(string relative) => Path.Combine(Data, relative);

    /// <summary>
    /// Each file's content is "bytes of " plus its relative path with forward slashes. This makes
    /// every file distinct and lets a download be traced back to its source.
    /// </summary>
    private void Write(string relative)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Media(relative))!);
        File.WriteAllText(Media(relative), "bytes of " + relative.Replace('\\', '/'));
    }

    /// <summary>
    /// Returns file names only, in ordinal order, and an empty array when the user's folder does
    /// not exist yet.
    /// </summary>
    public string[] Files(string user) => Directory.Exists(Path.Combine(Downloads, user))
        ? [.. Directory.GetFiles(Path.Combine(Downloads, user)).Select(path => Path.GetFileName(path)).Order(StringComparer.Ordinal)] : [];

    public async Task<ExecutionProgress> RunAsync(IReadOnlyList<QueueItem> queue, ExecutionMode mode = ExecutionMode.Green)
    {
        // Start is used instead of TryStart, and the test fails at once if the start is not
        // accepted.
        Assert.True(Queue.Start(queue, mode, _ => Task.CompletedTask, UpdateModules.All).Accepted);
        return await WaitAsync();
    }

    public async Task<ExecutionProgress> WaitAsync()
    {
        // Polls every 20 ms and fails once the delays add up to 60 000 ms, which is 3000 polls.
        for (var waited = 0; Queue.IsActive; waited += 20)
        {
            Assert.True(waited < 60_000, "the run did not end");
            await Task.Delay(20);
        }
        return Queue.CurrentProgress;
    }

    /// <summary>
    /// Passes an empty first argument and all profiles, restricting the Green queue to the given
    /// ids.
    /// </summary>
    public IReadOnlyList<QueueItem> Green(params long[] ids) => QueuePlanner.BuildGreenQueue([], Profiles.List(), ids);

    public async ValueTask DisposeAsync()
    {
        // The Companion is told to stop first, then the bridge is closed. The Companion task is
        // awaited with any exception swallowed, and the media server and database go last because
        // every file lives under the database folder.
        _stop.Cancel();
        await Bridge.DisposeAsync();
        try { await _companion; } catch { }
        _media.Dispose();
        Db.Dispose();
    }
}

public class RunEngineTests
{
    /// <summary>
    /// Computed once for the class, so every takenAt in a test is measured from the same instant.
    /// </summary>
    private static readonly long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// <summary>
    /// Gives alice eight files to download: A1, A2, the two assets of A3, the reel R1, one story
    /// and two items of the Trips highlight.
    /// </summary>
    private static void Alice(RunEngine engine)
    {
        engine.Post("alice", "1003", Now - 100, "A3", "1.jpg", "2.mp4");
        engine.Post("alice", "1002", Now - 200, "A2", "1.jpg");
        engine.Post("alice", "1001", Now - 300, "A1", "1.jpg");
        engine.Reel("alice", "1101", Now - 150, "R1");
        engine.Story("alice", "1201", Now - 60);
        engine.HighlightItem("alice", "1301", "Trips", "1302", Now - 5000);
        engine.HighlightItem("alice", "1301", "Trips", "1303", Now - 4000);
    }

    [Fact]
    public async Task GreenRunOverTwoProfilesDownloadsEveryModuleIntoTheProfileFoldersAndTheDatabase()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        var bob = engine.Profile("bob", "102");
        Alice(engine);
        engine.Post("bob", "2001", Now - 10, "B1", "1.jpg");
        engine.Reel("bob", "2101", Now - 20, "BR");
        engine.Story("bob", "2201", Now - 30, "mp4");
        engine.HighlightItem("bob", "2301", "Pets", "2302", Now - 40);

        var progress = await engine.RunAsync(engine.Green(alice, bob));

        Assert.Equal((ExecutionStatus.Completed, 0), (progress.State, progress.Remaining));
        // Names follow user_KIND_id. Posts use the shortcode, numbered per asset when there are
        // several. Stories use the pk, and highlights use highlightPk_itemPk.
        Assert.Equal(["alice_HIGHLIGHT_1301_1302.jpg", "alice_HIGHLIGHT_1301_1303.jpg", "alice_POST_A1.jpg", "alice_POST_A2.jpg",
            "alice_POST_A3_01.jpg", "alice_POST_A3_02.mp4", "alice_REEL_R1.mp4", "alice_STORY_1201.jpg"], engine.Files("alice"));
        Assert.Equal(["bob_HIGHLIGHT_2301_2302.jpg", "bob_POST_B1.jpg", "bob_REEL_BR.mp4", "bob_STORY_2201.mp4"], engine.Files("bob"));
        // The downloaded A3 video holds the second file of its source folder, so the assets were
        // not swapped.
        Assert.Equal($"bytes of alice/feed/1003_{Now - 100}_A3/2.mp4",
            File.ReadAllText(Path.Combine(engine.Downloads, "alice", "alice_POST_A3_02.mp4")));
        // New counts are per item: 3+1 posts, 1+1 reels, 1+1 stories and 2+1 highlight items.
        Assert.Equal((4, 2, 2, 3), (progress.FeedNewThisRun, progress.ReelsNewThisRun, progress.StoriesNewThisRun, progress.HighlightsNewThisRun));
        // Downloads are per file: alice's 8 plus bob's 4 makes 12. A3 counts twice.
        Assert.Equal(12, progress.FeedDownloadedThisRun + progress.ReelsDownloadedThisRun + progress.StoriesDownloadedThisRun + progress.HighlightsDownloadedThisRun);
        Assert.Equal(0, engine.Db.Scalar("""
SELECT (SELECT COUNT(*) FROM feed_assets WHERE download_status<>'downloaded') + (SELECT COUNT(*) FROM reel_assets WHERE download_status<>'downloaded')
     + (SELECT COUNT(*) FROM story_assets WHERE download_status<>'downloaded') + (SELECT COUNT(*) FROM highlight_assets WHERE download_status<>'downloaded');
"""));
        Assert.Equal(12, engine.Db.Scalar("SELECT COUNT(*) FROM central_media_downloads;"));
        Assert.Equal(["completed", "completed"], engine.Summaries.Select(summary => summary.Outcome));
        // A completed run leaves no checkpoint behind.
        Assert.Null(new ExecutionCheckpointRepository(engine.Db.Path).Load());
        // Alice's three posts at page size 2 need a second feed page.
        Assert.Contains("feed.page 101 2", engine.Companion.Requests);
    }

    [Fact]
    public async Task BlueRunFromOneProfileRunsItAndTheProfilesAfterItInItsFolder()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var folder = engine.Db.Scalar("INSERT INTO folders(name,sort_order,created_at,updated_at) VALUES('F',0,'2026-01-01','2026-01-01') RETURNING id;");
        engine.Profile("alice", "101", folder);
        var bob = engine.Profile("bob", "102", folder);
        Alice(engine);
        engine.Post("bob", "2001", Now - 10, "B1", "1.jpg");
        engine.Story("bob", "2201", Now - 30);

        // bob comes after alice in the folder, so a Blue queue started from him holds only bob.
        var queue = QueuePlanner.BuildBlueQueue(engine.Profiles.List(), bob);
        var progress = await engine.RunAsync(queue, ExecutionMode.Blue);

        Assert.Equal([bob], queue.Select(item => item.ProfileId));
        Assert.Equal((ExecutionStatus.Completed, (ExecutionMode?)ExecutionMode.Blue), (progress.State, progress.Mode));
        Assert.Equal(["bob_POST_B1.jpg", "bob_STORY_2201.jpg"], engine.Files("bob"));
        // alice comes before bob in the folder and is left untouched.
        Assert.Empty(engine.Files("alice"));
    }

    [Fact]
    public async Task SecondRunDownloadsOnlyWhatIsNew()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        Alice(engine);
        await engine.RunAsync(engine.Green(alice));
        var first = Path.Combine(engine.Downloads, "alice", "alice_POST_A1.jpg");
        // An old timestamp on A1 lets the last assertion show the second run did not rewrite it.
        File.SetLastWriteTimeUtc(first, new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        engine.Post("alice", "1004", Now - 10, "A4", "1.jpg");
        engine.Story("alice", "1202", Now - 5, "mp4");
        engine.HighlightItem("alice", "1301", "Trips", "1304", Now - 3000);

        var progress = await engine.RunAsync(engine.Green(alice));

        Assert.Equal(ExecutionStatus.Completed, progress.State);
        // Only A4, story 1202 and highlight item 1304 are new. The reel was already known.
        Assert.Equal((1, 0, 1, 1), (progress.FeedNewThisRun, progress.ReelsNewThisRun, progress.StoriesNewThisRun, progress.HighlightsNewThisRun));
        Assert.Equal((1, 0, 1, 1), (progress.FeedDownloadedThisRun, progress.ReelsDownloadedThisRun, progress.StoriesDownloadedThisRun, progress.HighlightsDownloadedThisRun));
        Assert.Contains("alice_POST_A4.jpg", engine.Files("alice"));
        // The first run's 8 files plus the 3 new ones gives 11.
        Assert.Equal(11, engine.Files("alice").Length);
        Assert.Equal(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc), File.GetLastWriteTimeUtc(first));
    }

    [Fact]
    public async Task RunStoppedInTheMiddleGoesOnFromItsCheckpointAfterARestart()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        var bob = engine.Profile("bob", "102");
        Alice(engine);
        engine.Post("bob", "2001", Now - 10, "B1", "1.jpg");
        // The user pauses while the first page of alice's feed is being committed.
        engine.OnActivity = activity =>
        {
            // Fires on the first Feed activity that verified items. It clears itself before asking
            // for the pause so it fires only once.
            if (activity is { Stage: ExecutionStage.Feed, FeedVerifiedDelta: > 0 }) { engine.OnActivity = null; engine.Queue.RequestPause(); }
        };

        var paused = await engine.RunAsync(engine.Green(alice, bob));

        Assert.Equal((ExecutionStatus.Paused, (long?)alice), (paused.State, paused.CurrentProfileId));
        var checkpoint = new ExecutionCheckpointRepository(engine.Db.Path).Load()!;
        // NextIndex 0 points back at alice, the item that was paused.
        Assert.Equal((ExecutionStatus.Paused, 0), (checkpoint.State, checkpoint.NextIndex));
        // The pause landed before any of alice's files were downloaded.
        Assert.Empty(engine.Files("alice"));
        // The new service finds the paused state in the checkpoint left by the first one.
        var restarted = engine.NewQueue();
        Assert.Equal(ExecutionStatus.Paused, restarted.CurrentProgress.State);

        Assert.True(restarted.Continue(_ => Task.CompletedTask).Accepted);
        var progress = await engine.WaitAsync();

        Assert.Equal(ExecutionStatus.Completed, progress.State);
        // alice gets all 8 files after the restart, and bob's run is unaffected.
        Assert.Equal(8, engine.Files("alice").Length);
        Assert.Equal(["bob_POST_B1.jpg"], engine.Files("bob"));
        // The feed went on from the saved cursor instead of reading its first page again.
        Assert.Single(engine.Companion.Requests, request => request == "feed.page 101");
        // The second feed page is still requested after the restart.
        Assert.Contains("feed.page 101 2", engine.Companion.Requests);
    }

    [Fact]
    public async Task MediaUrlThatFailsIsRecordedAsAnErrorAndRetried()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        engine.Post("alice", "1001", Now - 300, "A1", "1.jpg");
        engine.Post("alice", "1002", Now - 200, "A2", "1.jpg");
        var file = engine.Media(Path.Combine("alice", "feed", $"1001_{Now - 300}_A1", "1.jpg"));
        // The link is listed, then answers 404 when the download comes.
        engine.OnActivity = activity =>
        {
            // As soon as the feed download begins, A1's source file is moved away so its listed
            // URL answers 404.
            if (activity.Request == "DownloadFeed") { engine.OnActivity = null; File.Move(file, file + ".away"); }
        };

        var progress = await engine.RunAsync(engine.Green(alice));

        // Only A2 downloads, and the run still completes.
        Assert.Equal((ExecutionStatus.Completed, 1), (progress.State, progress.FeedDownloadedThisRun));
        var error = Assert.Single(engine.Errors.ListActive());
        Assert.Equal(("media_download_incomplete", "Feed", 404), (error.ErrorCode, error.Request, error.HttpStatus));
        // The profile row carries the error status and the error code.
        Assert.Equal(("error", "media_download_incomplete"), (engine.Profiles.GetById(alice)!.ProfileStatus, engine.Profiles.GetById(alice)!.LastErrorCode));
        var exclusions = new MediaExclusionRepository(engine.Db.Path);
        var candidate = Assert.Single(exclusions.ListCandidates(alice, "Feed"));
        Assert.Equal(("1001", 404), (candidate.MediaPk, candidate.HttpStatus));

        // The source file is restored so the retry can succeed.
        File.Move(file + ".away", file);
        var retry = new OtherMediaRetryService(exclusions, new FeedRepository(engine.Db.Path), new StoriesRepository(engine.Db.Path),
            new HighlightsRepository(engine.Db.Path), engine.Profiles, new InstagramAccountRepository(engine.Db.Path), engine.Bridge,
            engine.Downloader, engine.Errors);
        // The retry goes through ValidateOtherMediaRetry, keyed by the error id, the Feed request
        // and media pk 1001.
        var result = await retry.RetryValidatedAsync(exclusions.ValidateOtherMediaRetry(error.Id, "Feed", "", "1001", ""), CancellationToken.None);

        Assert.Equal("downloaded", result.Status);
        Assert.Contains("alice_POST_A1.jpg", engine.Files("alice"));
        // A successful retry clears the error and returns the profile to ready.
        Assert.Empty(engine.Errors.ListActive());
        Assert.Equal("ready", engine.Profiles.GetById(alice)!.ProfileStatus);
    }

    [Fact]
    public async Task LicenceChecksOfARunRefuseWithoutALicence()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        Alice(engine);

        // TryStart and a direct ExecuteAsync both go through the licence checks.
        var start = engine.Queue.TryStart(engine.Green(alice), ExecutionMode.Green, _ => Task.CompletedTask);
        var item = await engine.Execution.ExecuteAsync(engine.Green(alice)[0], CancellationToken.None, () => false, null, null, UpdateModules.All);

        // The start is refused with configuration_unavailable from the licensing origin.
        Assert.Equal((false, "configuration_unavailable", "licensing"), (start.Accepted, start.Error, start.ErrorOrigin));
        Assert.False(engine.Queue.TryContinue(_ => Task.CompletedTask).Accepted);
        Assert.Null(new ExecutionCheckpointRepository(engine.Db.Path).Load());
        // The item reports the interruption and does not advance the checkpoint.
        Assert.Equal(("configuration_unavailable", false), (item.LicenseInterruptionCode, item.AdvanceCheckpoint));
        Assert.Throws<LicenseAuthorizationException>(engine.Downloader.BeginExecution);
        // Nothing reached the Companion's profile or feed endpoints, and nothing was written to
        // disk.
        Assert.DoesNotContain(engine.Companion.Requests, request => request.StartsWith("profile.get") || request.StartsWith("feed."));
        Assert.Empty(engine.Files("alice"));
    }

    [Fact]
    public async Task RunPausesItselfWhenTheInstagramSessionIsGone()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        var bob = engine.Profile("bob", "102");
        Alice(engine);
        // Without account.json the Companion reports no logged-in session.
        File.Delete(engine.Media("account.json"));

        var progress = await engine.RunAsync(engine.Green(alice, bob));

        // alice's failure pauses the run. The current profile and checkpoint NextIndex 1 both
        // point at bob, the next item.
        Assert.Equal((ExecutionStatus.Paused, (long?)bob), (progress.State, progress.CurrentProfileId));
        var notice = Assert.Single(engine.AutoPauses);
        // Exactly one automatic pause was raised, from alice's Feed module with not_logged_in.
        Assert.Equal((alice, "Feed", "not_logged_in"), (notice.ProfileId, notice.Module, notice.Code));
        Assert.Equal(1, new ExecutionCheckpointRepository(engine.Db.Path).Load()!.NextIndex);
        Assert.Empty(engine.Files("alice"));
    }

    [Fact]
    public async Task RunPausesItselfWhenTheCompanionAccountChangesAndRecordsThePauseUntilAcknowledged()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        var bob = engine.Profile("bob", "102");
        Alice(engine);
        // The Companion now reports an account other than the registered "viewer".
        File.WriteAllText(engine.Media("account.json"), """{"username":"other","instagramPk":"901"}""");

        var progress = await engine.RunAsync(engine.Green(alice, bob));

        Assert.Equal((ExecutionStatus.Paused, ExecutionStage.Paused, (long?)bob), (progress.State, progress.Stage, progress.CurrentProfileId));
        var pause = Assert.Single(engine.Errors.ListActive(), error => error.ErrorCode == "execution_auto_paused");
        Assert.Equal((alice, "Execução", "Feed"), (pause.ProfileId, pause.Module, pause.Request));
        // The diagnostic line built in NewQueue's callback carries the account_mismatch code.
        Assert.Contains("last_error_code=account_mismatch", pause.Diagnostic);
        // The recorded pause leaves alice's profile in error.
        Assert.Equal("error", engine.Profiles.GetById(alice)!.ProfileStatus);

        engine.Errors.AcknowledgeAutomaticPause(alice, DateTimeOffset.UtcNow.ToString("O"));

        // Acknowledging the pause removes it from the active errors.
        Assert.DoesNotContain(engine.Errors.ListActive(), error => error.ErrorCode == "execution_auto_paused");
    }

    [Fact]
    public async Task FileNameConflictIsAskedOnceAndAppliedToTheRestOfTheRun()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        engine.Post("alice", "1001", Now - 300, "A1", "1.jpg");
        engine.Post("alice", "1002", Now - 200, "A2", "1.jpg");
        engine.Post("alice", "1003", Now - 100, "A3", "1.jpg");
        var folder = Directory.CreateDirectory(Path.Combine(engine.Downloads, "alice")).FullName;
        // A1 and A2 already exist in the folder with the content "mine".
        foreach (var name in new[] { "alice_POST_A1.jpg", "alice_POST_A2.jpg" }) File.WriteAllText(Path.Combine(folder, name), "mine");
        var asked = new List<string>();
        // Answers Rename with the second flag set, and logs each file it is asked about.
        engine.Conflict = path => { asked.Add(Path.GetFileName(path)); return new(FileConflictAction.Rename, true); };

        await engine.RunAsync(engine.Green(alice));

        // Only A2 was asked, so it was the first conflict met. A1 took the remembered answer
        // without a prompt.
        Assert.Equal(["alice_POST_A2.jpg"], asked);
        // Renamed downloads get " (1)" before the extension, and the existing files keep their
        // content.
        Assert.Equal(["alice_POST_A1 (1).jpg", "alice_POST_A1.jpg", "alice_POST_A2 (1).jpg", "alice_POST_A2.jpg", "alice_POST_A3.jpg"], engine.Files("alice"));
        Assert.Equal("mine", File.ReadAllText(Path.Combine(folder, "alice_POST_A1.jpg")));
    }

    [Fact]
    public async Task InitialDownloadLimitAndNewMovementsKeepTheRunToWhatTheyAllow()
    {
        await using var engine = await new RunEngine().ConnectAsync();
        var alice = engine.Profile("alice", "101");
        var bob = engine.Profile("bob", "102");
        Alice(engine);
        // alice was added wanting only her newest post; bob's baseline already held his first post.
        engine.Db.Scalar("INSERT INTO profile_initial_downloads(profile_id,mode,amount,registered_at) VALUES($id,'count',1,$at);", ("$id", alice), ("$at", Now));
        engine.Post("bob", "2001", Now - 1000, "B1", "1.jpg");
        engine.Post("bob", "2002", Now - 10, "B2", "1.jpg");
        // bob's movement tracking started at Now-500 with 2001 already seen. The older B1 is
        // skipped and only B2 downloads.
        engine.Db.Scalar("""
INSERT INTO profile_new_movements(profile_id,started_at_unix,completed_at_utc) VALUES($id,$at,'2026-01-01T00:00:00Z');
INSERT INTO profile_new_movements_seen(profile_id,module,container_pk,media_pk,ordinal) VALUES($id,'feed','','2001',0);
""", ("$id", bob), ("$at", Now - 500));

        await engine.RunAsync(engine.Green(alice, bob));

        // Only post files are checked, because the limit is asserted for the feed alone.
        Assert.Equal(["alice_POST_A3_01.jpg", "alice_POST_A3_02.mp4"], engine.Files("alice").Where(name => name.Contains("_POST_")));
        Assert.Equal(["bob_POST_B2.jpg"], engine.Files("bob"));
    }

    [Fact]
    public async Task BridgeTakesOnlyAnAllowedOriginAndARepeatedHelloOnce()
    {
        var pipe = "sytaRex.Tests." + Guid.NewGuid().ToString("N");
        // helloTimeout is set to 5 seconds.
        await using var bridge = new BrowserBridgeService(pipe, helloTimeout: TimeSpan.FromSeconds(5));
        var changes = 0;
        // CompanionChanged may fire on another thread, so it is counted with Interlocked.
        bridge.CompanionChanged += () => Interlocked.Increment(ref changes);
        bridge.Start();
        // Opens a client limited to the current user and sends the hello frame the given number of
        // times. It then waits up to 5 seconds for one reply, which is null when nothing comes
        // back.
        async Task<(System.IO.Pipes.NamedPipeClientStream Client, string? Reply)> HelloAsync(string origin, int times)
        {
            var client = new System.IO.Pipes.NamedPipeClientStream(".", pipe, System.IO.Pipes.PipeDirection.InOut,
                System.IO.Pipes.PipeOptions.Asynchronous | System.IO.Pipes.PipeOptions.CurrentUserOnly);
            await client.ConnectAsync(5000);
            for (var i = 0; i < times; i++)
                await FramedJsonStream.WriteAsync(client, $$"""{"type":"bridge.hello","extensionBuildId":"b1","__sytarexNativeOrigin":"{{origin}}"}""");
            return (client, await FramedJsonStream.ReadAsync(client).WaitAsync(TimeSpan.FromSeconds(5)));
        }

        // An origin other than the official one gets no reply.
        var (stranger, refused) = await HelloAsync("chrome-extension://someoneelse/", 1);
        await stranger.DisposeAsync();
        // The official origin sends its hello twice on one connection.
        var (companion, ready) = await HelloAsync(CompanionIdentity.OfficialOrigin, 2);
        await using (companion)
        {
            // Waits up to 5 seconds for the first change, then 200 ms more so that a second event
            // from the repeated hello would be counted.
            for (var waited = 0; Volatile.Read(ref changes) == 0 && waited < 5000; waited += 20) await Task.Delay(20);
            await Task.Delay(200);

            Assert.Null(refused);
            Assert.Contains("bridge.ready", ready);
            Assert.True(bridge.IsConnected);
            Assert.Equal("b1", bridge.ExtensionIdentity.ExtensionBuildId);
            // The two hellos produced exactly one change.
            Assert.Equal(1, Volatile.Read(ref changes));
        }
    }
}
