/*
 * Renews forms authentication for MVC controllers. On each authorization the forms cookie is
 * decrypted and renewed when old. If its expiry changed, the cookie is reissued, and its user data
 * restores the current principal.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace SeldeLia.AppLogic
{
    public class AuthorizedController : Controller
    {
        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            base.OnAuthorization(filterContext);
            HttpCookie authCookie = Request.Cookies[FormsAuthentication.FormsCookieName];
            if (authCookie != null)
            {
                FormsAuthenticationTicket oldTicket = FormsAuthentication.Decrypt(authCookie.Value);
                FormsAuthenticationTicket ticket = FormsAuthentication.RenewTicketIfOld(oldTicket);
                // A changed expiration means RenewTicketIfOld issued a new ticket, so only then is
                // a replacement cookie with the same path sent back.
                if (ticket.Expiration != oldTicket.Expiration)
                {
                    string cookieText = FormsAuthentication.Encrypt(ticket);
                    authCookie = new HttpCookie(FormsAuthentication.FormsCookieName, cookieText);
                    authCookie.Path = FormsAuthentication.FormsCookiePath;
                    Response.Cookies.Add(authCookie);
                }
                CustomPrincipal.Login(oldTicket.UserData);
            }
        }
    }
}
