/*
 * Wraps the user service for callers. Each public method gets an IUserService from ServiceHelper,
 * fills a fresh UserRequest, runs the matching service call through the inherited ExecuteAsync,
 * passes the response to Uncompress and then reads typed fields from it. Uncompress turns the
 * ZipData dictionary of a response into its typed lists, so every result check comes after that
 * call. Most failures reach callers as null, false, 0, an empty string or a fallback LookupData.
 * GetUsers also fills lookup properties, and Login and LoginByCellPhone reset and refill User and
 * its authorities, so an instance holds the state of its latest call.
 */
using SYTAREX.Common;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Instance state is plain settable properties written by the methods below with no locking.
    /// Concurrent calls on one instance can therefore overwrite each other's results.
    /// </summary>
    public class UserSAL : CommonSAL<IUserService>
    {
        /// <summary>
        /// The four User* properties hold the session set by Login or LoginByCellPhone.
        /// GetUserAuthorities replaces the three lists, and each login attempt resets them first,
        /// so a failed attempt keeps no earlier user's data.
        /// </summary>
        public List<SYTAREX.Domain.Role> UserRoles { get; set; }
        public List<SYTAREX.Domain.Domain> UserDomains { get; set; }
        public List<SYTAREX.Service.Interfaces.DataEntities.WDWaterAssocLookupData> UserWDWaterAssocs { get; set; }
        public SYTAREX.Domain.User User { get; set; }
        /// <summary>
        /// Roles, Domains, EventGroups and EventTypes are written only by GetUsers(bool, ...), and
        /// only when its response carries a user list; otherwise they keep their earlier values.
        /// </summary>
        public List<LookupData> Roles { get; set; }
        public List<LookupData> Domains { get; set; }
        public List<LookupData> EventGroups { get; set; }
        public List<SYTAREX.Service.Interfaces.DataEntities.EventTypeLookupData> EventTypes { get; set; }
        /// <summary>
        /// LoginStatus and PasswordStatus are integer codes from the response cast to enums. They
        /// are set by Login and by the login-based ChangeUserPassword; the user-id overload leaves
        /// them unchanged.
        /// </summary>
        public SYTAREX.Service.Interfaces.LoginStatus LoginStatus { get; set; }
        public PasswordStatuses PasswordStatus { get; set; }

        public async Task<List<SYTAREX.Domain.User>> GetUsers(
            List<int> filters = null,
            List<int> sortFields = null)
        {
            // Delegates with includeLookups set to false; the filter and sort lists pass through
            // unchanged, null included.
            return await this.GetUsers(false, filters, sortFields);
        }

        public async Task<List<SYTAREX.Domain.User>> GetUsers(
            bool includeLookups,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.Filters = filters;
            request.SortFields = sortFields;
            request.IncludeLookupData = includeLookups;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
                {
                    return s.GetData(request);
                });

            Uncompress(response);

            if (response == null || response.Users == null)
                return null;

            // These are copied straight from the response, so a response without lookup lists sets
            // them to null.
            Roles = response.Roles;
            Domains = response.Domains;

            EventGroups = response.EventGroups;
            EventTypes = response.EventTypes;

            return response.Users;
        }

        public async Task<LookupData> SendOTP(string userName, string password, string androidHashKey)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            // The request reuses generic fields: SelectLogin carries the user name, NewPassword
            // the password and SecondCode the hash key.
            request.SelectLogin = userName;
            request.NewPassword = password;
            request.SecondCode = androidHashKey;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.SendOTP(request);
            });

            Uncompress(response);


            // Anything but exactly one lookup entry yields a fallback LookupData. Its Id is -1
            // when there is no response, otherwise the response's LoginStatus code, and its Name
            // is the inherited ErrorMessage or an empty string. For example, a response with
            // LoginStatus 3 and an empty list gives Id 3.
            if (response?.LookupDataList == null || response.LookupDataList.Count != 1)
                return new LookupData
                {
                    Id = (response == null ? -1 : response.LoginStatus),
                    Name = (ErrorMessage == null ? string.Empty : ErrorMessage)
                };

            return response.LookupDataList[0];
        }

        public async Task<LookupData> GetPersonalKey(string userName, string password, string otp)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.SelectLogin = userName;
            request.NewPassword = password;
            // The one-time code travels in OldPassword and the password in NewPassword; a result
            // other than one entry falls back as in SendOTP.
            request.OldPassword = otp;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetPersonalKey(request);
            });

            Uncompress(response);

            if (response?.LookupDataList == null || response.LookupDataList.Count != 1)
                return new LookupData
                {
                    Id = (response == null ? -1 : response.LoginStatus),
                    Name = (ErrorMessage == null ? string.Empty : ErrorMessage)
                };

            return response.LookupDataList[0];
        }

        public async Task<SYTAREX.Domain.User> Get(int userId)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.SelectById = userId;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
                {
                    return s.GetData(request);
                });

            Uncompress(response);

            // Only an exact single match counts: zero users or several users for the id both
            // return null.
            if (response == null || response.Users == null || response.Users.Count != 1)
                return null;

            return response.Users[0];
        }

        public async Task<List<SYTAREX.Domain.User>> Get(List<int> ids)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.SelectByIds = ids;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetData(request);
            });

            Uncompress(response);

            // Returns the list exactly as the service sends it, so it may be empty or shorter than
            // ids; null means no response or no user list.
            if (response == null || response.Users == null)
                return null;

            return response.Users;
        }

        public async Task<SYTAREX.Domain.User> Get(string login)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.SelectLogin = login;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetData(request);
            });

            Uncompress(response);

            // As with the id lookup, a login that matches no user or several users returns null.
            if (response == null || response.Users == null || response.Users.Count != 1)
                return null;

            return response.Users[0];
        }

        public async Task<List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList>> GetValidationList()
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            // JustValidationList marks this GetData call. The result is read from ValidationList,
            // and null comes back when the response lacks it.
            request.JustValidationList = true;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetData(request);
            });

            Uncompress(response);

            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        public async Task<bool> ChangeUserPassword(
            int userId,
            string oldPassword,
            string newPassword,
            bool forceChangePassword)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();

            // Identifies the user by id. Unlike the login overload below, no status codes are
            // recorded on the instance and ZipData is not set on the request.
            request.UserId = userId;
            request.OldPassword = oldPassword;
            request.NewPassword = newPassword;
            request.ForceChangePassword = forceChangePassword;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.ChangePassword(request);
            });

            Uncompress(response);
            // A missing response counts as failure and returns false.
            if (response == null)
                return false;

            return response.Done;
        }

        public async Task<bool> ChangeUserPassword(
            string login,
            string oldPassword,
            string newPassword,
            bool forceChangePassword)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();

            request.SelectLogin = login;
            request.OldPassword = oldPassword;
            request.NewPassword = newPassword;
            request.ForceChangePassword = forceChangePassword;

            var response = await ExecuteAsync<UserResponse>(service, s =>
                    {
                        return s.ChangePassword(request);
                    });

            Uncompress(response);

            if (response == null)
                return false;

            // The statuses are stored before Done is returned, so after a false result the caller
            // can still read the codes the service gave.
            this.PasswordStatus = (PasswordStatuses)response.PasswordStatus;
            this.LoginStatus = (LoginStatus)response.LoginStatus;

            return response.Done;
        }

        public async Task<int> ResetUserPassword(int userId)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            request.UserId = userId;

            var response = await ExecuteAsync<UserResponse>(service, s =>
                    {
                        return s.ResetPassword(request);
                    });

            Uncompress(response);

            // The generated password is returned only when Done is set. A missing response or a
            // call that was not done both give 0.
            if (response != null && response.Done)
                return response.AutoPassword;

            return 0;
        }

        public async Task<SYTAREX.Domain.User> Save(SYTAREX.Domain.User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            // The single user is sent as a one-element DataList to Update. The response must hold
            // exactly one user, otherwise null is returned.
            request.DataList = new List<SYTAREX.Domain.User>() { user };

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.Update(request);
            });

            Uncompress(response);

            if (response == null || response.Users == null || response.Users.Count != 1)
                return null;

            return response.Users[0];
        }

        public async Task<List<SYTAREX.Domain.User>> Save(List<SYTAREX.Domain.User> users)
        {
            // A null list throws before any service call; an empty list is still sent to Update as
            // is.
            if (users == null)
                throw new ArgumentNullException("users");

            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            request.DataList = users;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.Update(request);
            });

            Uncompress(response);

            if (response == null || response.Users == null)
                return null;

            return response.Users;
        }

        public async Task<List<LookupData>> GetLookup()
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            // JustLookup marks the call. The result comes from LookupDataList, which Uncompress
            // fills from ZipData key 5.
            request.JustLookup = true;
            request.ZipData = true;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetData(request);
            });

            Uncompress(response);
            
            if(response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        public async Task<List<LookupData>> GetLookupByWaterAssoc(int waterAssocId)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            request.JustLookup = true;
            request.ZipData = true;
            // Same as GetLookup, with SelectByWDWaterAssocId added to narrow the request.
            request.SelectByWDWaterAssocId = waterAssocId;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetData(request);
            });

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        public async Task<List<bool>> CheckUserAccess(List<SYTAREX.Service.DispatchUserEntitySubsrciberData> userEntities)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            // The entity list goes to the service without checks, null included. The answer is the
            // bool list in UserAccess (ZipData key 8), or null when it is missing.
            request.UserEntities = userEntities;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.CheckUserAccess(request);
            });

            Uncompress(response);

            if (response == null || response.UserAccess == null)
                return null;

            return response.UserAccess;
        }

        public async Task GetUserAuthorities(SYTAREX.Domain.User user)
        {
            // The lists are cleared first, so an exception in a later await leaves nulls instead
            // of the previous user's lists. A null user throws a NullReferenceException at the
            // Supervisor check.
            this.UserDomains = null;
            this.UserRoles = null;
            this.UserWDWaterAssocs = null;

            // Supervisors get the domains from DomainSAL.GetDomains(false) and empty role and
            // water association lists. Their UserRoleDomains are not read.
            if (user.Supervisor)
            {
                this.UserDomains = await new DomainSAL().GetDomains(false);

                this.UserRoles = new List<SYTAREX.Domain.Role>() ;
                this.UserWDWaterAssocs = new List<SYTAREX.Service.Interfaces.DataEntities.WDWaterAssocLookupData>();
            }
            else
            {
                List<int> domainIdList = new List<int>();
                List<int> rolesIdList = new List<int>();

                // Each UserRoleDomain adds its domain id and its role id, and duplicates are kept.
                // For example, entries (domain 3, role 7) and (domain 3, role 8) give domain ids
                // [3, 3] and role ids [7, 8]. A null UserRoleDomains throws here.
                foreach (SYTAREX.Domain.UserRoleDomain urd in user.UserRoleDomains)
                {
                    domainIdList.Add(urd.Domain);
                    rolesIdList.Add(urd.Role);
                }

                // The three loads run one after another, each awaited before the next starts.
                this.UserDomains = await new DomainSAL().Get(domainIdList);
                this.UserRoles = await new RoleSAL().Get(rolesIdList);
                this.UserWDWaterAssocs = await new WDWaterAssocSAL().GetLookup(user);
            }
        }

        public async Task<string> GetTabsLayout(int userId)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.SelectById = userId;

            var response = await ExecuteAsync<UserResponse>(service, s =>
                {
                    return s.GetTabsLayout(request);
                });

            Uncompress(response);

            // The layout is the Description of the single lookup entry. No entry, several entries
            // or no response all yield an empty string, never null.
            if (response == null || response.LookupDataList == null || response.LookupDataList.Count != 1)
                return string.Empty;

            return response.LookupDataList[0].Description;
        }

        public async Task<bool> SaveTabsLayout(int userId, string tabsLayoutSerialized)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            request.SelectById = userId;
            // SelectLogin carries the serialized layout rather than a login, and SelectById
            // carries the user id.
            request.SelectLogin = tabsLayoutSerialized;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.SaveTabsLayout(request);
            });

            Uncompress(response);

            if(response == null)
                return false;

            return response.Done;
        }

        bool CanUserLogin(SYTAREX.Domain.User user, LoginBy loginBy)
        {
            // A null or inactive user fails on every channel. Supervisors pass on Active alone.
            // Other users also need the flag for their channel: CanLogin for Web and CompleteWeb,
            // SMSRemoteAccess for SMS and RemoteControl for Tablet. Any other LoginBy value passes
            // on Active alone.
            if (user == null || !user.Active)
                return false;

            if (!user.Supervisor)
            { 
                if (loginBy == LoginBy.Web || loginBy == LoginBy.CompleteWeb)
                {
                    if (!user.CanLogin)
                    {
                        user = null;
                        return false;
                    }
                }
                else if (loginBy == LoginBy.SMS)
                {
                    if (!user.SMSRemoteAccess)
                    {
                        user = null;
                        return false;
                    }
                }
                else if (loginBy == LoginBy.Tablet)
                {
                    if (!user.RemoteControl)
                    {
                        user = null;
                        return false;
                    }
                }
            }

            return true;
        }

        public async Task<bool> LoginByCellPhone(string cellPhone, int countryCode, LoginBy loginBy)
        {
            // State is reset before any check, so an early false leaves User null, empty role and
            // water association lists, and UserDomains null.
            this.UserDomains = null;
            this.UserRoles = new List<SYTAREX.Domain.Role>();
            this.UserWDWaterAssocs = new List<SYTAREX.Service.Interfaces.DataEntities.WDWaterAssocLookupData>();
            this.User = null;

            // A null or empty number returns false without calling the service.
            if (string.IsNullOrEmpty(cellPhone))
                return false;

            this.User = await GetByCellPhone(cellPhone, countryCode);

            // User was already set by the lookup, so it is cleared again when the channel check
            // fails; GetUserAuthorities runs only for an accepted user.
            if (!CanUserLogin(this.User, loginBy))
            {
                this.User = null;
                return false;
            }

            await GetUserAuthorities(this.User);

            return true;
        }

        public SYTAREX.Domain.User LoginSync(
            string login,
            string password,
            string secondAuthCode,
            LoginBy loginBy)
        {
            SYTAREX.Domain.User user = null;

            // Runs the async Login on a thread-pool task and blocks until it ends. Because the
            // task has no caller synchronization context, Login's awaits do not need the blocked
            // thread to resume. An exception from Login surfaces from Wait as an
            // AggregateException.
            Task.Run(async () =>
            {
                user = await this.Login(login, password, secondAuthCode, loginBy);
            }).Wait();

            return user;
        }

        public async Task<SYTAREX.Domain.User> Login(
            string login,
            string password,
            string secondCode,
            LoginBy loginBy)
        {
            // Session state is reset first. UserRoles and UserWDWaterAssocs become empty lists,
            // while UserDomains stays null until authorities load.
            this.UserDomains = null;
            this.UserRoles = new List<SYTAREX.Domain.Role>();
            this.UserWDWaterAssocs = new List<SYTAREX.Service.Interfaces.DataEntities.WDWaterAssocLookupData>();
            this.User = null;

            // An empty login returns null with no service call and leaves LoginStatus as it was
            // after any earlier call.
            if (string.IsNullOrEmpty(login))
                return null;

            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            request.SelectLogin = login;
            request.NewPassword = password;
            request.LoginBy = loginBy;
            request.SecondCode = secondCode;
            
            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.Login(request);
            });

            if (response == null)
                return null;

            Uncompress(response);
            // LoginStatus is recorded even when no user follows, so callers can read the service's
            // code after a null result.
            this.LoginStatus = (LoginStatus)response.LoginStatus;

            if (response == null || response.Users == null || response.Users.Count != 1)
                return null;

            // The user is published in User before its authorities load, so an exception in
            // GetUserAuthorities leaves User set with partial authority lists.
            this.User = response.Users[0];

            await GetUserAuthorities(this.User);

            return this.User;
        }

        public async Task<bool> CreateDefaultPassword(string code)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            // The code travels in OldPassword.
            request.OldPassword = code;
            
            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.CreateDefaultPassword(request);
            });

            Uncompress(response);

            // Any non-null response counts as success; Done is not read here.
            if (response == null)
                return false;

            return true;
        }

        public async Task<SYTAREX.Domain.User> GetByCellPhone(string cellPhone, int countryCode)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();
            UserRequest request = new UserRequest();
            // The phone number travels in SelectLogin and the country code in SelectById; exactly
            // one matching user is required below.
            request.SelectLogin = cellPhone;
            request.SelectById = countryCode;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.GetByCellPhone(request);
            });

            Uncompress(response);

            if (response == null || response.Users == null || response.Users.Count != 1)
                return null;

            return response.Users[0];
        }

        internal static void Uncompress(UserResponse response)
        {
            // A null response or null ZipData leaves the response unchanged. Otherwise each key
            // selects the property its value is deserialized into; for example, key 9 fills Users
            // and key 5 fills LookupDataList. Properties whose key is absent keep whatever the
            // response already held.
            if (response == null || response.ZipData == null)
                return;

            foreach (int code in response.ZipData.Keys)
            {
                switch (code)
                {
                    case 0:
                        response.Domains = Utilities.Deserialize<List<LookupData>>(response.ZipData[code]);
                        break;
                    case 1:
                        response.EventGroups =
                        Utilities.Deserialize<List<LookupData>>(response.ZipData[code]);
                        break;
                    case 2:
                        response.EventTypes =
                        Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.EventTypeLookupData>>(response.ZipData[code]);
                        break;
                    case 3:
                        response.FieldList =
                        Utilities.Deserialize<List<IntValidationList>>(response.ZipData[code]);
                        break;
                    case 4:
                        response.GroupsHeaders =
                        Utilities.Deserialize<List<SYTAREX.Service.Interfaces.GroupHeader>>(response.ZipData[code]);
                        break;
                    case 5:
                        response.LookupDataList =
                        Utilities.Deserialize<List<LookupData>>(response.ZipData[code]);
                        break;
                    case 6:
                        response.Roles = Utilities.Deserialize<List<LookupData>>(response.ZipData[code]);
                        break;
                    case 7:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[code]);
                        break;
                    case 8:
                        response.UserAccess = Utilities.Deserialize<List<bool>>(response.ZipData[code]);
                        break;
                    case 9:
                        response.Users = Utilities.Deserialize<List<SYTAREX.Domain.User>>(response.ZipData[code]);
                        break;
                    case 10:
                        response.ValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList>>(response.ZipData[code]);
                        break;
                     // Unknown keys are skipped. The continue here only moves to the next key,
                     // just as break would.
                     default:
                        continue;
               }
            }
        }

        public async Task CheckTwoFactorData(int id)
        {
            IUserService service = ServiceHelper.GetService<IUserService>();

            UserRequest request = new UserRequest();
            // The id goes in SelectById. The response is deserialized and then dropped, so nothing
            // from it is returned or stored on the instance.
            request.SelectById = id;

            var response = await ExecuteAsync<UserResponse>(service, s =>
            {
                return s.CheckTwoFactorCodeData(request);
            });

            Uncompress(response);
        }
    }
}
