using System.Text.Json;
using sytaRex.Application;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Infrastructure.Companion;

/// <summary>
/// Registers the native messaging host that lets the Companion extension reach the desktop in
/// Chrome, Edge and Vivaldi, and reports per browser whether it is registered and whether the
/// extension is installed.
/// </summary>
public sealed class CompanionSetupService(ICompanionSystem system, string baseDirectory, Func<bool> isConnected,
    string? manifestDirectory = null, ILicenseGuard? licenseGuard = null)
{
    /// <summary>
    /// 0x100 is RegistryView.Registry64; the browsers read the current user's key in that view.
    /// </summary>
    private const int RegistryView64 = 0x100;
    private static readonly string[] SupportedBrowsers = ["chrome", "edge", "vivaldi"];
    private readonly ILicenseGuard _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
    private readonly string _manifestPath = Path.Combine(manifestDirectory ?? Path.Combine(AppPaths.RootDirectory, "NativeHost"),
        BrowserBridgeProtocol.NativeHostName + ".json");

    public string HostExecutable => Path.Combine(baseDirectory, "NativeHost", "sytaRex.NativeHost.exe");

    /// <summary>
    /// Vivaldi reads the native messaging hosts registered for Chrome.
    /// </summary>
    private static string RegistryKey(string browser) => (browser == "edge" ? @"Software\Microsoft\Edge" : @"Software\Google\Chrome")
        + @"\NativeMessagingHosts\" + BrowserBridgeProtocol.NativeHostName;

    /// <summary>
    /// Cheap listing for the setup form: which supported browsers exist and whether each has the
    /// host registered.
    /// </summary>
    public IReadOnlyList<CompanionBrowserOption> Options() =>
        Browsers().Select(browser => Option(browser, inspect: false)).ToArray();

    /// <summary>
    /// Like Options, and also reads each browser profile for the extension's state.
    /// </summary>
    public IReadOnlyList<CompanionBrowserOption> LocalStatus() =>
        Browsers().Select(browser => Option(browser, inspect: true)).ToArray();

    public CompanionSetupResult Install(string browserId)
    {
        var browser = Find(browserId);
        Register(browser, ownerTest: false);
        system.OpenStore(browser);
        return new(true, true, "installed");
    }

    /// <summary>
    /// Writes the manifest and the registration again. The development extension's origin is
    /// admitted only when asked for and the licence is an operating OWNER plan.
    /// </summary>
    public CompanionSetupResult Repair(string browserId, bool enableOwnerTest)
    {
        var browser = Find(browserId);
        var status = _licenseGuard.Status;
        system.RemoveCurrentUserAssociationIfEqual(RegistryKey(browser.Id), RegistryView64, _manifestPath);
        Register(browser, enableOwnerTest && status is { Plan: "OWNER", CanOperate: true });
        return new(true, false, "repaired");
    }

    /// <summary>
    /// At start, rewrites the manifest for every browser already registered to it, so the host
    /// path follows the installed version. Nothing new is registered here.
    /// </summary>
    public Task ProvisionAsync(CancellationToken cancellationToken) => Task.Run(() =>
    {
        if (isConnected()) return;
        foreach (var browser in Browsers())
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (IsRegistered(browser)) { WriteManifest(ReadOwnerTest()); return; }
        }
    }, cancellationToken);

    private IEnumerable<CompanionBrowser> Browsers() =>
        system.DetectBrowsers().Where(browser => SupportedBrowsers.Contains(browser.Id, StringComparer.Ordinal));

    private CompanionBrowser Find(string browserId) =>
        Browsers().FirstOrDefault(browser => browser.Id == browserId) ?? throw new CompanionSetupException("browser_not_found");

    private CompanionBrowserOption Option(CompanionBrowser browser, bool inspect)
    {
        var registered = IsRegistered(browser);
        var state = inspect ? system.InspectExtension(browser) : new("unknown", "unknown");
        var code = !registered ? "native_host_missing" : isConnected() ? "connected" : "configured";
        return new(browser.Id, browser.Name, registered, code, state.Extension, state.Browser);
    }

    /// <summary>
    /// A machine-wide registration takes precedence in the browser, so it must name this
    /// manifest too.
    /// </summary>
    private bool IsRegistered(CompanionBrowser browser)
    {
        var key = RegistryKey(browser.Id);
        var machine = system.ReadAssociation(key, RegistryView64, machine: true);
        if (machine.Path.Length > 0) return machine.IsString && SamePath(machine.Path, _manifestPath) && File.Exists(_manifestPath);
        var user = system.ReadAssociation(key, RegistryView64, machine: false);
        return user.IsString && SamePath(user.Path, _manifestPath) && File.Exists(_manifestPath);
    }

    private void Register(CompanionBrowser browser, bool ownerTest)
    {
        if (!File.Exists(HostExecutable)) throw new CompanionSetupException("native_host_missing");
        var machine = system.ReadAssociation(RegistryKey(browser.Id), RegistryView64, machine: true);
        if (machine.Path.Length > 0 && !SamePath(machine.Path, _manifestPath)) throw new CompanionSetupException("machine_registration_conflict");
        WriteManifest(ownerTest);
        if (!system.AddCurrentUserAssociation(RegistryKey(browser.Id), RegistryView64, _manifestPath))
            throw new CompanionSetupException("registration_failed");
    }

    private void WriteManifest(bool ownerTest)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_manifestPath)!);
        var origins = new List<string> { "chrome-extension://" + CompanionUpdateService.OfficialExtensionId + "/" };
        if (ownerTest) origins.Add(CompanionIdentity.TestOrigin);
        var json = JsonSerializer.Serialize(new
        {
            name = BrowserBridgeProtocol.NativeHostName,
            description = "iCC",
            path = HostExecutable,
            type = "stdio",
            allowed_origins = origins
        }, new JsonSerializerOptions { WriteIndented = true });
        var part = _manifestPath + ".part";
        File.WriteAllText(part, json);
        File.Move(part, _manifestPath, overwrite: true);
    }

    /// <summary>
    /// Keeps the development origin only while the licence still allows it.
    /// </summary>
    private bool ReadOwnerTest()
    {
        try
        {
            using var document = JsonDocument.Parse(File.ReadAllText(_manifestPath));
            return _licenseGuard.Status is { Plan: "OWNER", CanOperate: true }
                && document.RootElement.GetProperty("allowed_origins").EnumerateArray().Any(origin => origin.GetString() == CompanionIdentity.TestOrigin);
        }
        catch (Exception error) when (error is IOException or JsonException or KeyNotFoundException or InvalidOperationException) { return false; }
    }

    private static bool SamePath(string left, string right) =>
        string.Equals(Path.GetFullPath(left), Path.GetFullPath(right), StringComparison.OrdinalIgnoreCase);
}
