/*
 * Immutable records with value equality that bundle per-profile media counts, batch add results, a
 * username list with a count, and activity timestamps.
 */
using sytaRex.Application;
using System.Collections.Generic;
using System.Text.Json;

namespace sytaRex.Infrastructure;

public sealed record ProfileDownloadCounts(int Feed, int Reels, int Stories, int Highlights);
public sealed record BatchProfileCreateResult(int Added, int Skipped, long? FolderId);
/// <summary>
/// Internal, so only code in this assembly can use it.
/// </summary>
internal sealed record NormalizedBatchUsernames(
    IReadOnlyList<string> Usernames,
    int NonEmptyCount);
public sealed record ProfileActivityDetails(long? LastActivityAt, string? LastDownloadAt);
