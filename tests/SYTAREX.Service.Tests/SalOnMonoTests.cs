/*
 * Runs MainLineSAL through ServiceHelper against two servers. One is a SYTAREX server started from
 * the example project file; the other is a small WCF host whose main line service always faults.
 * MonoStandInServer is created once for the whole class. Each test points ServiceHelper.ServiceURI
 * at a server and restores the previous value in Dispose. The tests check a save, list and read
 * round trip, and that a server fault ends up in the SAL's ErrorCode and LastExceptionMessage
 * rather than as an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using Xunit;

namespace SYTAREX.Service.Tests
{
    /// <summary>
    /// The SYTAREX server stand-in started under Mono, as the README starts it, with its example
    /// project file, on a free port.
    /// </summary>
    public sealed class MonoStandInServer : IDisposable
    {
        /// <summary>
        /// The path climbs five folders from the test output folder to reach stubs/SytarexServer.
        /// </summary>
        private readonly SYTAREX.Application.Reports.Tests.StandIn standIn = new SYTAREX.Application.Reports.Tests.StandIn(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "SytarexServer", "example-project.json"));
        /// <summary>
        /// Field initializers run in declaration order, so this reads ServiceHelper.ServiceURI only
        /// after standIn has been created.
        /// </summary>
        public string Uri { get; } = ServiceHelper.ServiceURI;

        public void Dispose()
        {
            standIn.Dispose();
        }
    }

    /// <summary>A server's main line service that refuses every read, as the server does when its database fails.</summary>
    [ServiceContract(Name = "IMainLineService")]
    public interface IRefusingMainLineService
    {
        /// <summary>
        /// The FaultContract lets the fault reach the client typed, carrying ErrorCode and Message.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        MainLineResponse GetData(MainLineRequest request);
    }

    /// <summary>
    /// AddressFilterMode.Any accepts messages whatever To address they carry.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any)]
    public class RefusingMainLineService : IRefusingMainLineService
    {
        public MainLineResponse GetData(MainLineRequest request)
        {
            throw new FaultException<IccServerException>(new IccServerException
            {
                ErrorCode = (int)SytarexServerErrorCodes.DatabaseUpdateException,
                Message = "database unavailable"
            }, "database unavailable");
        }
    }

    /// <summary>
    /// 031's SAL in this (Mono) process reaching a server through 032 ServiceHelper: its contracts
    /// return Task, which Mono's own WCF client never completes (hence the timeouts).
    /// </summary>
    [Collection("ServiceHelper")]
    public class SalOnMonoTests : IClassFixture<MonoStandInServer>, IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test saves and restores the URI it
        /// found.
        /// </summary>
        private readonly string previousUri = ServiceHelper.ServiceURI;

        public SalOnMonoTests(MonoStandInServer server)
        {
            ServiceHelper.ServiceURI = server.Uri;
        }

        public void Dispose()
        {
            ServiceHelper.ServiceURI = previousUri;
        }

        /// <summary>
        /// Port 0 lets the system choose a free port, which is released again for the host to take.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact(Timeout = 60000)]
        public async Task MainLineSAL_lists_saves_and_reads_back_through_the_stand_in()
        {
            var sal = new MainLineSAL();
            // The saved line comes back with the Id the server gave it.
            MainLine saved = await sal.Save(new MainLine { Name = "West line", FieldUnitId = 3, InternalNumber = 9 });

            List<MainLine> lines = await sal.GetAll();
            // A fresh SAL reads by that Id, so the value comes from the server and not from the
            // first SAL.
            MainLine read = await new MainLineSAL().Get(saved.Id);

            Assert.Equal(SytarexServerErrorCodes.NoError, sal.ErrorCode);
            // This test never saves North line, so it must come from the server's starting data.
            Assert.Contains(lines, l => l.Name == "North line" && l.FieldUnitId == 1);
            Assert.Contains(lines, l => l.Id == saved.Id && l.Name == "West line");
            Assert.NotEqual(0, saved.Id);
            Assert.Equal(9, read.InternalNumber);
        }

        [Fact(Timeout = 60000)]
        public async Task A_server_fault_arrives_as_the_SALs_error_code()
        {
            int port = FreePort();
            // Hosted as MainLineService under the base URI set below.
            var host = new ServiceHost(typeof(RefusingMainLineService));
            host.AddServiceEndpoint(typeof(IRefusingMainLineService), new NetTcpBinding(SecurityMode.None),
                $"net.tcp://localhost:{port}/NewSytarex/MainLineService");
            host.Open();
            try
            {
                // Only the base URI is given; the service name is appended to it, as
                // ServiceHelperTests checks for EchoService.
                ServiceHelper.ServiceURI = $"net.tcp://localhost:{port}/NewSytarex/";
                var sal = new MainLineSAL();

                // The fault does not throw here: GetAll returns null and the SAL keeps the code
                // and message.
                List<MainLine> lines = await sal.GetAll();

                Assert.Null(lines);
                Assert.Equal(SytarexServerErrorCodes.DatabaseUpdateException, sal.ErrorCode);
                Assert.Equal("database unavailable", sal.LastExceptionMessage);
            }
            finally
            {
                // Closed in finally so a failed assertion does not leave the port held.
                host.Close();
            }
        }
    }
}
