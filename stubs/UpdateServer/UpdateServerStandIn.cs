// Stand-in for the update server, which is not here. It serves the files of one folder (a signed
// manifest envelope and an installer, laid out as their URLs' paths) over HTTPS on loopback, with a
// self-signed certificate made at start for the update hosts (updates.app-vendor.example,
// icc-update-test.invalid). The caller maps those host names to this machine and trusts
// Certificate; nothing is generated or signed here.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.FileProviders;

namespace sytaRex.Stubs.UpdateServer;

public sealed class UpdateServerStandIn : IAsyncDisposable
{
    private readonly WebApplication _app;

    private UpdateServerStandIn(WebApplication app, X509Certificate2 certificate, int port)
    {
        _app = app;
        Certificate = certificate;
        Port = port;
    }

    public X509Certificate2 Certificate { get; }
    public int Port { get; }

    /// <summary>
    /// Port 0 takes a free port; Port tells which.
    /// </summary>
    public static async Task<UpdateServerStandIn> StartAsync(string folder, int port = 0)
    {
        var certificate = CreateCertificate();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));
        var app = builder.Build();
        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(Path.GetFullPath(folder)),
            ServeUnknownFileTypes = true
        });
        await app.StartAsync();
        return new UpdateServerStandIn(app, certificate, new Uri(app.Urls.First()).Port);
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=updates.app-vendor.example", key, HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("updates.app-vendor.example");
        names.AddDnsName("icc-update-test.invalid");
        request.CertificateExtensions.Add(names.Build());
        using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
        // Through PKCS#12 so the private key is usable by TLS on every platform.
        return X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
    }

    /// <summary>
    /// Until Ctrl+C or SIGTERM.
    /// </summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
        Certificate.Dispose();
    }
}
