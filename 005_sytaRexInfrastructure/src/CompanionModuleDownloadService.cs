namespace sytaRex.Infrastructure;

public sealed record CompanionModuleDownloadIssue(string Code, string InstagramUrl);

public sealed record CompanionModuleDownloadResult(
    int Downloaded,
    int Existing,
    IReadOnlyList<CompanionModuleDownloadIssue> Issues);

public sealed class CompanionModuleDownloadService(
    sytaRex.Application.IBrowserBridge bridge,
    StandaloneMediaDownloadService downloads,
    sytaRex.Application.ILicenseGuard licenseGuard)
{
    /// <summary>
    /// Accepts only 1 to 32 ASCII digits; null, empty, longer or non-ASCII digit strings fail.
    /// </summary>
    private static bool IsPk(string pk) => pk is { Length: > 0 and <= 32 }
        && pk.All(char.IsAsciiDigit);
}
