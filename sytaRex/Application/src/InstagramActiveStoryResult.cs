/*
 * Pairs a username with an optional media id, which is null when omitted.
 */
using System.Text.Json;
using sytaRex.Core;

namespace sytaRex.Application;

public sealed record InstagramActiveStoryResult(
    string Username,
    string? MediaId = null);
