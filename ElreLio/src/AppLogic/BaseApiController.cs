/*
 * Provides a Web API base controller that identifies the signed-in user, checks per-client
 * operation permissions against a remote licence server and points the service layer at a net.tcp
 * endpoint. Initialize runs first and sets the service URI from the settings file.
 * IsClientAuthorized returns false unless ClientId and SystemId are set, and those are set by
 * LoginUser and CheckSystemLicense. Permission bitmasks are cached in a static dictionary that all
 * controller instances share, guarded by a lock on that dictionary. FillUserAuthorizations reads
 * CurrentUser, so it needs a prior successful LoginUser.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;

namespace ElreLio.AppLogic
{
    public class BaseApiController : ApiController
    {
        /// <summary>
        /// Shared by every controller instance; IsClientAuthorized sets its base address and Accept
        /// header on first use.
        /// </summary>
        private static HttpClient client = new HttpClient();
        /// <summary>
        /// Keyed by system id, then client id; each value is the permission bitmask and the local
        /// time it was fetched.
        /// </summary>
        private static Dictionary<int, Dictionary<string, Tuple<int, DateTime>>> clientAuthorized = new Dictionary<int, Dictionary<string, Tuple<int, DateTime>>>();

        internal Dictionary<int, SYTAREX.Domain.Domain> userDomainsDic;
        internal Dictionary<int, SYTAREX.Domain.Role> userRolesDic;

        public UserModel CurrentUser { get; private set; }
        public int UserId { get; private set; }
        public string ClientId { get; set; }
        public int SystemId { get; set; }

        /// <summary>
        /// Query-string fragment appended after the system and client ids of every permission
        /// request.
        /// </summary>
        private string getCredentials()
        {
            return "login=<LICENSE_LOGIN>&password=<LICENSE_PASSWORD>";
        }

        /// <summary>
        /// Grants the operation when the client's bitmask shares any bit with it; for example, a
        /// mask of 5 grants an operation valued 4 (5 &amp; 4 = 4) but not one valued 2 (5 &amp; 2 =
        /// 0).
        /// </summary>
        protected async Task<bool> IsClientAuthorized(ApiPermissions operation)
        {
            if (string.IsNullOrEmpty(ClientId) || SystemId <= 0)
                return false;
            else
            {
                int sysAccIndx = SystemId;
                Tuple<int, DateTime> p;
                lock (clientAuthorized)
                {
                    // New entries get mask 0 and DateTime.MinValue, so the first lookup for a
                    // client is always treated as expired.
                    if (!clientAuthorized.ContainsKey(sysAccIndx))
                        clientAuthorized.Add(sysAccIndx, new Dictionary<string, Tuple<int, DateTime>>());
                    if (!clientAuthorized[sysAccIndx].ContainsKey(ClientId))
                        clientAuthorized[sysAccIndx].Add(ClientId, new Tuple<int, DateTime>(0, DateTime.MinValue));
                    p = clientAuthorized[sysAccIndx][ClientId];
                }
                // Math.Abs makes an entry stamped less than two minutes in either direction count
                // as fresh, so its cached mask is used without a server call.
                if (Math.Abs((DateTime.Now - p.Item2).TotalMinutes) < 2)
                {
                    //not expired
                    if ((p.Item1 & (int)operation) != 0)
                        return true;
                    else
                        return false;
                }

                string requestUri = "GetClientPermission";
                try
                {
                    // The shared HttpClient is configured once, on first use, with the licence
                    // server the settings name; without one no client is authorized.
                    if (client.BaseAddress == null)
                    {
                        var licenseServer = Settings.Read(HttpContext.Current.Server.MapPath("~/App_Data/settings.txt"))?.LicenseServerAddress;
                        if (string.IsNullOrWhiteSpace(licenseServer))
                            return false;
                        client.BaseAddress = new Uri(licenseServer);

                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    }
                    HttpResponseMessage response = await client.GetAsync(requestUri + "?systemid=" + sysAccIndx + "&clientid=" + Uri.EscapeDataString(ClientId) + "&" + getCredentials());
                    if (response.IsSuccessStatusCode)
                    {
                        string p2 = await response.Content.ReadAsStringAsync();
                        if (p2 != null)
                        {
                            // A body that is not a plain integer leaves the cached entry
                            // untouched, so the next call asks the server again.
                            if (int.TryParse(p2, out int p1))
                            {
                                // A mask without the requested bit is cached too, so a denial also
                                // lasts two minutes.
                                Tuple<int, DateTime> p21 = new Tuple<int, DateTime>(p1, DateTime.Now);
                                lock (clientAuthorized)
                                {
                                    clientAuthorized[sysAccIndx][ClientId] = p21;
                                }
                                if ((p1 & (int)operation) != 0)
                                    return true;
                            }
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    // Network, settings or parse failures are logged and answered as a denial, and
                    // nothing is cached.
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                    return false;
                }
            }
        }

        protected async Task<bool> LoginUser()
        {
            try
            {
                // ClientId is set before the user lookup, so it stays set even when this method
                // returns false.
                ClientId = ElreLioUtils.GetClientId(User);
                if (string.IsNullOrWhiteSpace(ClientId))
                    return false;
                UserModel p = await ElreLioUtils.GetUser(User);
                if (p == null || p.User == null)
                {
                    CurrentUser = null;
                    UserId = -1;
                    return false;
                }
                else
                {
                    CurrentUser = p;
                    UserId = p.User.Id;
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Static, so the values are shared across all controllers; Initialize overwrites them from
        /// settings on every controller it initializes.
        /// </summary>
        private static string iccServerAddress = null;
        private static int iccServerPort = 0;
        private static bool? httpsOnly = null;

        protected void SetServerAddress(string address, int port)
        {
            iccServerAddress = address;
            iccServerPort = port;
        }

        protected override void Initialize(HttpControllerContext controllerContext)
        {
            base.Initialize(controllerContext);
            Settings settings = Settings.Read(HttpContext.Current.Server.MapPath("~/App_Data/settings.txt"));
            if (settings == null)
                return;

            iccServerAddress = settings.IccServerAddrsess;
            iccServerPort = settings.IccServerPort ?? 0;

            string serverIpAdrs = iccServerAddress;
            int port = iccServerPort;
            if (port == 0)
                port = 8090;
            if (string.IsNullOrWhiteSpace(serverIpAdrs))
                ServiceHelper.ServiceURI = string.Format("net.tcp://localhost:{0}/NewSytarex/", port);
            else
                ServiceHelper.ServiceURI = string.Format("net.tcp://{0}:{1}/NewSytarex/", serverIpAdrs, port);
        }

        /// <summary>
        /// Returns an empty string on success or an error message otherwise; a licence passes if it
        /// is in trial, has the web site option or is in demo time.
        /// </summary>
        protected async Task<string> CheckSystemLicense()
        {
            ProjectSAL projService = new ProjectSAL();
            // A five-second timeout keeps an unreachable server from stalling the request.
            projService.Timeout = new TimeSpan(0, 0, 5);
            Project project = await projService.Get();
            if (project == null)
            {
                return "No Connection with ICC PRO Server";
            }
            if (!projService.LicenseInTrial && !projService.LicenseHasWebSite && !projService.LicenseInDemoTime)
            {
                return "No Web Service license in ICC PRO system " + project.Name;
            }
            // SystemId is set only when the licence check passes, which IsClientAuthorized depends
            // on.
            SystemId = projService.SystemId;
            return string.Empty;
        }

        /// <summary>
        /// Dereferences CurrentUser, so calling this before a successful LoginUser throws.
        /// </summary>
        protected async Task FillUserAuthorizations()
        {
            UserSAL userSal = new UserSAL();
            await userSal.GetUserAuthorities(CurrentUser.User);
            userDomainsDic = CommonUtility.List2Dic(userSal.UserDomains);
            userRolesDic = CommonUtility.List2Dic(userSal.UserRoles);
        }
    }
}
