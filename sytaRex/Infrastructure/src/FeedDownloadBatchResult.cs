/*
 * Result records for feed media downloads: a batch outcome with the count of downloaded files,
 * pause and cancel flags, an optional license interruption code and per-media issues, plus a
 * file-conflict decision.
 */
namespace sytaRex.Infrastructure;

public sealed record MediaDownloadIssue(
    string Code,
    string Message,
    string? InstagramUrl = null,
    long? AssetRowId = null,
    int? Position = null,
    string? MediaType = null,
    int? HttpStatus = null,
    bool IsCarousel = false,
    string? Failure = null
);

public sealed record FeedDownloadBatchResult(
    int DownloadedFiles,
    bool PauseRequested,
    bool ProfileCancelled = false
)
{
    public string? LicenseInterruptionCode { get; init; }

    public IReadOnlyList<MediaDownloadIssue> Issues { get; init; } = [];
}

public sealed record FileConflictDecision(FileConflictAction Action, bool ApplyToAll);
