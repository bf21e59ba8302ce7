using System;
using System.Runtime.Remoting.Messaging;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Mvc;
using System.Web.Routing;
using SYTAREX.Service.Helper;

namespace ElreLio
{
    /// <summary>
    /// The site's start: the Web API routes its controllers' Route attributes name, and the MVC
    /// route {controller}/{action}/{id} the controllers' action names and links follow. The OWIN
    /// pipeline with the token endpoint is Startup's.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// The API controllers are the site's own. Looking for them in every referenced assembly
        /// loads types that cannot load here (under Mono, 007's WPF help window).
        /// </summary>
        public static void RegisterWebApi(HttpConfiguration config)
        {
            config.Services.Replace(typeof(IHttpControllerTypeResolver), new DefaultHttpControllerTypeResolver(t =>
                t.Assembly == typeof(MvcApplication).Assembly && t.IsClass && t.IsVisible && !t.IsAbstract
                && typeof(IHttpController).IsAssignableFrom(t) && t.Name.EndsWith("Controller", StringComparison.OrdinalIgnoreCase)));
            config.MapHttpAttributeRoutes();
        }

        protected void Application_Start()
        {
            GlobalConfiguration.Configure(RegisterWebApi);

            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });

            // The controllers point the SAL at the server from the settings on each request; the
            // token endpoint signs in before any controller runs.
            Settings settings = Settings.Read(Server.MapPath("~/App_Data/settings.txt"));
            if (settings != null)
            {
                int port = settings.IccServerPort.GetValueOrDefault() == 0 ? 8090 : settings.IccServerPort.Value;
                string address = string.IsNullOrWhiteSpace(settings.IccServerAddrsess) ? "localhost" : settings.IccServerAddrsess;
                ServiceHelper.ServiceURI = $"net.tcp://{address}:{port}/NewSytarex/";
            }
        }

        /// <summary>
        /// Mono's System.Web keeps HttpContext.Current in the thread's call context (slot "c"), which
        /// does not flow into the code after an await: an async action would go on without its
        /// request (HttpContext.Current null, its views not found). There the request is also put
        /// in the logical call context, which flows with it, and taken out when it ends.
        /// </summary>
        protected void Application_BeginRequest()
        {
            if (OnMono)
                CallContext.LogicalSetData("c", Context);
        }

        protected void Application_EndRequest()
        {
            if (OnMono)
                CallContext.LogicalSetData("c", null);
        }

        private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;
    }
}
