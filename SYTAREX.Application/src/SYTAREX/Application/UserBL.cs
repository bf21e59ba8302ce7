/*
 * Holds the logged-in user's session in static fields and answers login, password and permission
 * questions about it. Login hashes the given password with MD5 and compares it to the stored hash.
 * If they match, SetActiveUser fills the current user, language, and id-keyed dictionaries of the
 * user's domains, roles and water associations. The parameterless authority methods and the
 * CanView menu checks read those fields. Authority is found by walking the user's role-domain
 * pairs: each role gives an access level for one authority, and each domain's items spread that
 * level to entities, field units and owners, keeping the highest level for each id. The class also
 * builds login and logout event logs and stores the password status as JSON.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.Behaviours;

namespace SYTAREX.Application
{
    public class UserBL
    {
        // When log in ,save user's info as currUser instance

        public static User CurrUser = null;
        /// <summary>
        /// Keyed by domain id; the authority methods look up each UserRoleDomain.Domain here and
        /// throw KeyNotFoundException if it is absent.
        /// </summary>
        public static Dictionary<int, Domain.Domain> CurrUserDomainsDic = null;
        public static Dictionary<int, Role> CurrUserRolesDic = null;

        /// <summary>
        /// Built with ToDictionary, which throws on duplicate Ids; a null list leaves whatever
        /// value was already here.
        /// </summary>
        public static Dictionary<int, WDWaterAssocLookupData> CurrUserWDWaterAssocDic = null;
        /// <summary>
        /// Filled from user.Password by SetActiveUser, so it holds the stored hash string.
        /// </summary>
        public static string cryptPassword = string.Empty;//CurrUser.Password has now the passwords in MD5 encrypted
        /// <summary>
        /// Starts as the current culture name, for example en-US, and is replaced by user.Language
        /// on login.
        /// </summary>
        public static string CurrLanguage = System.Globalization.CultureInfo.CurrentCulture.Name;

        /// <summary>
        /// User columns updated by the client (simple columns only)
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// Values are explicit and not contiguous, so a member's number is not its position in
            /// the list.
            /// </summary>
            None = 0,
            Login = 1,
            Active = 2,
            CanLogin = 3,
            CellPhone = 4,
            EMail = 5,
            Fax = 6,
            FirstName = 7,
            LastName = 8,
            Phone = 11,
            Supervisor = 12,
            UserId = 13,
            Language = 14,
            RolesDomainsList = 15,
            Public = 16,
            Email2SMS = 17,
            Email2SmsHeader = 18,
            SMSRemoteAccess = 20,
            SMSRecieveEvents = 21,
            EmailRecieveEvents = 22,
            OPCAccess = 23,
            SMSEventsDomainsList = 24,
            EmailEventsDomainsList = 25,
            RemoteControl = 26,
            WebApiAccess = 27,
            OpenMapDefaults = 28,
            Latitude = 30,
            Longitude = 31,
            Zoom = 32,
            MaximumTimeForManualOpen = 33,
            CanOpenValveForever = 34,
            MaxDayAlarmLevel = 51,
            MaxWeekAlarmLevel = 52,
            MaxMonthAlarmLevel = 53,
            MaxYearAlarmLevel = 54,
            MinDayAlarmLevel = 55,
            MinWeekAlarmLevel = 56,
            MinMonthAlarmLevel = 57,
            MinYearAlarmLevel = 58,
        }

        public static string[] RuntimeProperties = new string[] { };

        public static void SetUser(Domain.User user)
        {
            UserBL.CurrUser = user;
        }

        public static int CurrentUserId
        {
            get
            {
                if (CurrUser == null)
                {
                    return 0;
                }
                return CurrUser.Id;
            }
        }

        /// <summary>
        /// Appends a fixed suffix before hashing and uses Encoding.Default, so the result depends
        /// on the platform's default encoding for non-ASCII input. BitConverter.ToString renders
        /// the 16 hash bytes as hyphen-separated hex pairs (47 characters), which is the form
        /// compared in CheckUserPassword.
        /// </summary>
        public static string Encrypt(string pswd)
        {
            var md5 = new MD5CryptoServiceProvider();
            var valueToEncrypt = pswd + "a!b!c@";
            var encodedBytes = Encoding.Default.GetBytes(valueToEncrypt);
            return BitConverter.ToString(md5.ComputeHash(encodedBytes)).ToUpper();
        }

        /// <summary>
        /// Builds the login event stamped with the current UTC time and attaches the user's id,
        /// login and full name; the log is returned, not stored here. The user must not be null.
        /// </summary>
        public static EventLog LogEvent_UserLogin(User user)
        {
            var valuesDic = EventLogBL.FillEventUser(user, null);

            var eventLog = EventLogBL.CreateEventLog(EventTypeBL.EventCode.UserLogin, IccEntityType.User, user.Id, DateTime.UtcNow, valuesDic);
            eventLog.AddElementInfo(user.Id, IccEntityType.User, user.Login, GetFullName(user));
            return eventLog;
        }
        public class UserInfoForWebApp
        {
            public string SN { get; set; }
            public string S { get; set; }
            public string SA { get; set; }
            public int P { get; set; }
            public string PT { get; set; }
            public string U { get; set; }
            public string PD { get; set; }
        }

        /// <summary>
        /// Trims each part and then the joined result, so FirstName " Ann " with a null LastName
        /// gives "Ann", and a null user gives an empty string.
        /// </summary>
        public static string GetFullName(User user)
        {
            if (user == null)
            {
                return string.Empty;
            }
            var fName = (user.FirstName ?? string.Empty).Trim();
            var lName = (user.LastName ?? string.Empty).Trim();
            return (fName + " " + lName).Trim();
        }

        public static EventLog LogEvent_UserLogout(User user)
        {
            var valuesDic = EventLogBL.FillEventUser(user, null);

            var eventLog = EventLogBL.CreateEventLog(EventTypeBL.EventCode.UserLogout, IccEntityType.User, user.Id, DateTime.UtcNow, valuesDic);
            eventLog.AddElementInfo(user.Id, IccEntityType.User, user.Login, GetFullName(user));
            return eventLog;
        }

        /// <summary>
        ///  Return true when the password is correct
        /// </summary>
        public static bool CheckUserPassword(User user, string password)
        {
            if (user == null) return false;
            // The comparison ignores case and surrounding spaces on both sides, and a null
            // password is hashed as an empty string.
            if ((user.Password ?? string.Empty).ToLower().Trim() == Encrypt(password ?? string.Empty).Trim().ToLower()) return true;
            return false;
        }

        /// <summary>
        /// Set active user's info as currUser instance
        /// </summary>
        public static void SetActiveUser(User user, List<Domain.Domain> domainsList, List<Role> rolesList, List<WDWaterAssocLookupData> assocList)
        {
            // The user must not be null. Its id is pushed to UserMessageInspector.UserId before
            // the dictionaries are rebuilt.
            CurrUser = user;
            UserMessageInspector.UserId = CurrUser.Id;
            cryptPassword = user.Password;
            CurrLanguage = user.Language;
            CurrUserDomainsDic = CommonUtility.List2Dic<Domain.Domain>(domainsList);
            CurrUserRolesDic = CommonUtility.List2Dic<Role>(rolesList);
            if (assocList != null)
            {
                // Rebuilt only when a list is given, otherwise the previous dictionary stays.
                UserBL.CurrUserWDWaterAssocDic = (from x in assocList
                                                 select x).ToDictionary(x => x.Id, x => x);
            }
        }

        /// <summary>
        /// Check User Password
        /// </summary>
        public static bool Login(User user, string password, List<Domain.Domain> domainsList, List<Role> rolesList, List<WDWaterAssocLookupData> assocList)
        {
            // A wrong password returns false before any session field changes.
            if (!CheckUserPassword(user, password)) return false;

            SetActiveUser(user, domainsList, rolesList, assocList);

            return true;
        }

        /// <summary>
        /// Get user authority
        /// </summary>
        public static int GetUserAuthority(Role.Authorities roleAuthority, int fieldUnit, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId)
        {
            // Uses the static session fields, so it returns None until a user is set.
            return UserBL.GetUserAuthority(UserBL.CurrUser, UserBL.CurrUserRolesDic, UserBL.CurrUserDomainsDic,
                                   roleAuthority, fieldUnit, ownerId, ownerType, entityType, entityId);
        }

        public static bool IsUserAuthorizeClearAlarm(int fieldUnit, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId)
        {
            return UserBL.IsUserAuthorizeClearAlarm(UserBL.CurrUser, UserBL.CurrUserRolesDic, UserBL.CurrUserDomainsDic,
                                   fieldUnit, ownerId, ownerType, entityType, entityId);
        }

        /// <summary>
        /// Get user authority
        /// </summary>
        public static int GetUserAuthority(User currentUser, Dictionary<int, Role> userRolesDic, Dictionary<int, Domain.Domain> userDomainsDic,
            Role.Authorities roleAuthority, int fieldUnit, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId)
        {
            // Three maps from entity id to best access: items of entityType, field-unit items, and
            // items of ownerType.
            var entityId2access = new Dictionary<int, byte>();
            var fu2access = new Dictionary<int, byte>();
            var owner2access = new Dictionary<int, byte>();

            if (currentUser == null)
            {
                return (int)Role.AccessType.None;
            }

            if (currentUser.Supervisor == true)
            {
                return (int)Role.AccessType.EditAll;
            }

            foreach (var urd in currentUser.UserRoleDomains)
            {
                if (!userRolesDic.ContainsKey(urd.Role)) continue;

                var access = (byte)GetRoleAccess(userRolesDic[urd.Role], roleAuthority);
                // Roles that grant nothing for this authority add no entries, so they cannot lower
                // a level set by another role.
                if (access <= (int)Role.AccessType.None) continue;


                foreach (var di in userDomainsDic[urd.Domain].DomainItems)
                {
                    if (di.EntityType == (byte)entityType)
                    {
                        if (!entityId2access.ContainsKey(di.EntityId))
                        {
                            entityId2access.Add(di.EntityId, access);
                        }
                        else
                        {
                            entityId2access[di.EntityId] = Math.Max(access, entityId2access[di.EntityId]);
                        }
                    }

                    // A fieldUnit of 0 or less turns off field-unit matching entirely.
                    if ((fieldUnit > 0) && (di.EntityType == (int)IccEntityType.FieldUnit))
                    {
                        if (!fu2access.ContainsKey(di.EntityId))
                        {
                            fu2access.Add(di.EntityId, access);
                        }
                        else
                        {
                            fu2access[di.EntityId] = Math.Max(access, fu2access[di.EntityId]);
                        }
                    }

                    if (di.EntityType == (int)ownerType)
                    {
                        if (!owner2access.ContainsKey(di.EntityId))
                        {
                            owner2access.Add(di.EntityId, access);
                        }
                        else
                        {
                            owner2access[di.EntityId] = Math.Max(access, owner2access[di.EntityId]);
                        }
                    }
                }
            }

            var r0 = (byte)Role.AccessType.None;
            if (entityId2access.ContainsKey(entityId))
            {
                r0 = entityId2access[entityId];
            }

            var r1 = (byte)Role.AccessType.None;
            if ((fieldUnit > 0) && fu2access.ContainsKey(fieldUnit))
            {
                r1 = fu2access[fieldUnit];
            }

            var r3 = (byte)Role.AccessType.None;
            if (owner2access.ContainsKey(ownerId))
            {
                r3 = owner2access[ownerId];
            }


            // Uses the literal thresholds 10, 5 and 1. Example: one role gives 5 through a domain
            // holding field unit 7 and another gives 1 on the entity itself; then r0 = 1, r1 = 5,
            // the maximum is 5, and the result is Operate.
            if (Math.Max(Math.Max(r0, r1), r3) >= 10)
            {
                return (int)Role.AccessType.EditAll;
            }
            else if (Math.Max(Math.Max(r0, r1), r3) >= 5)
            {
                return (int)Role.AccessType.Operate;
            }
            else if (Math.Max(Math.Max(r0, r1), r3) >= 1)
            {
                return (int)Role.AccessType.ViewOnly;
            }
            else
            {
                return (int)Role.AccessType.None;
            }
        }

        /// <summary>
        /// Returns true at the first domain item that matches the entity, the field unit (only when
        /// fieldUnit is positive) or the owner, looking only at role-domain pairs whose role is
        /// known and has ClearAlarm set. Supervisors always pass and a null user never does.
        /// </summary>
        public static bool IsUserAuthorizeClearAlarm(User currentUser, Dictionary<int, Role> userRolesDic, Dictionary<int, Domain.Domain> userDomainsDic,
            int fieldUnit, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId)
        {
            if (currentUser == null)
            {
                return false;
            }

            if (currentUser.Supervisor == true)
            {
                return true;
            }

            foreach (var urd in currentUser.UserRoleDomains)
            {
                if (!userRolesDic.ContainsKey(urd.Role)) continue;
                var role = userRolesDic[urd.Role];

                if (!role.ClearAlarm) continue;

                foreach (var di in userDomainsDic[urd.Domain].DomainItems)
                {
                    if (di.EntityType == (byte)entityType && di.EntityId == entityId)
                    {
                        return true;
                    }

                    if ((fieldUnit > 0) && (di.EntityId == fieldUnit) && (di.EntityType == (int)IccEntityType.FieldUnit))
                    {
                        return true;
                    }

                    if (di.EntityType == (int)ownerType && di.EntityId == ownerId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        ///  Get IO user authotity
        /// </summary>
        public static int GetUserIOAuthority(Role.Authorities roleAuthority, int fieldUnit, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId)
        {
            // Uses the static session fields, like the general authority wrapper.
            return UserBL.GetUserIOAuthority(UserBL.CurrUser, UserBL.CurrUserRolesDic, UserBL.CurrUserDomainsDic,
                                        roleAuthority, fieldUnit, ownerId, ownerType, entityType, entityId);
        }

        public static int GetUserIOAuthority(User currentUser, Dictionary<int, Role> userRolesDic, Dictionary<int, Domain.Domain> userDomainsDic,
            Role.Authorities roleAuthority, int fieldUnit, int ownerId, IccEntityType ownerType, IccEntityType entityType, int entityId)
        {
            var entityId2access = new Dictionary<int, byte>();
            var fu2access = new Dictionary<int, byte>();
            var owner2access = new Dictionary<int, byte>();

            if (currentUser == null)
            {
                return (int)Role.AccessType.None;
            }

            if (currentUser.Supervisor == true)
            {
                return (int)Role.AccessType.EditAll;
            }

            foreach (var urd in currentUser.UserRoleDomains)
            {
                if (!userRolesDic.ContainsKey(urd.Role)) continue;

                var access = (byte)GetRoleAccess(userRolesDic[urd.Role], roleAuthority);
                if (access <= (int)Role.AccessType.None) continue;

                foreach (var di in userDomainsDic[urd.Domain].DomainItems)
                {
                    if (di.EntityType == (byte)entityType)
                    {
                        if (!entityId2access.ContainsKey(di.EntityId))
                        {
                            entityId2access.Add(di.EntityId, access);
                        }
                        else
                        {
                            entityId2access[di.EntityId] = Math.Max(access, entityId2access[di.EntityId]);
                        }
                    }

                    if ((fieldUnit > 0) && (di.EntityType == (int)IccEntityType.FieldUnit))
                    {
                        if (!fu2access.ContainsKey(di.EntityId))
                        {
                            fu2access.Add(di.EntityId, access);
                        }
                        else
                        {
                            fu2access[di.EntityId] = Math.Max(access, fu2access[di.EntityId]);
                        }
                    }

                    if (di.EntityType == (int)ownerType)
                    {
                        if (!owner2access.ContainsKey(di.EntityId))
                        {
                            owner2access.Add(di.EntityId, access);
                        }
                        else
                        {
                            owner2access[di.EntityId] = Math.Max(access, owner2access[di.EntityId]);
                        }
                    }
                }
            }

            var r0 = (byte)Role.AccessType.None;
            if (entityId2access.ContainsKey(entityId))
            {
                r0 = entityId2access[entityId];
            }

            var r1 = (byte)Role.AccessType.None;
            if ((fieldUnit > 0) && fu2access.ContainsKey(fieldUnit))
            {
                r1 = fu2access[fieldUnit];
            }

            var r3 = (byte)Role.AccessType.None;
            if (owner2access.ContainsKey(ownerId))
            {
                r3 = owner2access[ownerId];
            }

            if (Math.Max(Math.Max(r0, r1), r3) >= (int)Role.AccessType.EditAll)
            {
                return (int)Role.AccessType.EditAll;
            }

            else if (Math.Max(Math.Max(r0, r1), r3) >= (int)Role.AccessType.ReadWriteRemote)
            {
                return (int)Role.AccessType.ReadWriteRemote;
            }
            else if (Math.Max(Math.Max(r0, r1), r3) >= (int)Role.AccessType.Operate)
            {
                return (int)Role.AccessType.Operate;
            }
            else if (Math.Max(Math.Max(r0, r1), r3) >= (int)Role.AccessType.ViewOnly)
            {
                return (int)Role.AccessType.ViewOnly;
            }
            else
            {
                return (int)Role.AccessType.None;
            }
        }

        /// <summary>
        /// Picks the role column that matches the authority and casts its stored number to
        /// AccessType. Any other authority gives None, so the authority methods then return None
        /// for everyone except supervisors.
        /// </summary>
        private static Role.AccessType GetRoleAccess(Role role, Role.Authorities roleAuthority)
        {
            switch (roleAuthority)
            {
                case Role.Authorities.FieldUnitDefAccess:
                    return (Role.AccessType)role.FieldUnitDefAccess;
                case Role.Authorities.FertFarmDefAccess:
                    return (Role.AccessType)role.FertFarmDefAccess;
                case Role.Authorities.FertTankDefAccess:
                    return (Role.AccessType)role.FertTankDefAccess;
                case Role.Authorities.FertPumpDefAccess:
                    return (Role.AccessType)role.FertPumpDefAccess;
                case Role.Authorities.FilterDefAccess:
                    return (Role.AccessType)role.FilterDefAccess;
                case Role.Authorities.HWDefAccess:
                    return (Role.AccessType)role.HWDefAccess;
                case Role.Authorities.IODefAccess:
                    return (Role.AccessType)role.IODefAccess;
                case Role.Authorities.IrrProgramDefAccess:
                    return (Role.AccessType)role.IrrProgramDefAccess;
                case Role.Authorities.MainLineDefAccess:
                    return (Role.AccessType)role.MainLineDefAccess;
                default:
                    return Role.AccessType.None;
            }
        }

        /// <summary>
        /// Check user's authority to view the "irrigation programs" menu item.
        /// </summary>
        public static bool CanViewIrrigationPrograms()
        {
            // All menu checks follow this pattern: with no user, a supervisor, or no loaded roles
            // the item is shown; otherwise it is shown when any loaded role has a level other than
            // None in the matching column.
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.IrrProgramDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            };
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "main lines" menu item.
        /// </summary>
        public static bool CanViewMainLines()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;
            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.MainLineDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            };
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "fertilization pumps" menu item.
        /// </summary>
        public static bool CanViewFertPumps()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.FertPumpDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            };
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "fertilizer farm" menu item.
        /// </summary>
        public static bool CanViewFertFarms()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.FertFarmDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            };
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "fertlizer tank" menu item.
        /// </summary>
        public static bool CanViewFertTanks()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.FertTankDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            };
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "Filter Programs" menu item.
        /// </summary>
        public static bool CanViewFilterPrograms()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.FilterDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            }
            ;
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "IO" menu item.
        /// </summary>
        public static bool CanViewIOs()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.IODefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            }
            ;
            return false;
        }

        public static bool CanViewFieldUnits()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                // Checks FieldUnitDefAccess, the same column that CanViewSubSystemsSummary reads.
                if (role.FieldUnitDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            }
            ;
            return false;
        }
        /// <summary>
        /// Check user's authority to view the IO HW menu item.
        /// </summary>
        public static bool CanViewIOsHW()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.HWDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            }
            ;
            return false;
        }

        /// <summary>
        /// Check user's authority to view the "Sub-Sytems Summary" menu item.
        /// </summary>
        public static bool CanViewSubSystemsSummary()
        {
            if (CurrUser == null) return true;
            if (CurrUser.Supervisor == true) return true;
            if (CurrUserRolesDic == null) return true;

            foreach (var role in CurrUserRolesDic.Values)
            {
                if (role.FieldUnitDefAccess != (int)Role.AccessType.None)
                {
                    return true;
                }
            }
            ;
            // Both the loop and this fallback return true, so this check is true for every user.
            return true;
        }

        /// <summary>
        /// Adds information about the user to an event log in order to enable viewing user information when reviewing multiple events.
        /// </summary>
        public static void AddElementInfo(User user, EventLog eventLog)
        {
            // A null user leaves the event log unchanged; the event log itself must not be null.
            if (user == null) return;

            eventLog.AddElementInfo(user.Id, IccEntityType.User, user.Login, GetFullName(user));
        }

        public static PasswordStatus GetPasswordStatus(User user)
        {
            // The user must not be null; the status comes from the JSON in PasswordCurrentData.
            return GetPasswordStatus(user.PasswordCurrentData);
        }

        public static PasswordStatus GetPasswordStatus(string passwordCurrentData)
        {
            // Missing or unreadable JSON gives a fresh PasswordStatus. Either time earlier than
            // year 2000, such as an unset DateTime with year 1, is raised to the start of 2000.
            var tr = XmlHelper.DeserializeFromJson<PasswordStatus>(passwordCurrentData);
            if (tr == null)
            {
                tr = new PasswordStatus();
            }
            if (tr.LastNotify2FATime.Year < 2000)
            {
                tr.LastNotify2FATime = new DateTime(2000, 01, 01);
            }
            if (tr.LastReplace2FATime.Year < 2000)
            {
                tr.LastReplace2FATime = new DateTime(2000, 01, 01);
            }
            return tr;
        }

        public static void SetPasswordStatus(User user, PasswordStatus ps)
        {
            // Stores the status as JSON in the same field GetPasswordStatus reads, so the two
            // round-trip.
            user.PasswordCurrentData = XmlHelper.SerializeToJson(ps);
        }

        public enum SendOtpResultCodes
        {
            /// <summary>
            /// Members after UserNotFound number on from 3 in declared order, so NoSmsSupport is 3
            /// and Fail2FA is 10; reordering them changes their numbers.
            /// </summary>
            Success = 0,
            Failure = 1,
            UserNotFound = 2,
            NoSmsSupport,
            NoSmsEmailAddress,
            NoSmsPhoneNumber,
            No2FASupport,
            FailToSend,
            WrongUserNameOrPassword,
            AccountLocked,
            Fail2FA,
        }

        public static bool CanViewUser(User user)
        {
            // A user may always view their own record, and supervisors may view any record. Both
            // ids are compared first, so a current user must be set once they differ, because
            // CurrUser.Supervisor is read next.
            if (CurrentUserId == user.Id)
            {
                return true;
            }
            if (CurrUser.Supervisor)
            {
                return true;
            }

            // Non-public users and users with no role-domain list are hidden from non-supervisors.
            if (!user.Public)
            {
                return false;
            }
            if (user.UserRoleDomains == null)
            {
                return false;
            }
            if (CurrUserRolesDic == null)
            {
                return false;
            }
            // Visible when any of the viewed user's domains is also among the current user's
            // loaded domains, whatever the roles are.
            foreach (var urd in user.UserRoleDomains)
            {
                if (CurrUserDomainsDic.ContainsKey(urd.Domain))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
