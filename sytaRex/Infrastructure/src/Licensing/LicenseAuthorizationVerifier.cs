using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text.Json;
using sytaRex.Application;

namespace sytaRex.Infrastructure.Licensing;

/// <summary>
/// Checks a signed authorization against the public keys of the desktop's build metadata
/// (DesktopLicenseConfiguration). Payload and Signature are Base64url; the signature is ECDSA
/// P-256 with SHA-256 (IEEE P1363) over the payload bytes, by the key that KeyId names. Without
/// that key nothing verifies. Only then is the payload read, and it must be this product's, bound
/// to this device and signed under the same key id.
/// </summary>
public sealed class LicenseAuthorizationVerifier(DesktopLicenseConfiguration configuration)
{
    private const int MaxPayloadChars = 16 * 1024;
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// An Instagram profile pk: 1 to 32 ASCII digits.
    /// </summary>
    public static bool IsProfilePk(string? value) =>
        value is { Length: >= 1 and <= 32 } && value.All(char.IsAsciiDigit);

    public LicenseAuthorization Verify(SignedLicenseAuthorization signed, DeviceIdentity device)
    {
        if (signed is null || string.IsNullOrEmpty(signed.KeyId) || string.IsNullOrEmpty(signed.Payload) ||
            signed.Payload.Length > MaxPayloadChars || string.IsNullOrEmpty(signed.Signature))
            throw new LicenseAuthorizationException("authorization_invalid");
        byte[] payload;
        try
        {
            using var key = configuration.CreateKey(signed.KeyId)
                ?? throw new LicenseAuthorizationException("authorization_key_unknown");
            payload = Base64Url.DecodeFromChars(signed.Payload);
            if (!key.VerifyData(payload, Base64Url.DecodeFromChars(signed.Signature), HashAlgorithmName.SHA256))
                throw new LicenseAuthorizationException("authorization_signature_invalid");
        }
        catch (Exception ex) when (ex is FormatException or CryptographicException)
        {
            throw new LicenseAuthorizationException("authorization_invalid");
        }
        LicenseAuthorization? authorization;
        try
        {
            authorization = JsonSerializer.Deserialize<LicenseAuthorization>(payload, Json);
        }
        catch (JsonException)
        {
            throw new LicenseAuthorizationException("authorization_invalid");
        }
        if (authorization?.Rights is null || authorization.KeyId != signed.KeyId ||
            authorization.Product != DesktopLicenseConfiguration.Product ||
            authorization.Fingerprint != device.Fingerprint || authorization.InstallationId != device.InstallationId ||
            string.IsNullOrWhiteSpace(authorization.LicenseId) || string.IsNullOrWhiteSpace(authorization.AuthorizationId) ||
            authorization.OfflineUntil <= authorization.IssuedAt ||
            authorization.TrialProfilePk is not null && !IsProfilePk(authorization.TrialProfilePk))
            throw new LicenseAuthorizationException("authorization_invalid");
        return authorization;
    }
}
