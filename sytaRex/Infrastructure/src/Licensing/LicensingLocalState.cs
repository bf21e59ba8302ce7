using sytaRex.Application;

namespace sytaRex.Infrastructure.Licensing;

/// <summary>
/// What ProtectedLicensingStore keeps for one device: the signed authorization and the session
/// tokens of the last accepted reply, the clock marks (last server time, last local time and the
/// effective high-water mark) and the intents still in flight. Version is always 1.
/// </summary>
public sealed record LicensingLocalState(
    int Version,
    DeviceIdentity Device,
    SignedLicenseAuthorization? Authorization,
    string? SessionToken,
    DateTimeOffset? SessionExpiresAt,
    DateTimeOffset LastServerTime,
    DateTimeOffset LastLocalTime,
    bool RequiresOnline,
    DateTimeOffset EffectiveHighWater,
    string? RefreshToken,
    DateTimeOffset? RefreshTokenExpiresAt,
    PendingLicenseRefresh? PendingRefresh,
    PendingLicenseAction? PendingAction);

/// <summary>
/// Protects the store's files. The entropy must be given back unchanged to unprotect.
/// </summary>
public interface ILicensingDataProtector
{
    byte[] Protect(byte[] value, byte[] entropy);
    byte[] Unprotect(byte[] value, byte[] entropy);
}
