/*
 * Reads a licensing server address and a Base64 JSON map of public keys from the assembly's
 * metadata attributes. Any missing, malformed or oversized value yields a configuration built from
 * nulls instead of an exception.
 */
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
namespace sytaRex.Infrastructure.Licensing;
public sealed partial class DesktopLicenseConfiguration
{
    public const string Product = "iCC";
    private readonly Dictionary<string, byte[]> _keys;
    public Uri? Server {get;}
    public bool IsAvailable {get;}
    public static DesktopLicenseConfiguration FromDesktopAssembly(Assembly desktopAssembly)
    {
        try
        {
            // Duplicate metadata keys make ToDictionary throw ArgumentException, which the catch
            // below absorbs.
            var values = desktopAssembly.GetCustomAttributes<AssemblyMetadataAttribute>().ToDictionary(x => x.Key, x => x.Value, StringComparer.Ordinal);
            if (!values.TryGetValue("ICC_LICENSING_SERVER", out var serverValue) || !Uri.TryCreate(serverValue, UriKind.Absolute, out var server) || !values.TryGetValue("ICC_LICENSING_PUBLIC_KEYS_BASE64", out var encoded) || string.IsNullOrWhiteSpace(encoded) || encoded.Length > 131072) return new DesktopLicenseConfiguration(null, null);
            // The throwing UTF-8 decoder rejects invalid bytes, and bad Base64 raises
            // FormatException; both fall back to the null configuration.
            var json = new UTF8Encoding(false, true).GetString(Convert.FromBase64String(encoded));
            var keys = JsonSerializer.Deserialize<Dictionary<string,string>>(json);
            return new DesktopLicenseConfiguration(server, keys);
        }
        catch(Exception ex) when (ex is ArgumentException or FormatException or JsonException or InvalidOperationException) {return new DesktopLicenseConfiguration(null, null);}
    }
    /// <summary>
    /// Returns null when unavailable or the id is unknown; otherwise imports the stored bytes as a
    /// SubjectPublicKeyInfo key.
    /// </summary>
    internal ECDsa? CreateKey(string id){if(!IsAvailable||!_keys!.TryGetValue(id,out var bytes))return null;var key=ECDsa.Create();key.ImportSubjectPublicKeyInfo(bytes,out _);return key;}
}
