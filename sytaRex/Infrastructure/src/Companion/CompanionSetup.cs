/*
 * Holds the records, the exception and the system interface used in companion setup, so setup
 * logic can call browser detection, file versions, associations and store opening through an
 * implementation that can be swapped.
 */
namespace sytaRex.Infrastructure.Companion;

public sealed record CompanionBrowserOption(
    string Id,
    string Name,
    bool NativeHostConfigured,
    string Code,
    string Extension = "unknown",
    string Browser = "unknown");

public sealed record CompanionSetupResult(bool NativeHostConfigured, bool StoreOpened, string Code);

public sealed record CompanionAssociation(string Path, bool IsString = true);

public interface ICompanionSystem
{
    IReadOnlyList<CompanionBrowser> DetectBrowsers();

    string FileVersion(string executable);

    CompanionAssociation ReadAssociation(string key, int view, bool machine);

    bool AddCurrentUserAssociation(string key, int view, string manifest);

    void RemoveCurrentUserAssociationIfEqual(string key, int view, string manifest);

    void OpenStore(CompanionBrowser browser);

    /// <summary>
    /// The default body returns "unknown" for both values, so implementers that cannot inspect
    /// extensions need not override it.
    /// </summary>
    CompanionLocalState InspectExtension(CompanionBrowser browser)
        => new("unknown", "unknown");
}

public sealed class CompanionSetupException : InvalidOperationException
{
    public CompanionSetupException(string code)
        : base(code)
    {
        // The code is also the message, and exposing it separately lets callers read it without
        // parsing Message.
        Code = code;
    }

    public string Code { get; }
}
