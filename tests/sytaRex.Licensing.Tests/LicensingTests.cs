using System.Buffers.Text;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.Json;
using sytaRex.Application;
using sytaRex.Infrastructure.Licensing;
using sytaRex.Stubs.LicenseServer;
using Xunit;

namespace sytaRex.Licensing.Tests;

public sealed class LicensingTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory("icc-licensing-").FullName;

    public void Dispose() => Directory.Delete(_directory, true);

    /// <summary>
    /// A desktop build whose assembly metadata holds these key/value pairs, as the csproj writes them.
    /// </summary>
    private static Assembly DesktopBuild(params string[] metadata)
    {
        var constructor = typeof(AssemblyMetadataAttribute).GetConstructor([typeof(string), typeof(string)])!;
        return AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("DesktopBuild" + Guid.NewGuid().ToString("N")),
            AssemblyBuilderAccess.Run,
            metadata.Chunk(2).Select(pair => new CustomAttributeBuilder(constructor, [pair[0], pair[1]])));
    }

    /// <summary>
    /// The server, and an empty public key set: no authorization can verify.
    /// </summary>
    private static DesktopLicenseConfiguration Configuration(Uri server) =>
        DesktopLicenseConfiguration.FromDesktopAssembly(DesktopBuild(
            "ICC_LICENSING_SERVER", server.ToString(), "ICC_LICENSING_PUBLIC_KEYS_BASE64", Convert.ToBase64String("{}"u8)));

    private DesktopLicensingClient Client(DesktopLicenseConfiguration configuration, ILicensingTransport? transport = null) =>
        new(configuration, transport, new ProtectedLicensingStore(() => _directory, new PlainProtector()), new FixedDevice());

    private static void AssertDenied(ILicenseGuard guard, string code)
    {
        foreach (var operation in Enum.GetValues<LicensedOperation>())
            Assert.Equal(code, Assert.Throws<LicenseAuthorizationException>(() => guard.Demand(operation, "1234")).Code);
    }

    [Fact]
    public async Task Client_asking_the_stand_in_ends_refused_and_every_guard_denies()
    {
        await using var server = await LicenseServerStandIn.StartAsync();
        var configuration = Configuration(server.Address);
        using (var client = Client(configuration))
        {
            await client.InitializeAsync();
            Assert.Equal("not_activated", client.Status.State);

            var email = await client.RequestEmailCodeAsync("someone@example.com");
            Assert.Equal("license_refused", email.Code);
            Assert.Null(email.ChallengeId);
            var trial = await client.ActivateAsync("proof", "", trial: true);
            Assert.Equal(("not_activated", "license_refused", false), (trial.State, trial.Code, trial.CanOperate));
            var status = await client.ActivateAsync("proof", "ICC-KEY-1", trial: false);
            Assert.Equal(("not_activated", "license_refused", false), (status.State, status.Code, status.CanOperate));

            AssertDenied(client, "license_refused");
            await Assert.ThrowsAsync<LicenseAuthorizationException>(() => client.ReserveProfileAsync("someone"));
            await Assert.ThrowsAsync<LicenseAuthorizationException>(() => client.BindProfileAsync("someone", "1234", null));
            Assert.Equal("session_required", (await client.RefreshAsync()).Code);
        }
        AssertDenied(UnavailableLicenseGuard.Instance, "configuration_unavailable");

        // The next start reads what the refusal stored and stays unlicensed.
        using var restarted = Client(configuration);
        await restarted.InitializeAsync();
        Assert.False(restarted.Status.CanOperate);
        AssertDenied(restarted, restarted.Status.Code);

        // The desktop's own start: off Windows neither the device nor DPAPI is there.
        var desktop = DesktopLicensingClient.CreateForDesktop(DesktopBuild(
            "ICC_LICENSING_SERVER", server.Address.ToString(), "ICC_LICENSING_PUBLIC_KEYS_BASE64", "e30="), _directory);
        await desktop.InitializeAsync();
        if (!OperatingSystem.IsWindows())
            Assert.Equal(("connection_required", "storage_unavailable"), (desktop.Status.State, desktop.Status.Code));
        Assert.False(desktop.Status.CanOperate);
    }

    [Theory]
    [InlineData("")]
    [InlineData("ICC_LICENSING_SERVER|http://licensing.invalid/")]
    [InlineData("ICC_LICENSING_SERVER|http://licensing.invalid/|ICC_LICENSING_PUBLIC_KEYS_BASE64|not base64")]
    [InlineData("ICC_LICENSING_SERVER|http://licensing.invalid/|ICC_LICENSING_PUBLIC_KEYS_BASE64|eyJrIjoiISJ9")]
    [InlineData("ICC_LICENSING_SERVER|a|ICC_LICENSING_SERVER|b|ICC_LICENSING_PUBLIC_KEYS_BASE64|e30=")]
    public async Task Build_without_usable_licensing_metadata_is_unavailable_and_sends_nothing(string pairs)
    {
        var metadata = pairs.Split('|', StringSplitOptions.RemoveEmptyEntries);
        var configuration = DesktopLicenseConfiguration.FromDesktopAssembly(DesktopBuild(metadata));
        Assert.False(configuration.IsAvailable);
        using var client = Client(configuration);
        var status = await client.ActivateAsync("proof", "ICC-KEY-1", trial: false);
        Assert.Equal("configuration_unavailable", status.State);
        AssertDenied(client, "configuration_unavailable");
    }

    [Fact]
    public async Task Replies_whose_authorization_no_trusted_key_signed_are_rejected_each_time()
    {
        var device = new DeviceIdentity(new FixedDevice().GetFingerprint(), "");
        var now = DateTimeOffset.UtcNow;
        var payload = JsonSerializer.SerializeToUtf8Bytes(new LicenseAuthorization("lic-1", "iCC", "Anual", device.Fingerprint,
            "", now, now, now.AddYears(1), now.AddDays(7), new LicenseRights(true, true, true, true, null, null), "k1", null,
            "valid", "auth-1"), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        var forged = new SignedLicenseAuthorization(Base64Url.EncodeToString(payload), Base64Url.EncodeToString(new byte[64]), "k1");
        var transport = new ReplyingTransport();
        using var client = Client(Configuration(new Uri("http://licensing.invalid/")), transport);

        // Valid in name only: no signed authorization at all.
        transport.Reply = new LicenseReply("activated", new LicenseStatus("valid", "valid", CanOperate: true));
        Assert.Equal(("connection_required", "authorization_missing"), Pair(await client.ActivateAsync("proof", "ICC-KEY-1", false)));
        // A signed-looking authorization, then the same reply replayed: neither verifies.
        transport.Reply = new LicenseReply("activated", new LicenseStatus("valid", "valid", CanOperate: true), forged,
            "session-token-0123456789", now.AddHours(1));
        for (var attempt = 0; attempt < 2; attempt++)
        {
            Assert.Equal(("connection_required", "authorization_key_unknown"), Pair(await client.ActivateAsync("proof", "ICC-KEY-1", false)));
            AssertDenied(client, "authorization_key_unknown");
        }
        // Nothing of it was kept: there is no session to refresh.
        Assert.Equal("session_required", (await client.RefreshAsync()).Code);
        Assert.Equal(3, transport.Requests);
    }

    private static (string, string) Pair(LicenseStatus status) => (status.State, status.Code);

    private sealed class PlainProtector : ILicensingDataProtector
    {
        public byte[] Protect(byte[] value, byte[] entropy) => value.ToArray();
        public byte[] Unprotect(byte[] value, byte[] entropy) => value.ToArray();
    }

    private sealed class FixedDevice : ILicensingDevice
    {
        public string GetFingerprint() => new('a', 64);
    }

    private sealed class ReplyingTransport : ILicensingTransport
    {
        public LicenseReply? Reply { get; set; }
        public int Requests { get; private set; }

        public Task<LicensingHttpResponse<T>> SendAsync<T>(HttpMethod method, string path, object? body, string? sessionToken,
            DeviceIdentity? device, CancellationToken cancellationToken)
        {
            Requests++;
            return Task.FromResult(new LicensingHttpResponse<T>(200, (T)(object)Reply!, false, "ok"));
        }
    }
}
