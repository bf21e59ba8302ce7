/*
 * Declares the contract through which the application asks a browser-side source for Instagram
 * account, profile, feed, reels, story, highlight and media data, along with the preview result
 * records and the exception that carry data and errors back. IsConnected, account detection,
 * profile lookup, feed pages and the basic reels page have no default body, so every implementer
 * must supply them. The other members have default interface bodies: some throw
 * NotSupportedException, and others forward to a simpler overload or loop over one. As a result,
 * an implementer that overrides only the required members still compiles, but fails at call time
 * for the optional features.
 */
namespace sytaRex.Application;

/// <summary>
/// VideoSources and VideoPlan are not part of the positional constructor. They must be set with an
/// object initializer when the record is created, and later only through a with-expression.
/// </summary>
public sealed record InstagramStandalonePreviewItemResult(
    string MediaPk,
    string MediaType,
    int Position,
    string AssetId,
    string Type,
    string Url,
    int? Width,
    int? Height,
    IReadOnlyList<string> ThumbnailCandidates,
    string VideoPreviewUrl)
{
    public MediaVideoSources VideoSources { get; init; }
    public MediaVideoPlan VideoPlan { get; init; }
}

public sealed record InstagramStandalonePreviewCollectionResult(
    string? OwnerUsername,
    IReadOnlyList<InstagramStandalonePreviewItemResult> Items);

public interface IBrowserBridge
{
    bool IsConnected { get; }

    Task<DetectedInstagramAccount?> DetectCurrentAccountAsync(CancellationToken cancellationToken = default);

    Task<InstagramProfileResult> GetProfileAsync(
        string username,
        string expectedAccountPk,
        string? knownProfilePk = null,
        CancellationToken cancellationToken = default);

    Task<InstagramFeedPageResult> GetFeedPageAsync(
        string profilePk,
        string username,
        string expectedAccountPk,
        string? cursor = null,
        string? source = null,
        CancellationToken cancellationToken = default);

    Task<InstagramReelsPageResult> GetReelsPageAsync(
        string profilePk,
        string expectedAccountPk,
        string? cursor = null,
        string? source = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The default body drops options and forwards to the overload without them. An implementation
    /// that does not override this overload therefore returns an ordinary reels page whatever
    /// options were passed.
    /// </summary>
    Task<InstagramReelsPageResult> GetReelsPageAsync(
        string profilePk,
        string expectedAccountPk,
        InstagramReelsPageOptions options,
        string? cursor = null,
        string? source = null,
        CancellationToken cancellationToken = default)
        => GetReelsPageAsync(profilePk, expectedAccountPk, cursor, source, cancellationToken);

    /// <summary>
    /// From here on, a default body that throws NotSupportedException marks an optional capability.
    /// Callers of an implementation that does not override the member get that exception, not an
    /// empty result.
    /// </summary>
    Task<InstagramReelsPageResult> HydrateReelsPageAsync(
        string profilePk,
        string expectedAccountPk,
        InstagramReelsPageResult page,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramStoriesResult> GetStoriesAsync(
        string profilePk,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramStandalonePreviewCollectionResult> GetStoriesForStandaloneAsync(
        string profilePk,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramStandalonePreviewCollectionResult> GetStoryMediaForStandaloneAsync(
        string storyPk,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramStoryItemResult> GetStoryMediaAsync(
        string storyPk,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    /// <summary>
    /// The default body discards profilePk and calls the two-argument overload, which itself throws
    /// unless it is overridden.
    /// </summary>
    Task<InstagramStoryItemResult> GetStoryMediaAsync(
        string storyPk,
        string expectedAccountPk,
        string profilePk,
        CancellationToken cancellationToken = default)
        => GetStoryMediaAsync(storyPk, expectedAccountPk, cancellationToken);

    Task<InstagramHighlightsResult> GetHighlightsAsync(
        string profilePk,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramHighlightItemsResult> GetHighlightItemsAsync(
        string highlightPk,
        string title,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramStandalonePreviewCollectionResult> GetHighlightItemsForStandaloneAsync(
        string highlightPk,
        string title,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    /// <summary>
    /// Each highlight is fetched in turn and awaited before the next one, so results come back in
    /// input order. An empty list returns an empty result without calling anything. If any single
    /// fetch throws, for example because GetHighlightItemsAsync still has its throwing default, the
    /// loop stops and the results gathered so far are lost.
    /// </summary>
    async Task<IReadOnlyList<InstagramHighlightItemsResult>> GetHighlightItemsBatchAsync(
        IReadOnlyList<InstagramHighlightItemsRequest> highlights,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
    {
        var results = new List<InstagramHighlightItemsResult>(highlights.Count);
        foreach (var highlight in highlights)
        {
            results.Add(await GetHighlightItemsAsync(
                highlight.HighlightPk,
                highlight.Title,
                expectedAccountPk,
                cancellationToken));
        }

        return results;
    }

    Task<InstagramActiveStoryResult> DetectActiveStoryAsync(CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    Task<InstagramStandaloneMediaResult> ResolveMediaByShortcodeAsync(
        string shortcode,
        string expectedAccountPk,
        CancellationToken cancellationToken = default)
        => throw new NotSupportedException();
}

/// <summary>
/// Because this derives from InvalidOperationException, handlers that catch that base type also
/// catch it. Code and Diagnostic travel alongside the message, and the constructor passes the inner
/// exception through to the base class.
/// </summary>
public sealed class InstagramProfileException : InvalidOperationException
{
    public InstagramProfileException(string code, string message, Exception? innerException = null, string? diagnostic = null)
        : base(message, innerException)
    {
        Code = code;
        Diagnostic = diagnostic;
    }

    public string Code { get; }
    public string? Diagnostic { get; }
}

public sealed record AvatarCacheResult(string? CacheKey);
