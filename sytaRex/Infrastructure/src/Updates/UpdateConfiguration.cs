/*
 * Holds update settings read from ICC_UPDATES_ assembly metadata and decides whether they form a
 * usable configuration. The two factories read the same metadata, one in a VM-test mode that
 * changes the channel and the permitted host. IsConfigured and IsAllowedUri then check the values
 * against fixed limits.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace sytaRex.Infrastructure.Updates;

public sealed partial record UpdateConfiguration
{
    public const string OfficialHost = "updates.app-vendor.example", VmTestHost = "icc-update-test.invalid";
    private bool IsVmTest { get; init; }
    public string Channel => IsVmTest ? "vm-test" : "stable";
    public bool Enabled { get; init; }
    public Uri? ManifestUri { get; init; }
    public IReadOnlyDictionary<string, string> TrustedPublicKeys { get; init; } =
        new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());
    public string AllowedHost { get; init; } = OfficialHost;
    public TimeSpan RequestTimeout { get; init; } = TimeSpan.FromMinutes(5);
    public TimeSpan AutomaticCheckInterval { get; init; } = TimeSpan.FromHours(24);
    public long MaximumInstallerBytes { get; init; } = 2L * 1024 * 1024 * 1024;

    /// <summary>
    /// The prefix is 20 characters, so the cap of 73 leaves at most 53 for the suffix, which must
    /// start with a lowercase letter or digit.
    /// </summary>
    public static bool IsVmTestKeyId(string id) => id.Length <= 73 &&
        Regex.IsMatch(id, @"\Aicc-updates-vm-test-[a-z0-9][a-z0-9-]*\z", RegexOptions.CultureInvariant);

    public static UpdateConfiguration FromAssembly(Assembly assembly) =>
        FromBuildMetadata(ReadMetadata(assembly), false);

    public static UpdateConfiguration FromVmTestAssembly(Assembly assembly) =>
        FromBuildMetadata(ReadMetadata(assembly), true);

    private static IReadOnlyDictionary<string, string> ReadMetadata(Assembly assembly)
    {
        var values = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (var metadata in assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
        {
            // A repeated ICC_UPDATES_ key replaces all values with a single ENABLED entry set to
            // invalid.
            if (metadata.Key.StartsWith("ICC_UPDATES_", StringComparison.Ordinal) &&
                !values.TryAdd(metadata.Key, metadata.Value))
                return new Dictionary<string, string> { ["ICC_UPDATES_ENABLED"] = "invalid" };
        }
        return values;
    }

    /// <summary>
    /// Limits: timeout above zero and at most 30 minutes, check interval at least 24 hours,
    /// installer size up to 2 GiB (2,147,483,648 bytes).
    /// </summary>
    public bool IsConfigured => Enabled &&
        ManifestUri is not null &&
        TrustedPublicKeys.Count > 0 &&
        IsAllowedUri(ManifestUri) &&
        RequestTimeout > TimeSpan.Zero && RequestTimeout <= TimeSpan.FromMinutes(30) &&
        AutomaticCheckInterval >= TimeSpan.FromHours(24) &&
        MaximumInstallerBytes > 0 && MaximumInstallerBytes <= 2L * 1024 * 1024 * 1024;

    /// <summary>
    /// AllowedHost must equal the host fixed for the current mode; the URI must be HTTPS on the
    /// default port with no user info, query or fragment, its IDN host matching case-insensitively.
    /// </summary>
    public bool IsAllowedUri(Uri uri) =>
        uri.IsAbsoluteUri && uri.Scheme == Uri.UriSchemeHttps &&
        string.Equals(AllowedHost, IsVmTest ? VmTestHost : OfficialHost, StringComparison.Ordinal) &&
        string.Equals(uri.IdnHost, AllowedHost, StringComparison.OrdinalIgnoreCase) &&
        uri.IsDefaultPort && uri.UserInfo.Length == 0 && uri.Fragment.Length == 0 && uri.Query.Length == 0;

    /// <summary>
    /// All defaults, with Enabled false, so IsConfigured is false.
    /// </summary>
    public static UpdateConfiguration Disabled { get; } = new();
}
