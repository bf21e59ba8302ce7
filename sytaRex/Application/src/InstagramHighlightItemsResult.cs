/*
 * Record of a highlight's item list plus a separate raw item count; omitted trailing fields
 * default to null owner, complete response, null empty flag.
 */
namespace sytaRex.Application;

public sealed record InstagramHighlightItemsResult(
    string HighlightPk,
    string Title,
    IReadOnlyList<InstagramHighlightItemResult> Items,
    int RawItemCount,
    string Source,
    string? OwnerUsername = null,
    bool ResponseComplete = true,
    bool? ExplicitEmpty = null);
