/*
 * Builds the application's IIdentity from a login attempt and round-trips it through JSON.
 * GetCustomIdentity calls the user service login and copies its login and password statuses. The
 * JSON form written into the authentication ticket keeps only IsAuthenticated and Name, so
 * FromJson rebuilds an identity whose other members keep their defaults.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading.Tasks;

namespace SeldeLia.AppLogic
{
    public class CustomIdentity : IIdentity
    {
        /// <summary>
        /// Returns null only when an exception is thrown. Otherwise it returns an identity whose
        /// IsAuthenticated is true only if a user came back and the login status is OK.
        /// </summary>
        public static async Task<CustomIdentity> GetCustomIdentity(string userName, string password, string secondCode)
        {
            CustomIdentity user = new CustomIdentity();
            var userService = new UserSAL();
            try
            {
                //These properties will set by Login function of userService
                User u=await userService.Login(userName, password,secondCode,LoginBy.Username);
                // Statuses are copied before the null check so callers can read why a login failed
                // even when no user is returned.
                user.LoginStatus = userService.LoginStatus;
                user.PasswordStatus = userService.PasswordStatus;
                if (u != null)
                {
                    if (user.LoginStatus == LoginStatus.OK)
                        user.IsAuthenticated = true;
                    user.Name = userName;
                    user.UserId = u.Id;
                }
                else
                {
                    // When the second code was wrong, the name is still recorded if the user
                    // exists, leaving IsAuthenticated false.
                    if (userService.LoginStatus == LoginStatus.InvalidSecondCodeEntered)
                    {
                        var u1 = await userService.Get(userName);
                        if (u1 != null)
                        {
                            user.IsAuthenticated = false;
                            user.Name = userName;
                        }
                        
                    }
                    
                }

                return user;
            }
            catch
            {
            }
            return null;
        }

        private CustomIdentity()
        {

        }

        #region Implementation of IIdentity

        public string AuthenticationType
        {
            get { return "Custom"; }
        }

        public bool IsAuthenticated { get; private set; }

        public string Name { get; private set; }

        private List<Role> Roles { get; set; }

        private List<Domain> Domains { get; set; }
        public SYTAREX.Service.Interfaces.LoginStatus LoginStatus { get; set; }
        public SYTAREX.Service.Interfaces.PasswordStatuses PasswordStatus { get; set; }

        public bool ShowCaptcha { get; set; }

        #endregion

        #region Implementation of IPrinciple

        /// <summary>
        /// Throws for a null or empty role and returns true for any other.
        /// </summary>
        public bool IsInRole(string role)
        {
            if (string.IsNullOrEmpty(role))
            {
                throw new ArgumentException("Role is null");
            }
            return true;
        }
        #endregion

        #region Custom
        public string ToJson()
        {
            return JsonConvert.SerializeObject(new IdentityRepresentation()
            {
                IsAuthenticated = IsAuthenticated, 
                Name = Name,
            });
        }

        /// <summary>
        /// Expects JSON shaped like IdentityRepresentation, as written by ToJson; UserId,
        /// LoginStatus and PasswordStatus are not restored.
        /// </summary>
        public static IIdentity FromJson(string cookieString)
        {
            var representation = JsonConvert.DeserializeObject<IdentityRepresentation>(cookieString);

            return new CustomIdentity()
            {
                IsAuthenticated = representation.IsAuthenticated,
                Name = representation.Name,
            };
        }

        public int UserId { get; set; }
        #endregion
    }
}
