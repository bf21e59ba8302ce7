// Stand-in for the FTP server a weather station's logger uploads its readings to: FubarDev.FtpServer
// on loopback, serving one folder as the FTP root to one user name and password (any other login
// is refused), in active and passive mode.
namespace WeatherVendorFtp
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Claims;
    using System.Threading;
    using System.Threading.Tasks;
    using FubarDev.FtpServer;
    using FubarDev.FtpServer.AccountManagement;
    using FubarDev.FtpServer.FileSystem.DotNet;
    using Microsoft.Extensions.DependencyInjection;

    public class VendorFtpServer : IDisposable
    {
        private readonly string folder;
        private readonly string user;
        private readonly string password;
        private ServiceProvider services;
        private IFtpServerHost host;

        public VendorFtpServer(string folder, string user, string password)
        {
            this.folder = folder;
            this.user = user;
            this.password = password;
        }

        /// <summary>Listens on the port, or on a free one when it is 0; returns ftp://127.0.0.1:PORT/.</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            var collection = new ServiceCollection();
            collection.Configure<DotNetFileSystemOptions>(o => o.RootPath = folder);
            collection.Configure<FtpServerOptions>(o =>
            {
                o.ServerAddress = "127.0.0.1";
                o.Port = port;
            });
            collection.AddFtpServer(builder =>
            {
                builder.UseDotNetFileSystem();
                builder.Services.AddSingleton<IMembershipProvider>(new OneUser(user, password));
            });
            services = collection.BuildServiceProvider();
            host = services.GetRequiredService<IFtpServerHost>();
            host.StartAsync(CancellationToken.None).Wait();
            return "ftp://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            host?.StopAsync(CancellationToken.None).Wait();
            try
            {
                services?.Dispose();
            }
            catch (InvalidOperationException)
            {
                // The package may still be closing a client's connection while it disposes it.
            }
        }

        private class OneUser : IMembershipProvider
        {
            private readonly string user;
            private readonly string password;

            public OneUser(string user, string password)
            {
                this.user = user;
                this.password = password;
            }

            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                if (username != user || password != this.password)
                {
                    return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
                }
                var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, username) }, "password");
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(identity)));
            }
        }
    }
}
