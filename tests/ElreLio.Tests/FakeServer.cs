using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using SYTAREX.Service.Helper;

namespace ElreLio.Tests
{
    /// <summary>
    /// The SYTAREX server's contracts served in process through ServiceHelper.ServiceFactory: each
    /// operation is recorded and answered by the test; contracts it does not answer fail as an
    /// unreachable server does. The channels also pass for IClientChannel, as the SAL sets their
    /// timeout and user headers.
    /// </summary>
    public class FakeServer : IDisposable
    {
        private readonly Dictionary<Type, Func<string, object, object>> answers = new Dictionary<Type, Func<string, object, object>>();
        public readonly List<KeyValuePair<string, object>> Calls = new List<KeyValuePair<string, object>>();

        public FakeServer()
        {
            ServiceHelper.ServiceFactory = type => new Channel(type, this).GetTransparentProxy();
        }

        public void Answer<T>(Func<string, object, object> answer) => answers[typeof(T)] = answer;

        public void Dispose() => ServiceHelper.ServiceFactory = null;

        private class Channel : RealProxy, IRemotingTypeInfo
        {
            private readonly Type contract;
            private readonly FakeServer server;
            private ExtensionCollection<IContextChannel> extensions;

            public Channel(Type contract, FakeServer server) : base(contract)
            {
                this.contract = contract;
                this.server = server;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                if (method.DeclaringType != contract)
                {
                    object result = null;
                    if (method.Name == "get_Extensions")
                        result = extensions ?? (extensions = new ExtensionCollection<IContextChannel>((IContextChannel)GetTransparentProxy()));
                    else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                        result = Activator.CreateInstance(method.ReturnType);
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                object request = call.InArgCount > 0 ? call.GetInArg(0) : null;
                server.Calls.Add(new KeyValuePair<string, object>(contract.Name + "." + call.MethodName, request));
                try
                {
                    if (!server.answers.TryGetValue(contract, out var answer))
                        throw new CommunicationException(contract.Name + " is not served");
                    return new ReturnMessage(answer(call.MethodName, request), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o) => fromType == contract || fromType.IsAssignableFrom(typeof(IClientChannel));
        }
    }

    /// <summary>
    /// A request as ASP.NET hands it to MVC: a live HttpContext (HttpContext.Current, with a
    /// session), wrapped for the controller, whose Server maps "~/" onto a site folder.
    /// </summary>
    public class Site
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "elrelio-" + Guid.NewGuid().ToString("N"));
        public HttpContext Context { get; private set; }
        private HttpSessionStateContainer session;

        public Site(string settingsJson)
        {
            // What the ASP.NET host gives the site's app domain: its virtual and physical root.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", Root + Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.Combine(Root, "App_Data"));
            File.WriteAllText(Path.Combine(Root, "App_Data", "settings.txt"), settingsJson);
        }

        /// <summary>
        /// A new request to the url, and the controller initialized for it as MVC does before it
        /// calls an action.
        /// </summary>
        public T Open<T>(T controller, string url, string signedInUser = null) where T : Controller
        {
            Context = new HttpContext(new HttpRequest("", url, new Uri(url).Query.TrimStart('?')), new HttpResponse(new StringWriter()));
            // One browser session for all the site's requests.
            session = session ?? new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(Context, session);
            // As the forms authentication module leaves it for a request with the sign-in cookie.
            if (signedInUser != null)
                Context.User = new GenericPrincipal(new GenericIdentity(signedInUser, "Forms"), new string[0]);
            HttpContext.Current = Context;
            var routeData = new RouteData();
            routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            var requestContext = new RequestContext(new SiteContext(Context, new SiteServer(Root)), routeData);
            typeof(ControllerBase).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, new object[] { requestContext });
            return controller;
        }

        private class SiteContext : HttpContextWrapper
        {
            private readonly HttpServerUtilityBase server;
            public SiteContext(HttpContext context, HttpServerUtilityBase server) : base(context) { this.server = server; }
            public override HttpServerUtilityBase Server => server;
        }

        private class SiteServer : HttpServerUtilityBase
        {
            private readonly string root;
            public SiteServer(string root) { this.root = root; }
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
