/*
 * Serves the authenticated home page, the scope partial view and logoff for the MVC web front end.
 * Index and Scope both call LoginUser, put the project name and two-factor flag into ViewBag, and
 * redirect to the login page whenever the user cannot be resolved. Index also works out how many
 * days remain before the password expires. Logoff gathers client and user details, writes a log
 * line and a logout event, then ends the forms authentication ticket and the session.
 */
using SYTAREX.Application;
using SYTAREX.Application.Factories;
using SYTAREX.Application.Helper;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace ElreLio.Controllers
{
    /// <summary>
    /// The MVC Authorize filter rejects unauthenticated requests before any action runs. Each
    /// action still calls LoginUser to resolve CurrentUser.
    /// </summary>
    [Authorize]
    public class HomeController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            // A string under this session key forces a full sign-out and session reset before
            // anything else, sending the user back to login.
            if (Session["ForceChangePassword"] is string)
            {
                 FormsAuthentication.SignOut();
                Session.Abandon();
                return RedirectToAction("Login", "Account");
            }

            if (!(await LoginUser()))
            {
                return RedirectToAction("Login", "Account");
            }

            Project project = ProjectBL.GetProject();

            ViewBag.ProjectName = project.Name;
            ViewBag.Use2FA = project.DoubleAuth;

            ElreLio.Models.UserModel userModel = CurrentUser;
            if (userModel == null)
            {
                return RedirectToAction("Login", "Account");
            }
            // 9999 is the value left when no warning applies. It is lowered only when fewer than
            // 10 days remain.
            ViewBag.DaysToChangePassword = 9999;

            SYTAREX.Service.Interfaces.DataEntities.PasswordStatus passwordStatus = UserBL.GetPasswordStatus(userModel.User);
            SYTAREX.Service.Interfaces.DataEntities.PasswordPolicy passwordPolicy = ProjectBL.GetPasswordPolicy(null);
            ProjectBL.FixToMinimalPasswordPolicy(passwordPolicy);
            // A maximum age of 0 or less disables expiry, so no warning is computed. The policy is
            // read only after FixToMinimalPasswordPolicy has been given the object.
            if (passwordPolicy.MaximumPasswordAge > 0)
            {
                if (passwordStatus.PasswordLastChangedTime != null)
                {
                    //at this point this is the exact time when password was changed
                    int diff = (int)(DateTime.Now - passwordStatus.PasswordLastChangedTime.Value).TotalDays;
                    // The elapsed days are truncated by the int cast, and the result never goes
                    // below 0. Example: a maximum age of 90 with a password changed 85.7 days ago
                    // gives diff 85 and daysLeft 5, which triggers the warning. A password changed
                    // 100 days ago gives Math.Max(0, -10) = 0.
                    int daysLeft = Math.Max(0, passwordPolicy.MaximumPasswordAge - diff);
                    if (daysLeft < 10)
                    {
                        //At this point user has to be warned to change password
                        ViewBag.DaysToChangePassword = daysLeft;
                    }
                }
            }

            return View(userModel);
        }

        public virtual async Task<ActionResult> Scope()
        {
            // Scope only answers AJAX requests. A direct browser request is sent to Index instead.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }
            if (!(await LoginUser()))
            {
                return RedirectToAction("Login", "Account");
            }

            Project project = ProjectBL.GetProject();

            ViewBag.ProjectName = project.Name;
            ViewBag.Use2FA = project.DoubleAuth;

            ElreLio.Models.UserModel userModel = CurrentUser;
            if (userModel == null)
            {
                return RedirectToAction("Login", "Account");
            }

            return PartialView(userModel);
        }

        #region Authentication Methods

        /// <summary>
        /// This method simply handle http get request when user
        /// decides to logoff (from menu)
        /// </summary>
        /// <returns>Returns http request object</returns>
        public virtual async Task<ActionResult> Logoff()
        {
            string ipAddress = string.Empty;
            string clientAgent = string.Empty;
            string userLogin = string.Empty;
            string userFirstName = string.Empty;
            string userLastName = string.Empty;
            int userId = 0;
            // Every value starts empty or 0, so the log line and the event can still be written if
            // gathering fails. Any exception here is swallowed.
            try
            {
                if (!(await LoginUser()))
                {
                    // In this branch the method returns early, without logging, recording an event
                    // or signing out.
                    return UserNotAuthenticate();
                }

                ipAddress = ElreLioUtils.GetClientIpAddress(Request) ?? string.Empty;
                clientAgent = Request.UserAgent ?? string.Empty;
                if (CurrentUser != null && CurrentUser.User != null)
                {
                    userLogin = CurrentUser.User.Login ?? string.Empty;
                    userFirstName = CurrentUser.User.FirstName ?? string.Empty;
                    userLastName = CurrentUser.User.LastName ?? string.Empty;
                    userId = CurrentUser.User.Id;
                }
            }
            catch
            {
                //possible exception : in global asax for loging
            }

            //logging about user logged out
            try
            {
                SytarexLogging.MainLogErrorMessage(string.Format("User {0} logged out from web.\nClient address: {1}\nClient Agent: {2}", userLogin,
                    ipAddress,
                    clientAgent));
            }
            catch
            { }
            // Logging and the event are each wrapped in their own empty catch, so a failure in
            // either cannot stop the sign-out below. The event time uses UtcNow.
            try
            {
                Dictionary<string, object> details = new Dictionary<string, object>();
                details.Add("ip", ipAddress);
                details.Add("ca", clientAgent);
                details.Add("un", userLogin);
                details.Add("ufn", userFirstName);
                details.Add("uln", userLastName);
                details.Add("web", true);

                await EventLogFactory.AddEvent(EventLogBL.CreateEventLog(
                 SYTAREX.Application.EventTypeBL.EventCode.UserLogout,
                 IccEntityType.User,
                 userId,
                 DateTime.UtcNow,
                 details
                 ));
            }
            catch
            {}

            // Sign-out and session abandonment always run once the early return is passed,
            // whatever happened in the logging steps.
            FormsAuthentication.SignOut();
            Session.Abandon(); 

            return RedirectToAction("Index");
        }
        #endregion
    }
}
