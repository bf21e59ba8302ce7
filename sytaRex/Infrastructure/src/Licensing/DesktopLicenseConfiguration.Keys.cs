namespace sytaRex.Infrastructure.Licensing;

public sealed partial class DesktopLicenseConfiguration
{
    /// <summary>
    /// Available with a server and a key set (key id to the Base64 of a SubjectPublicKeyInfo). A
    /// value that is not Base64 throws FormatException, which FromDesktopAssembly turns into an
    /// unavailable configuration. An empty set still reaches the server, but then no authorization
    /// verifies.
    /// </summary>
    private DesktopLicenseConfiguration(Uri? server, Dictionary<string, string>? keys)
    {
        _keys = keys?.ToDictionary(x => x.Key, x => Convert.FromBase64String(x.Value), StringComparer.Ordinal)
            ?? new Dictionary<string, byte[]>(StringComparer.Ordinal);
        Server = keys is null ? null : server;
        IsAvailable = Server is not null;
    }
}
