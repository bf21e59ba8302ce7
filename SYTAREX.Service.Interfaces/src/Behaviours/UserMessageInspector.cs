using System.ServiceModel;
using System.ServiceModel.Channels;

namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Adds the logged-in user's id (UserId, set at login) to every request, and the subscriber id
    /// and special user that a SAL attached to the channel for the current call.
    /// </summary>
    public class UserMessageInspector : HeaderMessageInspector
    {
        public static int UserId { get; set; }

        public static void AddChannelSubscriptionInfo(IClientChannel channel, ulong subscribeId)
        {
            ChannelUserInfo info = GetInfo(channel);
            if (info != null)
                info.SubscriberId = subscribeId;
        }

        public static void AddChannelSpecialUserInfo(IClientChannel channel, int specialUserId)
        {
            ChannelUserInfo info = GetInfo(channel);
            if (info != null)
                info.SpecialUserId = specialUserId;
        }

        public static void RemoveSubscriptionMapping(IClientChannel channel)
        {
            if (channel == null)
                return;
            ChannelUserInfo info = channel.Extensions.Find<ChannelUserInfo>();
            if (info != null)
                channel.Extensions.Remove(info);
        }

        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            AddHeader(request, SytarexHeaders.UserId, UserId);
            ChannelUserInfo info = channel == null ? null : channel.Extensions.Find<ChannelUserInfo>();
            if (info != null)
            {
                AddHeader(request, SytarexHeaders.SubscriberId, info.SubscriberId);
                if (info.SpecialUserId != 0)
                    AddHeader(request, SytarexHeaders.SpecialUserId, info.SpecialUserId);
            }
            return null;
        }

        // Kept in the channel's extensions: the proxy a SAL holds and the channel the inspector
        // is handed share them.
        private static ChannelUserInfo GetInfo(IClientChannel channel)
        {
            if (channel == null)
                return null;
            ChannelUserInfo info = channel.Extensions.Find<ChannelUserInfo>();
            if (info == null)
            {
                info = new ChannelUserInfo();
                channel.Extensions.Add(info);
            }
            return info;
        }

        private class ChannelUserInfo : IExtension<IContextChannel>
        {
            public ulong SubscriberId { get; set; }
            public int SpecialUserId { get; set; }

            public void Attach(IContextChannel owner)
            {
            }

            public void Detach(IContextChannel owner)
            {
            }
        }
    }
}
