/*
 * Lists an Instagram account's connection states, with one alias value.
 */
namespace sytaRex.Core;

public enum InstagramAccountStatus
{
    NotConnected = 0,
    Connected = 1,
    SessionExpired = 2,
    /// <summary>
    /// Shares value 1 with Connected, so the two compare equal.
    /// </summary>
    Active = Connected,
}
