using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using WeatherVendorHttp;

namespace SYTAREX.External.WeatherStation2.Tests
{
    /// <summary>
    /// The weather vendors' web server stand-in (stubs/WeatherVendorHttp) over a temporary folder
    /// that the test fills with the vendor's replies, each under its URL path.
    /// </summary>
    public sealed class VendorSite : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ws2-" + Guid.NewGuid().ToString("N"));
        private readonly VendorHttpServer server;

        public VendorSite()
        {
            Directory.CreateDirectory(folder);
            server = new VendorHttpServer(folder);
            BaseAddress = server.Start().TrimEnd('/');
        }

        /// <summary>http://127.0.0.1:port, without a trailing slash.</summary>
        public string BaseAddress { get; }

        public List<VendorRequest> Requests => server.Requests;

        public void Serve(string path, string content)
        {
            string file = Path.Combine(folder, path.TrimStart('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }

        public static NameValueCollection Query(VendorRequest request) => HttpUtility.ParseQueryString(request.Query);

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
