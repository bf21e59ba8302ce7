/*
 * Builds WCF client proxies for service contracts over net.tcp, addressing each one by the
 * contract interface's name minus its first character, appended to a base URI. GetService either
 * hands back an object from ServiceFactory or configures a ChannelFactory with unbounded quotas,
 * fixed timeouts, no security and a set of endpoint behaviours before creating the channel.
 * GetDuplexService does the same for callback contracts but creates the channel on a thread-pool
 * thread while the caller waits. Both read the static ServiceURI, so changing it affects every
 * later proxy but not existing ones.
 */
using MonoWcfTask;
using SYTAREX.Service.Interfaces.Behaviours;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Xml;

namespace SYTAREX.Service.Helper
{
    public class ServiceHelper
    {
        #region Fields

        private static string serviceURI = "net.tcp://localhost:8090/NewSytarex/";

        #endregion Fields

        #region Properties

        public static string ServiceURI { get => serviceURI; set => serviceURI = value; }

        /// <summary>
        /// When set, GetService hands out the object it returns for the contract type instead of
        /// opening a channel: for a caller that holds the service in its own process, such as a
        /// test under Mono, whose WCF never completes a Task-returning call.
        /// </summary>
        public static Func<Type, object> ServiceFactory { get; set; }

        #endregion Properties

        #region Methods

        // The flag takes the service on this machine instead of ServiceURI; callers name it
        // productionMode in one form and isLocal in the other.
        public static T GetService<T>(bool productionMode = false)
        {
            // Guid.Empty means the overload below adds no SourceBehaviour.
            return GetService<T>(Guid.Empty, productionMode);
        }

        public static T GetService<T>(Guid source, bool isLocal = false)
        {
            // The factory bypasses addressing, binding and behaviours entirely; if it returns an
            // object that is not a T, the cast throws InvalidCastException.
            if (ServiceFactory != null)
                return (T)ServiceFactory(typeof(T));
            // For a contract named IOrderService this gives "OrderService"; the first character is
            // dropped whatever it is.
            string serviceName = typeof(T).Name.Substring(1); //name without "I"
            string sURI = serviceURI;
            // The hard-coded base replaces ServiceURI here, which also keeps the compression check
            // below from adding ZipBehaviour.
            if (isLocal)
                sURI = "net.tcp://localhost:8090/NewSytarex/";
            EndpointAddress address = GetServerAddress(serviceName, sURI);

            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
            quotas.MaxArrayLength = int.MaxValue;
            quotas.MaxBytesPerRead = int.MaxValue;
            quotas.MaxDepth = int.MaxValue;
            quotas.MaxNameTableCharCount = int.MaxValue;
            quotas.MaxStringContentLength = int.MaxValue;
            ChannelFactory<T> channelFactory = new ChannelFactory<T>(
                    new NetTcpBinding()
                    {
                        MaxBufferPoolSize = long.MaxValue,
                        MaxBufferSize = int.MaxValue,
                        MaxReceivedMessageSize = int.MaxValue,
                        ReaderQuotas = quotas,
                        SendTimeout = new TimeSpan(0, 5, 0),
                        ReceiveTimeout = new TimeSpan(0, 10, 0),
                        Security = { Mode = SecurityMode.None },
                        MaxConnections = 100
                    });
            channelFactory.Endpoint.Behaviors.Add(new CultureBehaviour());
            channelFactory.Endpoint.Behaviors.Add(new UserBehaviour());
            // Only a non-empty source Guid attaches a SourceBehaviour.
            if (source != Guid.Empty)
                channelFactory.Endpoint.Behaviors.Add(new SourceBehaviour(source));

            if (!string.IsNullOrEmpty(sURI) && !sURI.ToLower().StartsWith("net.tcp://localhost"))
                channelFactory.Endpoint.Behaviors.Add(new ZipBehaviour(true));
            // Runs before CreateChannel, which opens the factory and applies these operation
            // behaviours.
            SetMaximumGraphItems(channelFactory, int.MaxValue);
            // Mono's WCF never completes an operation whose contract returns Task: there such a
            // contract goes through its synchronous copy on the wire, with this factory's binding
            // and behaviours (stubs/MonoWcfTask). On .NET Framework and .NET nothing changes.
            if (Type.GetType("Mono.Runtime") != null && SyncContract.IsTaskBased(typeof(T)))
                return TaskChannel.Create(channelFactory, address);
            return channelFactory.CreateChannel(address);
        }

