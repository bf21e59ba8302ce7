using System.Text.RegularExpressions;

namespace sytaRex.Application;

public static partial class InstagramUsernameInput
{
    /// <summary>
    /// These first path segments name site sections rather than profiles, so a link such as
    /// instagram.com/p/abc is rejected. The match ignores case.
    /// </summary>
    private static readonly HashSet<string> ReservedPaths = new(
        ["p", "reel", "reels", "stories", "explore", "accounts", "direct"],
        StringComparer.OrdinalIgnoreCase);

    public static string Normalize(string input)
    {
        var normalized = input.Trim();
        var embedded = EmbeddedInstagramUrlRegex().Match(normalized);
        if (embedded.Success)
        {
            normalized = embedded.Value;
        }
        if (normalized.StartsWith("www.instagram.com/", StringComparison.OrdinalIgnoreCase) ||
            normalized.StartsWith("instagram.com/", StringComparison.OrdinalIgnoreCase))
        {
            normalized = "https://" + normalized;
        }

        // The @ is stripped only once, so "@@name" still fails the final pattern.
        if (normalized.StartsWith('@'))
        {
            normalized = normalized[1..];
        }
        else if (Uri.TryCreate(normalized, UriKind.Absolute, out var uri))
        {
            if (uri.Scheme is not ("http" or "https") || !IsInstagramHost(uri.Host))
            {
                throw InvalidInput();
            }

            // Only the first non-empty segment is used. Query, fragment and any later segments are
            // ignored.
            var username = uri.AbsolutePath
                .Split('/', StringSplitOptions.RemoveEmptyEntries)
                .FirstOrDefault();
            if (string.IsNullOrWhiteSpace(username) || ReservedPaths.Contains(username))
            {
                throw InvalidInput();
            }

            // A percent-encoded segment is decoded here, and a leading @ that it yields is dropped
            // below.
            normalized = Uri.UnescapeDataString(username);
            if (normalized.StartsWith('@'))
            {
                normalized = normalized[1..];
            }
        }

        // Every path ends here: 1 to 30 ASCII letters, digits, dots or underscores.
        if (!UsernameRegex().IsMatch(normalized))
        {
            throw InvalidInput();
        }

        return normalized;
    }

    private static bool IsInstagramHost(string host)
    {
        return host.Equals("instagram.com", StringComparison.OrdinalIgnoreCase) ||
            host.Equals("www.instagram.com", StringComparison.OrdinalIgnoreCase);
    }

    private static InvalidOperationException InvalidInput()
    {
        return new InvalidOperationException(
            "Informe um username ou link de perfil válido do Instagram.");
    }

    [GeneratedRegex("^[A-Za-z0-9._]{1,30}$", RegexOptions.CultureInvariant)]
    private static partial Regex UsernameRegex();

    /// <summary>
    /// Matches an optional scheme and www, then instagram.com/ and a path that stops at whitespace,
    /// ? or #. An optional query or fragment may follow.
    /// </summary>
    [GeneratedRegex(
        @"(?:https?://)?(?:www\.)?instagram\.com/[^\s?#]+(?:[?#][^\s]*)?",
        RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex EmbeddedInstagramUrlRegex();
}
