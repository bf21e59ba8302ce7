/*
 * Immutable folder record compared by value, with its timestamps kept as plain strings.
 */
namespace sytaRex.Core;

public sealed record Folder(
    long Id,
    string Name,
    int SortOrder,
    string CreatedAt,
    string UpdatedAt);
