/*
 * Serves the site administration pages, guarded by an encrypted forms-authentication ticket passed
 * as a request parameter instead of session state. GetEncryptTicket packs a login and password
 * into a version-2 ticket, GetTicket decrypts it, and ValidateTicket compares its name and user
 * data with the Login and Password held in the stored settings. Every action validates the ticket
 * first and redirects to Account/Login on failure, then puts the ticket into ViewBag so the
 * rendered page can send it with its next request. Settings, SaveSettings and ChangePassword read
 * and rewrite the stored settings through Settings.Read and Write.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Security.Claims;
using System.Web.Mvc;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Xml.XPath;
using SYTAREX.Common;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Application;
using Newtonsoft.Json;

namespace ElreLio.Controllers
{
    public class AdminController : AppLogic.BaseController
    {
        public virtual ActionResult Index(string ticket)
        {
            if (!ValidateTicket(ticket))
            {
                return RedirectToAction("Login", "Account");
            }

            // The stored site language is applied before rendering, so the view's localized text
            // follows it.
            SYTAREX.Application.GlobalizationUtilities.SetCulture(AppLogic.ElreLioUtils.CurrentSiteLangauge, false);

            ViewBag.IccAdminTicket = ticket;
            ViewBag.CurrentURL = Request.RawUrl;

            return View();
        }

        public virtual ActionResult Settings(string ticket)
        {
            if (!ValidateTicket(ticket))
            {
                return RedirectToAction("Login", "Account");
            }

            SYTAREX.Application.GlobalizationUtilities.SetCulture(AppLogic.ElreLioUtils.CurrentSiteLangauge, false);

            ViewBag.IccAdminTicket = ticket;
            Models.SiteAdminModel model = new Models.SiteAdminModel();

            // 2017-05-28 - Some parameter get from web configuration - Begin
            Settings settings = ElreLio.Settings.Read(Server);
            model.ServerAddress = settings.IccServerAddrsess;
            // A missing stored port shows as 0 in the form.
            model.ServerPort = settings.IccServerPort.GetValueOrDefault();
            model.HttpsOnly = settings.HttpsOnly;
            model.AllowRememberMe = settings.AllowRememberMe;
            // 2017-05-28 - Some parameter get from web configuration - End

            model.AvailableLanguages = AppLogic.ElreLioUtils.GetAvailableLanguage(Server.MapPath(Path.Combine(Request.ApplicationPath, "bin")));
            model.SelectedLanguage = settings.Language;

            ViewBag.CurrentURL = Request.RawUrl;

            // Ajax requests get the page inside adminLayout, while full page loads use
            // adminFullLayout.
            return Request.IsAjaxRequest() ? View("Settings", "adminLayout", model) : View("Settings", "adminFullLayout", model);
        }

        /// <summary>
        /// Save settings
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ticket"></param>
        /// <returns></returns>
        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual ActionResult SaveSettings(Models.SiteAdminModel model, string ticket)
        {
            if (!ValidateTicket(ticket))
            {
                return RedirectToAction("Login", "Account");
            }

            // Set only when HttpsOnly actually changes, and it decides whether the action ends at
            // Login or back at Index.
            bool needLogout = false;
            ViewBag.IccAdminTicket = ticket;

            Settings settings = ElreLio.Settings.Read(Server);
            settings.IccServerAddrsess = model.ServerAddress;
            settings.IccServerPort = model.ServerPort;
            settings.AllowRememberMe = model.AllowRememberMe;
            // The controller's own AllowRememberMe is set next to the stored value, so both carry
            // the new choice.
            AllowRememberMe = model.AllowRememberMe;

            if (settings.HttpsOnly != model.HttpsOnly)
            {
                settings.HttpsOnly = model.HttpsOnly;
                HttpsOnly = model.HttpsOnly;
                needLogout = true;
            }


            string lang = null;

            // An empty selection keeps the stored language and leaves lang null, so the culture is
            // not switched below.
            if (!string.IsNullOrEmpty(model.SelectedLanguage))
            {
                settings.Language = model.SelectedLanguage;
                lang = settings.Language;
            }

            // Settings are persisted before the culture and server address are applied, so those
            // steps use values already written.
            settings.Write(Server);

            if (lang != null)
            {
                SYTAREX.Application.GlobalizationUtilities.SetCulture(lang, false);
                AppLogic.ElreLioUtils.CurrentSiteLangauge = lang;
            }

            // A null stored port falls back to 8090, e.g. a saved address with no port calls
            // SetServerAddress(address, 8090).
            SetServerAddress(settings.IccServerAddrsess, settings.IccServerPort ?? 8090);

            if (needLogout)
            {
                return RedirectToAction("Login", "Account");
            }

            // The ticket goes back as a route value, so Index can validate it again.
            return RedirectToAction("Index", new { ticket });
        }

        /// <summary>
        /// Validate admin ticket
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        /// <remarks>2017-05-28 - Session authentication was replaced by Ticket authentication - This method replace SessionContext.IccUser != null</remarks>
        private bool ValidateTicket(string ticket)
        {
            // Checks run in order: decrypt, expiry, version 2, non-empty name, then a match with
            // the stored credentials, and the first failing check returns false.
            System.Web.Security.FormsAuthenticationTicket ft = GetTicket(ticket);

            if (ft == null)
            {
                return false;
            }

            if (ft.Expired)
            {
                return false;
            }

            if (ft.Version != 2)
            {
                return false;
            }

            string u = ft.Name;
            string p = ft.UserData;

            if (string.IsNullOrEmpty(u))
            {
                return false;
            }

            // Missing user data counts as an empty password, which matches only a stored password
            // that is null, empty or whitespace.
            if (string.IsNullOrEmpty(p))
            {
                p = string.Empty;
            }

            Settings settings = ElreLio.Settings.Read(Server);

            // Both sides are trimmed and lower-cased, so stored login "Admin " matches ticket name
            // "admin"; the password is compared the same way.
            if ((settings.Login ?? string.Empty).Trim().ToLower() == u.ToLower().Trim())
            {
                if ((settings.Password ?? string.Empty).Trim().ToLower() == p.ToLower().Trim())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a version-2 ticket issued at the current UTC time and expiring 30 minutes from
        /// local now, carrying the password as user data, which ValidateTicket later reads back.
        /// </summary>
        internal static string GetEncryptTicket(string login, string password)
        {
            DateTime utcExpire = DateTime.UtcNow;
            DateTime expire = DateTime.Now.AddMinutes(30);
            bool isPersistent = false;
            string cookiePath = System.Web.Security.FormsAuthentication.FormsCookiePath;
            System.Web.Security.FormsAuthenticationTicket ft = new System.Web.Security.FormsAuthenticationTicket(2, login, utcExpire, expire, isPersistent, password, cookiePath);

            string et = System.Web.Security.FormsAuthentication.Encrypt(ft);
            return et;
        }

        /// <summary>
        /// Any exception from Decrypt, such as malformed input, is swallowed, and null is returned
        /// for that case and for tickets of another version.
        /// </summary>
        internal static System.Web.Security.FormsAuthenticationTicket GetTicket(string encryptedTicket)
        {
            try
            {
                System.Web.Security.FormsAuthenticationTicket ticket = System.Web.Security.FormsAuthentication.Decrypt(encryptedTicket);

                if (ticket != null && ticket.Version == 2)
                {
                    return ticket;
                }
            }
            catch
            {
                // Decrypt failed
            }

            return null;
        }

        /// <summary>
        /// Shows the change form prefilled with the current login only.
        /// </summary>
        public virtual ActionResult ChangePassword(string ticket)
        {
            if (!ValidateTicket(ticket))
            {
                return RedirectToAction("Login", "Account");
            }

            SYTAREX.Application.GlobalizationUtilities.SetCulture(AppLogic.ElreLioUtils.CurrentSiteLangauge, false);

            ViewBag.IccAdminTicket = ticket;
            Models.SiteAdminModel model = new Models.SiteAdminModel();

            Settings settings = ElreLio.Settings.Read(Server);
            model.Login = settings.Login;

            ViewBag.PageName = "admin-changepassword";

            if (Request.IsAjaxRequest())
            {
                return View("ChangePassword", "adminLayout", model);
            }
            else
            {
                return View("ChangePassword", "adminFullLayout", model);
            }
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual ActionResult ChangePassword(string login, string newPassword, string retypeNewPassword, string ticket)
        {
            if (!ValidateTicket(ticket))
            {
                return RedirectToAction("Login", "Account");
            }

            ViewBag.IccAdminTicket = ticket;

            Settings settings = ElreLio.Settings.Read(Server);

            if (settings == null)
            {
                return Json(new
                {
                    HasError = true,
                    ErrorMessage = SYTAREX.Resources.IccDictionary.Messages_ErrorEmptyValue
                });
            }

            if (newPassword != retypeNewPassword)
            {
                return Json(new
                {
                    HasError = true,
                    ErrorMessage = SYTAREX.Resources.IccDictionary.PasswordNotMatchRetypePassword
                });
            }

            // The login is overwritten too; unless both login and password stay the same, the
            // ticket used for this request no longer passes ValidateTicket, since it carries the
            // old values.
            settings.Login = login;
            settings.Password = newPassword;
            settings.Write(Server);

            return Json(new
            {
                HasError = false,
                ErrorMessage = string.Empty
            });
        }

    }
}
