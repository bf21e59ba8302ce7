/*
 * Parses MAJOR.MINOR.PATCH versions with optional prerelease and build parts and orders them by
 * semantic-version precedence. Parse validates the text with the generated regex and keeps the
 * three numbers and the prerelease identifiers as strings. Build metadata is matched but dropped,
 * so 1.0.0+a and 1.0.0+b compare equal.
 */
using System.Text.RegularExpressions;

namespace sytaRex.Infrastructure.Updates;

public sealed partial class SemanticVersion : IComparable<SemanticVersion>
{
    private readonly string[] _numbers;
    private readonly string[] _prerelease;

    private SemanticVersion(string[] numbers, string[] prerelease)
    {
        _numbers = numbers;
        _prerelease = prerelease;
    }

    [GeneratedRegex(@"^(0|[1-9][0-9]*)\.(0|[1-9][0-9]*)\.(0|[1-9][0-9]*)(?:-([0-9A-Za-z-]+(?:\.[0-9A-Za-z-]+)*))?(?:\+([0-9A-Za-z-]+(?:\.[0-9A-Za-z-]+)*))?$", RegexOptions.CultureInvariant)]
    private static partial Regex Pattern();

    public static SemanticVersion Parse(string value)
    {
        // Null or text over 160 characters is rejected before the regex runs.
        if (value is null || value.Length > 160) throw new UpdateSecurityException("invalid_version");
        var match = Pattern().Match(value);
        if (!match.Success) throw new UpdateSecurityException("invalid_version");
        var prerelease = match.Groups[4].Success ? match.Groups[4].Value.Split('.') : Array.Empty<string>();
        // The regex accepts numeric prerelease identifiers such as 01, so leading zeros are
        // rejected here.
        if (prerelease.Any(part => IsNumeric(part) && part.Length > 1 && part[0] == '0'))
            throw new UpdateSecurityException("invalid_version");
        return new(
            [match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value],
            prerelease);
    }

    public int CompareTo(SemanticVersion? other)
    {
        if (other is null) return 1;
        for (var index = 0; index < 3; index++)
        {
            var comparison = CompareNumber(_numbers[index], other._numbers[index]);
            if (comparison != 0) return comparison;
        }
        // A release ranks above any prerelease with the same numbers: 1.0.0 is greater than
        // 1.0.0-alpha.
        if (_prerelease.Length == 0 || other._prerelease.Length == 0)
            return _prerelease.Length == other._prerelease.Length ? 0 : _prerelease.Length == 0 ? 1 : -1;
        for (var index = 0; index < Math.Min(_prerelease.Length, other._prerelease.Length); index++)
        {
            var left = _prerelease[index];
            var right = other._prerelease[index];
            // Numeric identifiers compare by value and rank below alphanumeric ones, which compare
            // ordinally; alpha.1 is less than alpha.beta.
            var comparison = IsNumeric(left) && IsNumeric(right)
                ? CompareNumber(left, right)
                : IsNumeric(left) ? -1 : IsNumeric(right) ? 1 : string.CompareOrdinal(left, right);
            if (comparison != 0) return comparison;
        }
        // With an equal prefix the longer list wins: alpha is less than alpha.1.
        return _prerelease.Length.CompareTo(other._prerelease.Length);
    }

    private static bool IsNumeric(string value) =>
        value.All(char.IsAsciiDigit);

    private static int CompareNumber(string a, string b)
    {
        // With no leading zeros, a longer digit string is the larger number, so values beyond int
        // range still compare: 10 beats 9 by length.
        return a.Length == b.Length ? string.CompareOrdinal(a, b) : a.Length.CompareTo(b.Length);
    }
}
