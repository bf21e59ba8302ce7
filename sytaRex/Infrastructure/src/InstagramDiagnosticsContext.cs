/*
 * Immutable pair of session and execution identifiers, compared by value.
 */
namespace sytaRex.Infrastructure;

public sealed record InstagramDiagnosticsContext(
    string SessionId,
    string ExecutionId);
