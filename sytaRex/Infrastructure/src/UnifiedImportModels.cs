/*
 * Immutable records carried through a unified import: a requested item keyed by Id, its per-item
 * outcome, progress snapshots and StandaloneProgressiveError entries.
 */
namespace sytaRex.Infrastructure;

public sealed record UnifiedImportRequestItem(
    string Id,
    string Kind,
    string Username,
    string? Shortcode,
    string? MediaId,
    string? HighlightId,
    string CanonicalUrl,
    string? HighlightItemId = null,
    string? ImportFolderName = null);

public sealed record UnifiedImportResultItem(
    string Id,
    string State,
    string? Result,
    string? FolderPath = null,
    string? FailureCode = null);

public sealed record StandaloneProgressiveError(
    string? Url,
    int? Position,
    string Code);

/// <summary>
/// Completed counts against TotalSelected, and ItemResult is optional and defaults to null.
/// </summary>
public sealed record UnifiedImportProgress(
    string OperationId,
    int TotalSelected,
    int Completed,
    string? CurrentItemId,
    string? CurrentLabel,
    string? CurrentStage,
    string ItemState,
    UnifiedImportResultItem? ItemResult = null);
