using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ElreLio.Models;
using Newtonsoft.Json.Linq;
using SYTAREX.Application;
using SYTAREX.Domain;

namespace ElreLio.AppLogic
{
    /// <summary>
    /// Helpers shared by the controllers and models: the signed-in user, the site language, the
    /// cached units and field units, and the text forms the views show.
    /// </summary>
    public static class ElreLioUtils
    {
        /// <summary>
        /// The claim of an API bearer token that names the client application.
        /// </summary>
        public const string ClientIdClaim = "client_id";

        private static readonly HttpClient captchaClient = new HttpClient();
        private static readonly SemaphoreSlim cacheLock = new SemaphoreSlim(1, 1);
        private static readonly Dictionary<int, EventType> eventTypes = new Dictionary<int, EventType>();

        /// <summary>
        /// The language the site runs in, as the last page that read the settings set it.
        /// </summary>
        public static string CurrentSiteLangauge { get; set; } = "en-US";

        /// <summary>
        /// Where an I/O element is wired: its field unit, the kind of connection and the module
        /// channel.
        /// </summary>
        public class PhysicalConnectionStructure
        {
            public int FieldUnitId { get; set; }
            public string FieldUnitName { get; set; }
            public int? AddressType { get; set; }
            public int IOModuleId { get; set; }
            public int IOModuleChannel { get; set; }
        }

        public static Task<UserModel> GetUser(HttpRequestBase request)
        {
            return GetUser(request.RequestContext.HttpContext.User);
        }

        /// <summary>
        /// The SYTAREX user the principal names, with the roles and domains that decide what the
        /// user may see; null for an anonymous principal or an unknown login.
        /// </summary>
        public static async Task<UserModel> GetUser(IPrincipal principal)
        {
            if (principal == null || principal.Identity == null || !principal.Identity.IsAuthenticated || string.IsNullOrEmpty(principal.Identity.Name))
                return null;

            var userSal = new UserSAL();
            var user = await userSal.Get(principal.Identity.Name);
            if (user == null)
                return null;

            await userSal.GetUserAuthorities(user);
            return new UserModel
            {
                User = user,
                DomainMap = userSal.UserDomains == null ? null : CommonUtility.List2Dic(userSal.UserDomains),
                RoleMap = userSal.UserRoles == null ? null : CommonUtility.List2Dic(userSal.UserRoles)
            };
        }

        public static string GetClientId(IPrincipal principal)
        {
            return (principal as ClaimsPrincipal)?.FindFirst(ClientIdClaim)?.Value;
        }

        public static string GetClientIpAddress(HttpRequestBase request)
        {
            var forwarded = request.ServerVariables?["HTTP_X_FORWARDED_FOR"];
            if (!string.IsNullOrWhiteSpace(forwarded))
                return forwarded.Split(',')[0].Trim();
            return request.UserHostAddress;
        }

        /// <summary>
        /// The language from the settings file; the current one when no language is set there.
        /// </summary>
        public static string SiteLanguage(HttpServerUtilityBase server)
        {
            var settings = Settings.Read(server);
            if (settings == null || string.IsNullOrWhiteSpace(settings.Language))
                return CurrentSiteLangauge;
            return settings.Language;
        }

        /// <summary>
        /// English and every culture that has a resource folder in the site's bin folder.
        /// </summary>
        public static List<LookupDataStringKey> GetAvailableLanguage(string binPath)
        {
            var list = new List<LookupDataStringKey>();
            var english = CultureInfo.GetCultureInfo("en-US");
            list.Add(new LookupDataStringKey(english.Name, 0, english.NativeName, english.EnglishName));
            if (!Directory.Exists(binPath))
                return list;

            foreach (var dir in Directory.GetDirectories(binPath).OrderBy(d => d))
            {
                if (!Directory.GetFiles(dir, "*.resources.dll").Any())
                    continue;
                CultureInfo culture;
                try
                {
                    culture = CultureInfo.GetCultureInfo(Path.GetFileName(dir));
                }
                catch (CultureNotFoundException)
                {
                    continue;
                }
                if (list.Any(l => l.Key == culture.Name))
                    continue;
                list.Add(new LookupDataStringKey(culture.Name, list.Count, culture.NativeName, culture.EnglishName));
            }
            return list;
        }

