/*
 * Immutable record shapes for import verification results: each item carries state, result, an
 * optional failure code and optional media children.
 */
using System.Collections.Generic;

namespace sytaRex.Infrastructure;

/// <summary>
/// Children and FailureCode default to null when omitted, so readers must handle a missing list or
/// code.
/// </summary>
public sealed record UnifiedImportVerificationItem(
    string Id,
    string State,
    string Result,
    IReadOnlyList<UnifiedImportVerificationChild>? Children = null,
    string? FailureCode = null
);

public sealed record UnifiedImportVerificationChild(
    string Id,
    string Label,
    string State,
    string Result,
    int Position,
    string MediaType,
    string ThumbnailUrl,
    string MediaId,
    IReadOnlyList<string>? ThumbnailCandidates = null,
    string? VideoPreviewUrl = null
);
