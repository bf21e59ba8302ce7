/*
 * Lets a named event end a running relay. EventName gives each install directory its own
 * session-local event name, and RunAsync returns 0 at once if that event is already set. Otherwise
 * it races the relay against the event and, if the event wins, cancels the relay and returns 0.
 */
using System.Security.Cryptography;
using System.Text;

namespace sytaRex.NativeHost;

public static class HostMaintenance
{
    /// <summary>
    /// Hashing the UTF-16 path gives a fixed 64-character hex suffix with no backslashes, whatever
    /// the directory.
    /// </summary>
    public static string EventName(string managedDirectory) =>
        @"Local\sytaRex.CompanionMaintenance." +
        Convert.ToHexStringLower(SHA256.HashData(Encoding.Unicode.GetBytes(managedDirectory)));

    public static async Task<int> RunAsync(WaitHandle maintenance, Func<CancellationToken, Task<int>> relay)
    {
        if (maintenance.WaitOne(0)) return 0;

        using var stop = new CancellationTokenSource();
        // Asynchronous continuations keep the awaiting code off the thread-pool wait callback.
        var requested = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        var wait = ThreadPool.RegisterWaitForSingleObject(
            maintenance,
            (_, _) => requested.TrySetResult(),
            null,
            Timeout.Infinite,
            true);
        try
        {
            var running = relay(stop.Token);
            var completed = await Task.WhenAny(running, requested.Task);
            if (completed != running)
            {
                // The relay task is cancelled but not awaited.
                await stop.CancelAsync();
                return 0;
            }

            return await running;
        }
        finally
        {
            // Unregistering in finally releases the wait on every exit, including exceptions.
            wait.Unregister(null);
        }
    }
}
