/*
 * Exercises the client message inspectors directly, without a service. UserMessageInspector adds
 * the user id and the channel's subscriber and special user headers. ZipMessageInspector
 * compresses a message body into a marked message and restores it. UserMessageInspector is set up
 * through static members, so this class joins the ServiceHelper collection to avoid running
 * alongside other tests that use it.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SYTAREX.Service.Interfaces.Behaviours;
using Xunit;

namespace SYTAREX.Service.Tests
{
    /// <summary>
    /// The body of every test message, so the restored body can be read back with GetBody.
    /// </summary>
    [DataContract(Namespace = "urn:test")]
    public class Payload
    {
        [DataMember]
        public string Text { get; set; }
    }

    [ServiceContract]
    public interface IPingService
    {
        [OperationContract]
        string Ping(string text);
    }

    [Collection("ServiceHelper")]
    public class BehaviourTests
    {
        private static Message NewRequest(string text)
        {
            return Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:test/Op", new Payload { Text = text });
        }

        private static IClientChannel NewChannel()
        {
            // Nothing listens on port 1. The channel is never opened and serves only as the key
            // for the header mappings.
            var factory = new ChannelFactory<IPingService>(new BasicHttpBinding(),
                new EndpointAddress("http://localhost:1/NewSytarex/PingService"));
            return (IClientChannel)factory.CreateChannel();
        }

        private static T Header<T>(Message message, string name)
        {
            // GetHeader throws when the header is missing, so the tests check absence with
            // FindHeader instead.
            return message.Headers.GetHeader<T>(name, SytarexHeaders.Namespace);
        }

        [Fact]
        public void UserHeadersFollowTheLoggedInUserAndTheChannelsMapping()
        {
            UserMessageInspector.UserId = 42;
            IClientChannel channel = NewChannel();
            var inspector = new UserMessageInspector();

            UserMessageInspector.AddChannelSubscriptionInfo(channel, 7UL);
            // Subscriber and special user are both mapped to the same channel and each becomes its
            // own header.
            UserMessageInspector.AddChannelSpecialUserInfo(channel, -765342);
            Message request = NewRequest("x");
            inspector.BeforeSendRequest(ref request, channel);
            Assert.Equal(42, Header<int>(request, SytarexHeaders.UserId));
            Assert.Equal(7UL, Header<ulong>(request, SytarexHeaders.SubscriberId));
            Assert.Equal(-765342, Header<int>(request, SytarexHeaders.SpecialUserId));

            // After the call the SAL removes the mapping: only the user goes with the next request.
            UserMessageInspector.RemoveSubscriptionMapping(channel);
            request = NewRequest("x");
            inspector.BeforeSendRequest(ref request, channel);
            Assert.Equal(42, Header<int>(request, SytarexHeaders.UserId));
            Assert.True(request.Headers.FindHeader(SytarexHeaders.SubscriberId, SytarexHeaders.Namespace) < 0);
            Assert.True(request.Headers.FindHeader(SytarexHeaders.SpecialUserId, SytarexHeaders.Namespace) < 0);
        }

        [Fact]
        public void ZipCompressesTheBodyAndRestoresIt()
        {
            // 19 characters repeated 2000 times gives 38,000 characters that compress very well.
            string text = string.Concat(System.Linq.Enumerable.Repeat("main line 12 open; ", 2000));
            Message original = NewRequest(text);
            // A Message can be read only once, so its length is measured on a buffered copy.
            int plainLength = original.CreateBufferedCopy(int.MaxValue).CreateMessage().ToString().Length;

            Message zipped = ZipMessageInspector.Zip(NewRequest(text));
            // The buffer lets one copy be inspected and a fresh one be unzipped.
            MessageBuffer zippedBuffer = zipped.CreateBufferedCopy(int.MaxValue);
            Message onTheWire = zippedBuffer.CreateMessage();
            Assert.True(onTheWire.Headers.FindHeader(SytarexHeaders.Zip, SytarexHeaders.Namespace) >= 0);
            Assert.Equal("urn:test/Op", onTheWire.Headers.Action);
            // The zipped message must be under a tenth of the plain message's length.
            Assert.True(onTheWire.ToString().Length * 10 < plainLength);

            Message restored = ZipMessageInspector.Unzip(zippedBuffer.CreateMessage());
            Assert.True(restored.Headers.FindHeader(SytarexHeaders.Zip, SytarexHeaders.Namespace) < 0);
            Assert.Equal("urn:test/Op", restored.Headers.Action);
            // The body survives the round trip unchanged.
            Assert.Equal(text, restored.GetBody<Payload>().Text);
        }
    }
}
