// Starts the weather station FTP server stand-in by hand: WeatherVendorFtp.exe <folder> <user> <password> [port].
namespace WeatherVendorFtp
{
    using System;

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: WeatherVendorFtp.exe <folder> <user> <password> [port]");
                return 2;
            }
            using (var server = new VendorFtpServer(args[0], args[1], args[2]))
            {
                Console.WriteLine("Serving " + args[0] + " at " + server.Start(args.Length > 3 ? int.Parse(args[3]) : 0) + " (Enter stops)");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
