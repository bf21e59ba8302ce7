/*
 * Holds a reel media retry status and an optional message.
 */
using sytaRex.Application;

namespace sytaRex.Infrastructure;

public sealed record ReelMediaRetryResult(string Status, string? Message = null);
