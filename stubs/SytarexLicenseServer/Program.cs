// Stand-in for the SYTAREX licence server (not rebuilt here), which the ElreLio Web API asks which
// permissions a client application has (GET .../GetClientPermission?systemid=..&clientid=..). It
// always refuses: every request answers 403, so no API client is authorized. Loopback only; the
// site's App_Data/settings.txt names it in LicenseServerAddress.
// Start: dotnet run --project stubs/SytarexLicenseServer -- [port]
using System.Net;

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 0));
var app = builder.Build();
app.Run(context =>
{
    context.Response.StatusCode = StatusCodes.Status403Forbidden;
    return context.Response.WriteAsync("licence refused");
});
await app.StartAsync();
Console.WriteLine($"SYTAREX licence server stand-in at {app.Urls.First()}/ (refuses every request). Ctrl+C stops it.");
await app.WaitForShutdownAsync();