        /// <summary>
        /// Asks the captcha service whether the answer is right; its "success" value as text
        /// ("true"/"false"), or null when no captcha service is set or it does not answer.
        /// </summary>
        public static string ValidateCaptcha(string clientResponse)
        {
            var settings = Settings.Read(HttpContext.Current.Server.MapPath("~/App_Data/settings.txt"));
            if (settings == null || string.IsNullOrWhiteSpace(settings.CaptchaVerifyUrl))
                return null;
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "secret", settings.CaptchaSecret ?? string.Empty },
                    { "response", clientResponse }
                });
                var reply = captchaClient.PostAsync(settings.CaptchaVerifyUrl, content).Result;
                var json = JObject.Parse(reply.Content.ReadAsStringAsync().Result);
                return ((bool?)json["success"] ?? false).ToString().ToLowerInvariant();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills CacheData.Cache once with the field unit types, module types and units.
        /// </summary>
        public static async Task PrepareCacheData()
        {
            if (CacheData.Cache != null)
                return;
            await cacheLock.WaitAsync();
            try
            {
                if (CacheData.Cache != null)
                    return;
                var cacheData = new CacheData();
                var fieldUnitTypes = await new FieldUnitTypeSAL().GetAll();
                var moduleTypes = await new IOModuleTypeSAL().GetAll();
                var units = await new UnitSAL().GetAll();
                if (fieldUnitTypes == null || moduleTypes == null || units == null)
                    return;
                cacheData.BuildData(fieldUnitTypes);
                cacheData.BuildData(moduleTypes);
                cacheData.BuildData(units);
                CacheData.Cache = cacheData;
            }
            finally
            {
                cacheLock.Release();
            }
        }

        public static async Task<Unit> GetUnit(int unitId)
        {
            await PrepareCacheData();
            if (CacheData.Cache != null)
                return CacheData.Cache.GetUnit(unitId);
            return await new UnitSAL().Get(unitId);
        }

        public static Task<Unit> GetUnit(Unit.Units unit)
        {
            return GetUnit((int)unit);
        }

        public static async Task<EventType> GetEventType(int eventTypeId)
        {
            lock (eventTypes)
            {
                if (eventTypes.TryGetValue(eventTypeId, out var known))
                    return known;
            }
            var eventType = await new EventTypeSAL().Get(eventTypeId);
            if (eventType != null)
            {
                lock (eventTypes)
                    eventTypes[eventTypeId] = eventType;
            }
            return eventType;
        }

        public static Task<FieldUnit> GetFieldUnit(int fieldUnitId)
        {
            return new FieldUnitSAL().GetById(fieldUnitId, false, false);
        }

        /// <summary>
        /// The field units of the given ids, by id; ids the server does not know are left out.
        /// </summary>
        public static async Task<Dictionary<int, FieldUnit>> GetFieldUnits(List<int> fieldUnitIds)
        {
            var ids = fieldUnitIds.Distinct().ToList();
            var map = new Dictionary<int, FieldUnit>();
            if (ids.Count == 0)
                return map;
            var fieldUnits = await new FieldUnitSAL().GetByIds(ids, false, false);
            if (fieldUnits != null)
            {
                foreach (var fu in fieldUnits)
                    map[fu.Id] = fu;
            }
            return map;
        }

        /// <summary>
        /// The field units that own the given elements of one entity type (each element names its
        /// field unit in FieldUnitId).
        /// </summary>
        public static Task<Dictionary<int, FieldUnit>> GetFieldUnits<T>(IccEntityType entityType, IEnumerable<T> elements)
        {
            var property = typeof(T).GetProperty("FieldUnitId") ?? typeof(T).GetProperty("FieldUnitID");
            if (property == null)
                throw new ArgumentException(entityType + " elements name no field unit");
            return GetFieldUnits((elements ?? Enumerable.Empty<T>()).Select(e => Convert.ToInt32(property.GetValue(e))).ToList());
        }

        public static async Task<PhysicalConnectionStructure> FillPhysicalConnectionStr(int fieldUnitId, byte? physicalConnectionType, int ioModuleId, int ioModuleChannel)
        {
            var fieldUnit = await GetFieldUnit(fieldUnitId);
            return new PhysicalConnectionStructure
            {
                FieldUnitId = fieldUnitId,
                FieldUnitName = fieldUnit?.Name,
                AddressType = physicalConnectionType,
                IOModuleId = ioModuleId,
                IOModuleChannel = ioModuleChannel
            };
        }

        /// <summary>
        /// Seconds to add to a time of the SYTAREX server's clock to get this web server's time;
        /// asked once per session.
        /// </summary>
        public static async Task<int> GetServerTimeOffset(HttpSessionStateBase session)
        {
            if (session?["ServerTimeOffset"] is int offset)
                return offset;
            var ifiSal = new IFI_SAL();
            await ifiSal.GetOnlineStatus(false);
            offset = ifiSal.ServerTime == default(DateTime) ? 0 : (int)(DateTime.UtcNow - ifiSal.ServerTime.ToUniversalTime()).TotalSeconds;
            if (session != null)
                session["ServerTimeOffset"] = offset;
            return offset;
        }

        /// <summary>
        /// A UTC time shifted by the client's offset (minutes), as text that sorts by time; empty
        /// for no time.
        /// </summary>
        public static string GetSortedDatetime(DateTime? utcTime, int utcOffset)
        {
            if (!utcTime.HasValue)
                return string.Empty;
            return utcTime.Value.AddMinutes(utcOffset).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The faults text with more faults added on a new line.
        /// </summary>
        public static string AddFaults(string faults, string moreFaults)
        {
            if (string.IsNullOrEmpty(moreFaults))
                return faults ?? string.Empty;
            if (string.IsNullOrEmpty(faults))
                return moreFaults;
            return faults + Environment.NewLine + moreFaults;
        }

        /// <summary>
        /// The step of a number field with that many decimal places: 0 gives "1", 2 gives "0.01".
        /// </summary>
        public static string GetStep(int decimalPlaces)
        {
            if (decimalPlaces <= 0)
                return "1";
            return "0." + new string('0', decimalPlaces - 1) + "1";
        }

        public static void MarkModified(Dictionary<string, bool> modifiedFields, string fieldName)
        {
            modifiedFields[fieldName] = true;
        }

        /// <summary>
        /// The CSS class that marks a field the user changed in a form that came back invalid.
        /// </summary>
        public static string HtmlDirty(Dictionary<string, bool> modifiedFields, bool modelInvalid, string propertyName)
        {
            return modelInvalid && modifiedFields.TryGetValue(propertyName, out var modified) && modified ? "dirty" : string.Empty;
        }
    }
}
