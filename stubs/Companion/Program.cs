// Stand-in Companion, started by hand or by a run: Companion --data <folder> [--pipe <name>]
// [--port <loopback port>] [--page-size <n>]. It serves the folder's media on
// http://127.0.0.1:<port>/ and answers the desktop's bridge until Ctrl+C.
using Companion;
using sytaRex.Application;

string Option(string name, string fallback) => args.SkipWhile(arg => arg != name).Skip(1).FirstOrDefault() ?? fallback;
var folder = Path.GetFullPath(Option("--data", "."));
using var media = new MediaServer(folder, int.Parse(Option("--port", "0")));
var companion = new CompanionStandIn(new ProfileData(folder, media, int.Parse(Option("--page-size", "12"))), Option("--pipe", BrowserBridgeProtocol.PipeName));
using var stop = new CancellationTokenSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Cancel(); };
Console.WriteLine($"Companion stand-in: data {folder}, media {media.BaseUrl}");
_ = companion.Ready.ContinueWith(_ => Console.WriteLine("Connected to the desktop bridge."));
await companion.RunAsync(stop.Token);
