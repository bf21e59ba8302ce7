/*
 * Reports a failed feed media download as an IOException with a fixed message, exposing whether a
 * refresh is required.
 */
using System.IO;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class FeedMediaDownloadException(
    string profilePk,
    string observedFeedJson,
    bool refreshRequired)
    : IOException("legacy feed download failure", null)
{
    public bool RefreshRequired { get; } = refreshRequired;
}
