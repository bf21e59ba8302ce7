using System.Security.Cryptography;
using System.Text.Json;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// The signed envelope is {"keyId","payload","signature"}: payload is the Base64 of the manifest's
/// UTF-8 JSON and signature the Base64 ECDSA P-256/SHA-256 signature (IEEE P1363) over those bytes,
/// by the trusted key that keyId names. The signature is checked before any manifest field is read.
/// </summary>
public static class UpdateManifestVerifier
{
    /// <summary>
    /// The handover protocol of this runner ("--require-clean-exit-v1").
    /// </summary>
    public const int UpdaterProtocol = 1;
    private const int MaxEnvelopeBytes = 96 * 1024;

    public static UpdateManifest Verify(byte[] envelope, UpdateConfiguration configuration)
    {
        using var document = ParseStrict(envelope, MaxEnvelopeBytes);
        var root = document.RootElement;
        RequireFields(root, "keyId", "payload", "signature");
        var keyId = Text(root, "keyId");
        if (!configuration.TrustedPublicKeys.TryGetValue(keyId, out var publicKey))
            throw new UpdateSecurityException("untrusted_key");
        byte[] payload;
        using (var key = ECDsa.Create())
        {
            try
            {
                key.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
                payload = Convert.FromBase64String(Text(root, "payload"));
                if (!key.VerifyData(payload, Convert.FromBase64String(Text(root, "signature")), HashAlgorithmName.SHA256))
                    throw new UpdateSecurityException("invalid_signature");
            }
            catch (Exception ex) when (ex is FormatException or CryptographicException)
            {
                throw new UpdateSecurityException("invalid_signature");
            }
        }
        using var manifestDocument = ParseStrict(payload, MaxEnvelopeBytes);
        var m = manifestDocument.RootElement;
        RequireFields(m, "protocolVersion", "product", "channel", "version", "releaseId", "commitSha", "platform",
            "publishedAt", "installerSize", "installerSha256", "installerUrl", "releaseNotes", "minimumWindowsVersion",
            "minimumUpdaterProtocol", "keyId");
        UpdateManifest manifest;
        try
        {
            manifest = new UpdateManifest(m.GetProperty("protocolVersion").GetInt32(), Text(m, "product"),
                Text(m, "channel"), Text(m, "version"), Text(m, "releaseId"), Text(m, "commitSha"), Text(m, "platform"),
                m.GetProperty("publishedAt").GetDateTimeOffset(), m.GetProperty("installerSize").GetInt64(),
                Text(m, "installerSha256"), new Uri(Text(m, "installerUrl"), UriKind.Absolute), Text(m, "releaseNotes"),
                Text(m, "minimumWindowsVersion"), m.GetProperty("minimumUpdaterProtocol").GetInt32(), Text(m, "keyId"));
        }
        catch (Exception ex) when (ex is InvalidOperationException or FormatException)
        {
            throw new UpdateSecurityException("invalid_manifest");
        }
        // The manifest must be this product's, for this build's channel, signed under the key it
        // names, and point at an installer this configuration may download.
        if (manifest.ProtocolVersion != 1 || manifest.Product != "iCC" || manifest.Channel != configuration.Channel ||
            manifest.Platform != "win-x64" || manifest.KeyId != keyId || string.IsNullOrWhiteSpace(manifest.ReleaseId) ||
            !IsHex(manifest.CommitSha, 40) || !IsHex(manifest.InstallerSha256, 64) ||
            manifest.InstallerSize <= 0 || manifest.InstallerSize > configuration.MaximumInstallerBytes ||
            !configuration.IsAllowedUri(manifest.InstallerUrl) || !Version.TryParse(manifest.MinimumWindowsVersion, out _) ||
            manifest.MinimumUpdaterProtocol < 1)
            throw new UpdateSecurityException("invalid_manifest");
        SemanticVersion.Parse(manifest.Version);
        return manifest;
    }

    /// <summary>
    /// Only a strictly newer version passes.
    /// </summary>
    public static void RequireUpgrade(UpdateManifest manifest, string currentVersion)
    {
        if (SemanticVersion.Parse(manifest.Version).CompareTo(SemanticVersion.Parse(currentVersion)) <= 0)
            throw new UpdateSecurityException("not_newer");
    }

    /// <summary>
    /// The manifest may not ask for a newer runner, and on Windows not for a newer Windows.
    /// </summary>
    public static void RequireCompatibleRuntime(UpdateManifest manifest)
    {
        if (manifest.MinimumUpdaterProtocol > UpdaterProtocol)
            throw new UpdateSecurityException("updater_outdated");
        if (OperatingSystem.IsWindows() && Environment.OSVersion.Version < Version.Parse(manifest.MinimumWindowsVersion))
            throw new UpdateSecurityException("windows_outdated");
    }

    /// <summary>
    /// Plain JSON within the limit: no comments, trailing commas or repeated property names.
    /// </summary>
    internal static JsonDocument ParseStrict(byte[] bytes, int limit)
    {
        if (bytes.Length == 0 || bytes.Length > limit)
            throw new UpdateSecurityException("invalid_document");
        try
        {
            return JsonDocument.Parse(bytes, new JsonDocumentOptions { AllowDuplicateProperties = false, MaxDepth = 16 });
        }
        catch (JsonException)
        {
            throw new UpdateSecurityException("invalid_document");
        }
    }

    /// <summary>
    /// The element must be an object holding exactly these properties.
    /// </summary>
    internal static void RequireFields(JsonElement element, params string[] names)
    {
        if (element.ValueKind != JsonValueKind.Object ||
            element.EnumerateObject().Count() != names.Length ||
            names.Any(name => !element.TryGetProperty(name, out _)))
            throw new UpdateSecurityException("invalid_document");
    }

    private static string Text(JsonElement element, string name) =>
        element.GetProperty(name) is { ValueKind: JsonValueKind.String } value
            ? value.GetString()!
            : throw new UpdateSecurityException("invalid_document");

    private static bool IsHex(string value, int length) => value.Length == length && value.All(char.IsAsciiHexDigit);
}
