using System.Collections.ObjectModel;
using System.Text;
using System.Text.Json;

namespace sytaRex.Infrastructure.Updates;

public sealed partial record UpdateConfiguration
{
    /// <summary>
    /// Reads ICC_UPDATES_ENABLED ("true" enables), ICC_UPDATES_MANIFEST_URI and
    /// ICC_UPDATES_PUBLIC_KEYS_BASE64, the Base64 of a JSON object from key id to the Base64 of a
    /// SubjectPublicKeyInfo. A VM test build trusts only vm-test key ids and a stable build none of
    /// them. A malformed key set leaves no trusted key, so the configuration is not configured.
    /// </summary>
    public static UpdateConfiguration FromBuildMetadata(IReadOnlyDictionary<string, string> metadata, bool vmTest)
    {
        if (!metadata.TryGetValue("ICC_UPDATES_ENABLED", out var enabled) || enabled != "true")
            return Disabled;
        Uri.TryCreate(metadata.GetValueOrDefault("ICC_UPDATES_MANIFEST_URI"), UriKind.Absolute, out var manifest);
        Dictionary<string, string> keys;
        try
        {
            var json = new UTF8Encoding(false, true).GetString(
                Convert.FromBase64String(metadata.GetValueOrDefault("ICC_UPDATES_PUBLIC_KEYS_BASE64") ?? ""));
            keys = (JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? [])
                .Where(key => IsVmTestKeyId(key.Key) == vmTest)
                .ToDictionary(StringComparer.Ordinal);
        }
        catch (Exception ex) when (ex is FormatException or ArgumentException or JsonException)
        {
            keys = [];
        }
        return new UpdateConfiguration
        {
            Enabled = true,
            IsVmTest = vmTest,
            AllowedHost = vmTest ? VmTestHost : OfficialHost,
            ManifestUri = manifest,
            TrustedPublicKeys = new ReadOnlyDictionary<string, string>(keys)
        };
    }
}
