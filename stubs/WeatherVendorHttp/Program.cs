// Starts the weather vendors' web server stand-in by hand: WeatherVendorHttp.exe <folder> [port].
namespace WeatherVendorHttp
{
    using System;

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WeatherVendorHttp.exe <folder> [port]");
                return 2;
            }
            using (var server = new VendorHttpServer(args[0]))
            {
                Console.WriteLine("Serving " + args[0] + " at " + server.Start(args.Length > 1 ? int.Parse(args[1]) : 0) + " (Enter stops)");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
