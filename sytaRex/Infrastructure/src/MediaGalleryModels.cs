/*
 * Immutable records describe a profile's media gallery: a result groups its folder and items, and
 * a resolved file adds a path.
 */
using System.Collections.Generic;

namespace sytaRex.Infrastructure;

public sealed record MediaGalleryItem(
    string Name,
    string Kind,
    bool LastUpdate,
    long TakenAt,
    string Date,
    string Time,
    string ThumbnailKey)
{
    /// <summary>
    /// Set only by an object initializer, so it stays false unless given.
    /// </summary>
    public bool HasPublicationDate { get; init; }
}

public sealed record MediaGalleryResult(
    long ProfileId,
    string Username,
    string Folder,
    bool MissingFolder,
    IReadOnlyList<MediaGalleryItem> Items);

public sealed record ResolvedMediaFile(
    long ProfileId,
    string Username,
    string Name,
    string Path,
    string Kind,
    string ThumbnailKey);
