/*
 * Provides abstract bases for client inspectors that stamp headers onto outgoing requests. A
 * behaviour subclass supplies an inspector through CreateInspector, which ApplyClientBehavior
 * registers; the inspector subclass implements BeforeSendRequest and calls AddHeader.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Endpoint behaviour that adds one message inspector to a client endpoint.
    /// </summary>
    public abstract class ClientInspectorBehaviour : IEndpointBehavior
    {
        protected abstract IClientMessageInspector CreateInspector();

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // A new inspector is created each time the behaviour is applied to a client runtime.
            clientRuntime.MessageInspectors.Add(CreateInspector());
        }

        public virtual void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    /// <summary>
    /// Client inspector that only adds headers to requests.
    /// </summary>
    public abstract class HeaderMessageInspector : IClientMessageInspector
    {
        public abstract object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel);

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// CreateHeader serializes the value with the data contract serializer, so T must be
        /// serializable that way.
        /// </summary>
        protected static void AddHeader<T>(Message message, string name, T value)
        {
            message.Headers.Add(MessageHeader.CreateHeader(name, SytarexHeaders.Namespace, value));
        }
    }
}
