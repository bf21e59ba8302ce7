// Stand-in for xsp4, Mono's ASP.NET web server (Debian's mono-xsp4 4.2 does not start under Mono
// 6.8: its web source names Mono.Security's TLS types, which Mono 6.8 no longer has). It takes
// xsp4's options --address, --port and --root, creates the ASP.NET application for the root folder
// as "/", and hands every request of an HttpListener on that address and port to ASP.NET. Plain
// HTTP only. Runs until it is stopped.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace XspHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = "0.0.0.0", root = ".";
            int port = 8080;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--address": address = args[++i]; break;
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--root": root = args[++i]; break;
                }
            }
            root = Path.GetFullPath(root);
            // ASP.NET loads a host type by name in the application's domain, where this assembly is
            // not found: the application's domain is reached through a host type of Mono's web
            // server library (in the GAC), and this host is loaded there from its file.
            Type baseHost = Type.GetType("Mono.WebServer.BaseApplicationHost, Mono.WebServer2, Version=0.4.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756", true);
            object any = ApplicationHost.CreateApplicationHost(baseHost, "/", root);
            var domain = (AppDomain)baseHost.GetProperty("Domain").GetValue(any);
            var host = (Host)domain.CreateInstanceFromAndUnwrap(typeof(Host).Assembly.Location, typeof(Host).FullName);
            string prefix = $"http://{(address == "0.0.0.0" ? "+" : address)}:{port}/";
            host.Start(prefix);
            Console.WriteLine($"Listening on address: {address}");
            Console.WriteLine($"Root directory: {root}");
            Console.WriteLine($"Listening on port: {port}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>Lives in the application's domain: listens and hands each request to ASP.NET.</summary>
    public class Host : MarshalByRefObject
    {
        private HttpListener listener;
        private ExecutionContext clean;

        public void Start(string prefix)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            clean = ExecutionContext.Capture();
            listener.BeginGetContext(Accept, null);
        }

        private void Accept(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            finally
            {
                listener.BeginGetContext(Accept, null);
            }
            // Each request starts from the call context the host had, whatever the last one left.
            ExecutionContext.Run(clean.CreateCopy(), _ => System.Web.HttpRuntime.ProcessRequest(new WorkerRequest(context)), null);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
