using System.Diagnostics;
using System.IO.Pipes;
using System.Text.Json;
using sytaRex.Application;
using Xunit;

namespace sytaRex.NativeHost.Tests;

public class NativeHostTests
{
    private const string Origin = CompanionIdentity.OfficialOrigin;
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>The browser's end of the host's standard input and output.</summary>
    private sealed class Browser : IDisposable
    {
        public readonly AnonymousPipeServerStream ToHost = new(PipeDirection.Out);
        public readonly AnonymousPipeServerStream FromHost = new(PipeDirection.In);
        private readonly AnonymousPipeClientStream _hostInput, _hostOutput;

        public Browser()
        {
            // These client ends act as the host's standard input and output; the test keeps the
            // server ends.
            _hostInput = new AnonymousPipeClientStream(PipeDirection.In, ToHost.ClientSafePipeHandle);
            _hostOutput = new AnonymousPipeClientStream(PipeDirection.Out, FromHost.ClientSafePipeHandle);
        }

        public Task<int> RunHost(string pipeName, CancellationToken token = default) =>
            NativeHostRelay.RunAsync(_hostInput, _hostOutput, TextWriter.Null, Origin, token, pipeName);

        public Task Send(string json) => FramedJsonStream.WriteAsync(ToHost, json);

        public void Dispose()
        {
            ToHost.Dispose();
            FromHost.Dispose();
            _hostInput.Dispose();
            _hostOutput.Dispose();
        }
    }

    /// <summary>
    /// A fresh name per test keeps parallel tests and a running desktop app off each other's pipe.
    /// </summary>
    private static string UniquePipeName() => BrowserBridgeProtocol.PipeName + ".test." + Guid.NewGuid().ToString("N");

    private static async Task<NamedPipeServerStream> AcceptDesktop(string pipeName)
    {
        var desktop = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        // Every wait is capped at 30 seconds, so a stuck host fails the test instead of hanging
        // it.
        await desktop.WaitForConnectionAsync().WaitAsync(Wait);
        return desktop;
    }

    private static async Task<JsonElement> Receive(Stream stream) =>
        JsonDocument.Parse((await FramedJsonStream.ReadAsync(stream).WaitAsync(Wait))!).RootElement;

    [Fact]
    public async Task Relay_StampsHelloWithLaunchOrigin_AndCarriesRepliesBack()
    {
        var pipeName = UniquePipeName();
        using var browser = new Browser();
        // The server listens before the host starts, so the host's first connection attempt finds
        // it.
        await using var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        var connected = server.WaitForConnectionAsync();
        var host = browser.RunHost(pipeName);

        // The hello arrives with a forged origin; the host must overwrite it with its launch
        // origin, leaving exactly one such property.
        await browser.Send("""{"type":"bridge.hello","version":1,"__sytarexNativeOrigin":"chrome-extension://forged/"}""");
        await connected.WaitAsync(Wait);
        var hello = await Receive(server);
        Assert.Equal("bridge.hello", hello.GetProperty("type").GetString());
        Assert.Equal(1, hello.GetProperty("version").GetInt32());
        Assert.Equal(Origin, hello.GetProperty("__sytarexNativeOrigin").GetString());
        Assert.Single(hello.EnumerateObject(), p => p.Name == "__sytarexNativeOrigin");

        await FramedJsonStream.WriteAsync(server, """{"type":"bridge.welcome","version":1}""");
        Assert.Equal("bridge.welcome", (await Receive(browser.FromHost)).GetProperty("type").GetString());

        // The browser closing the host's input ends the run.
        browser.ToHost.Dispose();
        Assert.Equal(0, await host.WaitAsync(Wait));
    }

    [Fact]
    public async Task Relay_DropsRequestsWhileNoDesktop_AndStartsEveryConnectionWithTheHello()
    {
        var pipeName = UniquePipeName();
        using var browser = new Browser();
        using var stop = new CancellationTokenSource();
        var host = browser.RunHost(pipeName, stop.Token);
        await browser.Send("""{"type":"bridge.hello","version":1}""");
        await browser.Send("""{"type":"companion.instagram.request","id":"r1"}""");
        await browser.Send("""{"type":"companion.status","id":"s1"}""");
        // Time for the host to read the three messages: on a busy two-core machine its pool threads come slowly.
        await Task.Delay(2000);

        var received = new List<string>();
        await using (var first = await AcceptDesktop(pipeName))
        {
            // The status request was sent last, so reading up to it drains everything the host
            // kept; the earlier request must have been dropped.
            do received.Add((await Receive(first)).GetProperty("type").GetString()!);
            while (received[^1] != "companion.status");
        }
        Assert.Equal("bridge.hello", received[0]);
        Assert.DoesNotContain("companion.instagram.request", received);

        // The first desktop went away: the host reconnects and replays the stamped hello.
        await using (var second = await AcceptDesktop(pipeName))
        {
            var hello = await Receive(second);
            Assert.Equal("bridge.hello", hello.GetProperty("type").GetString());
            Assert.Equal(Origin, hello.GetProperty("__sytarexNativeOrigin").GetString());
        }

        // Browser input is still open here, so cancellation is what ends the run.
        stop.Cancel();
        Assert.Equal(0, await host.WaitAsync(Wait));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task Maintenance_StopsTheRelayWithExitZero(bool signaledBeforeStart)
    {
        using var browser = new Browser();
        using var maintenance = new ManualResetEvent(signaledBeforeStart);
        Task<int>? relay = null;
        // The relay is created only if the callback runs; when maintenance is already signaled it
        // never does, and relay stays null.
        var run = HostMaintenance.RunAsync(maintenance, token => relay = browser.RunHost(UniquePipeName(), token));

        if (!signaledBeforeStart)
        {
            // The delay shows the run keeps going while maintenance is unsignaled.
            await Task.Delay(300);
            Assert.False(run.IsCompleted);
            maintenance.Set();
        }

        Assert.Equal(0, await run.WaitAsync(Wait));
        if (signaledBeforeStart) Assert.Null(relay);
        else Assert.Equal(0, await relay!.WaitAsync(Wait));
    }

    [Fact]
    public async Task Host_RefusesACallerThatIsNotAnAllowedExtension_WithExitOne()
    {
        var hostPath = typeof(NativeHostRelay).Assembly.Location;
        // Uses the dotnet executable named by DOTNET_HOST_PATH when set, otherwise "dotnet" on the
        // path.
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.ArgumentList.Add(hostPath);
        start.ArgumentList.Add("chrome-extension://someone-else/");
        using var process = Process.Start(start)!;
        // Input stays open: a host that began relaying would not exit by itself.
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        await process.WaitForExitAsync().WaitAsync(Wait);

        Assert.Equal(1, process.ExitCode);
        Assert.Contains("Native Host caller is not authorized.", await error);
        // A refused caller gets nothing on standard output, so no message reaches the browser.
        Assert.Equal("", await output);
    }
}
