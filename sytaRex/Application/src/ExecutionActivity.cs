using System.Collections.Generic;
using sytaRex.Core;


namespace sytaRex.Application;


/// <summary>
/// Describes a presentation-friendly execution event without exposing core internals.
/// </summary>
/// <param name="Stage">Execution stage associated with the event.</param>
/// <param name="Request">Stable request identifier associated with the event.</param>
/// <param name="Message">Optional human-readable event message.</param>
/// <param name="FeedVerifiedDelta">Feed entries verified during the event.</param>
/// <param name="FeedNewDelta">New feed entries observed during the event.</param>
/// <param name="FeedDownloadedDelta">Feed media items downloaded during the event.</param>
/// <param name="ReelsVerifiedDelta">Reel entries verified during the event.</param>
/// <param name="ReelsNewDelta">New reel entries observed during the event.</param>
/// <param name="ReelsDownloadedDelta">Reel media items downloaded during the event.</param>
/// <param name="StoriesVerifiedDelta">Story entries verified during the event.</param>
/// <param name="StoriesNewDelta">New story entries observed during the event.</param>
/// <param name="StoriesDownloadedDelta">Story media items downloaded during the event.</param>
/// <param name="HighlightsVerifiedDelta">Highlight entries verified during the event.</param>
/// <param name="HighlightsNewDelta">New highlight entries observed during the event.</param>
/// <param name="HighlightsDownloadedDelta">Highlight media items downloaded during the event.</param>
/// <param name="Warnings">Warnings encountered during the event.</param>
/// <param name="CurrentHighlightTitle">Optional current highlight title.</param>
/// <param name="HighlightsVerifiedValue">Optional authoritative highlight count.</param>
public sealed record ExecutionActivity(
    ExecutionStage Stage,
    string Request,
    string? Message = null,
    int FeedVerifiedDelta = 0,
    int FeedNewDelta = 0,
    int FeedDownloadedDelta = 0,
    int ReelsVerifiedDelta = 0,
    int ReelsNewDelta = 0,
    int ReelsDownloadedDelta = 0,
    int StoriesVerifiedDelta = 0,
    int StoriesNewDelta = 0,
    int StoriesDownloadedDelta = 0,
    int HighlightsVerifiedDelta = 0,
    int HighlightsNewDelta = 0,
    int HighlightsDownloadedDelta = 0,
    IReadOnlyList<ExecutionWarning>? Warnings = null,
    string? CurrentHighlightTitle = null,
    int? HighlightsVerifiedValue = null);
