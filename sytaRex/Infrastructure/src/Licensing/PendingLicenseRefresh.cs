/*
 * Plain data records for a pending license refresh and action.
 */
namespace sytaRex.Infrastructure.Licensing;

public sealed record PendingLicenseRefresh(string RequestId, DateTimeOffset StartedAt);
public sealed record PendingLicenseAction(string Route, string RequestId, string MachineId);
