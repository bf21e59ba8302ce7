/*
 * An ILicenseGuard that refuses everything: its status reports configuration_unavailable, and each
 * operation throws LicenseAuthorizationException carrying that code.
 */
namespace sytaRex.Application;

public sealed class LicenseAuthorizationException : InvalidOperationException
{
    /// <summary>
    /// The code is also passed on as the exception message.
    /// </summary>
    public LicenseAuthorizationException(string code) : base(code) => Code = code;
    public string Code { get; }
}

public sealed class UnavailableLicenseGuard : ILicenseGuard
{
    /// <summary>
    /// The class holds no state, so one shared instance is enough.
    /// </summary>
    public static readonly UnavailableLicenseGuard Instance = new();
    public LicenseStatus Status => new("configuration_unavailable", "configuration_unavailable");
    public void Demand(LicensedOperation operation, string? profilePk = null) => throw new LicenseAuthorizationException(Status.Code);
    /// <summary>
    /// Throws at the call itself instead of returning a faulted task, as BindProfileAsync below
    /// also does.
    /// </summary>
    public Task<string> ReserveProfileAsync(string candidate, CancellationToken cancellationToken = default) => throw new LicenseAuthorizationException(Status.Code);
    public Task BindProfileAsync(string candidate, string profilePk, string reservationToken, CancellationToken cancellationToken = default) => throw new LicenseAuthorizationException(Status.Code);
}
