/*
 * Checks that CompanionModuleDownloadService refuses a download under UnavailableLicenseGuard
 * before it touches the browser bridge. CountingBridge implements IBrowserBridge, counts every
 * call and returns fixed results, so a count of zero shows that no bridge method was entered. The
 * service gets real settings and standalone download services, backed by a database file with a
 * new random name in the temp folder, so that only the guard can stop the request.
 */
using Xunit;
using sytaRex.Application;
using sytaRex.Infrastructure;

namespace sytaRex.Desktop.Tests;

/// <summary>
/// The Companion's module downloads (RunCompanionInstagramRequestAsync) go through
/// CompanionModuleDownloadService, which asks the licence before it asks the browser anything.
/// </summary>
public class CompanionModuleDownloadTests
{
    private sealed class CountingBridge : IBrowserBridge
    {
        /// <summary>
        /// Every bridge method increments this, including GetReelsPageAsync before it throws, so
        /// any attempt at all shows up.
        /// </summary>
        public int Calls;
        public bool IsConnected => true;
        public Task<DetectedInstagramAccount?> DetectCurrentAccountAsync(CancellationToken cancellationToken = default)
        { Calls++; return Task.FromResult<DetectedInstagramAccount?>(new("me", "1")); }
        public Task<InstagramProfileResult> GetProfileAsync(string username, string expectedAccountPk, string? knownProfilePk = null, CancellationToken cancellationToken = default)
        { Calls++; return Task.FromResult(new InstagramProfileResult(username, "2", false, null)); }
        public Task<InstagramFeedPageResult> GetFeedPageAsync(string profilePk, string username, string expectedAccountPk, string? cursor = null, string? source = null, CancellationToken cancellationToken = default)
        { Calls++; return Task.FromResult(new InstagramFeedPageResult([], 0, false, null, "test")); }
        public Task<InstagramReelsPageResult> GetReelsPageAsync(string profilePk, string expectedAccountPk, string? cursor = null, string? source = null, CancellationToken cancellationToken = default)
        { Calls++; throw new NotSupportedException(); }
    }

    [Fact]
    public async Task Without_a_licence_nothing_is_asked_of_the_browser()
    {
        var bridge = new CountingBridge();
        var settings = new DownloadSettingsService(new DownloadSettingsRepository(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db")));
        using var http = new HttpClient();
        var service = new CompanionModuleDownloadService(bridge, new StandaloneMediaDownloadService(settings, http), UnavailableLicenseGuard.Instance);
        // The null-forgiving ! assumes the feed module with one profile link parses into a
        // command.
        var command = CompanionInstagramCommand.Parse("feed", ["https://www.instagram.com/ana/"])!;

        var refusal = await Assert.ThrowsAsync<LicenseAuthorizationException>(() => service.DownloadAsync(command, CancellationToken.None));

        // The refusal carries the guard's own status code, and the bridge was never called.
        Assert.Equal(UnavailableLicenseGuard.Instance.Status.Code, refusal.Code);
        Assert.Equal(0, bridge.Calls);
    }
}
