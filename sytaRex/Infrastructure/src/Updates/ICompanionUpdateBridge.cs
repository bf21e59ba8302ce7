using System.Text.Json;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// The connected Companion as its hello named it. ClientId is the extension's own id (32 hex
/// characters), kept across reloads.
/// </summary>
public sealed record CompanionConnectionInfo(string ClientId, string ExtensionId, string? Version, int UpdateProtocol);

/// <summary>
/// What the Companion update check needs from the browser bridge: the companion connected now (null
/// when none) and one request to it. "check" asks the browser to look for an update of the
/// extension and answers {status: "update_available" | "no_update" | "throttled", currentVersion,
/// availableVersion, clientId, extensionId}; "reload" restarts the extension into the downloaded
/// version.
/// </summary>
public interface ICompanionUpdateBridge
{
    CompanionConnectionInfo? CurrentCompanion { get; }

    Task<JsonElement> RequestCompanionUpdateAsync(string action, CancellationToken cancellationToken);
}
