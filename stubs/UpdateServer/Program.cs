// Stand-in update server (see UpdateServerStandIn.cs): dotnet run --project stubs/UpdateServer -- <folder> [port]
using sytaRex.Stubs.UpdateServer;

if (args.Length is < 1 or > 2)
{
    Console.Error.WriteLine("usage: UpdateServer <folder> [port]");
    return 2;
}
await using var server = await UpdateServerStandIn.StartAsync(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
Console.WriteLine($"Update server stand-in serving {Path.GetFullPath(args[0])} at https://127.0.0.1:{server.Port}/");
Console.WriteLine($"Certificate SHA-256: {server.Certificate.GetCertHashString(System.Security.Cryptography.HashAlgorithmName.SHA256)}");
await server.WaitForShutdownAsync();
return 0;
