using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace SYTAREX.Service.Interfaces.Behaviours
{
    /// <summary>
    /// Sends the caller's UI culture with every request, so the server answers in the user's
    /// language.
    /// </summary>
    public class CultureBehaviour : ClientInspectorBehaviour
    {
        protected override IClientMessageInspector CreateInspector()
        {
            return new CultureMessageInspector();
        }
    }

    public class CultureMessageInspector : HeaderMessageInspector
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            AddHeader(request, SytarexHeaders.Culture, Thread.CurrentThread.CurrentUICulture.Name);
            return null;
        }
    }
}
