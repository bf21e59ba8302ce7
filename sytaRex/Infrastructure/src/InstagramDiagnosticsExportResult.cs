/*
 * Immutable export result holding an output path plus request and error counts.
 */
namespace sytaRex.Infrastructure;

public sealed record InstagramDiagnosticsExportResult(
    string Path,
    int RequestCount,
    int ErrorCount)
{
    /// <summary>
    /// Null unless supplied through an object initializer when created.
    /// </summary>
    public InstagramDiagnosticIntegrity? DeliveryIntegrity { get; init; }
}
