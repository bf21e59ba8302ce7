/*
 * Records elapsed-time marks during startup and writes them to a text report in the temp folder,
 * but only when the process was started with --startup-timing. Start fixes the time origin. Mark
 * adds a line with the time since start and since the previous mark. Complete adds a final mark
 * and writes the report. SaveIncomplete writes whatever has been collected. One lock guards all
 * shared state, and the report is written at most once. Exceptions are swallowed so that timing
 * never interrupts startup.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace sytaRex.Desktop;

internal static class StartupTiming
{
    /// <summary>
    /// Computed once when the type is initialised; every entry point returns immediately when it is
    /// false.
    /// </summary>
    private static readonly bool Enabled = IsEnabled();
    private static readonly object Gate = new();
    private static readonly List<string> Marks = [];
    private const string BaseSha = "093d23571ecdf85027eece1792a4144fc14e4557";
    /// <summary>
    /// Once _saved or _completed is set, no further marks are collected and no second report is
    /// written.
    /// </summary>
    private static bool _started, _saved, _completed;
    private static long _start, _previous;
    private static DateTime _startedUtc;
    private static int _pid;

    private static bool IsEnabled()
    {
        try { return Array.IndexOf(Environment.GetCommandLineArgs(), "--startup-timing") >= 0; }
        catch { return false; }
    }

    internal static void Start()
    {
        if (!Enabled) return;
        try
        {
            lock (Gate)
            {
                // A second call to Start is ignored, so the original time origin and start time
                // are kept.
                if (_started || _saved) return;
                _start = _previous = Stopwatch.GetTimestamp();
                _startedUtc = DateTime.UtcNow;
                _pid = Environment.ProcessId;
                _started = true;
            }
        }
        catch { }
    }

    internal static void Mark(string stage)
    {
        if (!Enabled) return;
        try
        {
            lock (Gate)
            {
                if (!_started || _saved || _completed) return;
                AddMark(stage);
            }
        }
        catch { }
    }

    private static void AddMark(string stage)
    {
        var now = Stopwatch.GetTimestamp();
        // Example line: "window.created\ttotal_ms=12.345\tdelta_ms=3.210". The invariant culture
        // keeps '.' as the decimal separator whatever the user's locale.
        Marks.Add(string.Create(CultureInfo.InvariantCulture, $"{stage}\ttotal_ms={Stopwatch.GetElapsedTime(_start, now).TotalMilliseconds:F3}\tdelta_ms={Stopwatch.GetElapsedTime(_previous, now).TotalMilliseconds:F3}"));
        _previous = now;
    }

    internal static void Complete()
    {
        if (!Enabled) return;
        try
        {
            lock (Gate)
            {
                if (!_started || _saved || _completed) return;
                // This final mark is added before _completed is set, because AddMark does not
                // check that flag but Mark does.
                AddMark("startup.initial_response_sent");
                _completed = true;
                Save();
            }
        }
        catch { }
    }

    internal static void SaveIncomplete()
    {
        if (!Enabled) return;
        try
        {
            lock (Gate)
            {
                // Writes what has been collected so far, and the report is labelled incomplete
                // because _completed is still false.
                if (!_started || _saved || _completed) return;
                Save();
            }
        }
        catch { }
    }

    private static void Save()
    {
        // Set before the file is opened, so a failed write (swallowed by the callers) is not
        // retried and later calls do nothing.
        _saved = true;
        // The file name combines the process id and start time. CreateNew throws instead of
        // overwriting when a file with that name already exists.
        var reportPath = Path.Combine(Path.GetTempPath(), $"iCC-startup-{_pid}-{_startedUtc.ToString("yyyyMMddTHHmmssfff", CultureInfo.InvariantCulture)}.txt");
        using var stream = new FileStream(reportPath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
        using var writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false));
        writer.WriteLine($"PID={_pid}");
        writer.WriteLine($"base_sha={BaseSha}");
        writer.WriteLine("started_utc=" + _startedUtc.ToString("O", CultureInfo.InvariantCulture));
        writer.WriteLine(_completed ? "report=completed" : "report=incomplete");
        writer.WriteLine("Completion measures the initial response sent to WebUI, not first frame, loaded avatars or responsiveness.");
        foreach (var mark in Marks) writer.WriteLine(mark);
    }
}
