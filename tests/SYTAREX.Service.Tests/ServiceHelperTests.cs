/*
 * Hosts an echo service over net.tcp and calls it through ServiceHelper.GetService to check the
 * headers, size limits and compression the client adds. EchoService stores what each call carried
 * in static fields. ZipSeenBehaviour notes whether the request arrived compressed, before it is
 * restored. EchoThroughServiceHelper makes one call the way the SAL does, setting and restoring
 * ServiceHelper.ServiceURI and the channel's subscriber mapping around it. The test sends a large
 * message to localhost and a small one to 127.0.0.1.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces.Behaviours;
using Xunit;

namespace SYTAREX.Service.Tests
{
    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        string Echo(string text);
    }

    /// <summary>
    /// Answers with the headers the call arrived with and the text it was sent.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any)]
    public class EchoService : IEchoService
    {
        /// <summary>
        /// Static because the host creates its own service instances; the test reads these fields
        /// after each call.
        /// </summary>
        public static string LastCulture, LastSource;
        public static int LastUserId;
        public static ulong LastSubscriberId;
        public static bool LastArrivedZipped;

        public string Echo(string text)
        {
            MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
            // GetHeader throws if a header is missing, so culture, user and source must each be
            // sent. The subscriber is looked up first and becomes 0 when absent.
            LastCulture = headers.GetHeader<string>(SytarexHeaders.Culture, SytarexHeaders.Namespace);
            LastUserId = headers.GetHeader<int>(SytarexHeaders.UserId, SytarexHeaders.Namespace);
            LastSource = headers.GetHeader<Guid>(SytarexHeaders.Source, SytarexHeaders.Namespace).ToString();
            int index = headers.FindHeader(SytarexHeaders.SubscriberId, SytarexHeaders.Namespace);
            LastSubscriberId = index < 0 ? 0 : headers.GetHeader<ulong>(index);
            return text;
        }
    }

    /// <summary>
    /// Notes whether a request reached the service compressed (runs before ZipBehaviour's
    /// restoring inspector).
    /// </summary>
    public class ZipSeenBehaviour : IEndpointBehavior, IDispatchMessageInspector
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        public void Validate(ServiceEndpoint endpoint) { }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Inserting at index 0 puts this inspector at the front of the list, ahead of any
            // already added.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Insert(0, this);
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            EchoService.LastArrivedZipped = request.Headers.FindHeader(SytarexHeaders.Zip, SytarexHeaders.Namespace) >= 0;
            // No correlation state is needed, and BeforeSendReply does nothing.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState) { }
    }

    [Collection("ServiceHelper")]
    public class ServiceHelperTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string RandomText(int size)
        {
            var bytes = new byte[size];
            // Seeded with the size, so the same size always gives the same text. Base64 makes it a
            // third longer: 800 KiB of bytes become 1,092,268 characters.
            new Random(size).NextBytes(bytes);
            return Convert.ToBase64String(bytes);
        }

        private static string EchoThroughServiceHelper(string serviceUri, Guid source, string text)
        {
            // The URI is global to ServiceHelper, so it is restored in finally.
            string previousUri = ServiceHelper.ServiceURI;
            IEchoService proxy = null;
            try
            {
                ServiceHelper.ServiceURI = serviceUri;
                proxy = ServiceHelper.GetService<IEchoService>(source);
                Assert.Equal(new Uri(serviceUri + "EchoService"), ((IClientChannel)proxy).RemoteAddress.Uri);
                // As CommonSAL does around each call: the SAL's subscriber goes with this channel.
                UserMessageInspector.AddChannelSubscriptionInfo((IClientChannel)proxy, 7UL);
                try
                {
                    return proxy.Echo(text);
                }
                finally
                {
                    // Removed in finally so the mapping does not outlive this call, even if Echo
                    // throws.
                    UserMessageInspector.RemoveSubscriptionMapping((IClientChannel)proxy);
                }
            }
            finally
            {
                // Runs even if GetService failed and proxy is still null.
                ServiceHelper.Close(proxy);
                ServiceHelper.ServiceURI = previousUri;
            }
        }

        [Fact]
        public void GetServiceReachesTheNamedServiceWithItsQuotasHeadersAndCompression()
        {
            int port = FreePort();
            // The service side must accept the large message too, so the host binding raises the
            // size limit and reader quotas to their maximum.
            var binding = new NetTcpBinding(SecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            };
            var host = new ServiceHost(typeof(EchoService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IEchoService), binding,
                "net.tcp://localhost:" + port + "/NewSytarex/EchoService");
            endpoint.Behaviors.Add(new ZipSeenBehaviour());
            endpoint.Behaviors.Add(new ZipBehaviour(false));
            host.Open();

            // The UI culture belongs to the thread, so it is saved here and put back in finally.
            CultureInfo previousCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                UserMessageInspector.UserId = 42;
                // Sent as the culture header, which EchoService reads back as es-ES.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-ES");
                Guid source = Guid.NewGuid();

                // On this machine: plain messages of about 1 MB each way, far over the default
                // quotas.
                string text = RandomText(800 * 1024);
                // The whole text comes back unchanged, so neither direction hit a size limit.
                Assert.Equal(text, EchoThroughServiceHelper("net.tcp://localhost:" + port + "/NewSytarex/", source, text));
                Assert.False(EchoService.LastArrivedZipped);
                Assert.Equal("es-ES", EchoService.LastCulture);
                Assert.Equal(42, EchoService.LastUserId);
                Assert.Equal(7UL, EchoService.LastSubscriberId);
                // The source Guid given to GetService arrives as its own header.
                Assert.Equal(source.ToString(), EchoService.LastSource);

                // Another host: the request goes compressed.
                text = RandomText(1000);
                Assert.Equal(text, EchoThroughServiceHelper("net.tcp://127.0.0.1:" + port + "/NewSytarex/", source, text));
                Assert.True(EchoService.LastArrivedZipped);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previousCulture;
                // Closed in finally so later tests can reuse the port.
                host.Close();
            }
        }
    }
}
