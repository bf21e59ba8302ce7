// Stand-in for the SYTAREX server, which commands the IRRInet field units and owns the database and
// is not rebuilt. Under Mono it hosts every 033 contract at net.tcp://localhost:<port>/NewSytarex/
// <contract without I> (as 032 ServiceHelper reaches it; also under NewIcc/, the path ElreLio
// builds), answering from the store loaded from the JSON project file given, kept in memory.
// Start: mono SytarexServer.exe <project.json> [port, default 8090]
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SYTAREX.Service;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.Behaviours;

namespace SytarexServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono SytarexServer.exe <project.json> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8090;

            Assembly contracts = typeof(IMainLineService).Assembly;
            // Pushed changes are stamped with the server's running clock; start it now so the first
            // push is newer than the clients' starting stamp of 0.
            _ = SYTAREX.Common.Utilities.ElapsedMilliseconds;
            Store.Load(args[0], contracts);
            var originals = contracts.GetTypes()
                .Where(t => t.IsInterface && t.GetCustomAttribute<ServiceContractAttribute>() != null && t != typeof(IDispatcherService))
                .OrderBy(t => t.Name).ToList();
            Type service = SyncContracts.Build(originals, typeof(DispatcherService), out var copies);

            var host = new ServiceHost(service);
            ServiceBehaviorAttribute behaviour = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            if (behaviour == null)
                host.Description.Behaviors.Add(behaviour = new ServiceBehaviorAttribute());
            behaviour.InstanceContextMode = InstanceContextMode.Single;
            behaviour.ConcurrencyMode = ConcurrencyMode.Multiple;
            behaviour.AddressFilterMode = AddressFilterMode.Any;
            behaviour.IncludeExceptionDetailInFaults = true;
            // Mono listens once per listen address, so every endpoint shares one; the calls are told
            // apart by their addresses and actions. ElreLio (038) names the server's path NewIcc.
            // The host listens on a port of its own, behind Relay on the clients' port.
            string listen = $"net.tcp://localhost:{port}/";
            var relay = new TcpListener(IPAddress.Loopback, port);
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string hostListen = $"net.tcp://localhost:{((IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            foreach (string path in new[] { "NewSytarex/", "NewIcc/" })
            {
                foreach (var copy in copies)
                    AddEndpoint(host, copy.Key, listen + path + copy.Value.Name.Substring(1), hostListen);
                AddEndpoint(host, typeof(IDispatcherService), listen + path + "DispatcherService", hostListen);
            }
            host.Open();
            relay.Start();
            Task.Run(() => Relay(relay, new Uri(hostListen).Port));

            Console.WriteLine($"SYTAREX server stand-in: {copies.Count + 1} contracts listening on {listen}NewSytarex/ and {listen}NewIcc/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Mono's service host opens the connections it accepts one at a time, on its accept loop,
        /// waiting there for the client's preamble; Mono's client connects when a channel is created
        /// but sends the preamble only when the channel opens (at its first call). So one created,
        /// unopened channel (ElreLio's dispatcher channel) held every later client off. The relay
        /// takes the connections and hands each to the host once the client has sent something.
        /// The host's listener now and then loses a connection it has accepted and never reads it;
        /// net.tcp answers a whole preamble at once, so a hand-off the host leaves unanswered for
        /// a few seconds is closed and made again on a new connection.
        /// </summary>
        private static async Task Relay(TcpListener relay, int hostPort)
        {
            while (true)
            {
                TcpClient client = await relay.AcceptTcpClientAsync();
                _ = Task.Run(async () =>
                {
                    using (client)
                    {
                        var first = new byte[4096];
                        int read = await client.GetStream().ReadAsync(first, 0, first.Length);
                        if (read == 0)
                            return;
                        var reply = new byte[4096];
                        for (int attempt = 0; attempt < 5; attempt++)
                        {
                            using (var host = new TcpClient())
                            {
                                await host.ConnectAsync(IPAddress.Loopback, hostPort);
                                await host.GetStream().WriteAsync(first, 0, read);
                                Task<int> answer = host.GetStream().ReadAsync(reply, 0, reply.Length);
                                if (await Task.WhenAny(answer, Task.Delay(TimeSpan.FromSeconds(3))) != answer)
                                    continue;
                                int answered = await answer;
                                if (answered == 0)
                                    return;
                                await client.GetStream().WriteAsync(reply, 0, answered);
                                await Task.WhenAll(Pump(client, host), Pump(host, client));
                                return;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>Copies one way until the sender closes, then closes that way; a reset drops both.</summary>
        private static async Task Pump(TcpClient from, TcpClient to)
        {
            try
            {
                await from.GetStream().CopyToAsync(to.GetStream());
                to.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                from.Close();
                to.Close();
            }
        }

        private static readonly NetTcpBinding binding = Binding();

        private static NetTcpBinding Binding()
        {
            var binding = new NetTcpBinding
            {
                MaxBufferPoolSize = long.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                SendTimeout = TimeSpan.FromMinutes(5),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                MaxConnections = 100
            };
            binding.Security.Mode = SecurityMode.None;
            return binding;
        }

        private static void AddEndpoint(ServiceHost host, Type contract, string address, string listenUri)
        {
            ServiceEndpoint endpoint = host.AddServiceEndpoint(contract, binding, address, new Uri(listenUri));
            // Clients whose ServiceURI is not localhost zip their requests: restore them.
            endpoint.Behaviors.Add(new ZipBehaviour(false));
            endpoint.Behaviors.Add(new BufferedReplies());
            foreach (OperationDescription op in endpoint.Contract.Operations)
            {
                DataContractSerializerOperationBehavior serializer = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (serializer != null)
                    serializer.MaxItemsInObjectGraph = int.MaxValue;
            }
        }

        /// <summary>
        /// Mono writes some replies (those holding a Project, for one) straight to the net.tcp
        /// session and then drops them; a buffered copy of the reply is sent whole.
        /// </summary>
        private class BufferedReplies : IEndpointBehavior, IDispatchMessageInspector
        {
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
            }
            public void Validate(ServiceEndpoint endpoint) { }
            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext) => null;
            public void BeforeSendReply(ref Message reply, object correlationState)
            {
                if (reply != null)
                    reply = reply.CreateBufferedCopy(int.MaxValue).CreateMessage();
            }
        }
    }
}
