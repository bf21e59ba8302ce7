/*
 * Exercises the infrastructure repositories and services, each test over its own temporary
 * database. The tests cover folders and profiles, the licence gate on enrolment and imports,
 * portable backup and restore, the diagnostics export, and profile history. Each test builds its
 * services over one database path, drives them through public calls, and reads the outcome back
 * through repositories or raw SQL. With no licence, enrolment and imports throw
 * LicenseAuthorizationException, so the tests seed profiles through TempDatabase.AddProfile.
 */
using System.IO.Compression;
using sytaRex.Application;
using sytaRex.Core;
using sytaRex.Infrastructure;
using Xunit;

namespace sytaRex.Infrastructure.Tests;

public class ProfileAndFolderTests
{
    [Fact]
    public void FoldersAndProfilesMoveAndDeleteWhileEnrollmentStaysBehindTheLicence()
    {
        using var db = new TempDatabase();
        var folders = new FolderRepository(db.Path);
        var profiles = new ProfileRepository(db.Path);
        var friends = folders.Create("Amigos");
        // Surrounding spaces do not make a new name: " Amigos " clashes with the existing folder,
        // and Create throws.
        Assert.Throws<InvalidOperationException>(() => folders.Create(" Amigos "));

        // No licence: enrolling, even a name already followed, is refused before anything is written.
        Assert.Throws<LicenseAuthorizationException>(() => profiles.CreatePendingBatch(["novo"], null, null));
        // AddProfile writes rows directly, around the licence check, and returns the profile ids
        // used below.
        var alice = db.AddProfile("alice", "101");
        var bob = db.AddProfile("bob", "102");
        // Create is refused without a licence even for a username that already exists, and the
        // list still holds only the two seeded profiles.
        Assert.Throws<LicenseAuthorizationException>(() => profiles.Create("alice", "103", null));
        Assert.Equal(["alice", "bob"], profiles.List().Select(profile => profile.Username));

        // The repeated bob id is ignored and sort order follows first appearance, so bob gets 0
        // and alice 1, both in the new folder. A folder id that does not exist (999) throws.
        profiles.Move([bob, alice, bob], friends.Id);
        Assert.Equal([(friends.Id, 1), (friends.Id, 0)], new[] { alice, bob }.Select(id => (profiles.GetById(id)!.FolderId!.Value, profiles.GetById(id)!.SortOrder)));
        Assert.Throws<InvalidOperationException>(() => profiles.Move([alice], 999));

        // Only bob is deleted directly; alice, still in the folder, goes with it, since afterwards
        // no profile rows remain even by raw count.
        profiles.Delete([bob]);
        folders.Delete(friends.Id);
        Assert.Empty(profiles.List());
        Assert.Empty(folders.List());
        Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM profiles;"));
    }

    [Fact]
    public void AvatarWithoutACacheKeyIsStored()
    {
        using var db = new TempDatabase();
        var profiles = new ProfileRepository(db.Path);
        var alice = db.AddProfile("alice", "101");

        // A null cache key is accepted: the URL is stored and AvatarCacheKey stays null.
        profiles.UpdateAvatar(alice, "https://scontent.cdninstagram.com/alice.jpg", null);

        Assert.Equal("https://scontent.cdninstagram.com/alice.jpg", profiles.GetById(alice)!.AvatarUrl);
        Assert.Null(profiles.GetById(alice)!.AvatarCacheKey);
    }
}

