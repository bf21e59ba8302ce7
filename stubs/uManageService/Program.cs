// Starts the uManage public service stand-in: mono uManageService.exe <site.json> [port, default 8095].
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Newtonsoft.Json;

namespace uManageService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono uManageService.exe <site.json> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8095;
            Site site = JsonConvert.DeserializeObject<Site>(File.ReadAllText(args[0]));

            string address = $"http://127.0.0.1:{port}/uManageServices/publicServices/";
            var host = new ServiceHost(new PublicService(site), new Uri(address));
            host.AddServiceEndpoint(typeof(IPublicService), new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "");
            host.Open();

            Console.WriteLine("uManage stand-in listening on " + address);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
