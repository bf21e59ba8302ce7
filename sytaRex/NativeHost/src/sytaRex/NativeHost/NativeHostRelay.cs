/*
 * Relays length-framed JSON between the browser's native-messaging streams and a desktop process
 * over a named pipe, reconnecting with backoff. A background task reads browser messages, stamps
 * them and queues them in a channel. Each pipe connection then runs one task that drains the
 * channel to the pipe and one that copies pipe messages back to the browser. The shared lifetime
 * token ties them together: when browser input ends or fails, the channel is completed and the
 * whole relay stops, returning 0.
 */
using System.IO.Pipes;
using System.Text.Json;
using System.Threading.Channels;
using sytaRex.Application;

namespace sytaRex.NativeHost;

public static class NativeHostRelay
{
    /// <summary>
    /// Browser-to-desktop frames may be up to 64 MiB; desktop-to-browser frames, including the
    /// replayed hello, are capped at 1 MiB.
    /// </summary>
    private const int BrowserMessageLimit = 64 * 1024 * 1024;
    private const int HostMessageLimit = 1024 * 1024;

    public static async Task<int> RunAsync(Stream nativeInput, Stream nativeOutput, TextWriter errorOutput, string? callerOrigin, CancellationToken cancellationToken = default, string? pipeName = null)
    {
        if (!NativeHostCaller.TryGetExtensionId(callerOrigin, out _)) throw new ArgumentException("Unauthorized native caller.", nameof(callerOrigin));
        using var lifetime = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var messages = Channel.CreateUnbounded<string>(new UnboundedChannelOptions { SingleReader = true, SingleWriter = true });
        // The latest hello is replayed on each new pipe connection so a reconnecting desktop sees
        // it again; it and desktopConnected are shared across tasks, hence the Volatile reads and
        // writes.
        string? latestHello = null;
        var desktopConnected = 0;
        var inputTask = Task.Run(async () =>
        {
            try
            {
                while (!lifetime.IsCancellationRequested)
                {
                    var message = await FramedJsonStream.ReadAsync(nativeInput, lifetime.Token, BrowserMessageLimit);
                    if (message is null) return;
                    message = NativeHostCaller.StampMessage(message, callerOrigin);
                    var kind = GetBridgeMessageType(message);
                    if (kind == "bridge.hello") Volatile.Write(ref latestHello, message);
                    // While no pipe is connected, Instagram request and language messages are
                    // dropped rather than queued; other messages wait in the unbounded channel.
                    if (Volatile.Read(ref desktopConnected) == 0 && kind is "companion.instagram.request" or "companion.instagram.language") continue;
                    await messages.Writer.WriteAsync(message, lifetime.Token);
                }
            }
            catch (OperationCanceledException) when (lifetime.IsCancellationRequested) { }
            catch (Exception exception) { await errorOutput.WriteLineAsync("Native input error: " + exception.Message); }
            finally
            {
                // Completing the writer lets ForwardToDesktopAsync finish, and cancelling lifetime
                // stops the reconnect loop.
                messages.Writer.TryComplete();
                lifetime.Cancel();
            }
        });

        var backoff = TimeSpan.FromMilliseconds(500);
        try
        {
            while (!lifetime.IsCancellationRequested)
            {
                await using var pipe = new NamedPipeClientStream(".", pipeName ?? "sytaRex.BrowserBridge", PipeDirection.InOut, PipeOptions.CurrentUserOnly | PipeOptions.Asynchronous);
                try
                {
                    await pipe.ConnectAsync(1000, lifetime.Token);
                    backoff = TimeSpan.FromMilliseconds(500);
                    var hello = Volatile.Read(ref latestHello);
                    if (hello is not null) await FramedJsonStream.WriteAsync(pipe, hello, lifetime.Token, HostMessageLimit);
                    using var connection = CancellationTokenSource.CreateLinkedTokenSource(lifetime.Token);
                    Volatile.Write(ref desktopConnected, 1);
                    var toDesktop = ForwardToDesktopAsync(messages.Reader, pipe, connection.Token);
                    var toBrowser = ForwardToBrowserAsync(pipe, nativeOutput, connection.Token);
                    // Returns when browser input ends or either forwarder finishes or fails; the
                    // connection token then stops the other forwarder, while messages still queued
                    // stay in the channel for the next pipe.
                    await Task.WhenAny(inputTask, toDesktop, toBrowser);
                    Volatile.Write(ref desktopConnected, 0);
                    connection.Cancel();
                    await IgnoreConnectionEndAsync(toDesktop);
                    await IgnoreConnectionEndAsync(toBrowser);
                    if (inputTask.IsCompleted) break;
                }
                catch (OperationCanceledException) when (lifetime.IsCancellationRequested) { break; }
                catch (TimeoutException) { }
                catch (IOException) { }
                // The retry delay doubles from 500 ms up to a 5000 ms cap (500, 1000, 2000, 4000,
                // 5000), and a successful connect resets it to 500.
                await Task.Delay(backoff, lifetime.Token);
                backoff = TimeSpan.FromMilliseconds(Math.Min(backoff.TotalMilliseconds * 2, 5000));
            }
        }
        catch (OperationCanceledException) when (lifetime.IsCancellationRequested) { }
        finally
        {
            lifetime.Cancel();
            await IgnoreConnectionEndAsync(inputTask);
        }
        return 0;
    }

    private static async Task ForwardToDesktopAsync(ChannelReader<string> messages, Stream pipe, CancellationToken cancellationToken)
    {
        await foreach (var message in messages.ReadAllAsync(cancellationToken)) await FramedJsonStream.WriteAsync(pipe, message, cancellationToken, BrowserMessageLimit);
    }

    private static async Task ForwardToBrowserAsync(Stream pipe, Stream nativeOutput, CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            var message = await FramedJsonStream.ReadAsync(pipe, cancellationToken, HostMessageLimit);
            // A null read from the pipe ends this direction, which also ends the current
            // connection in RunAsync.
            if (message is null) return;
            await FramedJsonStream.WriteAsync(nativeOutput, message, cancellationToken, HostMessageLimit);
        }
    }

    private static string? GetBridgeMessageType(string json)
    {
        using var document = JsonDocument.Parse(json);
        return document.RootElement.TryGetProperty("type", out var type) && type.ValueKind == JsonValueKind.String ? type.GetString() : null;
    }

    /// <summary>
    /// Cancellation and pipe I/O errors are the expected ways a forwarder or the input task stops,
    /// so only other exceptions propagate.
    /// </summary>
    private static async Task IgnoreConnectionEndAsync(Task task)
    {
        try { await task; }
        catch (OperationCanceledException) { }
        catch (IOException) { }
    }
}