public class UnifiedImportTests
{
    [Fact]
    public async Task PrepareVerifyAndProcessAreRefusedWithoutALicenceAndLeaveNothingBehind()
    {
        using var db = new TempDatabase();
        var profiles = new ProfileRepository(db.Path);
        var folders = new FolderRepository(db.Path);
        var accounts = new InstagramAccountRepository(db.Path);
        var errors = new ProfileExecutionErrorRepository(db.Path);
        using var http = new HttpClient();
        var standalone = new StandaloneMediaDownloadService(new DownloadSettingsService(new DownloadSettingsRepository(db.Path)), http);
        // No bridge is reached: every entry point demands the licence first.
        IBrowserBridge bridge = null!;
        var import = new UnifiedImportService(profiles, folders,
            new ProfileUpdateService(profiles, accounts, bridge, new AvatarCacheService(db.Directory, http), errors),
            accounts, bridge, standalone);
        // Builds a PROFILE item from an id and a username. The second item's username has spaces
        // and a "!", but the licence refusal comes before any check on it.
        UnifiedImportRequestItem Profile(string id, string username) =>
            new(id, "PROFILE", username, null, null, null, "https://www.instagram.com/" + username + "/");
        var items = new[] { Profile("1", "alice"), Profile("2", "not a user!") };

        Assert.Throws<LicenseAuthorizationException>(() => import.PrepareProfiles(items, "plan"));
        await Assert.ThrowsAsync<LicenseAuthorizationException>(() => import.VerifyAsync(items, "plan", null, CancellationToken.None));
        // The gate is released after each refusal, so the next call meets the licence again rather
        // than a busy import.
        await Assert.ThrowsAsync<LicenseAuthorizationException>(() => import.ProcessAsync(items, null, "Nova", "plan", null, CancellationToken.None));
        // Here newMovementsOnly combined with an initial download count is rejected as an
        // ArgumentException, not by the licence.
        await Assert.ThrowsAsync<ArgumentException>(() => import.ProcessAsync(items, null, null, "plan", null, CancellationToken.None,
            newMovementsOnly: true, initialDownloads: new InitialDownloadChoice("count", 3)));

        // After the refusals nothing remains: no active import, no verified "plan", and no folder
        // or profile written.
        Assert.False(import.IsActive);
        Assert.False(import.HasVerifiedPlan("plan"));
        Assert.Empty(folders.List());
        Assert.Empty(profiles.List());
    }
}

public class PortableBackupTests
{
    [Fact]
    public void ExportThenRestoreIntoAnEmptyDatabase()
    {
        using var source = new TempDatabase();
        var folder = new FolderRepository(source.Path).Create("Amigos");
        source.AddProfile("alice", "101", folder.Id);
        source.AddProfile("bob", "102");
        // The out folder does not exist yet; Create makes it when writing the backup.
        var backup = Path.Combine(source.Directory, "out", "copy.iccbackup");
        var created = new PortableBackupService(source.Path, Path.Combine(source.Directory, "b"), Path.Combine(source.Directory, "t"),
            "1.0", source.Directory).Create(backup);
        // The backup counts two profiles and one folder.
        Assert.Equal((2L, 1L), (created.ProfileCount, created.FolderCount));

        using var target = new TempDatabase();
        var restore = new PortableBackupService(target.Path, Path.Combine(target.Directory, "b"), Path.Combine(target.Directory, "t"),
            "1.0", target.Directory, avatarCacheRoot: Path.Combine(target.Directory, "avatars"));
        var info = restore.Inspect(backup);
        Assert.Equal("iCC", info.Manifest.AppName);
        // RestorePrepared takes the path of a safety backup made first; a path that does not exist
        // makes it throw, as the last assert shows.
        var safety = restore.CreateSafetyBackup();
        var result = restore.RestorePrepared(backup, safety.Path);

        Assert.Equal(2, result.ProfileCount);
        var restored = new ProfileRepository(target.Path).List();
        Assert.Equal(["alice", "bob"], restored.Select(profile => profile.Username).Order());
        var amigos = Assert.Single(new FolderRepository(target.Path).List());
        // Folder membership survives: the restored alice points to the id of the single folder in
        // the target database.
        Assert.Equal(amigos.Id, restored.Single(profile => profile.Username == "alice").FolderId);
        Assert.Throws<InvalidOperationException>(() => restore.RestorePrepared(backup, Path.Combine(target.Directory, "missing")));
    }

