// Stand-in for Instagram's media servers: serves the files of the Companion's data folder over
// loopback HTTP, so the links the stand-in hands out point at this machine only.
using System.Net;

namespace Companion;

public sealed class MediaServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _root;
    private readonly Task _serving;

    /// <param name="port">0 picks a free loopback port.</param>
    public MediaServer(string root, int port = 0)
    {
        _root = Path.GetFullPath(root);
        if (port == 0)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        BaseUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(BaseUrl);
        _listener.Start();
        _serving = Task.Run(ServeAsync);
    }

    public string BaseUrl { get; }

    /// <summary>
    /// The link of a file inside the data folder.
    /// </summary>
    public string UrlOf(string path) => BaseUrl + "media/" + string.Join('/',
        Path.GetRelativePath(_root, path).Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString));

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception error) when (error is HttpListenerException or ObjectDisposedException or InvalidOperationException) { return; }
            _ = Task.Run(async () =>
            {
                using var response = context.Response;
                var relative = context.Request.Url!.AbsolutePath.StartsWith("/media/", StringComparison.Ordinal)
                    ? Uri.UnescapeDataString(context.Request.Url.AbsolutePath["/media/".Length..]) : null;
                var path = relative is null ? null : Path.GetFullPath(Path.Combine(_root, relative));
                // Only files inside the data folder are served; anything else is 404.
                if (path is null || !path.StartsWith(_root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(path))
                {
                    response.StatusCode = 404;
                    return;
                }
                var bytes = await File.ReadAllBytesAsync(path);
                response.ContentType = path.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ? "video/mp4" : "image/jpeg";
                response.ContentLength64 = bytes.Length;
                try { await response.OutputStream.WriteAsync(bytes); } catch (HttpListenerException) { }
            });
        }
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
        try { _serving.Wait(TimeSpan.FromSeconds(2)); } catch (AggregateException) { }
    }
}
