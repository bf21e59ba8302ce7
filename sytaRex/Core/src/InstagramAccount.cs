/*
 * Immutable account record compared by value, where InstagramPk and LastConnectedAt may be null
 * but Username may not.
 */
namespace sytaRex.Core;

public sealed record InstagramAccount(
    long Id,
    string Username,
    string? InstagramPk,
    InstagramAccountStatus Status,
    string CreatedAt,
    string UpdatedAt,
    string? LastConnectedAt);
