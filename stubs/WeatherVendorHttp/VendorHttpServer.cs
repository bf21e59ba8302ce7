// Stand-in for the weather vendors' web servers (the pages and files the weather-station drivers
// download): an HttpListener on loopback that serves the files of one folder, each under its path
// relative to the folder (GET /negev/client/weekly_7.asc -> <folder>/negev/client/weekly_7.asc),
// whatever the query. A path with no file answers 404. Every request is recorded.
namespace WeatherVendorHttp
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;

    /// <summary>One request as the server received it.</summary>
    public class VendorRequest
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public string Query { get; set; }
        public NameValueCollection Headers { get; set; }
        public string Body { get; set; }
    }

    public class VendorHttpServer : IDisposable
    {
        private readonly string folder;
        private readonly HttpListener listener = new HttpListener();
        private readonly List<VendorRequest> requests = new List<VendorRequest>();

        public VendorHttpServer(string folder)
        {
            this.folder = Path.GetFullPath(folder);
        }

        /// <summary>http://127.0.0.1:PORT/ once started.</summary>
        public string BaseUrl { get; private set; }

        public List<VendorRequest> Requests
        {
            get { lock (requests) return new List<VendorRequest>(requests); }
        }

        /// <summary>Listens on the port, or on a free one when it is 0, and returns BaseUrl.</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Serve);
            return BaseUrl;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                body = reader.ReadToEnd();
            }
            lock (requests)
            {
                requests.Add(new VendorRequest
                {
                    Method = request.HttpMethod,
                    Path = request.Url.AbsolutePath,
                    Query = request.Url.Query.TrimStart('?'),
                    Headers = new NameValueCollection(request.Headers),
                    Body = body,
                });
            }

            var response = context.Response;
            string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
            if (!file.StartsWith(folder, StringComparison.Ordinal) || !File.Exists(file))
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }

            byte[] content = File.ReadAllBytes(file);
            response.ContentType = ContentType(Path.GetExtension(file));
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
            response.Close();
        }

        private static string ContentType(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".json": return "application/json; charset=utf-8";
                case ".xml": return "text/xml; charset=utf-8";
                // A .htm, .html, .asp or .php file is sent as it lies on disk, typed as HTML, so
                // .asp and .php scripts are never run; a real web server would run such a script
                // and send its output instead.
                case ".htm":
                case ".html":
                case ".asp":
                case ".php": return "text/html; charset=utf-8";
                case ".csv": return "text/csv; charset=utf-8";
                default: return "text/plain; charset=utf-8";
            }
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }
    }
}
