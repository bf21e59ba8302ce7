/*
 * Manages the current request's principal around forms authentication. The async Login
 * authenticates credentials through CustomIdentity and, on success, sets HttpContext.Current.User
 * and issues an encrypted forms ticket cookie carrying the identity as JSON. The string Login
 * later restores a principal from that JSON, and Logout replaces the user with an empty generic
 * principal. The async Login needs a live HttpContext with session state, since it reads the
 * session timeout.
 */
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;
using System.Runtime.Caching;
using SYTAREX.Domain;
using SYTAREX.Application;
using System.Web.Configuration;
using SYTAREX.Service.Interfaces;

namespace SeldeLia.AppLogic
{
    public class CustomPrincipal : IPrincipal
    {

        private CustomPrincipal()
        {

        }

        public CustomPrincipal(IIdentity identity)
        {
            Identity = identity;
        }

        public IIdentity Identity { get; private set; }

        public bool IsInRole(string role)
        {
            if (string.IsNullOrEmpty(role))
            {
                throw new ArgumentException("Role is null");
            }
            return true;
        }

        public static void Logout()
        {
            HttpContext.Current.User = new GenericPrincipal(
            new GenericIdentity(string.Empty), new string[0]);
        }

        public static async Task<CustomIdentity> Login(string userName, string password,string secondCode,bool rememberMe,bool httpsOnly)
        {
            var identity = await CustomIdentity.GetCustomIdentity(userName, password, secondCode);

            // Failed attempts return without setting a user or cookie; null comes back when
            // identity creation threw.
            if (identity==null || !identity.IsAuthenticated)
            {
                return identity;
            }
            //remember me option doesn't work well right now because it will save the cookie on desktop, so wheevery user goes to this site that cookie is there
            //and user is not logged in. so to preven t this we don't let user to stay logged in
            rememberMe = false;

            var sessionTimeout = HttpContext.Current.Session.Timeout;
            HttpContext.Current.User = new CustomPrincipal(identity);
            // Version 2 ticket; with rememberMe forced false, expiry is the session timeout in
            // minutes from now, e.g. 20 minutes for a 20-minute session, and the ticket is not
            // persistent.
            var ticket = new FormsAuthenticationTicket(2,
                identity.Name,
                DateTime.UtcNow,
                rememberMe ? DateTime.UtcNow.AddYears(1) : DateTime.UtcNow.AddMinutes(sessionTimeout),
                rememberMe,
                identity.ToJson(),
                FormsAuthentication.FormsCookiePath);

            var encryptedTicket = FormsAuthentication.Encrypt(ticket);
            FormsAuthentication.Decrypt(encryptedTicket);

            var authCookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);
            authCookie.Path = FormsAuthentication.FormsCookiePath;


            // HttpOnly keeps client script from reading the cookie; Secure follows httpsOnly so
            // the cookie goes only over HTTPS when requested.
            authCookie.HttpOnly = true;

            if (httpsOnly)
            {
                authCookie.Secure = true;
            }
            else
            {
                authCookie.Secure = false;
            }

            if (rememberMe)
            {
                authCookie.Expires = DateTime.Now.AddYears(1);
            }
            HttpContext.Current.Response.Cookies.Add(authCookie);
            return identity;
        }

        /// <summary>
        /// Returns whether the JSON identity is authenticated, and sets the current user only in
        /// that case.
        /// </summary>
        public static bool Login(string cookieString)
        {
            var identity = CustomIdentity.FromJson(cookieString);
            if (identity.IsAuthenticated)
                HttpContext.Current.User = new CustomPrincipal(identity);
            return identity.IsAuthenticated;
        }

    }
}
