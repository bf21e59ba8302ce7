/*
 * Immutable request records for license activation, portal trials, sessions, machine release and
 * trial profiles; every one carries a DeviceIdentity and a RequestId string.
 */
namespace sytaRex.Application;

public sealed record LicenseActivationRequest(
    string EmailProof,
    string LicenseKey,
    DeviceIdentity Device,
    string RequestId);

public sealed record PortalTrialActivationRequest(
    string LicenseKey,
    DeviceIdentity Device,
    string RequestId);

public sealed record LicenseSessionRequest(
    DeviceIdentity Device,
    string RequestId,
    string? RefreshToken = null);

public sealed record LicenseMachineReleaseRequest(
    DeviceIdentity Device,
    string RequestId,
    string MachineId);

/// <summary>
/// ProfilePk and ReservationToken default to null, so callers may send only Candidate.
/// </summary>
public sealed record TrialProfileRequest(
    DeviceIdentity Device,
    string RequestId,
    string Candidate,
    string? ProfilePk = null,
    string? ReservationToken = null);