        /// <summary>
        /// Raises MaxItemsInObjectGraph on each operation of the endpoint's contract that carries a
        /// DataContractSerializerOperationBehavior. Operations without one are left unchanged.
        /// </summary>
        public static void SetMaximumGraphItems(ChannelFactory channelFactory, int maxGraphItems)
        {
            foreach (OperationDescription op in channelFactory.Endpoint.Contract.Operations)
            {
                foreach (IOperationBehavior behaviour in op.Behaviors)
                {
                    DataContractSerializerOperationBehavior behavior = behaviour as DataContractSerializerOperationBehavior;
                    if (behavior != null)
                    {
                        behavior.MaxItemsInObjectGraph = maxGraphItems;
                        // Stops at the first matching behaviour, so any later one on the same
                        // operation is not touched.
                        break; // just one behaviour per operation
                    }
                }
            }
        }

        /// <summary>
        /// Always uses ServiceURI and two-minute timeouts, and never adds SourceBehaviour or
        /// ZipBehaviour. ServiceFactory is not consulted.
        /// </summary>
        public static TService GetDuplexService<TService, TCallbackService>(TCallbackService callbackService)
            where TService : class
        {
            TService proxy;
            string serviceName = typeof(TService).Name.Substring(1); //name without "I"
            EndpointAddress address = GetServerAddress(serviceName, serviceURI);
            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
            quotas.MaxArrayLength = int.MaxValue;
            quotas.MaxBytesPerRead = int.MaxValue;
            quotas.MaxDepth = int.MaxValue;
            quotas.MaxNameTableCharCount = int.MaxValue;
            quotas.MaxStringContentLength = int.MaxValue;
            NetTcpBinding netTcpBinding = new NetTcpBinding();
            netTcpBinding.MaxBufferPoolSize = long.MaxValue;
            netTcpBinding.MaxBufferSize = int.MaxValue;
            netTcpBinding.MaxReceivedMessageSize = int.MaxValue;
            netTcpBinding.ReaderQuotas = quotas;
            netTcpBinding.SendTimeout = new TimeSpan(0, 2, 0);
            netTcpBinding.ReceiveTimeout = new TimeSpan(0, 2, 0);
            netTcpBinding.Security.Mode = SecurityMode.None;
            netTcpBinding.MaxConnections = 100; 

            DuplexChannelFactory<TService> channelFactory = new DuplexChannelFactory<TService>(callbackService, netTcpBinding);
            channelFactory.Endpoint.Behaviors.Add(new CultureBehaviour());
            channelFactory.Endpoint.Behaviors.Add(new UserBehaviour());
            SetMaximumGraphItems(channelFactory, int.MaxValue);

            proxy = default(TService);
            // The caller blocks on this event until the pool thread has tried to create the
            // channel. The finally block sets it even when creation fails, so WaitOne cannot hang
            // on an exception.
            ManualResetEvent waitHandler = new ManualResetEvent(false);
            ThreadPool.QueueUserWorkItem(
                obj =>
                {
                    try
                    {
                        proxy = channelFactory.CreateChannel(address);
                    }
                    catch (Exception) { }
                    finally { waitHandler.Set(); }
                });
            waitHandler.WaitOne();
            return proxy;
        }

        /// <summary>
        /// Objects that are not client channels, such as ones from ServiceFactory, are ignored.
        /// Close throws on a faulted channel, so Abort is the fallback, and any exception from
        /// Abort is discarded as well.
        /// </summary>
        public static void Close<T>(T service)
        {
            if (!(service is System.ServiceModel.IClientChannel))
                return;
            System.ServiceModel.IClientChannel client = (service as System.ServiceModel.IClientChannel);
            try
            {
                client.Close();
            }
            catch
            {
                try
                {
                    client?.Abort();
                }
                catch
                {
                    // ignored
                }
            }
        }
        private static EndpointAddress GetServerAddress(string serviceName, string serverURI)
        {
            // No separator is inserted, so serverURI has to supply the trailing slash.
            return new EndpointAddress(serverURI + serviceName);
        }
        #endregion Methods
    }
}
