// Stand-in for Microsoft.Owin.Host.SystemWeb (not served here): an HTTP module (registered in
// Web.config) that builds the pipeline of the startup class an [assembly: OwinStartup] names, once,
// and runs it for every request at AuthenticateRequest. The user a middleware sets becomes the
// request's user; a request that a middleware answers (none passed it on to the end of the pipeline)
// is ended with that answer, the others go on to the site's handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Compilation;

namespace Microsoft.Owin.Host.SystemWeb
{
    /// <summary>
    /// Only an [assembly: OwinStartup] attribute names the startup class in this stub, and it
    /// throws when none does; the real host also reads the owin:AppStartup app setting and falls
    /// back to a class named Startup.
    /// </summary>
    public class OwinHttpModule : IHttpModule
    {
        private const string PassedOn = "host.PassedOn";
        private static readonly object gate = new object();
        private static Func<IDictionary<string, object>, Task> pipeline;

        public void Init(HttpApplication application)
        {
            lock (gate)
            {
                if (pipeline == null)
                    pipeline = Build();
            }
            var helper = new EventHandlerTaskAsyncHelper(Authenticate);
            application.AddOnAuthenticateRequestAsync(helper.BeginEventHandler, helper.EndEventHandler);
        }

        public void Dispose()
        {
        }

        private static Func<IDictionary<string, object>, Task> Build()
        {
            OwinStartupAttribute startup = BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                .Select(a => a.GetCustomAttribute<OwinStartupAttribute>()).FirstOrDefault(a => a != null);
            if (startup == null)
                throw new InvalidOperationException("No assembly of the site names its OWIN startup class ([assembly: OwinStartup]).");
            var builder = new AppBuilder();
            MethodInfo configuration = startup.StartupType.GetMethod(string.IsNullOrEmpty(startup.MethodName) ? "Configuration" : startup.MethodName, new[] { typeof(global::Owin.IAppBuilder) });
            configuration.Invoke(configuration.IsStatic ? null : Activator.CreateInstance(startup.StartupType), new object[] { builder });
            return (Func<IDictionary<string, object>, Task>)builder.Build(typeof(Func<IDictionary<string, object>, Task>));
        }

        private static async Task Authenticate(object sender, EventArgs e)
        {
            HttpContext http = ((HttpApplication)sender).Context;
            HttpRequest request = http.Request;
            var headers = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in request.Headers.AllKeys)
                headers[name] = request.Headers.GetValues(name);
            // The whole answer is buffered in memory and written only after the pipeline ends,
            // whereas the real host streams it to the client. Also, owin.CallCancelled is
            // CancellationToken.None here, so it never fires; the real host cancels it when the
            // client disconnects.
            var response = new MemoryStream();
            var env = new Dictionary<string, object>(StringComparer.Ordinal)
            {
                ["owin.Version"] = "1.0",
                ["owin.CallCancelled"] = CancellationToken.None,
                ["owin.RequestMethod"] = request.HttpMethod,
                ["owin.RequestScheme"] = request.Url.Scheme,
                ["owin.RequestPathBase"] = request.ApplicationPath.TrimEnd('/'),
                ["owin.RequestPath"] = request.AppRelativeCurrentExecutionFilePath.Substring(1) + request.PathInfo,
                ["owin.RequestQueryString"] = request.Url.Query.TrimStart('?'),
                ["owin.RequestProtocol"] = request.ServerVariables["SERVER_PROTOCOL"],
                ["owin.RequestHeaders"] = headers,
                ["owin.RequestBody"] = request.InputStream,
                ["owin.ResponseHeaders"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase),
                ["owin.ResponseBody"] = response,
                ["server.User"] = http.User
            };

            await pipeline(env);

            if (env.TryGetValue("server.User", out object user) && user is IPrincipal principal && !ReferenceEquals(principal, http.User))
            {
                http.User = principal;
                Thread.CurrentPrincipal = principal;
            }
            if (env.ContainsKey(PassedOn))
                return;

            http.Response.StatusCode = env.TryGetValue("owin.ResponseStatusCode", out object status) ? (int)status : 200;
            foreach (KeyValuePair<string, string[]> header in (IDictionary<string, string[]>)env["owin.ResponseHeaders"])
            {
                if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    http.Response.ContentType = header.Value.FirstOrDefault();
                else if (!header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    foreach (string value in header.Value)
                        http.Response.AppendHeader(header.Key, value);
            }
            response.WriteTo(http.Response.OutputStream);
            http.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// The pipeline builder: middleware types deriving OwinMiddleware, each created with the next
        /// one and its arguments; the end of the pipeline marks the request as passed on.
        /// </summary>
        private class AppBuilder : global::Owin.IAppBuilder
        {
            private readonly List<Tuple<Type, object[]>> middleware = new List<Tuple<Type, object[]>>();

            public global::Owin.IAppBuilder Use(object type, params object[] args)
            {
                // The real AppBuilder also accepts middleware delegates and instances; this stub
                // accepts only types that derive from OwinMiddleware and throws for anything else.
                if (!(type is Type t) || !typeof(OwinMiddleware).IsAssignableFrom(t))
                    throw new NotSupportedException("Only middleware types deriving OwinMiddleware are hosted: " + type);
                middleware.Add(Tuple.Create(t, args ?? new object[0]));
                return this;
            }

            public object Build(Type returnType)
            {
                OwinMiddleware next = new End();
                for (int i = middleware.Count - 1; i >= 0; i--)
                    next = (OwinMiddleware)Activator.CreateInstance(middleware[i].Item1, new object[] { next }.Concat(middleware[i].Item2).ToArray());
                OwinMiddleware first = next;
                Func<IDictionary<string, object>, Task> app = env => first.Invoke(new OwinContext(env));
                return app;
            }
        }

        private class End : OwinMiddleware
        {
            public End() : base(null)
            {
            }

            public override Task Invoke(IOwinContext context)
            {
                context.Environment[PassedOn] = true;
                return Task.FromResult(0);
            }
        }
    }
}
