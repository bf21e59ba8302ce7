using System;

namespace sytaRex.Application;

/// <summary>Current license status and limits.</summary>
public sealed record LicenseStatus(
    string State,
    string Code,
    string? Plan = null,
    DateTimeOffset? ExpiresAt = null,
    DateTimeOffset? NextOnlineCheckAt = null,
    int? MaxProfiles = null,
    int? MaxMachines = null,
    string? TrialProfilePk = null,
    int ActiveMachines = 0,
    DateTimeOffset? NextMachineReleaseAt = null,
    bool CanOperate = false);

/// <summary>An activated machine row.</summary>
public sealed record LicenseMachine(
    string Id,
    string Name,
    bool Current,
    DateTimeOffset ActivatedAt);
