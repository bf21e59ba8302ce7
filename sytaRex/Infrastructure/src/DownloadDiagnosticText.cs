/*
 * Checks diagnostic strings before they are recorded. Each helper returns its input, or a reduced
 * form of it, only when the value passes its length, control-character and format checks, and
 * returns null otherwise.
 */
using System.Text.RegularExpressions;
namespace sytaRex.Infrastructure;
internal static class DownloadDiagnosticText
{
    internal static string? Text(string? value, int max) => string.IsNullOrWhiteSpace(value) || value.Length > max || value.Any(char.IsControl) ? null : value;
    internal static string? FileName(string? value)
    {
        // Path.GetFileName removes any directory part. Any exception it throws, for example on a
        // malformed path, becomes null through the catch below.
        try { var n = Path.GetFileName(value); return Text(n, 255) is null || n is "." or ".." || n.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : n; }
        catch { return null; }
    }
    internal static string? LocalPath(string? value) => Text(value, 32767) is not null && Path.IsPathFullyQualified(value!) &&
        !value!.Contains("://", StringComparison.Ordinal) && FileName(value) is not null ? value : null;
    internal static string? Id(string? value) => value is { Length: > 0 and <= 128 } && Regex.IsMatch(value, @"\A[A-Za-z0-9_.:-]+\z", RegexOptions.CultureInvariant) ? value : null;
    internal static string? MediaReference(string? value)
    {
        if (value is null || value.Length > 8192 || value.Any(char.IsControl) || !Uri.TryCreate(value, UriKind.Absolute, out var u) ||
            u.Scheme != Uri.UriSchemeHttps || u.Port != 443 || u.UserInfo.Length > 0 || u.HostNameType != UriHostNameType.Dns) return null;
        var host = u.IdnHost;
        // Only the scheme and host are kept, plus a trailing slash, so a path or query string is
        // never stored. The leading dot in each suffix means a bare domain without a subdomain is
        // rejected.
        return host.EndsWith(".cdninstagram.com", StringComparison.OrdinalIgnoreCase) || host.EndsWith(".fbcdn.net", StringComparison.OrdinalIgnoreCase)
            ? u.GetLeftPart(UriPartial.Authority) + "/" : null;
    }
}
