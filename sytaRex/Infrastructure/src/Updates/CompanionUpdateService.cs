/*
 * Tracks and drives updates of a browser extension companion connected to the desktop through a
 * bridge. CheckAsync reads the live connection and asks the bridge for an update check. It then
 * checks that the reply echoes the same client, and if the desktop's reload gate opens, requests a
 * reload and polls until that client reconnects with the newer version. Each step publishes a
 * snapshot through Set, which raises Changed. The Snapshot getter returns the stored result while
 * a check runs; otherwise it rechecks it against the live connection, so a result goes stale once
 * the client changes.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// State is one of idle, unavailable, unsupported, checking, up_to_date, available, updating,
/// updated or error; Code gives the reason, and PreviousVersion is filled only for updated.
/// </summary>
public sealed record CompanionUpdateSnapshot(
    string State,
    string? CurrentVersion = null,
    string? AvailableVersion = null,
    string? PreviousVersion = null,
    string? Code = null);

public sealed class CompanionUpdateService
{
    public const string OfficialExtensionId = "igmogdinbgcampgkhcgofmfnlfnclemn";
    public const string StoreUrl = "https://chromewebstore.google.com/detail/icc-companion/" + OfficialExtensionId;
    private ICompanionUpdateBridge _bridge;
    private Func<bool> _tryBeginReload;
    private Action _endReload;
    private readonly TimeProvider _time;
    private readonly TimeSpan _confirmationTimeout;
    private CompanionUpdateSnapshot _snapshot;
    /// <summary>
    /// Connection read at the start of the last check, replaced by the reconnected client after a
    /// confirmed update; the getter compares live connections with it.
    /// </summary>
    private CompanionConnectionInfo? _observed;
    /// <summary>
    /// 1 while a check runs, 0 otherwise; swapped with Interlocked so two CheckAsync calls cannot
    /// both proceed.
    /// </summary>
    private int _checking;
    public event Action? Changed;

    public CompanionUpdateService(
        ICompanionUpdateBridge bridge,
        Func<bool> tryBeginReload,
        Action endReload,
        TimeSpan? confirmationTimeout = null,
        TimeProvider? timeProvider = null)
    {
        _bridge = bridge;
        _tryBeginReload = tryBeginReload;
        _endReload = endReload;
        _time = timeProvider ?? TimeProvider.System;
        // The default 30 second wait at the 250 ms poll interval gives about 120 looks for the
        // reconnect.
        _confirmationTimeout = confirmationTimeout ?? TimeSpan.FromSeconds(30);
        _snapshot = new CompanionUpdateSnapshot("idle");
    }

    public CompanionUpdateSnapshot Snapshot
    {
        get
        {
            var result = Volatile.Read(ref _snapshot);
            // During a check the stored snapshot is returned as is, since the live connection may
            // be mid-reload.
            if (Volatile.Read(ref _checking) != 0) return result;
            var current = ReadCurrentCompanion();
            if (current is null) return new("unavailable", Code: "disconnected");
            // An available update is kept only while the same supported client is connected with
            // the version it was found for.
            if (result.State == "available" &&
                Supported(current) &&
                current.ClientId == _observed?.ClientId &&
                current.Version == result.CurrentVersion)
                return result;
            // Any other connection change discards the stored result and reports idle with the
            // live version, or null when that version fails ValidVersion.
            if (current != _observed) return new("idle", ValidVersion(current.Version));
            return result;
        }
    }

    /// <summary>
    /// Asks the connected Companion for an update. A newer version is applied at once by reloading
    /// the extension when the desktop allows a reload now; otherwise it stays "available" while the
    /// same client stays connected. The reload is confirmed only when the same client reconnects
    /// with at least that version within the confirmation timeout. A check already running is not
    /// repeated.
    /// </summary>
    public async Task<CompanionUpdateSnapshot> CheckAsync(CancellationToken cancellationToken = default)
    {
        // Exchange returns the previous value, so a second caller sees 1 and gets the stored
        // snapshot instead of starting a parallel check.
        if (Interlocked.Exchange(ref _checking, 1) != 0)
            return Volatile.Read(ref _snapshot);
        try
        {
            var connection = ReadCurrentCompanion();
            _observed = connection;
            if (connection is null)
                return Set(new("unavailable", Code: "disconnected"));
            var current = ValidVersion(connection.Version);
            if (!Supported(connection))
                return Set(new("unsupported", current, Code: "update_unsupported"));
            Set(new("checking", current));
            var response = await _bridge.RequestCompanionUpdateAsync("check", cancellationToken).ConfigureAwait(false);
            var status = Text(response, "status");
            var available = ValidVersion(Text(response, "availableVersion"));
            // The reply must echo the exact version, client id and extension id of the connection
            // read before the request, so an answer about another client is rejected.
            if (!Matches(response, connection))
                return Set(new("error", current, Code: "response_mismatch"));
            if (status is "no_update" or "throttled")
                return Set(new("up_to_date", current, Code: status));
            // Missing parts count as 0, so an offer of 1.2.0 against current 1.2 compares equal
            // and is rejected as response_invalid.
            if (status != "update_available" || available is null || CompareVersions(available, current) <= 0)
                return Set(new("error", current, Code: "response_invalid"));
            // When the gate refuses, the newer version is kept as available; _endReload runs only
            // after the gate was taken.
            if (!_tryBeginReload())
                return Set(new("available", current, available, Code: "reload_deferred"));
            try
            {
                Set(new("updating", current, available));
                try
                {
                    await _bridge.RequestCompanionUpdateAsync("reload", cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is IOException or ObjectDisposedException or InvalidOperationException)
                {
                    // The extension may drop the pipe while it restarts; the reconnect confirms it.
                }
                // Deadline and Task.Delay both use the injected TimeProvider, so a fake clock
                // drives the whole wait.
                var deadline = _time.GetUtcNow() + _confirmationTimeout;
                while (_time.GetUtcNow() < deadline)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(250), _time, cancellationToken).ConfigureAwait(false);
                    // Only the same ClientId counts, and it must report at least the offered
                    // version; a higher one is accepted too.
                    if (ReadCurrentCompanion() is { } reconnected && reconnected.ClientId == connection.ClientId &&
                        ValidVersion(reconnected.Version) is { } installed && CompareVersions(installed, available) >= 0)
                    {
                        _observed = reconnected;
                        return Set(new("updated", installed, null, current));
                    }
                }
                return Set(new("error", current, available, Code: "reload_unconfirmed"));
            }
            finally
            {
                _endReload();
            }
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException or InvalidOperationException or TimeoutException)
        {
            // Bridge failures become companion_unreachable; cancellation is not caught and reaches
            // the caller, with _checking still reset below.
            return Set(new("error", ValidVersion(_observed?.Version), Code: "companion_unreachable"));
        }
        finally
        {
            Volatile.Write(ref _checking, 0);
        }
    }

    private CompanionConnectionInfo? ReadCurrentCompanion()
    {
        try
        {
            // A disposed bridge is treated as no connection.
            return _bridge.CurrentCompanion;
        }
        catch (ObjectDisposedException)
        {
            return null;
        }
    }

    /// <summary>
    /// Up to four dot-separated parts without leading zeros; 23 characters fits four five-digit
    /// parts and three dots. The regex admits up to 99999, so the last test caps each part at
    /// 65535, e.g. 1.70000 is rejected.
    /// </summary>
    public static string? ValidVersion(string? value) =>
        value is not null && value.Length <= 23 &&
        Regex.IsMatch(value, @"^(0|[1-9][0-9]{0,4})(\.(0|[1-9][0-9]{0,4})){0,3}$", RegexOptions.CultureInvariant) &&
        value.Split('.').All(part => int.Parse(part) <= UInt16.MaxValue)
            ? value
            : null;

    public static int CompareVersions(string? left, string? right)
    {
        if (ValidVersion(left) is null || ValidVersion(right) is null)
            throw new ArgumentException("invalid_version");
        var l = left!.Split('.').Select(int.Parse).ToArray();
        var r = right!.Split('.').Select(int.Parse).ToArray();
        for (var i = 0; i < 4; i++)
        {
            var comparison = (i < l.Length ? l[i] : 0).CompareTo(i < r.Length ? r[i] : 0);
            if (comparison != 0) return comparison;
        }
        return 0;
    }

    private static string? Text(JsonElement value, string name)
    {
        // Null for a non-object value, a missing property or a non-string property.
        return
            value.ValueKind == JsonValueKind.Object &&
            value.TryGetProperty(name, out var item) &&
            item.ValueKind == JsonValueKind.String
                ? item.GetString()
                : null;
    }

    /// <summary>
    /// Requires protocol 1, the official extension id, a valid version and a client id of 32 hex
    /// digits without hyphens (Guid format N).
    /// </summary>
    private static bool Supported(CompanionConnectionInfo value) =>
        value is not null &&
        value.UpdateProtocol == 1 &&
        value.ExtensionId == OfficialExtensionId &&
        ValidVersion(value.Version) is not null &&
        Guid.TryParseExact(value.ClientId, "N", out _);

    private static bool Matches(JsonElement response, CompanionConnectionInfo connection) =>
        Text(response, "currentVersion") == connection.Version &&
        Text(response, "clientId") == connection.ClientId &&
        Text(response, "extensionId") == OfficialExtensionId;

    private CompanionUpdateSnapshot Set(CompanionUpdateSnapshot snapshot)
    {
        // Stored before handlers run, so a handler reading Snapshot during the check sees this
        // value.
        Volatile.Write(ref _snapshot, snapshot);
        Action? changed = Changed;
        if (changed is not null)
        {
            // Each handler is invoked on its own and its exceptions are swallowed, so one failing
            // subscriber neither skips the rest nor breaks the check.
            foreach (Action next in changed.GetInvocationList())
            {
                try
                {
                    next();
                }
                catch
                {
                }
            }
        }
        return snapshot;
    }
}
