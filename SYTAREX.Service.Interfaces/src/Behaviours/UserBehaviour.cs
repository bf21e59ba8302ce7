using System.ServiceModel.Dispatcher;

namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Sends the logged-in user, and the channel's subscriber and special user, with every
    /// request (UserMessageInspector).
    /// </summary>
    public class UserBehaviour : ClientInspectorBehaviour
    {
        protected override IClientMessageInspector CreateInspector()
        {
            return new UserMessageInspector();
        }
    }
}
