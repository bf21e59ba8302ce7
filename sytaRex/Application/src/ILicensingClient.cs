/*
 * Licensing contracts: a guard that checks licensed operations and reserves and binds profiles, a
 * full client that adds activation, email verification, refresh and machine management, and also
 * plan names and update-module flags.
 */
using sytaRex.Core;

namespace sytaRex.Application;

/// <summary>
/// Only five distinct values exist; every alias below shares one, so Demand(Enrollment) and
/// Demand(EnrollProfile) receive the same value.
/// </summary>
public enum LicensedOperation
{
    Update,
    Download,
    Import,
    Restore,
    EnrollProfile,
    // The names the callers demand, each standing for the right it needs.
    Updates = Update,
    UpdateExecution = Update,
    UpdateRead = Update,
    ProfileUpdate = Update,
    Downloads = Download,
    DownloadMedia = Download,
    UpdateDownload = Download,
    ManualConfigurationImport = Import,
    ListIntegrity = Import,
    FolderAccess = Import,
    ProfileImport = EnrollProfile,
    Enrollment = EnrollProfile,
    AddProfile = EnrollProfile,
    MonitorProfile = EnrollProfile,
    RestoreBackup = Restore
}

public interface ILicenseGuard
{
    LicenseStatus Status { get; }
    /// <summary>
    /// profilePk defaults to null, so a demand may name no profile.
    /// </summary>
    void Demand(LicensedOperation operation, string? profilePk = null);
    Task<string> ReserveProfileAsync(string candidate, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes a reservationToken with the candidate and profilePk; ReserveProfileAsync is the member
    /// here that yields a string for a candidate.
    /// </summary>
    Task BindProfileAsync(string candidate, string profilePk, string reservationToken, CancellationToken cancellationToken = default);
}

public interface ILicensingClient : ILicenseGuard
{
    Task InitializeAsync(CancellationToken cancellationToken = default);
    Task<LicenseStatus> RecoverInstallationAsync(CancellationToken cancellationToken = default);
    Task<EmailStartReply> RequestEmailCodeAsync(string email, CancellationToken cancellationToken = default);
    Task<EmailConfirmReply> ConfirmEmailCodeAsync(string challengeId, string code, CancellationToken cancellationToken = default);
    Task<LicenseStatus> ActivateAsync(string emailProof, string licenseKey, bool trial, CancellationToken cancellationToken = default);
    Task<LicenseStatus> RefreshAsync(CancellationToken cancellationToken = default);
    Task<IReadOnlyList<LicenseMachine>> ListMachinesAsync(CancellationToken cancellationToken = default);
    Task<LicenseActionResult> ReleaseMachineAsync(string machineId, CancellationToken cancellationToken = default);
    Task<LicenseActionResult> DeactivateAsync(CancellationToken cancellationToken = default);
    Task<LicenseActionResult> ReconcileActionAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// Plan name strings; Monthly and Annual hold values other than their member names, so compare
/// against these constants.
/// </summary>
public static class LicensePlans
{
    public const string Owner = "OWNER";
    public const string Trial = "Trial";
    public const string Monthly = "Mensal";
    public const string Annual = "Anual";
}

/// <summary>
/// Bit flags that combine: Feed|Stories is 5, and All (and its alias Everything) is 15, every
/// module.
/// </summary>
[Flags]
public enum UpdateModules
{
    None = 0,
    Feed = 1,
    Reels = 2,
    Stories = 4,
    Highlights = 8,
    All = Feed | Reels | Stories | Highlights,
    Everything = All
}
