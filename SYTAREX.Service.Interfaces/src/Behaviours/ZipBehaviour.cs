/*
 * Compresses SOAP message bodies with gzip and restores them, using one inspector class on both
 * the client and the service side of an endpoint. Zip writes the body as UTF-8 text XML through
 * gzip, wraps the bytes in a single base64 ZipBody element and adds the Zip header; Unzip finds
 * that header and reverses each step. The compress flag controls only the sending direction.
 */
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;

namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Compresses message bodies for slow links (the clients add it when the server is not on
    /// this machine). With compress set, outgoing bodies (requests on a client, replies on a
    /// service) are sent gzip-compressed and marked with the Zip header; marked bodies that arrive
    /// are always restored.
    /// </summary>
    public class ZipBehaviour : IEndpointBehavior
    {
        private readonly bool compress;

        public ZipBehaviour(bool compress)
        {
            this.compress = compress;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new ZipMessageInspector(compress));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ZipMessageInspector(compress));
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    public class ZipMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        private const string BodyElement = "ZipBody";
        private readonly bool compress;

        public ZipMessageInspector(bool compress)
        {
            this.compress = compress;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (compress)
                request = Zip(request);
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            reply = Unzip(reply);
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            request = Unzip(request);
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            // Replies can be null for one-way operations, so this check keeps Zip from
            // dereferencing a missing message.
            if (compress && reply != null)
                reply = Zip(reply);
        }

        /// <summary>
        /// A copy of the message whose body is the gzip of the original body; empty and fault
        /// messages stay as they are.
        /// </summary>
        public static Message Zip(Message message)
        {
            // Empty bodies have nothing to compress and faults go out as they are; neither gets
            // the Zip header, so Unzip passes them through unchanged.
            if (message.IsEmpty || message.IsFault)
                return message;

            byte[] zipped;
            using (MemoryStream buffer = new MemoryStream())
            {
                // leaveOpen is true so the buffer survives disposal of the GZipStream; the writer
                // is disposed first, then the gzip stream writes its final block, and only after
                // both using blocks end does ToArray see the complete data.
                using (GZipStream gzip = new GZipStream(buffer, CompressionMode.Compress, true))
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateTextWriter(gzip, Encoding.UTF8, false))
                {
                    message.WriteBodyContents(writer);
                }
                zipped = buffer.ToArray();
            }

            Message result = Message.CreateMessage(message.Version, null, new ZipBodyWriter(zipped));
            // The new message is created with a null action, so copying the original headers and
            // properties is what carries its addressing over.
            result.Headers.CopyHeadersFrom(message);
            result.Properties.CopyProperties(message.Properties);
            result.Headers.Add(MessageHeader.CreateHeader(SytarexHeaders.Zip, SytarexHeaders.Namespace, true));
            return result;
        }

        /// <summary>
        /// The original message of one that Zip made; messages without the Zip header are returned
        /// as they are.
        /// </summary>
        public static Message Unzip(Message message)
        {
            int index = message.Headers.FindHeader(SytarexHeaders.Zip, SytarexHeaders.Namespace);
            if (index < 0)
                return message;

            byte[] zipped;
            using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
            {
                // The body holds just the ZipBody element, so reading its content as base64 yields
                // the bytes Zip wrote.
                zipped = reader.ReadElementContentAsBase64();
            }

            MemoryStream body = new MemoryStream();
            using (GZipStream gzip = new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress))
            {
                gzip.CopyTo(body);
            }
            // Rewinds the decompressed stream; without this the reader would start at the end and
            // find no body.
            body.Position = 0;

            // Max quotas stop default reader limits from rejecting large decompressed bodies; the
            // stream stays open because the new message reads from it later.
            XmlDictionaryReader bodyReader = XmlDictionaryReader.CreateTextReader(body, XmlDictionaryReaderQuotas.Max);
            bodyReader.MoveToContent();
            Message result = Message.CreateMessage(message.Version, null, bodyReader);
            result.Headers.CopyHeadersFrom(message);
            // The index was found on the original message; removing it from the copy relies on the
            // copied headers keeping the same order.
            result.Headers.RemoveAt(index);
            result.Properties.CopyProperties(message.Properties);
            return result;
        }

        private class ZipBodyWriter : BodyWriter
        {
            private readonly byte[] zipped;

            public ZipBodyWriter(byte[] zipped)
                : base(true)
            {
                this.zipped = zipped;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement(BodyElement, SytarexHeaders.Namespace);
                writer.WriteBase64(zipped, 0, zipped.Length);
                writer.WriteEndElement();
            }
        }
    }
}
