using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// Reads profiles through the browser bridge and keeps their rows current. This part adds new
/// profiles, as list import and the profile form do; the run engine adds the updates of existing
/// profiles to the same class.
/// </summary>
public sealed partial class ProfileUpdateService(
    ProfileRepository profiles,
    InstagramAccountRepository accounts,
    IBrowserBridge bridge,
    IAvatarCacheService avatars,
    ProfileExecutionErrorRepository errors,
    InstagramDiagnosticsRepository? diagnostics = null,
    ILicenseGuard? licenseGuard = null)
{
    private readonly ProfileRepository _profiles = profiles;
    private readonly InstagramAccountRepository _accounts = accounts;
    private readonly IBrowserBridge _bridge = bridge;
    private readonly IAvatarCacheService _avatars = avatars;
    private readonly ProfileExecutionErrorRepository _errors = errors;
    private readonly InstagramDiagnosticsRepository? _diagnostics = diagnostics;
    private readonly ILicenseGuard _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;

    /// <summary>
    /// A profile that Instagram reports private, missing or unavailable is still added, with that
    /// status; any other failure reaches the caller and adds nothing.
    /// </summary>
    public async Task<Profile> AddProfileAsync(string username, long? folderId, CancellationToken cancellationToken,
        InitialDownloadChoice? initialDownloads = null)
    {
        var (accountPk, result, inaccessible) = await ResolveNewProfileAsync(username, cancellationToken);
        var profile = inaccessible is not null
            ? _profiles.CreateInaccessible(result?.Username ?? InstagramUsernameInput.Normalize(username), result?.InstagramPk, folderId,
                inaccessible == "profile_private", result?.ProfilePictureUrl, inaccessible, false, initialDownloads)
            : _profiles.CreateVerified(result!.Username, result.InstagramPk, folderId, result.IsPrivate, result.ProfilePictureUrl,
                DateTimeOffset.UtcNow.ToString("O"), result.CanAccessContent, initialDownloads);
        return await CacheAvatarAsync(profile, result?.ProfilePictureUrl, cancellationToken);
    }

    /// <summary>
    /// Adds a profile that downloads only what appears after it was added. The baseline of what
    /// exists now is collected at once; when that fails the profile stays added with its baseline
    /// pending, and the failure code goes to baselineFailed.
    /// </summary>
    public async Task<Profile> AddProfileNewMovementsAsync(string username, long? folderId, CancellationToken cancellationToken,
        Action<string?>? baselineFailed = null)
    {
        var (accountPk, result, inaccessible) = await ResolveNewProfileAsync(username, cancellationToken);
        if (inaccessible is not null)
            return await CacheAvatarAsync(_profiles.CreateInaccessible(result?.Username ?? InstagramUsernameInput.Normalize(username),
                result?.InstagramPk, folderId, inaccessible == "profile_private", result?.ProfilePictureUrl, inaccessible, true),
                result?.ProfilePictureUrl, cancellationToken);
        var now = DateTimeOffset.UtcNow.ToString("O");
        var profile = _profiles.CreateVerifiedPendingNewMovements(result!.Username, result.InstagramPk, folderId, result.IsPrivate,
            result.ProfilePictureUrl, now);
        profile = await CacheAvatarAsync(profile, result.ProfilePictureUrl, cancellationToken);
        try
        {
            var baseline = await new ProfileNewMovementsBootstrapCollector(_bridge)
                .CollectAsync(result.InstagramPk, result.Username, accountPk, cancellationToken);
            _profiles.ApplySuccessfulUpdate(profile.Id, result.Username, result.InstagramPk, result.IsPrivate, result.CanAccessContent,
                result.ProfilePictureUrl, profile.AvatarCacheKey, now, baseline);
        }
        catch (Exception error) when (error is not (LicenseAuthorizationException or OperationCanceledException))
        {
            baselineFailed?.Invoke((error as InstagramProfileException)?.Code ?? "baseline_failed");
        }
        return _profiles.GetById(profile.Id) ?? profile;
    }

    /// <summary>
    /// Returns the active account's pk and either the profile read or, for a profile that can't
    /// be read, the code it is added under.
    /// </summary>
    private async Task<(string AccountPk, InstagramProfileResult? Result, string? Inaccessible)> ResolveNewProfileAsync(
        string username, CancellationToken cancellationToken)
    {
        _licenseGuard.Demand(LicensedOperation.AddProfile);
        var name = InstagramUsernameInput.Normalize(username);
        if (_profiles.FindByUsername(name, monitoredOnly: true) is not null)
            throw new InvalidOperationException("Este perfil já está cadastrado.");
        var account = _accounts.GetActive();
        if (account is not { Status: InstagramAccountStatus.Connected, InstagramPk: { Length: > 0 } accountPk })
            throw new InstagramProfileException("not_logged_in", "Selecione uma conta conectada do Instagram.");
        try
        {
            var result = await _bridge.GetProfileAsync(name, accountPk, cancellationToken: cancellationToken);
            return (accountPk, result, result.IsPrivate && !result.CanAccessContent ? "profile_private" : null);
        }
        catch (InstagramProfileException error) when (error.Code is "profile_private" or "profile_not_found" or "username_not_found" or "profile_unavailable")
        {
            return (accountPk, null, error.Code == "username_not_found" ? "profile_not_found" : error.Code);
        }
    }

    private async Task<Profile> CacheAvatarAsync(Profile profile, string? avatarUrl, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(avatarUrl)) return profile;
        var cached = await _avatars.CacheAsync(profile, avatarUrl, cancellationToken);
        _profiles.UpdateAvatar(profile.Id, avatarUrl, cached.CacheKey);
        return _profiles.GetById(profile.Id) ?? profile;
    }
}
