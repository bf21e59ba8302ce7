/*
 * Immutable records for licensing: a device identity, the rights a license grants, and an
 * authorization tied to a fingerprint and installation id with its time bounds. There is also a
 * signed wrapper that pairs a payload string with its signature and key id.
 */
namespace sytaRex.Application;

public sealed record DeviceIdentity(string Fingerprint, string InstallationId);

public sealed record LicenseRights(
    bool Updates,
    bool Downloads,
    bool Imports,
    bool Restore,
    int? MaxProfiles,
    int? MaxMachines);

public sealed record LicenseAuthorization(
    string LicenseId,
    string Product,
    string Plan,
    string Fingerprint,
    string InstallationId,
    DateTimeOffset IssuedAt,
    DateTimeOffset OnlineValidatedAt,
    DateTimeOffset? LicenseExpiresAt,
    DateTimeOffset OfflineUntil,
    LicenseRights Rights,
    string KeyId,
    string? TrialProfilePk,
    string State,
    string AuthorizationId);

public sealed record SignedLicenseAuthorization(
    string Payload,
    string Signature,
    string KeyId);