    [Fact]
    public void AfterReplaceCallbackSeesTheRestoredProfiles()
    {
        using var source = new TempDatabase();
        source.AddProfile("alice", "101");
        var backup = Path.Combine(source.Directory, "out", "copy.iccbackup");
        new PortableBackupService(source.Path, Path.Combine(source.Directory, "b"), Path.Combine(source.Directory, "t"),
            "1.0", source.Directory).Create(backup);

        using var target = new TempDatabase();
        var seen = -1;
        // The callback runs after the database is replaced, so counting there gives 1, not the
        // empty target's 0; seen starts at -1 to show it ran at all.
        var restore = new PortableBackupService(target.Path, Path.Combine(target.Directory, "b"), Path.Combine(target.Directory, "t"),
            "1.0", target.Directory, () => seen = new ProfileRepository(target.Path).List().Count);
        restore.Restore(backup);

        Assert.Equal(1, seen);
    }
}

public class DiagnosticsExportTests
{
    [Fact]
    public void ExportsTheDiagnosticsDatabaseToAZip()
    {
        using var db = new TempDatabase();
        var diagnostics = Path.Combine(db.Directory, "diagnostics.db");
        // Opening and disposing the repository leaves a diagnostics database for the export to
        // read.
        using (new InstagramDiagnosticsRepository(diagnostics, "1.0", db.Path, true)) { }
        var zip = Path.Combine(db.Directory, "diag.zip");

        var result = new InstagramDiagnosticsExportService(diagnostics, "1.0").Export(zip);

        Assert.Equal(Path.GetFullPath(zip), result.Path);
        using var archive = ZipFile.OpenRead(zip);
        Assert.NotEmpty(archive.Entries);
        // The archive has entries even with no requests recorded, and the returned path is the
        // zip's full path.
        Assert.Equal(0, result.RequestCount);
    }

    [Fact]
    public void ErrorTextThatStartsLikeAFormulaIsExportedAsText()
    {
        using var db = new TempDatabase();
        var diagnostics = Path.Combine(db.Directory, "diagnostics.db");
        // The mirrored error's message starts with "@", a character spreadsheets read as the start
        // of a formula.
        using (var repository = new InstagramDiagnosticsRepository(diagnostics, "1.0", db.Path, true))
            repository.MirrorError(1, 1, "1", "alice", "Feed", "profile_unavailable", "@alice is unavailable",
                null, 404, null, DateTimeOffset.UtcNow.ToString("O"));
        var zip = Path.Combine(db.Directory, "diag.zip");

        new InstagramDiagnosticsExportService(diagnostics, "1.0").Export(zip);

        using var archive = ZipFile.OpenRead(zip);
        using var reader = new StreamReader(archive.GetEntry("erros.csv")!.Open());
        // The CSV cell is quoted and prefixed with an apostrophe, so a spreadsheet shows it as
        // text.
        Assert.Contains("\"'@alice is unavailable\"", reader.ReadToEnd());
    }
}

public class ProfileHistoryTests
{
    [Fact]
    public void ListsProfilesWithHistoryAndClearsThemOnlyWhenNoRunIsActive()
    {
        using var db = new TempDatabase();
        var alice = db.AddProfile("alice", "101");
        db.AddProfile("bob", "102");
        var carol = db.AddProfile("carol", "103");
        // Alice gets a last update time and carol stops being monitored, while bob has neither.
        // The list shows alice and carol, so either mark puts a profile into history.
        db.Scalar("UPDATE profiles SET last_updated_at='2026-01-02T00:00:00Z' WHERE id=$id;", ("$id", alice));
        db.Scalar("UPDATE profiles SET is_monitored=0 WHERE id=$id;", ("$id", carol));
        // The lambda captures the local, so changing status below changes what the service sees on
        // its next call.
        var status = ExecutionStatus.Running;
        var history = new ProfileHistoryService(db.Path, () => status);

        Assert.Equal(["alice", "carol"], history.List().Select(entry => entry.Username));
        // While a run is Running, clearing is refused.
        Assert.ThrowsAny<InvalidOperationException>(() => history.ClearAll());

        status = ExecutionStatus.Idle;
        // The duplicate and the unknown id (999) are ignored: one profile is cleared, and it drops
        // out of the list.
        Assert.Equal(1, history.ClearSelected([carol, carol, 999]));
        Assert.Equal(["alice"], history.List().Select(entry => entry.Username));
    }
}
