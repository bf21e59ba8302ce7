/*
 * Handles sign-in and password flows for the web client, plus a JSON license check for the Android
 * client. The anonymous actions (SystemInfo, Login, LoginAsAdmin, SendOTP) set the site culture
 * and return either a view or JSON, and the class-level Authorize guards the rest. When POST Login
 * gets MustChangePassword, it stores a message under the ForceChangePassword session key and
 * redirects to ChangePassword, which shows that message. ChangePasswordSuccessfully and GET Login
 * remove the key. Login and LogOff each write a log line and an event log entry, each in its own
 * try block, so a failure while logging does not change the response.
 */
using System;
using System.Web;
using System.Web.Mvc;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Application.Factories;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Common;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using SeldeLia.AppLogic;
using SYTAREX.Application.Helper;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Controllers
{
    /// <summary>
    /// Every action needs an authenticated user unless it carries AllowAnonymous.
    /// </summary>
    [Authorize]
    public class AccountController : BaseController
    {
        // GET: /Account/

        public virtual ActionResult Index()
        {
            return View();
        }

        // GET: /Account/SystemInfo
        // this is for Android Client System - when user has been activated in system, retrevies info about license of system and owner company
        [AllowAnonymous]
        public async virtual Task<ActionResult> SystemInfo()
        {
            // These three steps run before any message text is built, and the same block opens
            // Login, POST Login and SendOTP.
            string currentSiteLanguage = ElreLioUtils.SiteLanguage(Server);
            GlobalizationUtilities.SetCulture(currentSiteLanguage, false);
            ElreLioUtils.CurrentSiteLangauge = currentSiteLanguage;

            ViewBag.ErrorMessage = string.Empty;
            // CheckSystemLicense is expected to fill ViewBag.SystemLicenseWebSite and
            // ViewBag.ProjectName, which the next two lines read.
            await CheckSystemLicense();
            // A missing license flag and a false one both give valid = false, and the project name
            // goes out as data either way.
            bool isLicensed = (bool?)ViewBag.SystemLicenseWebSite == true;
            return Json(new { data = ViewBag.ProjectName, valid = isLicensed });
        }

        // GET: /Account/Login
        [AllowAnonymous]
        public async virtual Task<ActionResult> Login()
        {
            string currentSiteLanguage = ElreLioUtils.SiteLanguage(Server);
            GlobalizationUtilities.SetCulture(currentSiteLanguage, false);
            ElreLioUtils.CurrentSiteLangauge = currentSiteLanguage;

            ViewBag.ErrorMessage = string.Empty;
            ViewBag.AllowRememberMe = AllowRememberMe; // Application setting says allow remember me on login page
            await CheckSystemLicense();
            // Opening the login page drops any forced-change message left from an earlier sign-in,
            // so ChangePassword does not show it again.
            Session.Remove("ForceChangePassword");

            LoginModel model = new LoginModel();

            return View(model);
        }

        /// <summary>
        /// Decides whether the login form must show a captcha after a failed attempt. No project
        /// gives false, and an unknown login gives the policy's ShowCaptcha flag unchanged. A known
        /// user needs ShowCaptcha on, a positive MaximumRetries and more retries than that maximum:
        /// with MaximumRetries 3, Retries 4 shows it and Retries 3 does not. A MaximumRetries of 0
        /// never shows it for a known user.
        /// </summary>
        private async Task<bool> NeedShowCaptcha(string login)
        {
            var project = await new ProjectSAL().Get();
            if (project == null)
                return false;

            // SetProject is called before GetPasswordPolicy here and in the ChangePassword POST,
            // so keep that order when changing either.
            ProjectBL.SetProject(project);
            var passwordPolicy = ProjectBL.GetPasswordPolicy(null);

            // fix password policy if old security entities
            ProjectBL.FixToMinimalPasswordPolicy(passwordPolicy);


            var user = await new UserSAL().Get(login);
            if (user == null)
                return passwordPolicy.ShowCaptcha;

            // The retry count comes from the user's stored password status, not from this request.
            PasswordStatus passStatus = UserBL.GetPasswordStatus(user);
            if (passwordPolicy.ShowCaptcha && passwordPolicy.MaximumRetries > 0 && passwordPolicy.MaximumRetries < passStatus.Retries)
                return true;

            return false;
        }


        // POST: /Account/Login

        [AllowAnonymous]
        [HttpPost]
        public async virtual Task<ActionResult> Login(LoginModel model, string returnUrl)
        {
            string currentSiteLanguage = ElreLioUtils.SiteLanguage(Server);
            GlobalizationUtilities.SetCulture(currentSiteLanguage, false);
            ElreLioUtils.CurrentSiteLangauge = currentSiteLanguage;

            ViewBag.ErrorMessage = string.Empty;

            // Collects every reason to show the captcha again: a rejected captcha, a missing user
            // name, or a failed attempt that NeedShowCaptcha flags. The first two also block the
            // login attempt below.
            bool forceCaptch = false;
            // Check if captcha response is false
            var clientResponse = Request.Params["g-recaptcha-response"];
            // The captcha is checked only when the form posted the response field. Only a result
            // that reads "false" after trimming and lowercasing rejects the request, so a null
            // result or any other text lets it pass.
            if (clientResponse != null)
            {
                var validationResult = ElreLioUtils.ValidateCaptcha(clientResponse);

                if (validationResult != null && validationResult.ToLower().Trim().ToLower() == "false")
                {
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_InvalidCaptcha));
                    forceCaptch = true;
                }
            }

            try
            {
                await CheckSystemLicense();
            }
            catch (Exception)
            {
                // if we had a problem finding project
                // (and maybe we have no project at all)
                // then we must show error and not try more
                ViewBag.SystemLicenseWebSite = false;
                ViewBag.ProjectName = string.Empty;
                ViewBag.Use2FA = false;
            }

            // A null model or a blank user name such as "  " adds an error and also sets the
            // captcha flag.
            if (model == null || string.IsNullOrWhiteSpace(model.UserName))
            {
                ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_EnterValidLogin));
                forceCaptch = true;
            }

            // Credentials reach CustomPrincipal.Login only when model binding found no errors and
            // no earlier check set the flag. Otherwise the form is shown again with the errors
            // collected so far.
            if (ModelState.IsValid && forceCaptch == false)
            {
                // A null identity means the login was refused without a status and is treated like
                // a wrong password.
                var identity = await CustomPrincipal.Login(model.UserName, model.Password, model.SecondCode, model.RememberMe, HttpsOnly);
                if (identity == null)
                {
                    // A null identity and WrongPassword both ask NeedShowCaptcha and show the same
                    // generic failure text. The two locked states and the two OTP states add their
                    // message without asking for the captcha.
                    forceCaptch = await NeedShowCaptcha(model.UserName);
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_LoginFailed));
                }
                else if (identity.LoginStatus == SYTAREX.Service.Interfaces.LoginStatus.LockedAfterNotLogin)
                {
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_AccountLocked_NotUsedLongTime));
                }
                else if (identity.LoginStatus == SYTAREX.Service.Interfaces.LoginStatus.LockedToManyRetries)
                {
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.ICC_Service_LockedToManyRetries));
                }
                else if (identity.LoginStatus == SYTAREX.Service.Interfaces.LoginStatus.IncorrectOtpPassword)
                {
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_LoginFailed));
                }
                else if (identity.LoginStatus == SYTAREX.Service.Interfaces.LoginStatus.ExpiredOtp)
                {
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_LoginFailed));
                }
                else if (identity.LoginStatus == SYTAREX.Service.Interfaces.LoginStatus.WrongPassword)
                {
                    forceCaptch = await NeedShowCaptcha(model.UserName);
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserLogin_LoginFailed));
                }
                else
                {
                    // Any status not matched above counts as signed in. MustChangePassword is
                    // handled first and leaves before the login event is written.
                    if (identity.LoginStatus == SYTAREX.Service.Interfaces.LoginStatus.MustChangePassword)
                    {
                        // user must change password
                        Session.Add("ForceChangePassword", Utilities.GetFormattedText(IccDictionary.UserLogin_MustChangePassword));
                        return RedirectToAction("ChangePassword", "Account"); ;
                    }


                    // Event logs for Web Login
                    // start
                    string ipAddress = string.Empty;
                    string clientAgent = string.Empty;
                    string userLogin = string.Empty;
                    string userFirstName = string.Empty;
                    string userLastName = string.Empty;
                    int userId = 0;
                    // If anything in this block throws, the exception is dropped and the fields
                    // keep their empty values, so the log line and event entry are written with
                    // blanks and userId 0. A false LoginUser result leaves the action instead.
                    try
                    {
                        // check for database service first
                        // to prevent fail on eventlogFactory
                        if (!await LoginUser())
                            return UserNotAuthenticate();

                        // -----------------------------------------------------------------
                        ipAddress = ElreLioUtils.GetClientIpAddress(Request) ?? string.Empty;
                        clientAgent = Request.UserAgent ?? string.Empty;
                        // CurrentUser is read only after LoginUser succeeds, and a null user
                        // leaves the login fields empty.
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
                    }

                    // eventlog - user login to web client
                    try
                    {
                        // save log to file if throughly  need
                        SytarexLogging.MainLogErrorMessage(
                            string.Format("User {0} logged in from web.\nClient address: {1}\nClient Agent: {2}",
                            userLogin, ipAddress, clientAgent));
                    }
                    catch
                    {
                    }

                    try
                    {
                        // add to eventlogs
                        var paramsList = new System.Collections.Generic.Dictionary<string, object>();
                        // The event carries these six keys as written, with the values gathered
                        // above.
                        paramsList.Add("ip", ipAddress);
                        paramsList.Add("ca", clientAgent);
                        paramsList.Add("un", userLogin);
                        paramsList.Add("ufn", userFirstName);
                        paramsList.Add("uln", userLastName);
                        paramsList.Add("web", true);
                        // The event is stamped with UtcNow and tied to the user entity through
                        // userId, which stays 0 when the user could not be read.
                        await EventLogFactory.AddEvent(
                                EventLogBL.CreateEventLog(EventTypeBL.EventCode.UserLogin,
                                (IccEntityType?)IccEntityType.User,
                                userId, DateTime.UtcNow, paramsList));
                    }
                    catch
                    {
                    }

                    // -----------------------------------------------------------------
                    // end

                    if (Url.IsLocalUrl(returnUrl))
                    {
                        // Only a URL that Url.IsLocalUrl accepts is followed. A null or empty
                        // value, or an absolute URL to another host, falls back to Home/Index.
                        return Redirect(returnUrl);
                    }
                    return RedirectToAction("Index", "Home");
                }
            }

            // Reached only when the login did not succeed. ShowCaptcha is set only when the flag
            // is true.
            if (forceCaptch == true)
                ViewBag.ShowCaptcha = true;

            ViewBag.CurrentUser = null;
            return View(model);
        }

        // POST: /Account/LogOff

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> LogOff()
        {
            // Event logs for Web LogOff
            // start
            string ipAddress = string.Empty;
            string clientAgent = string.Empty;
            string userLogin = string.Empty;
            string userFirstName = string.Empty;
            string userLastName = string.Empty;
            int userId = 0;
            // Unlike in Login, a false LoginUser here returns before SignOut is reached, so no
            // logout event is written in that case.
            try
            {
                // check for database service first
                // to prevent fail on eventlogFactory
                if (!await LoginUser())
                    return UserNotAuthenticate();

                // -----------------------------------------------------------------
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
            }

            // eventlog - user logout from web client
            try
            {
                // save log to file if throughly  need
                SytarexLogging.MainLogErrorMessage(
                    string.Format("User {0} logged out from web.\nClient address: {1}\nClient Agent: {2}",
                    userLogin, ipAddress, clientAgent));
            }
            catch
            {
            }

            try
            {
                // add to eventlogs
                var paramsList = new System.Collections.Generic.Dictionary<string, object>();
                // Same keys as the login event, logged under the UserLogout code.
                paramsList.Add("ip", ipAddress);
                paramsList.Add("ca", clientAgent);
                paramsList.Add("un", userLogin);
                paramsList.Add("ufn", userFirstName);
                paramsList.Add("uln", userLastName);
                paramsList.Add("web", true);
                await EventLogFactory.AddEvent(
                        EventLogBL.CreateEventLog(EventTypeBL.EventCode.UserLogout,
                        (IccEntityType?)IccEntityType.User,
                        userId, DateTime.UtcNow, paramsList));
            }
            catch
            {
            }
            // -----------------------------------------------------------------
            // end

            System.Web.Security.FormsAuthentication.SignOut();
            // The caller gets JSON with error 0 after SignOut, not a redirect.
            return Json(new { error = 0 });
        }

        // POST: /Account/LoginAsAdmin

        [AllowAnonymous]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual ActionResult LoginAsAdmin(string username, string password, string returnUrl)
        {
            // A missing password becomes empty so the comparison below can lowercase it.
            if (password == null)
                password = string.Empty;

            // Credentials are checked against the values read by Settings.Read, not against the
            // user store. Both sides are lowercased and trimmed, so " Admin" matches "admin". A
            // null settings object or any mismatch returns quit = true with the login failed text.
            Settings settings = Settings.Read(Server);
            if (settings == null || //(quit)
                (settings.Login ?? string.Empty).ToLower().Trim() != username.ToLower().Trim() ||
                (settings.Password ?? string.Empty).ToLower().Trim() != password.ToLower().Trim())
            {
                return Json(new { quit = true, message = IccDictionary.UserLogin_LoginFailed });
            }

            // On a match, the ticket is built from the stored settings values rather than the
            // typed ones, and it is returned in message with quit = false.
            string token = AdminController.GetEncryptTicket(settings.Login ?? string.Empty, settings.Password ?? string.Empty);
            return Json(new { quit = false, message = token });
        }


        // POST: /Account/SendOTP

        [AllowAnonymous]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> SendOTP(string username, string password)
        {
            // A missing password becomes empty before it is passed to the service.
            if (password == null)
                password = string.Empty;

            string currentSiteLanguage = ElreLioUtils.SiteLanguage(Server);
            GlobalizationUtilities.SetCulture(currentSiteLanguage, false);
            ElreLioUtils.CurrentSiteLangauge = currentSiteLanguage;

            ViewBag.ErrorMessage = string.Empty;
            // ---------------------------------------
            UserSAL userSal = new UserSAL();
            // A returned Id of 0 means success; any other Id is read as a SendOtpResultCodes
            // value. On success, Name is formatted into the wait message.
            var lookupData = await userSal.SendOTP(username, password, string.Empty);

            if (lookupData == null)
            {
                // A null result is turned into the service error response whenever ServiceError
                // supplies one.
                var result = ServiceError(userSal);
                if (result != null) return result;
            }

            // if has error
            if (lookupData.Id != 0)
            {
                string res = string.Empty;
                // 2 and 8 have the same content (not exists or password is not correct)
                switch ((UserBL.SendOtpResultCodes)lookupData.Id)
                {
                    case UserBL.SendOtpResultCodes.WrongUserNameOrPassword:
                    case UserBL.SendOtpResultCodes.UserNotFound:
                        res = IccDictionary.UserLogin_LoginFailed;
                        break;
                    case UserBL.SendOtpResultCodes.AccountLocked:
                        res = IccDictionary.UserLogin_AccountLocked_NotUsedLongTime;
                        break;
                    default:
                        // Codes without a translated text are returned as the enum member name.
                        res = ((UserBL.SendOtpResultCodes)lookupData.Id).ToString();
                        break;
                }

                return Json(new { quit = true, message = res }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                // send OTP
                // check for Email
                string res = string.Empty;
                // A Name containing "@" selects the email wording, and any other Name uses the
                // general wording.
                if (lookupData.Name.Contains("@"))
                {
                    res = string.Format(IccDictionary.PleaseWaitForOtpMessageByEmail, lookupData.Name);
                }
                else
                {
                    res = string.Format(IccDictionary.PleaseWaitForOtpMessage, lookupData.Name);
                }

                return Json(new { quit = false, message = res }, JsonRequestBehavior.AllowGet);
            }
        }



        // GET: /Account/ChangePasswordSuccessfully
        [Authorize]
        [HttpGet]
        public async virtual Task<ActionResult> ChangePasswordSuccessfully()
        {
            // Reached by redirect after a successful change. The forced-change message is cleared
            // and the user is signed out, so the next protected request needs a new login.
            if (!await LoginUser())
                return UserNotAuthenticate();

            // User changed password
            Session.Remove("ForceChangePassword");

            // Logoff user after change password
            System.Web.Security.FormsAuthentication.SignOut();
            ViewBag.ErrorMessage = string.Empty;
            return View();
        }

        // GET: /Account/ChangePassword
        [Authorize]
        [HttpGet]
        public async virtual Task<ActionResult> ChangePassword()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // The message stored by POST Login for MustChangePassword is shown as a model error.
            // It stays in the session until the change succeeds or the login page is opened again.
            if (Session["ForceChangePassword"] is string)
            {
                ModelState.AddModelError("", Session["ForceChangePassword"] as string);
            }

            ViewBag.ErrorMessage = string.Empty;
            // Reads as login, a dot, then the names, for example "user1. First Last". Missing
            // names leave only the spaces.
            ViewBag.UserName = CurrentUser.User.Login + ". " + (CurrentUser.User.FirstName ?? string.Empty) + " " + (CurrentUser.User.LastName ?? string.Empty);
            return View();
        }

        // POST: /Account/ChangePassword

        [Authorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> ChangePassword(ChangePasswordModel model, string returnUrl)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            ViewBag.ErrorMessage = string.Empty;

            // Field validation comes first, and the retype check runs only on a valid model.
            if (ModelState.IsValid)
            {
                // The comparison is ordinal, so "Abc" and "abc" count as different.
                if (model.newPassword != model.retypePassword)
                {
                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_NewPasswordNotMatchRetyped));
                }
                else
                {
                    // Change password
                    string login = CurrentUser.User.Login;
                    UserSAL userService = new UserSAL();
                    // Use "false" as 4th parameter if we DO NOT validate the old password
                    if (await userService.ChangeUserPassword(login, model.currentPassword, model.newPassword, true))
                    {
                        return RedirectToAction("ChangePasswordSuccessfully", "Account");
                    }
                    else
                    {
                        // On failure, the service's LoginStatus and PasswordStatus give the
                        // reason. A wrong current password is reported instead of any policy
                        // problem.
                        if (userService.LoginStatus == LoginStatus.WrongPassword)
                            ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.ICC_Service_WrongPassword));
                        else
                        {
                            // The policy is loaded here only so the TooShort message can name the
                            // minimum length. With MinimumLength 8, the length text is formatted
                            // with 8.
                            var project = await new ProjectSAL().Get();
                            ProjectBL.SetProject(project);
                            var passwordPolicy = ProjectBL.GetPasswordPolicy(null);

                            // fix password policy if old security entities
                            ProjectBL.FixToMinimalPasswordPolicy(passwordPolicy);

                            var passwordStatus = userService.PasswordStatus;
                            switch (passwordStatus)
                            {
                                case PasswordStatuses.Age:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_AgeProblem));
                                    break;
                                case PasswordStatuses.History:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_HistoryProblem));
                                    break;
                                case PasswordStatuses.TooShort:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(string.Format(IccDictionary.UserChangePassword_LengthProblem, passwordPolicy.MinimumLength)));
                                    break;
                                case PasswordStatuses.Digits:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_DigitsProblem));
                                    break;
                                case PasswordStatuses.SpecialChars:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_SpecialCharsProblem));
                                    break;
                                case PasswordStatuses.Uppercase:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_UppercaseProblem));
                                    break;
                                case PasswordStatuses.Lowercase:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.UserChangePassword_LowercaseProblem));
                                    break;
                                case PasswordStatuses.MinimalPasswordPolicy:
                                    ModelState.AddModelError("", Utilities.GetFormattedText(IccDictionary.PasswordStrengh_MinimalPasswordPolicy));
                                    break;

                                case PasswordStatuses.OK:
                                default:
                                    // OK or any unlisted status can still arrive after a failed
                                    // change, so the raw status name is shown.
                                    ModelState.AddModelError("", "Unknown problem: " + userService.PasswordStatus);
                                    break;
                            }
                        }
                    }
                }
            }

            // Set again because the form is redisplayed here, in the same format as the GET
            // action.
            ViewBag.UserName = CurrentUser.User.Login + ". " + (CurrentUser.User.FirstName ?? string.Empty) + " " + (CurrentUser.User.LastName ?? string.Empty);
            // If we got this far, something failed, redisplay form
            return View(model);
        }



    }
}
