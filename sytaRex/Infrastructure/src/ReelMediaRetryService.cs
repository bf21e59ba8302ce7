/*
 * RetryAsync lets one call run at a time through the _inProgress flag, checks the error entry and
 * demands the download right, then hands off to RetryValidatedAsync. That method needs a connected
 * active account, re-reads the reel, refreshes the stored asset row and downloads it.
 * Missing-asset, download, bridge and HTTP failures are recorded on the reel through Failed.
 */
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// Retries the video of one reel listed under a media_download_incomplete error: the reel is
/// validated against the error, read again by shortcode through the bridge, and downloaded into
/// the profile folder. A second retry while one runs answers "busy".
/// </summary>
public sealed class ReelMediaRetryService(MediaExclusionRepository exclusions, ReelsRepository reels, ProfileRepository profiles,
    InstagramAccountRepository accounts, IBrowserBridge bridge, FeedMediaDownloadService downloads,
    ProfileExecutionErrorRepository errors, ILicenseGuard? licenseGuard = null)
{
    private readonly ILicenseGuard _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
    private int _inProgress;

    public bool IsActive => Volatile.Read(ref _inProgress) != 0;

    public async Task<ReelMediaRetryResult> RetryAsync(long errorId, string module, string containerPk, string mediaPk,
        string assetKey, CancellationToken cancellationToken)
    {
        // Exchange returns the earlier value, so a concurrent call sees 1 and answers busy before
        // the try, leaving the flag to the call that set it.
        if (Interlocked.Exchange(ref _inProgress, 1) != 0) return new("busy");
        try
        {
            ValidatedReelRetry selected;
            // A validation failure becomes an "invalid" result carrying its message instead of an
            // exception.
            try { selected = exclusions.ValidateReelRetry(errorId, module, containerPk, mediaPk, assetKey); }
            catch (InvalidOperationException error) { return new("invalid", error.Message); }
            // The demand comes after validation because it needs the profile pk that validation
            // yields.
            _licenseGuard.Demand(LicensedOperation.DownloadMedia, selected.ProfilePk);
            return await RetryValidatedAsync(selected, cancellationToken);
        }
        finally { Volatile.Write(ref _inProgress, 0); }
    }

    /// <summary>
    /// The retry once the error is validated and the download right for the profile holds.
    /// </summary>
    internal async Task<ReelMediaRetryResult> RetryValidatedAsync(ValidatedReelRetry selected, CancellationToken cancellationToken)
    {
        try
        {
            var profile = profiles.GetById(selected.ProfileId) ?? throw new InvalidOperationException("Perfil não encontrado.");
            var account = accounts.GetActive();
            if (account is not { Status: InstagramAccountStatus.Connected, InstagramPk: { Length: > 0 } accountPk })
                return new("not_logged_in", "Selecione uma conta conectada do Instagram.");
            var media = await bridge.ResolveMediaByShortcodeAsync(selected.Shortcode, accountPk, cancellationToken);
            // Only the first asset of type "video" is retried; media without one counts as no
            // longer available.
            var asset = media.Assets.FirstOrDefault(item => item.Type == "video");
            if (asset is null) return Failed(selected, "Reel não está mais disponível no Instagram.");
            var assetRowId = reels.RefreshAssetForRetry(selected, asset);
            var result = await downloads.DownloadRetryAssetAsync(profile, DownloadModule.Reels, assetRowId, cancellationToken);
            // Zero downloaded files is a failure; the first issue's message is recorded, or a
            // generic one.
            if (result.DownloadedFiles == 0)
                return Failed(selected, result.Issues.FirstOrDefault()?.Message ?? "O download não foi concluído.");
            // The error is acknowledged only when no Reels candidates remain for the profile, so
            // other pending reels keep it open.
            if (exclusions.ListCandidates(selected.ProfileId, "Reels").Count == 0)
                errors.AcknowledgeMediaDownloadIncomplete(selected.ProfileId, "Reels", DateTimeOffset.UtcNow.ToString("O"));
            profiles.ClearMediaDownloadIncompleteIfResolved(selected.ProfileId);
            return new("downloaded");
        }
        catch (InstagramProfileException error) { return Failed(selected, error.Message, error.Code); }
        catch (HttpRequestException error) { return Failed(selected, error.Message); }
    }

    /// <summary>
    /// Bridge errors pass their own code as status; every other failure uses "failed".
    /// </summary>
    private ReelMediaRetryResult Failed(ValidatedReelRetry selected, string message, string status = "failed")
    {
        reels.RecordRetryFailure(selected, message);
        return new(status, message);
    }
}
