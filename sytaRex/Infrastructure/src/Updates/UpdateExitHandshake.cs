using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// The clean-exit handover between the desktop and the update runner, over a pipe named after the
/// ticket. The desktop creates it and waits for the runner's "ready", which names the runner's
/// process id; when its window has closed cleanly it sends "clean-exit". The runner connects with
/// the ticket and the desktop's process id, and a pipe that ends without "clean-exit" is an
/// unclean exit.
/// </summary>
public sealed class UpdateExitHandshake : IDisposable
{
    private const string Ready = "ready ", CleanExit = "clean-exit";
    private readonly PipeStream _pipe;
    private readonly TaskCompletionSource _completed = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private bool _ready;

    /// <summary>
    /// A desktop end with a ticket of its own.
    /// </summary>
    public UpdateExitHandshake() : this(Guid.NewGuid().ToString("N"))
    {
    }

    private UpdateExitHandshake(string ticket)
    {
        Ticket = ticket;
        _pipe = new NamedPipeServerStream(PipeName(ticket), PipeDirection.InOut, 1, PipeTransmissionMode.Byte,
            PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
    }

    private UpdateExitHandshake(string ticket, NamedPipeClientStream client)
    {
        Ticket = ticket;
        _pipe = client;
    }

    public string Ticket { get; }

    /// <summary>
    /// Completes when the clean exit has been signalled.
    /// </summary>
    public Task Completed => _completed.Task;

    /// <summary>
    /// The desktop end for a prepared ticket.
    /// </summary>
    public static UpdateExitHandshake Create(string ticket) => new(Path.GetFullPath(ticket));

    public async Task WaitReadyAsync(int helperProcessId, CancellationToken cancellationToken)
    {
        await ((NamedPipeServerStream)_pipe).WaitForConnectionAsync(cancellationToken).ConfigureAwait(false);
        if (await ReadLineAsync(cancellationToken).ConfigureAwait(false) != Ready + helperProcessId)
            throw new UpdateSecurityException("helper_invalid");
        _ready = true;
    }

    /// <summary>
    /// Called by the desktop once its window has closed cleanly. Without a ready runner only
    /// Completed is set.
    /// </summary>
    public void SignalCleanExit()
    {
        try
        {
            if (_ready && _pipe.IsConnected)
            {
                _pipe.Write(Encoding.ASCII.GetBytes(CleanExit + "\n"));
                _pipe.Flush();
            }
            _completed.TrySetResult();
        }
        catch (IOException ex)
        {
            _completed.TrySetException(ex);
        }
    }

    /// <summary>
    /// The runner end. On Windows the pipe's server must be the parent process named in the ticket.
    /// </summary>
    public static async Task<UpdateExitHandshake> ConnectAsync(string ticket, int parentProcessId, CancellationToken cancellationToken)
    {
        var fullTicket = Path.GetFullPath(ticket);
        var client = new NamedPipeClientStream(".", PipeName(fullTicket), PipeDirection.InOut,
            PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
        try
        {
            await client.ConnectAsync(cancellationToken).ConfigureAwait(false);
            if (OperatingSystem.IsWindows() &&
                (!GetNamedPipeServerProcessId(client.SafePipeHandle, out var server) || server != parentProcessId))
                throw new UpdateSecurityException("invalid_parent");
            await client.WriteAsync(Encoding.ASCII.GetBytes(Ready + Environment.ProcessId + "\n"), cancellationToken)
                .ConfigureAwait(false);
            await client.FlushAsync(cancellationToken).ConfigureAwait(false);
            return new UpdateExitHandshake(fullTicket, client);
        }
        catch
        {
            await client.DisposeAsync().ConfigureAwait(false);
            throw;
        }
    }

    public async Task WaitCleanExitAsync(CancellationToken cancellationToken)
    {
        if (await ReadLineAsync(cancellationToken).ConfigureAwait(false) != CleanExit)
            throw new UpdateSecurityException("unclean_exit");
    }

    /// <summary>
    /// One line of at most 64 bytes; null when the pipe ends first or the line is longer.
    /// </summary>
    private async Task<string?> ReadLineAsync(CancellationToken cancellationToken)
    {
        var line = new List<byte>();
        var next = new byte[1];
        while (line.Count <= 64)
        {
            if (await _pipe.ReadAsync(next, cancellationToken).ConfigureAwait(false) == 0)
                return null;
            if (next[0] == (byte)'\n')
                return Encoding.ASCII.GetString(line.ToArray());
            line.Add(next[0]);
        }
        return null;
    }

    /// <summary>
    /// Ticket paths compare without case, so the name hashes the upper-cased path.
    /// </summary>
    private static string PipeName(string ticket) =>
        "sytaRex.UpdateExit." + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(ticket.ToUpperInvariant())))[..32];

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GetNamedPipeServerProcessId(SafePipeHandle pipe, out int processId);

    public void Dispose()
    {
        _completed.TrySetCanceled();
        _pipe.Dispose();
    }
}
