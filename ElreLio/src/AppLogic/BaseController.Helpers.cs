/*
 * Base-controller helpers that turn authorization failures and service errors into a JSON object
 * for AJAX requests, or into a not-found result or login redirect otherwise, and that render
 * partial views to strings and collect posted form fields. Static fields cache the service address
 * and port, the GIS provider and key, and the HTTPS-only and remember-me flags for the whole
 * process, so every controller instance reuses values read once from settings or from the project.
 * Initialize runs per request, builds ServiceHelper.ServiceURI from the cached or freshly read
 * address and copies the current GIS values into ViewBag. CheckSystemLicense loads the project,
 * replaces the GIS values and fills the ViewBag fields views rely on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Routing;
using SYTAREX.Application;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Resources;

namespace ElreLio.AppLogic
{
    public partial class BaseController : Controller
    {
        /// <summary>
        /// Static and shared by all controllers; stays 1 with an empty key until CheckSystemLicense
        /// assigns the project's provider.
        /// </summary>
        private static int gisProvider = 1;
        private static string gisAPIKey = string.Empty;
       
        /// <summary>
        /// While null or empty, Initialize keeps trying to read the address and port from settings;
        /// SetServerAddress replaces both for every later request.
        /// </summary>
        private static string iccServerAddress = null;
        private static int iccServerPort = 0;

        /// <summary>
        /// AJAX callers get a JSON object with the localized message, and other requests get a
        /// not-found result carrying the same text.
        /// </summary>
        protected ActionResult UserNotAuthorized()
        {
            var errMsg = IccDictionary.NoAuthorityForTheOperation;

            if (Request.IsAjaxRequest())
            {
                return Json(new { Success = true, ErrorMessage = errMsg }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return HttpNotFound(errMsg);
            }
        }

        /// <summary>
        /// Unlike UserNotAuthorized, a non-AJAX request is redirected to Account/Login rather than
        /// shown a not-found result.
        /// </summary>
        protected ActionResult UserNotAuthenticate()
        {
            if (Request.IsAjaxRequest())
            {
                return Json(new { Success = true, ErrorMessage = IccDictionary.NoAuthorityForTheOperation }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return RedirectToAction("Login", "Account");
            }
        }

        /// <summary>
        /// Returns null when the service reports NoError, so a caller can return the result
        /// whenever it is non-null and carry on otherwise.
        /// </summary>
        protected ActionResult ServiceError(CommonSAL service)
        {
            string errMsg = String.Empty;
            if (service.ErrorCode == SytarexServerErrorCodes.NoError)
                return null;
            if (service.ErrorCode == SytarexServerErrorCodes.CannotChangeWhileInUploadOrDownload)
                errMsg = string.Format(IccDictionary.CannotChangeWhileInUploadOrDownload, string.Empty);
            else
                errMsg = service.ErrorMessage;
                

            if (Request.IsAjaxRequest())
            {
                return Json(new {Success = true, ErrorMessage = errMsg}, JsonRequestBehavior.AllowGet); 
            }

            return HttpNotFound(errMsg);
        }

        /// <summary>
        /// Thin wrapper over ErrorResponse, so both produce the same JSON or not-found output.
        /// </summary>
        protected ActionResult GetErrorResult(string errMsg)
        {
            return ErrorResponse(errMsg);
        }

        /// <summary>
        /// Clears ModelState and replaces ViewData.Model on this controller as side effects, so any
        /// validation errors already recorded are lost for the rest of the action.
        /// </summary>
        protected virtual string RenderPartialView(string partialViewName, object model)
        {
            if (ControllerContext == null)
            {
                //Логично, скорее, было бы бросить ошибку, но по историческим причинам возвращаем пустую строку
                return string.Empty;
            }
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (string.IsNullOrEmpty(partialViewName))
            {
                throw new ArgumentNullException("partialViewName");
            }
            // This avoids some ---- RenderPartial has with pollution 
            // of previous views in the ViewData.
            ModelState.Clear();
            // This calls MVC and the ViewEngine to render the MVC user control
            // into a string. Powerful!  Can pass strings, objects or any
            // other data this way.
            ViewData.Model = model;

            using (var sw = new System.IO.StringWriter())
            {
                // The partial view is looked up through the registered view engines using the
                // current controller context.
                var viewResult = ViewEngines.Engines.FindPartialView(ControllerContext, partialViewName);
                var viewContext = new ViewContext(ControllerContext, viewResult.View,
                    ViewData, TempData, sw);
                viewResult.View.Render(viewContext, sw);

                // The text written by the view into the StringWriter is returned as the rendered
                // HTML.
                return sw.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Groups form keys of the form "name;index" by their integer index. Example: "Title;2"=a,
        /// "Note;2"=b, "Title;5"=c gives {2: {Title: a, Note: b}, 5: {Title: c}}.
        /// </summary>
        public virtual Dictionary<int, Dictionary<string, string>> GetListFormFields()
        {
            var fields = new Dictionary<int, Dictionary<string, string>>();
            foreach (var key in Request.Form.AllKeys)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    int itemIdx = 0;
                    // Splits at the first semicolon, so "A;1;2" leaves "1;2", which fails
                    // int.TryParse and the key is skipped; keys without a semicolon are skipped
                    // too.
                    var idx = key.IndexOf(";");
                    if (idx >= 0)
                    {
                        var num = key.Substring(idx + 1);
                        var name = key.Substring(0, idx);

                        if (int.TryParse(num, out itemIdx))
                        {
                            if (!fields.ContainsKey(itemIdx))
                                fields.Add(itemIdx, new Dictionary<string, string>());

                            var value = Request.Form[key];
                            if (!fields[itemIdx].ContainsKey(name))
                                fields[itemIdx].Add(name, value);
                            else
                            {
                                // If a name already exists for this index, the later key's value
                                // overwrites the earlier one.
                                fields[itemIdx][name] = value;
                            }
                        }
                    }
                }
            }

            return fields;
        }

        /// <summary>
        /// Flat copy of every non-empty form key; if a key were met twice, the first value is kept.
        /// </summary>
        public virtual Dictionary<string, string> GetFormFields()
        {
            var fields = new Dictionary<string, string>();
            foreach (var key in Request.Form.AllKeys)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if(!fields.ContainsKey(key))
                        fields.Add(key, Request.Form[key]);
                }
            }

            return fields;
        }

        /// <summary>
        /// Writes the static pair, so the change affects all controllers from the next Initialize
        /// onward.
        /// </summary>
        protected void SetServerAddress(string address, int port)
        {
            iccServerAddress = address;
            iccServerPort = port;
        }

        public BaseController()
        {
        }

        protected override void Initialize(RequestContext requestContext)
        {
            base.Initialize(requestContext);

            
            // Copies whatever static GIS values exist now: defaults until CheckSystemLicense has
            // run in this process.
            ViewBag.GISAPIKey = GISAPIKey;
            ViewBag.GISProvider = GISProvider;

            // Settings are read only while no address is cached; if they cannot be read, the
            // method returns before ServiceURI is touched, so the previous URI stays in effect.
            if (string.IsNullOrEmpty(iccServerAddress))
            {
                var settings = Settings.Read(this.Server);
                if (settings == null) return;
                iccServerAddress = settings.IccServerAddrsess;
                iccServerPort = settings.IccServerPort.GetValueOrDefault();
            }

            var address = iccServerAddress;
            var port = iccServerPort;
            if (port == 0)
                port = 8090;

            if (string.IsNullOrWhiteSpace(address))
                ServiceHelper.ServiceURI = $"net.tcp://localhost:{port}/NewSytarex/";
            else
            {
                ServiceHelper.ServiceURI = $"net.tcp://{address}:{port}/NewSytarex/";
            }
            
        }

        public static int GISProvider
        {
            get
            {
                return gisProvider;
            }
        }

        public static string GISAPIKey
        {
            get
            {
                return gisAPIKey;
            }
        }

        /// <summary>
        /// Returns false when the project cannot be loaded within the 15-second timeout, or when
        /// the license is neither trial, website nor demo; ViewBag is filled in both cases for the
        /// view to use.
        /// </summary>
        protected async Task<bool> CheckSystemLicense()
        {
            var projService = new ProjectSAL()
            {
                Timeout = new TimeSpan(0, 0, 15)
            };

            var project = await projService.Get();

            if (project == null)
            {
                ViewBag.SystemLicenseWebSite = false;
                ViewBag.ProjectName = string.Empty;
                ViewBag.Use2FA = false;
                ViewBag.ErrorMessage = projService.ErrorMessage;
                ViewBag.HasCaptcha = false;
                return false;
            }
            // The loaded project and its timestamp are stored in ProjectBL, and the password
            // policy is raised to the minimal policy before its captcha flag is read.
            ProjectBL.SetProject(project);
            ProjectBL.ProjectTimeStamp = projService.TimeStamp;
            var  passwordPolicy = ProjectBL.GetPasswordPolicy(project.PasswordPolicy);
            ProjectBL.FixToMinimalPasswordPolicy(passwordPolicy);
            ViewBag.HasCaptcha = passwordPolicy.ShowCaptcha;

            // Provider 1 falls back to GIS_BL.DefaultGoogleMapsKey and provider 8 to
            // GIS_BL.DefaultBaiduMapsKey when the project has no key; any other provider gets an
            // empty key.
            gisProvider = project.GISWebProvider;
            if (gisProvider == 1)
            {
                gisAPIKey = string.IsNullOrWhiteSpace(project.GISWebProviderKey) ? GIS_BL.DefaultGoogleMapsKey : project.GISWebProviderKey;
            }
            else if(gisProvider == 8)
            {
                gisAPIKey = string.IsNullOrWhiteSpace(project.GISWebProviderKey) ? GIS_BL.DefaultBaiduMapsKey : project.GISWebProviderKey;
            }
            else
            {
                gisAPIKey = string.Empty;
            }
            ViewBag.GISProvider = gisProvider;
            ViewBag.GISAPIKey = gisAPIKey;
            ViewBag.ProjectName = project.Name;
            ViewBag.Use2FA = project.DoubleAuth;
            // Trial and website licenses pass first; otherwise only a license still in demo time
            // passes.
            if (projService.LicenseInTrial || projService.LicenseHasWebSite)
            {
                ViewBag.SystemLicenseWebSite = true;
            }
            else
            {
                if (projService.LicenseInDemoTime)
                {
                    ViewBag.SystemLicenseWebSite = true;
                }
                else
                {
                    ViewBag.SystemLicenseWebSite = false;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Cache shared by HttpsOnly and IsHttpOnly; null means settings have not been read yet.
        /// </summary>
        private static bool? httpsOnly;

        protected bool HttpsOnly
        {
            get
            {
                if (httpsOnly.HasValue)
                {
                    return httpsOnly.Value;
                }
                var settings = Settings.Read(this.Server);
                // A missing settings file yields false without caching, so the next call reads
                // settings again.
                if (settings == null)
                {
                    return false;
                }
                httpsOnly = settings.HttpsOnly;
                return httpsOnly.Value;
            }
            set
            {
                httpsOnly = value;
            }
        }

        //нужен для того, чтобы не запрашивать Settings.Read при каждой авторизации
        public static bool IsHttpOnly(HttpServerUtility server)
        {
            if (httpsOnly.HasValue)
            {
                //значение закэшировано
                return httpsOnly.Value;
            }

            //значение не закэшировано
            var settings = Settings.Read(server.MapPath("~/App_Data/settings.txt"));

            if (settings == null)
            {
                return false;
            }

            httpsOnly = settings.HttpsOnly;
            return httpsOnly.Value;
        }


        /// <summary>
        /// Cache shared by AllowRememberMe and IsAllowRememberMe; remember-me defaults to true when
        /// settings are missing or hold no value.
        /// </summary>
        private static bool? allowRememberMe;

        protected bool AllowRememberMe
        {
            get
            {
                if (allowRememberMe.HasValue)
                {
                    return allowRememberMe ?? true;
                }
                var settings = Settings.Read(this.Server);
                if (settings == null)
                {
                    return true;
                }
                // If settings hold a null value, the cache stays empty and settings are read again
                // on the next call.
                allowRememberMe = settings.AllowRememberMe;
                return allowRememberMe ?? true;
            }
            set
            {
                allowRememberMe = value;
            }
        }

        public static bool IsAllowRememberMe(HttpServerUtility server)
        {
            if (allowRememberMe.HasValue)
            {
                return allowRememberMe ?? true;
            }
            var settings = Settings.Read(server.MapPath("~/App_Data/settings.txt"));
            if (settings == null)
            {
                return true;
            }
            allowRememberMe = settings.AllowRememberMe;
            return allowRememberMe ?? true;
        }


        /// <summary>
        /// AJAX requests receive the message in JSON, and others a not-found result with the same
        /// message.
        /// </summary>
        protected ActionResult ErrorResponse(string msg)
        {
            if (Request.IsAjaxRequest())
            {
                return Json(new { Success = true, ErrorMessage = msg }, JsonRequestBehavior.AllowGet); 
            }
            return HttpNotFound(msg);
        }
    }
}
