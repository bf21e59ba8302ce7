/*
 * Reply holding a code plus an optional reservation token and license.
 */
namespace sytaRex.Application;

public sealed record TrialProfileReply(string Code, string? ReservationToken = null, LicenseReply? License = null);
