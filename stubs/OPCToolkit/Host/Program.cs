// Example run of the OPC server host stand-in: what the OPC DA server does with the QuaveTo
// plug-in when a client connects, browses, adds a valve's items, reads its status and writes a
// command. Start the SYTAREX server stand-in first (see README).
using System;
using System.IO;
using System.Linq;
using OPCToolkit;

public static class Program
{
    public static int Main(string[] args)
    {
        string plugin = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "QuaveTo.dll");
        ServerHost host = ServerHost.Load(plugin);
        Console.WriteLine($"loaded {host.Plugin.GetType().FullName}");

        int hr = host.Start();
        Console.WriteLine($"server parameters: update period {host.UpdatePeriod} ms, browse mode {host.BrowseMode}, validate mode {host.ValidateMode}, delimiter '{host.BranchDelimiter}' (0x{hr:X8})");

        string branch = string.Empty;
        foreach (string level in new[] { "FieldUnits", null, "DigitalOutputs", null })
        {
            BrowseNodeInfo[] nodes = host.Browse(branch);
            Console.WriteLine($"browse '{branch}': {string.Join(", ", nodes.Select(n => (n.Flags == 1 ? "+" : "") + n.Name))}");
            string next = level ?? nodes.FirstOrDefault(n => n.Flags == 1)?.Name;
            if (next == null)
            {
                Console.WriteLine("nothing to browse further");
                return 1;
            }
            branch = branch.Length == 0 ? next : branch + host.BranchDelimiter + next;
        }
        Console.WriteLine($"browse '{branch}': {string.Join(", ", host.Browse(branch).Select(n => n.Name))}");

        string status = host.GetItemId(branch, "Status");
        string command = host.GetItemId(branch, "ManualStatus");
        Console.WriteLine($"item ids: {status ?? "refused"}, {command ?? "refused"}");

        status = branch + host.BranchDelimiter + "Status";
        command = branch + host.BranchDelimiter + "ManualStatus";
        Console.WriteLine($"items created: {host.AddItems(status, command)} of 2");
        ServerItem item = host.Read(status);
        Console.WriteLine(item == null ? $"read {status}: no such item" : $"read {status}: {item.Value} (quality {item.Quality})");
        Console.WriteLine($"write {command} = true: 0x{host.Write(command, true):X8}");

        host.Shutdown();
        return 0;
    }
}
