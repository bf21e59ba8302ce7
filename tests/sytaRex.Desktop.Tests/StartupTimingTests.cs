/*
 * Checks the report files that StartupTiming writes, running each scenario in a separate process.
 * Main picks a call sequence from its first argument and returns 0. Run launches it through the
 * dotnet host with the remaining arguments and a new temp folder. It waits up to a minute,
 * requires exit code 0, and returns the child's process id and the report files found in the
 * folder.
 */
using Xunit;
using System.Diagnostics;
using sytaRex.Desktop;

namespace sytaRex.Desktop.Tests;

/// <summary>
/// StartupTiming reads its switch from the process's own command line, so each case runs this
/// assembly's Main in a child process with the arguments and its own temp folder.
/// </summary>
public class StartupTimingTests
{
    internal static int Main(string[] args)
    {
        switch (args.FirstOrDefault())
        {
            case "complete":
                // The report must not contain the mark made before Start, must not restart on the
                // second Start, and must not contain the mark made after Complete. SaveIncomplete
                // after Complete must not replace the completed report.
                StartupTiming.Mark("before.start");
                StartupTiming.Start();
                StartupTiming.Mark("first");
                StartupTiming.Start();
                StartupTiming.Mark("second");
                StartupTiming.Complete();
                StartupTiming.Mark("after.complete");
                StartupTiming.SaveIncomplete();
                break;
            case "incomplete":
                // SaveIncomplete comes first here. The later Complete must then add neither the
                // startup.initial_response_sent line nor a second file.
                StartupTiming.Start();
                StartupTiming.Mark("first");
                StartupTiming.SaveIncomplete();
                StartupTiming.Complete();
                break;
        }
        return 0;
    }

    private static (int Pid, string[] Reports) Run(params string[] args)
    {
        var temp = Directory.CreateTempSubdirectory("startup-timing-").FullName;
        // Uses DOTNET_HOST_PATH when it is set and otherwise falls back to dotnet on the PATH.
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { UseShellExecute = false };
        start.ArgumentList.Add(typeof(StartupTimingTests).Assembly.Location);
        foreach (var arg in args) start.ArgumentList.Add(arg);
        // All three temp variables point at the new folder, so Path.GetTempPath in the child lands
        // there on Unix and on Windows alike.
        start.Environment["TMPDIR"] = start.Environment["TMP"] = start.Environment["TEMP"] = temp;
        using var child = Process.Start(start)!;
        Assert.True(child.WaitForExit(60_000));
        Assert.Equal(0, child.ExitCode);
        return (child.Id, Directory.GetFiles(temp, "iCC-startup-*.txt"));
    }

    [Fact]
    public void A_completed_report_counts_from_the_first_start_and_takes_no_later_marks()
    {
        var (pid, reports) = Run("complete", "--startup-timing");
        var report = File.ReadAllLines(Assert.Single(reports));
        // The report's file name and its first line both carry the child's process id.
        Assert.StartsWith($"iCC-startup-{pid}-", Path.GetFileName(reports[0]));
        Assert.Equal($"PID={pid}", report[0]);
        Assert.Contains("report=completed", report);
        var marks = report.Where(line => line.Contains("\ttotal_ms=")).Select(line => line.Split('\t')[0]).ToArray();
        Assert.Equal(["first", "second", "startup.initial_response_sent"], marks);
        // Each mark line holds the name, total_ms and delta_ms separated by tabs, with times given
        // to three decimals.
        Assert.Matches(@"^first\ttotal_ms=\d+\.\d{3}\tdelta_ms=\d+\.\d{3}$", report.First(line => line.StartsWith("first\t")));
    }

    [Fact]
    public void An_incomplete_report_is_final_and_nothing_is_written_without_the_exact_switch()
    {
        var (_, reports) = Run("incomplete", "--startup-timing");
        var report = File.ReadAllLines(Assert.Single(reports));
        Assert.Contains("report=incomplete", report);
        Assert.DoesNotContain(report, line => line.StartsWith("startup.initial_response_sent"));

        // The switch must match exactly. A differently cased one writes no report.
        Assert.Empty(Run("complete", "--Startup-Timing").Reports);
    }
}
