/*
 * Profile result where the diagnostic defaults to null, identity preservation to false and content
 * access to true.
 */
using System.Text.Json;
using sytaRex.Core;

namespace sytaRex.Application;

public sealed record InstagramProfileResult(
    string Username,
    string InstagramPk,
    bool IsPrivate,
    string? ProfilePictureUrl,
    string? Diagnostic = null,
    bool IdentityPreserved = false,
    bool CanAccessContent = true);
