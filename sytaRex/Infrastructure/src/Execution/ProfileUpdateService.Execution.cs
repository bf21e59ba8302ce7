using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The profile stage of a run: what the Companion reports about an existing profile is checked
/// against the stored identity and committed before the profile's modules run.
/// </summary>
public sealed partial class ProfileUpdateService
{
    /// <summary>
    /// The account logged into the browser must still be the active account of the app.
    /// </summary>
    public async Task ValidateActiveSessionAsync(CancellationToken cancellationToken)
    {
        var detected = await _bridge.DetectCurrentAccountAsync(cancellationToken)
            ?? throw new InstagramAccountDetectionException("not_logged_in", "Nenhuma conta do Instagram conectada no navegador.");
        var active = _accounts.GetActive();
        if (active is not { Status: InstagramAccountStatus.Connected } || active.InstagramPk != detected.InstagramPk)
            throw new InstagramAccountDetectionException("session_invalid", "A conta do navegador não é a conta ativa do iCC.");
    }

    /// <summary>
    /// Demands the update and download rights for the profile, reads it through the bridge and
    /// applies the result; a pending new-movements baseline is completed on the way. Returns the
    /// updated profile, or the result that ends the item when the profile can't be updated.
    /// </summary>
    internal async Task<(Profile? Profile, QueueItemExecutionResult? Stop)> PrepareExecutionAsync(QueueItem item, CancellationToken cancellationToken)
    {
        var profile = _profiles.GetById(item.ProfileId);
        if (profile is null)
            return (null, QueueItemExecutionResult.AdvanceWith("profile_removed", stopCurrentProfile: true));
        var knownPk = profile.IdentityVerified ? profile.InstagramPk : null;
        try
        {
            _licenseGuard.Demand(LicensedOperation.UpdateExecution, knownPk);
            _licenseGuard.Demand(LicensedOperation.UpdateDownload, knownPk);
        }
        catch (LicenseAuthorizationException error)
        {
            return (null, QueueItemExecutionResult.PauseWith("license") with { LicenseInterruptionCode = error.Code });
        }
        var account = _accounts.GetActive();
        if (account is not { Status: InstagramAccountStatus.Connected, InstagramPk: { Length: > 0 } accountPk })
            return (null, Failed(profile, "not_logged_in", "Selecione uma conta conectada do Instagram."));
        try
        {
            var read = await _bridge.GetProfileAsync(profile.Username, accountPk, knownPk, cancellationToken);
            var avatarKey = profile.AvatarCacheKey;
            if (!string.IsNullOrWhiteSpace(read.ProfilePictureUrl))
                avatarKey = (await _avatars.CacheAsync(profile, read.ProfilePictureUrl, cancellationToken)).CacheKey ?? avatarKey;
            NewMovementsBootstrapCandidate? baseline = null;
            if (_profiles.HasPendingNewMovements(profile.Id) && read.CanAccessContent)
            {
                try
                {
                    baseline = await new ProfileNewMovementsBootstrapCollector(_bridge)
                        .CollectAsync(read.InstagramPk, read.Username, accountPk, cancellationToken);
                }
                catch (InstagramProfileException error)
                {
                    // Until the baseline exists nothing may download, or the whole history would.
                    return (null, Failed(profile, error.Code, error.Message));
                }
            }
            var kind = _profiles.ApplySuccessfulUpdate(profile.Id, read.Username, read.InstagramPk, read.IsPrivate, read.CanAccessContent,
                read.ProfilePictureUrl, avatarKey, DateTimeOffset.UtcNow.ToString("O"), baseline);
            if (kind != ProfileUpdateKind.Updated)
            {
                var code = kind == ProfileUpdateKind.IdentityMismatch ? "identity_mismatch" : "duplicate_profile";
                return (null, Failed(profile, code, "O perfil lido não corresponde ao perfil cadastrado."));
            }
            _profiles.ClearProvisionalGetProfileError(profile.Id);
            if (read.IsPrivate && !read.CanAccessContent)
                return (null, QueueItemExecutionResult.AdvanceWith("profile_private", stopCurrentProfile: true));
            if (_profiles.HasPendingNewMovements(profile.Id))
                return (null, QueueItemExecutionResult.AdvanceWith("baseline_pending", stopCurrentProfile: true));
            return (_profiles.GetById(profile.Id), null);
        }
        catch (InstagramProfileException error)
        {
            var code = error.Code == "username_not_found" ? "profile_not_found" : error.Code;
            return (null, Failed(profile, code, error.Message, error.Diagnostic));
        }
        catch (HttpRequestException error)
        {
            return (null, Failed(profile, "network_error", error.Message));
        }
    }

    /// <summary>
    /// After the modules the profile's status follows the errors its run left open.
    /// </summary>
    internal void FinishExecution(long profileId)
    {
        _profiles.ClearMediaDownloadIncompleteIfResolved(profileId);
        _profiles.ReconcileExecutionErrors(profileId);
    }

    /// <summary>
    /// The profile stage failed: the error is recorded under GetProfile and the item ends.
    /// </summary>
    private QueueItemExecutionResult Failed(Profile profile, string code, string message, string? diagnostic = null)
    {
        _errors.Record(profile.Id, "GetProfile", code, message, diagnostic, request: "GetProfile");
        _profiles.ReconcileExecutionErrors(profile.Id);
        var global = ModuleExecution.IsGlobal(code);
        return QueueItemExecutionResult.AdvanceWith(code, message, stopCurrentProfile: true, hadGlobalFailureCandidate: global,
            confirmedExecutionUnavailable: ModuleExecution.IsUnavailable(code), failureModule: "GetProfile", failureCode: code,
            failureMessage: message);
    }
}
