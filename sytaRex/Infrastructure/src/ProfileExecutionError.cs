/*
 * Holds one profile error entry as an immutable record with value equality; apart from the two
 * ids, every field may be null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;

namespace sytaRex.Infrastructure
{
    /// <summary>
    /// RemovableMedia is optional and defaults to null, so callers may leave it out.
    /// </summary>
    public sealed record ProfileExecutionError(
        long Id,
        long ProfileId,
        string? Username,
        string? InstagramPk,
        string? Module,
        string? ErrorCode,
        string? Message,
        string? Diagnostic,
        int? HttpStatus,
        string? Request,
        string? CreatedAt,
        string? Note,
        IReadOnlyList<RemovableMediaCandidate>? RemovableMedia = null);
}
