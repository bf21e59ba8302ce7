/*
 * Record pairing a nullable highlight key and title; either may be null.
 */
namespace sytaRex.Application;

public sealed record InstagramHighlightItemsRequest(
    string? HighlightPk,
    string? Title);
