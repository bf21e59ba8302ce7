// Stand-in for the licence server, which is not rebuilt here. It always refuses: every route under
// /api/v1/license/ (activate, trial/*, email/*, refresh, status, machines, deactivate, ...) answers
// 403 with {"code":"license_refused","status":{"state":"not_activated","code":"license_refused"}},
// so a client that asks it ends unlicensed. It listens on loopback only; the desktop's build
// metadata ICC_LICENSING_SERVER points at it.
using System.Net;

namespace sytaRex.Stubs.LicenseServer;

public sealed class LicenseServerStandIn : IAsyncDisposable
{
    private readonly WebApplication _app;

    private LicenseServerStandIn(WebApplication app, Uri address)
    {
        _app = app;
        Address = address;
    }

    public Uri Address { get; }

    /// <summary>
    /// Port 0 takes a free port; Address tells which.
    /// </summary>
    public static async Task<LicenseServerStandIn> StartAsync(int port = 0)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        app.Map("/api/v1/license/{**route}", () => Results.Json(
            new { code = "license_refused", status = new { state = "not_activated", code = "license_refused" } },
            statusCode: StatusCodes.Status403Forbidden));
        await app.StartAsync();
        return new LicenseServerStandIn(app, new Uri(app.Urls.First() + "/"));
    }

    /// <summary>
    /// Until Ctrl+C or SIGTERM.
    /// </summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
