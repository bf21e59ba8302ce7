// Part of the SYTAREX server stand-in (stubs/SytarexServer): the in-memory store behind every hosted
// operation. It is loaded from the JSON project file given at start-up and kept in memory (the file
// is never written back). One generic rule set answers all contracts: Get* operations return what
// is stored, filtered by the request's selectors, periods and ids, with the lookup lists the reply
// names; Update*/Save*/Add* operations store, renumber or delete the entities they carry (logged
// rows such as DataLoggerData are kept as sent); every other operation is a command for the field
// units, which are not here: it is logged and answered with an empty reply. The stand-in has no
// licence: licence operations answer empty and every licence field of a reply stays unlicensed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using MonoWcfTask;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using TrackableEntities;

namespace SytarexServer
{
    public static class Store
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<Type, List<object>> tables = new Dictionary<Type, List<object>>();
        private static readonly Dictionary<string, List<Type>> typesByName = new Dictionary<string, List<Type>>();
        private static readonly HashSet<Type> entityTypes = new HashSet<Type>();
        private static JObject server = new JObject();

        /// <summary>
        /// Reads the project file: "Server" holds the server's own answers (ServerVersion, SystemId;
        /// licence fields named there are not answered); every other key is a DataContract type name
        /// (simple or full) with one object or an array of them.
        /// </summary>
        public static void Load(string path, Assembly contracts)
        {
            var assemblies = new[] { contracts }.Concat(contracts.GetReferencedAssemblies()
                .Where(a => a.Name.StartsWith("SYTAREX")).Select(Assembly.Load));
            foreach (Type t in assemblies.SelectMany(Loadable))
            {
                if (!t.IsClass || t.IsAbstract || t.IsGenericTypeDefinition || t.GetCustomAttribute<DataContractAttribute>() == null)
                    continue;
                foreach (string name in new[] { t.Name, t.FullName })
                {
                    if (!typesByName.TryGetValue(name, out List<Type> list))
                        typesByName[name] = list = new List<Type>();
                    list.Add(t);
                }
            }
            // The types the clients save through a request's DataList are the server's tables.
            foreach (MethodInfo op in contracts.GetTypes().Where(t => t.IsInterface).SelectMany(t => t.GetMethods()))
                foreach (ParameterInfo p in op.GetParameters())
                {
                    Type element = ElementType(p.ParameterType.GetProperty("DataList")?.PropertyType);
                    if (element != null)
                        entityTypes.Add(element);
                }

            var serializer = JsonSerializer.Create(new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            JObject file = JObject.Parse(File.ReadAllText(path));
            foreach (JProperty section in file.Properties())
            {
                if (section.Name == "Server")
                {
                    server = (JObject)section.Value;
                    continue;
                }
                if (!typesByName.TryGetValue(section.Name, out List<Type> candidates))
                    throw new InvalidDataException($"'{section.Name}' names no DataContract type of the server's contracts");
                if (candidates.Count > 1)
                    throw new InvalidDataException($"'{section.Name}' is ambiguous, use one of: " + string.Join(", ", candidates.Select(c => c.FullName)));
                Type type = candidates[0];
                IEnumerable<JToken> items = section.Value is JArray array ? array : new[] { section.Value };
                foreach (JToken item in items)
                    Save(item.ToObject(type, serializer), null);
            }
        }

        /// <summary>The types of an assembly that load here (WPF types of a library do not under Mono).</summary>
        private static IEnumerable<Type> Loadable(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        /// <summary>Answers one call of the operation <paramref name="key"/> ("Contract.Operation").</summary>
        public static object Invoke(string key, object[] args)
        {
            MethodInfo op = SyncContracts.Operations[key];
            Type ret = SyncContract.Unwrap(op.ReturnType);
            object request = args.FirstOrDefault(a => a != null && a.GetType().GetCustomAttribute<DataContractAttribute>() != null);
            Type primary = ElementType(request?.GetType().GetProperty("DataList")?.PropertyType);
            if (primary == null)
            {
                // A request without a DataList (e.g. FieldUnitRequest) names its table through the
                // contract: IFieldUnitService -> FieldUnit.
                string contract = op.DeclaringType.Name;
                primary = Table(contract.Substring(1, contract.Length - 1 - (contract.EndsWith("Service") ? 7 : 0)));
            }
            try
            {
                lock (gate)
                {
                    // GetLicenseCode, RefreshLicenseData, ...: no licence here.
                    if (op.Name.Contains("License"))
                        return New(ret);
                    if (key.EndsWith(".IUserService.Login"))
                        return Answer(Login(ret, request));
                    if (key.EndsWith(".IUserViewService.GetViewImage"))
                        return Answer(ViewImage((int)args[0]));
                    if (op.Name.StartsWith("Get"))
                        return Answer(Read(ret, request, primary));
                    if (op.Name.StartsWith("Update") || op.Name.StartsWith("Save") || op.Name.StartsWith("Add"))
                        return Answer(Write(ret, request));
                    Console.WriteLine($"command {key} {Describe(args)}: no field units here");
                    return Answer(New(ret));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"{key} failed: {ex}");
                throw new FaultException<IccServerException>(new IccServerException
                {
                    ErrorCode = (int)SytarexServerErrorCodes.UnknownException,
                    Message = ex.Message,
                    Details = ex.ToString()
                }, ex.Message);
            }
        }

        /// <summary>
        /// Sign-in: the stored user whose Login is the request's SelectLogin, when NewPassword is
        /// that user's Password, with LoginStatus OK; otherwise LoginStatus WrongPassword.
        /// </summary>
        private static object Login(Type ret, object request)
        {
            object response = New(ret);
            var login = request?.GetType().GetProperty("SelectLogin")?.GetValue(request) as string;
            var password = request?.GetType().GetProperty("NewPassword")?.GetValue(request) as string ?? string.Empty;
            PropertyInfo users = ret.GetProperty("Users");
            Type userType = ElementType(users.PropertyType);
            object user = Select(userType, null, null).FirstOrDefault(u =>
                string.Equals(userType.GetProperty("Login").GetValue(u) as string, login, StringComparison.OrdinalIgnoreCase)
                && (userType.GetProperty("Password").GetValue(u) as string ?? string.Empty) == password);
            ret.GetProperty("LoginStatus").SetValue(response, (int)(user != null ? LoginStatus.OK : LoginStatus.WrongPassword));
            if (user != null)
                users.SetValue(response, TypedList(userType, new[] { user }));
            return response;
        }

        /// <summary>
        /// A view's image, asked by its id alone: the stored UserViewLookupData rows with that Id, in
        /// the project file's order (row 0 the view; row 1 its base64 PNG in Description and its
        /// items' JSON in Name), with every stored digital input (DI) and output (DOValve) as a
        /// lookup row.
        /// </summary>
        private static UserViewResponse ViewImage(int viewId)
        {
            return new UserViewResponse
            {
                LookupDataList = Select(typeof(UserViewLookupData), null, null).Cast<UserViewLookupData>().Where(v => v.Id == viewId).ToList(),
                DigitalInputs = Select(typeof(DI), null, null).Select(e => (DigitalInputLookupData)Project(e, typeof(DigitalInputLookupData))).ToList(),
                DigitalOutputs = Select(typeof(DOValve), null, null).Select(e => (DigitalOutputLookupData)Project(e, typeof(DigitalOutputLookupData))).ToList()
            };
        }

        private static object Read(Type ret, object request, Type primary)
        {
            Type element = ElementType(ret);
            if (element != null)
                return TypedList(element, Select(element, request, primary));
            object response = New(ret);
            if (response == null || ret.IsValueType || ret == typeof(string))
                return response;
            foreach (PropertyInfo p in ret.GetProperties().Where(p => p.CanWrite))
            {
                element = ElementType(p.PropertyType);
                if (element != null && element != typeof(object) && (tables.Keys.Any(element.IsAssignableFrom) || entityTypes.Contains(element)))
                    p.SetValue(response, TypedList(element, Select(element, request, primary)));
                // The contract's own rows as lookups: LookupDataList, ViewLookupDataList, MeterLookupDataList.
                else if (element != null && new[] { "LookupDataList", "ViewLookupDataList", element.Name + "List" }.Contains(p.Name) && primary != null)
                    p.SetValue(response, TypedList(element, Select(primary, request, primary).Select(e => Project(e, element))));
                else if (element == null && tables.ContainsKey(p.PropertyType))
                    p.SetValue(response, Select(p.PropertyType, request, primary).FirstOrDefault());
                else if (request is ChartRequest chart && p.Name == nameof(ChartResponse.HistoryData))
                    p.SetValue(response, History(chart));
                // A lookup list named after a table (FieldUnits, DOs, Meter_Lookup): a row per stored
                // entity, of those the request names by entity type.
                else if (element?.GetCustomAttribute<DataContractAttribute>() != null && LookupTable(p.Name) is Type table)
                    p.SetValue(response, TypedList(element, Select(table, request, null, element).Select(e => Project(e, element))));
            }
            return response;
        }

        /// <summary>The DataContract type of that name, the stored one first; null if none.</summary>
        private static Type Table(string name)
        {
            return typesByName.TryGetValue(name, out List<Type> named) ? named.FirstOrDefault(t => tables.ContainsKey(t)) ?? named[0] : null;
        }

        /// <summary>
        /// The table a lookup list is named after: FieldUnits -> FieldUnit, MainLines_Lookup ->
        /// MainLine, or the shortest type whose name begins so, a stored one first (DOs -> DOValve,
        /// Meter_Lookup -> MeterDI); null if none.
        /// </summary>
        private static Type LookupTable(string list)
        {
            string name = list.Replace("_Lookup", "");
            name = name.EndsWith("s") ? name.Substring(0, name.Length - 1) : name;
            return Table(name) ?? typesByName.Where(n => n.Key.StartsWith(name) && !n.Key.Contains('.')).SelectMany(n => n.Value)
                .OrderBy(t => !tables.ContainsKey(t)).ThenBy(t => t.Name.Length).FirstOrDefault();
        }

        /// <summary>
        /// Chart history: per channel of the request (keyed by its place there), the stored
        /// DataLoggerData rows of its element (Id and Type) in the request's period, as points.
        /// </summary>
        private static Dictionary<int, List<ChartPointData>> History(ChartRequest request)
        {
            List<DataLoggerData> rows = Select(typeof(DataLoggerData), request, null).Cast<DataLoggerData>().OrderBy(r => r.Time).ToList();
            var history = new Dictionary<int, List<ChartPointData>>();
            foreach (ChartElement channel in request.Channels ?? new List<ChartElement>())
                history.Add(history.Count, rows.Where(r => r.Id == channel.ElementId && r.Type == channel.ElementType).Select(r => new ChartPointData(r.Time, r.Data)).ToList());
            return history;
        }

        private static object Write(Type ret, object request)
        {
            var saved = new List<object>();
            if (request != null)
                foreach (PropertyInfo p in request.GetType().GetProperties())
                {
                    object value = p.GetValue(request);
                    if (value == null)
                        continue;
                    if (ElementType(p.PropertyType) is Type element && element.GetCustomAttribute<DataContractAttribute>() != null)
                        foreach (object item in (IEnumerable)value)
                            saved.Add(Save(item, p.Name));
                    else if (p.PropertyType.GetCustomAttribute<DataContractAttribute>() != null && p.PropertyType.IsClass)
                        saved.Add(Save(value, p.Name));
                }
            saved.RemoveAll(s => s == null);
            Type listed = ElementType(ret);
            if (listed != null)
                return TypedList(listed, saved.Where(listed.IsInstanceOfType));
            object response = New(ret);
            if (response == null || ret.IsValueType || ret == typeof(string))
                return response;
            foreach (PropertyInfo p in ret.GetProperties().Where(p => p.CanWrite))
            {
                Type element = ElementType(p.PropertyType);
                if (element != null && saved.Any(element.IsInstanceOfType))
                    p.SetValue(response, TypedList(element, saved.Where(element.IsInstanceOfType)));
                else if (element == null && saved.Any(p.PropertyType.IsInstanceOfType))
                    p.SetValue(response, saved.First(p.PropertyType.IsInstanceOfType));
            }
            return response;
        }

        /// <summary>
        /// Stores one entity: Deleted removes the stored one with its Id, a new one without an Id
        /// gets the next free Id, otherwise it replaces the one with its Id. A logged row that is no
        /// entity (DataLoggerData, whose Id names the element sampled) is added as sent. Returns what
        /// is stored, or null for a deletion.
        /// </summary>
        private static object Save(object entity, string from)
        {
            Type type = entity.GetType();
            if (!tables.TryGetValue(type, out List<object> table))
                tables[type] = table = new List<object>();
            if (!(entity is ITrackable) && !entityTypes.Contains(type))
            {
                table.Add(entity);
                return entity;
            }
            PropertyInfo idProperty = IdProperty(type);
            int id = idProperty == null ? 0 : Convert.ToInt32(idProperty.GetValue(entity));
            var trackable = entity as ITrackable;
            List<string> modified = trackable?.TrackingState == TrackingState.Modified ? trackable.ModifiedProperties?.ToList() : null;
            if (trackable?.TrackingState == TrackingState.Deleted)
            {
                table.RemoveAll(e => Convert.ToInt32(idProperty?.GetValue(e) ?? 0) == id);
                Log(from, type, id, "deleted");
                return null;
            }
            if (idProperty != null && id == 0)
                idProperty.SetValue(entity, id = table.Select(e => Convert.ToInt32(idProperty.GetValue(e))).DefaultIfEmpty().Max() + 1);
            int index = idProperty == null ? -1 : table.FindIndex(e => Convert.ToInt32(idProperty.GetValue(e)) == id);
            if (index >= 0)
                table[index] = entity;
            else
                table.Add(entity);
            AcceptChanges(entity);
            Log(from, type, id, index >= 0 ? "replaced" : "added");
            if (modified != null && modified.Count > 0 && idProperty != null)
                DispatcherService.Publish(type, id, modified.Select(name => type.GetProperty(name)).Where(p => p != null).ToList(), entity);
            return entity;
        }

        /// <summary>What the database would hold: no tracking states, deleted children gone.</summary>
        private static void AcceptChanges(object entity)
        {
            if (!(entity is ITrackable trackable))
                return;
            trackable.TrackingState = TrackingState.Unchanged;
            trackable.ModifiedProperties = null;
            foreach (PropertyInfo p in entity.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
            {
                if (!(ElementType(p.PropertyType) is Type element) || !typeof(ITrackable).IsAssignableFrom(element))
                    continue;
                if (!(p.GetValue(entity) is IList children))
                    continue;
                foreach (ITrackable child in children.Cast<ITrackable>().Where(c => c?.TrackingState == TrackingState.Deleted).ToList())
                    children.Remove(child);
                foreach (object child in children)
                    AcceptChanges(child);
            }
        }

        /// <summary>
        /// The stored entities of a type (or deriving from it) that match the request's selectors: Id and every Select*
        /// member with a value, matched to the entity member of that name (SelectByIds and
        /// SelectedIds to Id, SelectFieldUnitIds to FieldUnitId, SelectInternalNum to
        /// InternalNumber, and SelectFieldUnitId on a field unit to its Id, ...); the request's
        /// period (From*/First*/Start* to To*/Last*/End*) on their Time; and its ids grouped by
        /// entity type (see Asked). Id selectors name the contract's own entities only; a selector
        /// that names no member of the type does not filter it. Rows shown as a lookup list
        /// (<paramref name="shown"/>) are filtered by the grouped ids only.
        /// </summary>
        private static IEnumerable<object> Select(Type type, object request, Type primary, Type shown = null)
        {
            IEnumerable<object> items = tables.Where(t => type.IsAssignableFrom(t.Key)).SelectMany(t => t.Value);
            if (request == null)
                return items.ToList();
            foreach (PropertyInfo p in request.GetType().GetProperties())
            {
                object value = p.GetValue(request);
                if (value is IDictionary ids && ids.Count > 0 && p.PropertyType.GetGenericArguments()[0].IsEnum)
                    items = items.Where(e => Asked(e, ids, shown)).ToList();
                if (value is DateTime time && shown == null)
                    items = Within(items, type, p.Name, time);
                if (shown != null || p.Name != "Id" && !p.Name.StartsWith("Select"))
                    continue;
                if (!IsSelector(value))
                    continue;
                string name = p.Name == "Id" ? "Id"
                    : p.Name.StartsWith("Selected") ? p.Name.Substring(8)
                    : p.Name.StartsWith("SelectBy") ? p.Name.Substring(8) : p.Name.Substring(6);
                bool many = !(value is string) && value is IEnumerable;
                if (many && name.EndsWith("Ids"))
                    name = name.Substring(0, name.Length - 1);
                if (name == "Id" && primary != null && type != primary)
                    continue;
                PropertyInfo member = Member(type, name) ?? (name == type.Name + "Id" ? IdProperty(type) : null);
                if (member == null)
                    continue;
                List<object> wanted = many ? ((IEnumerable)value).Cast<object>().ToList() : new List<object> { value };
                items = items.Where(e => wanted.Any(w => Same(member.GetValue(e), w))).ToList();
            }
            return items.ToList();
        }

        /// <summary>
        /// Ids grouped by entity type (LogAccumulationHistroryRequest.EntitiesIds): a row with
        /// EntityType and EntityId is asked when that pair is listed; an entity of a listed type
        /// (MeterDI, or a DOValve shown as DigitalOutputLookupData) when its Id is; a logged row
        /// naming one element (HistoryValveAccumulation.ValveId) when that id is listed. Other
        /// entities are not filtered.
        /// </summary>
        private static bool Asked(object row, IDictionary ids, Type shown)
        {
            Type type = row.GetType();
            Func<object, IEnumerable<object>> listed = key => (ids[key] as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
            PropertyInfo entityType = type.GetProperty("EntityType"), entityId = type.GetProperty("EntityId");
            if (entityType != null && entityId != null)
                return ids.Keys.Cast<object>().Any(k => Same(entityType.GetValue(row), k) && listed(k).Any(i => Same(entityId.GetValue(row), i)));
            object key = ids.Keys.Cast<object>().FirstOrDefault(k => k.ToString() == type.Name || k + "LookupData" == shown?.Name);
            if (key != null)
                return listed(key).Any(i => Same(IdProperty(type)?.GetValue(row), i));
            List<PropertyInfo> names = type.GetProperties().Where(p => p.Name.EndsWith("Id") && p.Name != "Id" && p.PropertyType == typeof(int)).ToList();
            return entityTypes.Contains(type) || names.Count != 1 || ids.Keys.Cast<object>().SelectMany(listed).Any(i => Same(names[0].GetValue(row), i));
        }

        /// <summary>
        /// The rows whose Time (or only DateTime member ending in Time, as EventLog.LogTime) is
        /// within a period's bound: a request member From*/First*/Start* (or To*/Last*/End*) with
        /// a value. Times are compared as instants.
        /// </summary>
        private static IEnumerable<object> Within(IEnumerable<object> items, Type type, string bound, DateTime time)
        {
            List<PropertyInfo> times = type.GetProperties().Where(p => p.PropertyType == typeof(DateTime) && p.Name.EndsWith("Time")).ToList();
            PropertyInfo member = times.FirstOrDefault(p => p.Name == "Time") ?? (times.Count == 1 ? times[0] : null);
            bool from = new[] { "From", "First", "Start" }.Any(bound.StartsWith), to = new[] { "To", "Last", "End" }.Any(bound.StartsWith);
            if (member == null || time == DateTime.MinValue || !from && !to)
                return items;
            DateTime limit = time.ToUniversalTime();
            return items.Where(e => from ? ((DateTime)member.GetValue(e)).ToUniversalTime() >= limit : ((DateTime)member.GetValue(e)).ToUniversalTime() <= limit).ToList();
        }

        private static bool IsSelector(object value)
        {
            switch (value)
            {
                case null: return false;
                case string s: return s.Length > 0;
                case bool _: return false;
                case DateTime _: return false;
                case Guid g: return g != Guid.Empty;
                // 255 asks for every owner, 99 for every physical connection type (IOPhysicalConnectionType.All).
                case byte b: return b != 0 && b != byte.MaxValue && b != 99;
                case IEnumerable e: return e.Cast<object>().Any();
                // An enum's All (IccEntityType.All as SelectOwnerType) asks for every value.
                default: return (value.GetType().IsPrimitive || value.GetType().IsEnum) && Convert.ToInt64(value) != 0 && value.ToString() != "All";
            }
        }

        private static PropertyInfo Member(Type type, string name)
        {
            PropertyInfo[] props = type.GetProperties().Where(p => p.GetIndexParameters().Length == 0).ToArray();
            return props.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? props.FirstOrDefault(p => string.Equals(p.Name, name + "Id", StringComparison.OrdinalIgnoreCase))
                ?? (props.Count(p => p.Name.StartsWith(name)) == 1 ? props.First(p => p.Name.StartsWith(name)) : null);
        }

        private static bool Same(object stored, object wanted)
        {
            if (stored == null)
                return false;
            if (stored is string s)
                return string.Equals(s, wanted as string, StringComparison.OrdinalIgnoreCase);
            if ((stored.GetType().IsPrimitive || stored.GetType().IsEnum) && (wanted.GetType().IsPrimitive || wanted.GetType().IsEnum))
                return Convert.ToInt64(stored) == Convert.ToInt64(wanted);
            return stored.Equals(wanted);
        }

        /// <summary>A lookup row made from an entity: the members both have by name.</summary>
        private static object Project(object entity, Type lookupType)
        {
            object row = New(lookupType);
            foreach (PropertyInfo target in lookupType.GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                PropertyInfo source = entity.GetType().GetProperty(target.Name);
                if (source != null && source.CanRead && target.PropertyType.IsAssignableFrom(source.PropertyType))
                    target.SetValue(row, source.GetValue(entity));
            }
            return row;
        }

        /// <summary>
        /// The server's own values ("Server" in the project file) on every reply that has them,
        /// except licence fields (LicenseHasWebSite, LicenseHasOPC, LicenseInTrial, TrialDays, ...),
        /// which stay unlicensed.
        /// </summary>
        private static object Answer(object response)
        {
            if (response == null || response.GetType().IsValueType || response is string || response is IEnumerable)
                return response;
            foreach (JProperty value in server.Properties().Where(v => !v.Name.Contains("License") && !v.Name.Contains("Trial")))
            {
                PropertyInfo p = response.GetType().GetProperty(value.Name);
                if (p != null && p.CanWrite)
                    p.SetValue(response, value.Value.ToObject(p.PropertyType));
            }
            return response;
        }

        private static object New(Type type)
        {
            if (type == typeof(void))
                return null;
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            if (type == typeof(string))
                return null;
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
        }

        private static IList TypedList(Type element, IEnumerable<object> items)
        {
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        private static Type ElementType(Type type)
        {
            if (type == null || type == typeof(string) || !type.IsGenericType)
                return null;
            Type[] args = type.GetGenericArguments();
            return args.Length == 1 && typeof(IEnumerable).IsAssignableFrom(type) ? args[0] : null;
        }

        private static PropertyInfo IdProperty(Type type)
        {
            PropertyInfo p = type.GetProperty("Id") ?? type.GetProperty("ID");
            return p != null && p.PropertyType == typeof(int) && p.CanWrite ? p : null;
        }

        private static string Describe(object[] args)
        {
            return string.Join(", ", args.Select(a => a == null || a.GetType().IsPrimitive || a is string ? a?.ToString() ?? "null"
                : string.Join(" ", a.GetType().GetProperties().Select(p => (p.Name, Value: p.GetValue(a)))
                    .Where(v => IsSelector(v.Value) || v.Value is true).Select(v => $"{v.Name}={Text(v.Value)}"))));
        }

        private static string Text(object value)
        {
            return value is IEnumerable e && !(value is string) ? "[" + string.Join(",", e.Cast<object>()) + "]" : value.ToString();
        }

        private static void Log(string from, Type type, int id, string what)
        {
            if (from != null)
                Console.WriteLine($"{type.Name} {id} {what}");
        }
    }
}
