using System;
using System.Collections.Generic;

namespace sytaRex.Application;

/// <summary>The normalized license answer returned to callers.</summary>
public sealed record LicenseReply(
    string Code,
    LicenseStatus Status,
    SignedLicenseAuthorization? Authorization = null,
    string? SessionToken = null,
    DateTimeOffset? SessionExpiresAt = null,
    IReadOnlyList<LicenseMachine>? Machines = null,
    string? RefreshToken = null,
    DateTimeOffset? RefreshTokenExpiresAt = null,
    bool? CurrentMachineAffected = null);

/// <summary>Minimal result for machine and sign-out actions.</summary>
public sealed record LicenseActionResult(
    string Code,
    LicenseStatus Status,
    string Outcome,
    bool CurrentMachineAffected = false);
