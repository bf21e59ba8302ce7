/*
 * Endpoint behaviour that stores one Guid at construction and hands it to each inspector it
 * creates, which adds it as the Source header to every outgoing request on that endpoint.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Sends the Guid of the calling source with every request of the endpoint.
    /// </summary>
    public class SourceBehaviour : ClientInspectorBehaviour
    {
        private readonly Guid source;

        public SourceBehaviour(Guid source)
        {
            this.source = source;
        }

        protected override IClientMessageInspector CreateInspector()
        {
            return new SourceMessageInspector(source);
        }

        private class SourceMessageInspector : HeaderMessageInspector
        {
            private readonly Guid source;

            public SourceMessageInspector(Guid source)
            {
                this.source = source;
            }

            public override object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // Every request carries the same Guid; null is returned because no correlation
                // state is needed for the reply.
                AddHeader(request, SytarexHeaders.Source, source);
                return null;
            }
        }
    }
}
