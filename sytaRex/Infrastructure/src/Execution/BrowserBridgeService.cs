/*
 * Runs a named-pipe server for one Companion connection at a time and matches desktop requests to
 * Companion responses by requestId. ListenAsync creates a pipe instance, waits for a client and
 * hands the stream to ServeAsync. ServeAsync reads framed messages and dispatches them through
 * HandleAsync, while HelloAsync records the Companion's identity under _sync. RequestAsync
 * registers a waiter in _pending and sends the request. HandleAsync completes the waiter when the
 * response arrives, the timeout ends it, or ServeAsync fails every pending waiter when the
 * connection closes. The typed query methods only choose an operation name and turn transport
 * failures into the exceptions their callers catch. No request can succeed until Start has run and
 * a hello has been accepted.
 */
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Text.Json;
using sytaRex.Application;
using sytaRex.Infrastructure.Updates;

namespace sytaRex.Infrastructure;

/// <summary>
/// The desktop's end of the pipe that the native-messaging host relays the Companion to. One
/// Companion is served at a time; it must open with a bridge.hello stamped with an allowed
/// extension origin, after which the desktop sends it bridge.request messages and it answers each
/// with a bridge.response carrying the same requestId. The Companion may itself ask the desktop to
/// take Instagram links (companion.instagram.request) and for the UI language. Messages are
/// length-prefixed JSON (FramedJsonStream).
/// </summary>
public sealed class BrowserBridgeService : IBrowserBridge, IInstagramCompatibilityBridge, ICompanionUpdateBridge, IAsyncDisposable
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private readonly string _pipeName;
    private readonly TimeSpan _requestTimeout;
    private readonly TimeSpan _helloTimeout;
    private readonly int _maximumIncomingBytes;
    private readonly InstagramDiagnosticsRepository? _diagnostics;
    private readonly TimeProvider _time;
    private readonly ILicenseGuard _licenseGuard;
    /// <summary>
    /// Only DisposeAsync cancels this. Cancelling it ends the listener loop and any read or send
    /// that uses its token.
    /// </summary>
    private readonly CancellationTokenSource _lifetime = new();
    /// <summary>
    /// Holds the ids waiting for a bridge.response. An entry is removed by its response, by
    /// RequestAsync's finally block, or by ServeAsync when the connection ends.
    /// </summary>
    private readonly ConcurrentDictionary<string, TaskCompletionSource<JsonElement>> _pending = new(StringComparer.Ordinal);
    /// <summary>
    /// Lets only one frame be written at a time, so messages from concurrent senders cannot
    /// interleave on the pipe.
    /// </summary>
    private readonly SemaphoreSlim _write = new(1, 1);
    /// <summary>
    /// Guards _listener, _connection, _hello and _companion together, so readers see a consistent
    /// connection state.
    /// </summary>
    private readonly object _sync = new();
    private Task? _listener;
    private Stream? _connection;
    /// <summary>
    /// Holds the raw text of the accepted hello. Null means no identified Companion, even while a
    /// pipe is open.
    /// </summary>
    private string? _hello;
    private CompanionConnectionInfo? _companion;

    public BrowserBridgeService(string? pipeName = null, TimeSpan? requestTimeout = null, TimeSpan? helloTimeout = null,
        int? maximumIncomingMessageBytes = null, InstagramDiagnosticsRepository? diagnostics = null, TimeProvider? timeProvider = null,
        ILicenseGuard? licenseGuard = null)
    {
        _pipeName = pipeName ?? BrowserBridgeProtocol.PipeName;
        // By default a request waits two minutes for its answer, and a new connection has ten
        // seconds to send its hello.
        _requestTimeout = requestTimeout ?? TimeSpan.FromMinutes(2);
        _helloTimeout = helloTimeout ?? TimeSpan.FromSeconds(10);
        _maximumIncomingBytes = maximumIncomingMessageBytes ?? BrowserBridgeProtocol.MaximumBrowserToNativeHostMessageBytes;
        _diagnostics = diagnostics;
        _time = timeProvider ?? TimeProvider.System;
        _licenseGuard = licenseGuard ?? UnavailableLicenseGuard.Instance;
    }

    /// <summary>
    /// Answers the Companion's request to take Instagram links (action, urls): null accepts, any
    /// other value is the code it is refused with.
    /// </summary>
    public Func<string, IReadOnlyList<string>, string?>? CompanionInstagramRequest { get; init; }

    public Func<string>? CompanionInstagramLanguage { get; init; }

    /// <summary>
    /// Raised when a Companion connects, says hello with another identity, or goes away.
    /// </summary>
    public event Action? CompanionChanged;

    /// <summary>
    /// Raised when the Instagram session the Companion sees may have changed.
    /// </summary>
    public event Action? InstagramContextChanged;

    /// <summary>
    /// True only after a hello is accepted, not merely while a pipe is open.
    /// </summary>
    public bool IsConnected { get { lock (_sync) return _connection is not null && _hello is not null; } }

    public InstagramExtensionIdentity ExtensionIdentity { get; private set; } = new(null, null);

    /// <summary>
    /// The connected Companion as its hello describes it; the extension id is the one in the origin
    /// the host stamped.
    /// </summary>
    public CompanionConnectionInfo? CurrentCompanion { get { lock (_sync) return _hello is null ? null : _companion; } }

    public void Start()
    {
        // The ??= under the lock means repeated Start calls launch just one listener.
        lock (_sync) _listener ??= Task.Run(() => ListenAsync(_lifetime.Token));
    }

    private async Task ListenAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // One server instance at a time means a second client cannot connect while one is
                // served. CurrentUserOnly limits clients to the same user account. A fresh pipe is
                // created for each connection after the previous one is disposed.
                await using var pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
                await pipe.WaitForConnectionAsync(cancellationToken);
                await ServeAsync(pipe, cancellationToken);
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) { }
            catch (Exception) when (!cancellationToken.IsCancellationRequested)
            {
                // A broken or misbehaving connection ends; the pipe is offered again.
                await Task.Delay(TimeSpan.FromMilliseconds(200), _time, cancellationToken).ContinueWith(_ => { });
            }
        }
    }

    private async Task ServeAsync(Stream pipe, CancellationToken cancellationToken)
    {
        // The deadline is linked to the lifetime token and applies only to reads before the hello.
        // After that, reads use the lifetime token alone, so an identified Companion may stay idle
        // indefinitely.
        using var helloDeadline = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        helloDeadline.CancelAfter(_helloTimeout);
        // The pipe is published before the hello so DisposeAsync can close a connection still
        // waiting for one. RequestAsync and IsConnected ignore it until _hello is set.
        lock (_sync) _connection = pipe;
        try
        {
            while (true)
            {
                string? message;
                try
                {
                    // Incoming frames are capped at _maximumIncomingBytes.
                    message = await FramedJsonStream.ReadAsync(pipe, _hello is null ? helloDeadline.Token : cancellationToken, _maximumIncomingBytes);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    // No hello in time: the connection is dropped.
                    return;
                }
                if (message is null) return;
                // Invalid JSON throws here. ListenAsync catches it, pauses and offers the pipe
                // again.
                using var document = JsonDocument.Parse(message);
                // HandleAsync returns false for a message before the hello or a hello with a bad
                // origin, and either one closes the connection.
                if (!await HandleAsync(pipe, document.RootElement, cancellationToken)) return;
            }
        }
        finally
        {
            bool wasConnected;
            lock (_sync)
            {
                // Events are raised only if a hello had been accepted, so a client dropped before
                // identifying itself raises nothing.
                wasConnected = _hello is not null;
                _connection = null;
                _hello = null;
                _companion = null;
            }
            // Each waiter still present fails with IOException("bridge_disconnected"). TryRemove
            // keeps this from racing with RequestAsync's own removal.
            foreach (var (id, waiting) in _pending)
                if (_pending.TryRemove(id, out _)) waiting.TrySetException(new IOException("bridge_disconnected"));
            if (wasConnected)
            {
                CompanionChanged?.Invoke();
                InstagramContextChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// False closes the connection.
    /// </summary>
    private async Task<bool> HandleAsync(Stream pipe, JsonElement root, CancellationToken cancellationToken)
    {
        // Text gives null for a missing or non-string type, which matches no case and is ignored.
        var type = Text(root, "type");
        // A hello is handled even after identification, so a later hello with different content
        // replaces the identity.
        if (type == "bridge.hello") return await HelloAsync(pipe, root, cancellationToken);
        // Nothing but a hello is taken before the Companion has identified itself.
        if (_hello is null) return false;
        switch (type)
        {
            case "bridge.response":
                // A response with an unknown or finished id is dropped. Clone is needed because
                // ServeAsync disposes the JsonDocument once this message is handled.
                if (Text(root, "requestId") is { } id && _pending.TryRemove(id, out var waiting))
                    waiting.TrySetResult(root.Clone());
                break;
            case "companion.instagram.request":
                // If urls is missing or not an array, the list is empty. Null entries become "".
                var urls = root.TryGetProperty("urls", out var list) && list.ValueKind == JsonValueKind.Array
                    ? list.EnumerateArray().Select(url => url.GetString() ?? "").ToArray() : [];
                // With no handler set, the request is refused with the code "disconnected".
                var refusal = CompanionInstagramRequest is { } accept ? accept(Text(root, "action") ?? "", urls) : "disconnected";
                // The reply echoes requestId so the Companion can match it. accepted is true
                // exactly when there is no refusal code.
                await SendAsync(pipe, new { type = "companion.instagram.result", requestId = Text(root, "requestId"), accepted = refusal is null, code = refusal }, cancellationToken);
                break;
            case "companion.instagram.language":
                await SendAsync(pipe, new { type = "companion.instagram.language.result", requestId = Text(root, "requestId"),
                    language = CompanionInstagramLanguage?.Invoke() ?? "en-US" }, cancellationToken);
                break;
            case "instagram.context":
                InstagramContextChanged?.Invoke();
                break;
            // Errors while queuing a diagnostic are swallowed so they cannot close the connection.
            // A diagnostic.request without a request property matches no case.
            case "diagnostic.request" when root.TryGetProperty("request", out var request):
                try { _diagnostics?.QueueReceivedRequest(request, _diagnostics.CaptureContext()); } catch { }
                break;
        }
        return true;
    }

    /// <summary>
    /// The native host stamps the caller's origin on the hello; any other origin closes the
    /// connection. The host may send the same hello twice, and a repeat changes nothing.
    /// </summary>
    private async Task<bool> HelloAsync(Stream pipe, JsonElement root, CancellationToken cancellationToken)
    {
        // The stamped origin must match one of AllowedOrigins exactly under ordinal comparison. A
        // missing or non-string origin also closes the connection.
        if (Text(root, "__sytarexNativeOrigin") is not { } origin || !CompanionIdentity.AllowedOrigins.Contains(origin, StringComparer.Ordinal))
            return false;
        // Hellos are compared as raw text, so any textual difference counts as a change, even a
        // different property order.
        var hello = root.GetRawText();
        bool changed;
        lock (_sync)
        {
            changed = _hello != hello;
            _hello = hello;
            _companion = new(Text(root, "clientId") ?? "", origin["chrome-extension://".Length..].TrimEnd('/'), Text(root, "extensionVersion"),
                root.TryGetProperty("updateProtocol", out var protocol) && protocol.TryGetInt32(out var number) ? number : 0);
        }
        // A repeated hello sends no second bridge.ready and raises no events.
        if (!changed) return true;
        ExtensionIdentity = new(Text(root, "extensionBuildId"), Text(root, "emitterInstanceId"));
        // bridge.ready reports the protocol version and whether the license guard allows
        // operation.
        await SendAsync(pipe, new { type = "bridge.ready", version = BrowserBridgeProtocol.Version, licensed = _licenseGuard.Status.CanOperate }, cancellationToken);
        CompanionChanged?.Invoke();
        InstagramContextChanged?.Invoke();
        return true;
    }

    private async Task SendAsync(Stream pipe, object message, CancellationToken cancellationToken)
    {
        await _write.WaitAsync(cancellationToken);
        // Outgoing frames use MaximumMessageBytes, not the incoming limit.
        try { await FramedJsonStream.WriteAsync(pipe, JsonSerializer.Serialize(message, Json), cancellationToken, BrowserBridgeProtocol.MaximumMessageBytes); }
        finally { _write.Release(); }
    }

    /// <summary>
    /// Sends one request and waits for its response. A Companion that is not there, goes away or
    /// does not answer in time gives an IOException; an error answer gives an
    /// InstagramProfileException with the Companion's code.
    /// </summary>
    private async Task<JsonElement> RequestAsync(string operation, object parameters, CancellationToken cancellationToken)
    {
        Stream? pipe;
        // The pipe is taken under the lock, and only an identified connection accepts requests.
        lock (_sync) pipe = _hello is null ? null : _connection;
        if (pipe is null) throw new IOException("bridge_disconnected");
        var id = Guid.NewGuid().ToString("N");
        // RunContinuationsAsynchronously keeps the caller's continuation from running inline on
        // ServeAsync's read loop when HandleAsync sets the result.
        var waiting = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The waiter is registered before sending, so a fast response always finds it.
        _pending[id] = waiting;
        try
        {
            await SendAsync(pipe, new { type = "bridge.request", requestId = id, operation, @params = parameters }, cancellationToken);
            // A timeout throws TimeoutException, which the catch below turns into
            // IOException("bridge_timeout"). A closed connection surfaces as the IOException set
            // by ServeAsync.
            var response = await waiting.Task.WaitAsync(_requestTimeout, _time, cancellationToken);
            // Only a literal true in ok counts as success. A missing data property returns a
            // default element.
            if (response.TryGetProperty("ok", out var ok) && ok.ValueKind == JsonValueKind.True)
                return response.TryGetProperty("data", out var data) ? data : default;
            // Without an error object, Text returns null and the fallback code "invalid_response"
            // is used.
            var error = response.TryGetProperty("error", out var failure) ? failure : default;
            throw new InstagramProfileException(Text(error, "code") ?? "invalid_response", Text(error, "message") ?? "O Companion recusou o pedido.",
                diagnostic: Text(error, "diagnostic"));
        }
        catch (TimeoutException error)
        {
            throw new IOException("bridge_timeout", error);
        }
        finally
        {
            // Removing here on every path stops a late response from finding a stale waiter. It
            // changes nothing if HandleAsync already removed the entry.
            _pending.TryRemove(id, out _);
        }
    }

    private async Task<T> ReadAsync<T>(string operation, object parameters, CancellationToken cancellationToken)
    {
        JsonElement data;
        // Every IOException, including the timeout, becomes the "bridge_disconnected" code.
        try { data = await RequestAsync(operation, parameters, cancellationToken); }
        catch (IOException error) { throw new InstagramProfileException("bridge_disconnected", "O iCC Companion não está conectado.", error); }
        // A JSON null becomes "invalid_response", and a body that does not fit T throws
        // JsonException, which is also mapped.
        try { return data.Deserialize<T>(Json) ?? throw new InstagramProfileException("invalid_response", "Resposta vazia do Companion."); }
        catch (JsonException error) { throw new InstagramProfileException("invalid_response", "Resposta inválida do Companion.", error); }
    }

    public async Task<DetectedInstagramAccount?> DetectCurrentAccountAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var data = await RequestAsync("account.detect", new { }, cancellationToken);
            // Null or missing data means no account was detected, and the result is null.
            return data.ValueKind is JsonValueKind.Null or JsonValueKind.Undefined ? null : data.Deserialize<DetectedInstagramAccount>(Json);
        }
        catch (IOException error) { throw new InstagramAccountDetectionException("bridge_disconnected", "O iCC Companion não está conectado.", error); }
        catch (InstagramProfileException error) { throw new InstagramAccountDetectionException(error.Code, error.Message, error); }
    }

    public Task<InstagramProfileResult> GetProfileAsync(string username, string expectedAccountPk, string? knownProfilePk = null,
        CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramProfileResult>("profile.get", new { username, expectedAccountPk, knownProfilePk }, cancellationToken);

    public Task<InstagramFeedPageResult> GetFeedPageAsync(string profilePk, string username, string expectedAccountPk, string? cursor = null,
        string? source = null, CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramFeedPageResult>("feed.page", new { profilePk, username, expectedAccountPk, cursor, source }, cancellationToken);

    public Task<InstagramReelsPageResult> GetReelsPageAsync(string profilePk, string expectedAccountPk, string? cursor = null,
        string? source = null, CancellationToken cancellationToken = default) =>
        GetReelsPageAsync(profilePk, expectedAccountPk, new InstagramReelsPageOptions(), cursor, source, cancellationToken);

    public Task<InstagramReelsPageResult> GetReelsPageAsync(string profilePk, string expectedAccountPk, InstagramReelsPageOptions options,
        string? cursor = null, string? source = null, CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramReelsPageResult>("reels.page", new { profilePk, expectedAccountPk, cursor, source, options.ListingOnly }, cancellationToken);

    public Task<InstagramStoriesResult> GetStoriesAsync(string profilePk, string expectedAccountPk, CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStoriesResult>("stories.list", new { profilePk, expectedAccountPk }, cancellationToken);

    public Task<InstagramStandalonePreviewCollectionResult> GetStoriesForStandaloneAsync(string profilePk, string expectedAccountPk,
        CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStandalonePreviewCollectionResult>("stories.preview", new { profilePk, expectedAccountPk }, cancellationToken);

    public Task<InstagramStandalonePreviewCollectionResult> GetStoryMediaForStandaloneAsync(string storyPk, string expectedAccountPk,
        CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStandalonePreviewCollectionResult>("story.preview", new { storyPk, expectedAccountPk }, cancellationToken);

    public Task<InstagramStoryItemResult> GetStoryMediaAsync(string storyPk, string expectedAccountPk, CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStoryItemResult>("story.media", new { storyPk, expectedAccountPk }, cancellationToken);

    public Task<InstagramStoryItemResult> GetStoryMediaAsync(string storyPk, string expectedAccountPk, string profilePk,
        CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStoryItemResult>("story.media", new { storyPk, expectedAccountPk, profilePk }, cancellationToken);

    public Task<InstagramHighlightsResult> GetHighlightsAsync(string profilePk, string expectedAccountPk, CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramHighlightsResult>("highlights.list", new { profilePk, expectedAccountPk }, cancellationToken);

    public Task<InstagramHighlightItemsResult> GetHighlightItemsAsync(string highlightPk, string title, string expectedAccountPk,
        CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramHighlightItemsResult>("highlight.items", new { highlightPk, title, expectedAccountPk }, cancellationToken);

    public Task<InstagramStandalonePreviewCollectionResult> GetHighlightItemsForStandaloneAsync(string highlightPk, string title,
        string expectedAccountPk, CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStandalonePreviewCollectionResult>("highlight.preview", new { highlightPk, title, expectedAccountPk }, cancellationToken);

    public Task<InstagramActiveStoryResult> DetectActiveStoryAsync(CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramActiveStoryResult>("story.active", new { }, cancellationToken);

    public Task<InstagramStandaloneMediaResult> ResolveMediaByShortcodeAsync(string shortcode, string expectedAccountPk,
        CancellationToken cancellationToken = default) =>
        ReadAsync<InstagramStandaloneMediaResult>("media.shortcode", new { shortcode, expectedAccountPk }, cancellationToken);

    /// <summary>
    /// "check" or "reload" for the Companion's own update; a Companion that is not there gives an
    /// IOException.
    /// </summary>
    public Task<JsonElement> RequestCompanionUpdateAsync(string action, CancellationToken cancellationToken) =>
        RequestAsync("companion.update", new { action }, cancellationToken);

    /// <summary>
    /// A Companion that goes away surfaces as the IOException the compatibility run expects.
    /// </summary>
    public Task<JsonElement> RunCompatibilityAsync(InstagramCompatibilityRequest request, CancellationToken cancellationToken) =>
        RequestAsync("compatibility.run", request, cancellationToken);

    public async ValueTask DisposeAsync()
    {
        // Cancelling first stops the listener from offering a new pipe. Disposing the current pipe
        // unblocks a read that is waiting on it.
        _lifetime.Cancel();
        Stream? pipe;
        lock (_sync) pipe = _connection;
        pipe?.Dispose();
        if (_listener is not null)
        {
            // Errors from the finished listener are ignored. _lifetime is disposed only after the
            // listener has stopped using its token.
            try { await _listener; } catch { }
        }
        _lifetime.Dispose();
    }

    /// <summary>
    /// Returns null for a non-object element, such as a default one, for a missing property, or for
    /// a value that is not a string.
    /// </summary>
    private static string? Text(JsonElement element, string name) =>
        element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString() : null;
}
