namespace sytaRex.Application;

/// <summary>Email-operation request.</summary>
public sealed record EmailStartRequest(string Email, DeviceIdentity Device);
