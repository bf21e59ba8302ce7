/*
 * Reports whether a start request was accepted, with optional error text and origin.
 */
namespace sytaRex.Application;

public sealed record StartExecutionResult(
    bool Accepted,
    string? Error = null,
    string? ErrorOrigin = null);
