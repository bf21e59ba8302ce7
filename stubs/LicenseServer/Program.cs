// Stand-in licence server (see LicenseServerStandIn.cs): dotnet run --project stubs/LicenseServer -- [port]
using sytaRex.Stubs.LicenseServer;

await using var server = await LicenseServerStandIn.StartAsync(args.Length > 0 ? int.Parse(args[0]) : 0);
Console.WriteLine($"Licence server stand-in at {server.Address} (refuses every request). Ctrl+C stops it.");
await server.WaitForShutdownAsync();
