/*
 * Reflection helpers shared by the business classes: they read and write properties by name,
 * including dotted paths into nested objects, and copy incoming name/value lists onto lookup-data
 * entities. Property lookups go through a per-type PropertyInfo cache keyed by Type.GUID. That
 * cache feeds a second per-type cache of preset properties, meaning each public property not named
 * in the type's runtime list, which GetRuntimeProperties takes from the matching BL class. A third
 * cache holds, per pair of types, the renames from domain property names to lookup-data property
 * names. Entries are built on first request and reused afterwards.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace SYTAREX.Application
{
    public class CommonBL
    {
        /// <summary>
        /// Type.GUID to property name to PropertyInfo, filled once per type by
        /// GetPropertiesInfoMap.
        /// </summary>
        static Dictionary<Guid, Dictionary<string, PropertyInfo>> propertiesInfoMap = new Dictionary<Guid, Dictionary<string, PropertyInfo>>();
        /// <summary>
        /// Per type, the non-runtime property names; only the keys matter, because every value
        /// stored is true.
        /// </summary>
        static Dictionary<Type, Dictionary<string, bool>> presetDataProperties = new Dictionary<Type, Dictionary<string, bool>>();
        /// <summary>
        /// Runtime property name arrays by Type.GUID; only types that resolve to a non-null array
        /// are stored.
        /// </summary>
        static Dictionary<Guid, string[]> runtimePropertiesMap = new Dictionary<Guid, string[]>();

        /// <summary>
        /// Marker names that can appear in a property list next to real property names;
        /// GetPropertiesMap and UpdateFromDomainEntityProperties act on the delete marker.
        /// </summary>
        public const string NewPropertyName = "_NEW_";
        public const string DeletePropertyName = "_DELETED_";
        public const string ReloadPropertyName = "_RELOAD_";

        /// <summary>
        /// Public static mode flags holding their start-up defaults.
        /// </summary>
        public static bool IsTerminal = false;
        public static bool IsStandalone = false;
        public static bool IsWaterDistributor = true;

        /// <summary>
        /// Builds the map for a type the first time it is requested, inside the lock, from the
        /// public properties that Type.GetProperties() returns.
        /// </summary>
        public static Dictionary<string, PropertyInfo> GetPropertiesInfoMap(Type t)
        {
            lock (propertiesInfoMap)
            {
                if (!propertiesInfoMap.ContainsKey(t.GUID))
                {
                    propertiesInfoMap.Add(t.GUID, new Dictionary<string, PropertyInfo>());
                    foreach (PropertyInfo p in t.GetProperties())
                        propertiesInfoMap[t.GUID].Add(p.Name, p);
                }
            }

            // Returns the cached dictionary itself, so a caller that changes it changes what later
            // callers see.
            return propertiesInfoMap[t.GUID];
        }

        /// <summary>
        /// Returns null for a null type; otherwise the preset names come from the type's property
        /// map.
        /// </summary>
        public static Dictionary<string, bool> GetPresetDataProperties(Type t)
        {
            if (t == null)
                return null;

            Dictionary<string, System.Reflection.PropertyInfo> propertiesMap = GetPropertiesInfoMap(t);
            if (propertiesMap == null)
                return null;

            return GetPresetDataProperties(t, propertiesMap);
        }

        /// <summary>
        /// This cache is filled under a lock, like the property info map.
        /// </summary>
        static Dictionary<string, bool> GetPresetDataProperties(Type t, Dictionary<string, PropertyInfo> propertiesMap)
        {
            lock (presetDataProperties)
            {
            if (!presetDataProperties.ContainsKey(t))
            {
                // The entry is added first and filled afterwards, still inside the lock, so later
                // callers only ever receive the completed dictionary.
                presetDataProperties.Add(t, new Dictionary<string, bool>());
                Dictionary<string, bool> existing = new Dictionary<string, bool>();

                // Runtime names go into a temporary lookup that the loop below uses to exclude
                // them. A type without a runtime array keeps all its properties; for AO, the five
                // AnalogOutputBL.RuntimeProperties names are dropped and every other public
                // property remains.
                string[] properties = GetRuntimeProperties(t);
                if (properties != null)                
                    foreach (string s in properties)                    
                        existing.Add(s, true);

                foreach (string s in propertiesMap.Keys)
                    if (!existing.ContainsKey(s))
                        presetDataProperties[t].Add(s, true);
            }

            return presetDataProperties[t];
            }
        }

        /// <summary>
        /// Picks the runtime name array from the BL class that matches the type and caches it by
        /// GUID. Each check compares the exact type, so a subclass of a listed type gets no array.
        /// In this class it is called from inside the presetDataProperties lock.
        /// </summary>
        private static string[] GetRuntimeProperties(Type t)
        {
            Guid guid = t.GUID;
            if (runtimePropertiesMap.ContainsKey(guid))
                return runtimePropertiesMap[guid];

            string[] properties = null;
            if (t == typeof(Project))
                properties = ProjectBL.RuntimeProperties;
            if (t == typeof(AI))
                properties = AnalogInputBL.RuntimeProperties;
            if (t == typeof(AO))
                properties = AnalogOutputBL.RuntimeProperties;
            if (t == typeof(DI))
                properties = DigitalInputBL.RuntimeProperties;
            if (t == typeof(DOValve))
                properties = DigitalOutputBL.RuntimeProperties;
            if (t == typeof(MeterDI))
                properties = MeterBL.RuntimeProperties;
            if (t == typeof(SensorDI))
                properties = SensorBL.RuntimeProperties;
            if (t == typeof(VirtualMeter))
                properties = VirtualMeterBL.RuntimeProperties;
            if (t == typeof(VirtualAI))
                properties = VirtualAnalogInputBL.RuntimeProperties;
            if (t == typeof(DummyFlag))
                properties = DummyFlagBL.RuntimeProperties;
            if (t == typeof(ExternalFlag))
                properties = ExternalFlagBL.RuntimeProperties;
            if (t == typeof(LogicFlag))
                properties = LogicFlagBL.RuntimeProperties;
            if (t == typeof(CommProfile))
                properties = CommProfileBL.RuntimeProperties;
            if (t == typeof(Condition))
                properties = ConditionBL.RuntimeProperties;
            if (t == typeof(ConditionGroup))
                properties = ConditionBL.GroupRuntimeProperties;
            if (t == typeof(ConditionIf))
                properties = ConditionBL.IfsRuntimeProperties;
            if (t == typeof(ConditionThen))
                properties = ConditionBL.ThensRuntimeProperties;
            if (t == typeof(CropType))
                properties = CropTypeBL.RuntimeProperties;
            if (t == typeof(SYTAREX.Domain.Domain))
                properties = DomainBL.RuntimeProperties;
            if (t == typeof(EventGroup))
                properties = EventGroupBL.RuntimeProperties;
            if (t == typeof(EventType))
                properties = EventTypeBL.RuntimeProperties;
            if (t == typeof(FertFarm))
                properties = FertFarmBL.RuntimeProperties;
            if (t == typeof(FertPump))
                properties = FertPumpBL.RuntimeProperties;
            if (t == typeof(FieldUnit))
                properties = FieldUnitBL.RuntimeProperties;
            if (t == typeof(FilterProgram))
                properties = FilterProgramBL.RuntimeProperties;
            if (t == typeof(FUParametersProfile))
                properties = FUProfileBL.RuntimeProperties;
            if (t == typeof(IFI))
                properties = IFIBL.RuntimeProperties;
            if (t == typeof(Impact))
                properties = ImpactBL.RuntimeProperties;
            if (t == typeof(IOModuleLocal))
                properties = LocalModuleBL.RuntimeProperties;
            if (t == typeof(IrrigationGroup))
                properties = IrrigationGroupBL.RuntimeProperties;
            if (t == typeof(IrrigationProgram))
                properties = IrrigationProgramBL.RuntimeProperties;
            if (t == typeof(IrrigationProgramFert))
                properties = IrrigationProgramFertBL.RuntimeProperties;
            if (t == typeof(IRRInetMSlave))
                properties = IRRInetMSlaveBL.RuntimeProperties;
            if (t == typeof(MainLine))
                properties = MainLineBL.RuntimeProperties;
            if (t == typeof(NetProtect))
                properties = NetProtectBL.RuntimeProperties;
            if (t == typeof(NetProtectItem))
                properties = NetProtectBL.ItemRuntimeProperties;
            if (t == typeof(OperationalDomain))
                properties = OperationalDomainBL.RuntimeProperties;
            if (t == typeof(Piccolo))
                properties = PiccoloBL.RuntimeProperties;
            if (t == typeof(PIU))
                properties = PIUBL.RuntimeProperties;
            if (t == typeof(Project))
                properties = ProjectBL.RuntimeProperties;
            if (t == typeof(ReportDefinition))
                properties = ReportDefinitionBL.RuntimeProperties;
            if (t == typeof(Role))
                properties = RoleBL.RuntimeProperties;
            if (t == typeof(SampleProfile))
                properties = SampleProfileBL.RuntimeProperties;
            if (t == typeof(Schedule))
                properties = SampleProgramBL.RuntimeProperties;
            if (t == typeof(Scorpio))
                properties = ScorpioBL.RuntimeProperties;
            if (t == typeof(User))
                properties = UserBL.RuntimeProperties;
            if (t == typeof(View))
                properties = UserViewBL.RuntimeProperties;
            if (t == typeof(WeatherStation))
                properties = WeatherStationBL.RuntimeProperties;
            if (t == typeof(WDConsumerPoint))
                properties =WDConsumerPoint.RuntimeProperties;
            if (t == typeof(WDDistNode))
                properties =WDDistNode.RuntimeProperties;
            if (t == typeof(WDFlowRate))
                properties =WDFlowRate.RuntimeProperties;
            if (t == typeof(WDQuota))
                properties =WDQuota.RuntimeProperties;
            if (t == typeof(WDTicket))
                properties =WDTicket.RuntimeProperties;
            if (t == typeof(WDTicketNote))
                properties =WDTicketNote.RuntimeProperties;
            if (t == typeof(WDWaterAssoc))
                properties =WDWaterAssoc.RuntimeProperties;
            if (t == typeof(WDWaterSource))
                properties =WDWaterSource.RuntimeProperties;
            if (t == typeof(WDRequest))
                properties =WDRequest.RuntimeProperties;
            if (t == typeof(SubSystemSummary))
                properties = SubSystemSummaryBL.RuntimeProperties;
            if (t == typeof(CalcValue))
                properties = CalcValueBL.RuntimeProperties;


            // A null result is not cached, so an unlisted type runs the whole chain of checks
            // again on each call.
            if (properties != null)
                runtimePropertiesMap.Add(guid, properties);

            return properties;
        }

        /// <summary>
        /// Resolves a plain name or a dotted path such as 'IOSample.DecimalPlaces'. The part before
        /// the first dot is read from o, and the rest is resolved against that value's runtime
        /// type. A null argument, an unknown name or a null intermediate value all give null.
        /// </summary>
        public static PropertyInfo GetPropertyInfo(object o, string prp)
        {
            if (o == null)
                return null;
            if (prp == null)
                return null;

            // Uses the runtime type of o, so properties that only a derived type declares are
            // found.
            Dictionary<string, PropertyInfo> pMap = GetPropertiesInfoMap(o.GetType());
            int p = prp.IndexOf('.');
            if (p < 0)
            {
                if (!pMap.ContainsKey(prp))
                    return null;

                return pMap[prp];
            }

            string pP = prp.Substring(0, p);
            if (!pMap.ContainsKey(pP))
                return null;

            object pO = pMap[pP].GetValue(o, null);
            if (pO != null)
            {
                prp = prp.Substring(p + 1);
                return GetPropertyInfo(pO, prp);
            }

            return null;
        }

        /// <summary>
        /// Sets a property by plain name or dotted path, walking the path the same way as
        /// GetPropertyInfo. A null argument, an unknown name or a null intermediate object makes it
        /// return without doing anything, while SetValue can still throw for a value of the wrong
        /// type.
        /// </summary>
        public static void SetPropertyValue(object o, string prp, object value)
        {
            if (o == null)
                return;
            if (prp == null)
                return;

            Dictionary<string, PropertyInfo> pMap = GetPropertiesInfoMap(o.GetType());
            int p = prp.IndexOf('.');
            if (p < 0)
            {
                if (!pMap.ContainsKey(prp))
                    return;

                pMap[prp].SetValue(o, value, null);
                return;
            }

            string pP = prp.Substring(0, p);
            if (!pMap.ContainsKey(pP))
                return;

            object pO = pMap[pP].GetValue(o, null);
            if (pO != null)
            {
                prp = prp.Substring(p + 1);
                SetPropertyValue(pO, prp, value);
            }
        }

        /// <summary>
        /// Reads a property by plain name or dotted path; a null result can mean either a null
        /// property value or a path that could not be resolved.
        /// </summary>
        public static object GetPropertyValue(object o, string prp)
        {
            if (o == null)
                return null;
            if (prp == null)
                return null;

            Dictionary<string, PropertyInfo> pMap = GetPropertiesInfoMap(o.GetType());
            int p = prp.IndexOf('.');
            if (p < 0)
            {
                if (!pMap.ContainsKey(prp))
                    return null;

                return pMap[prp].GetValue(o, null);
            }

            string pP = prp.Substring(0, p);
            if (!pMap.ContainsKey(pP))
                return null;

            object pO = pMap[pP].GetValue(o, null);
            if (pO != null)
            {
                prp = prp.Substring(p + 1);
                return GetPropertyValue(pO, prp);
            }

            return null;
        }

        /// <summary>
        /// Domain type GUID, then lookup-data type GUID, to a map from the incoming property name
        /// to the lookup-data property that receives it.
        /// </summary>
        static Dictionary<Guid, Dictionary<Guid, Dictionary<string, string>>> mapTypeToPropertiesMap = new Dictionary<Guid, Dictionary<Guid, Dictionary<string, string>>>();

        /// <summary>
        /// Builds the rename table for a pair of types on first use and caches it, including an
        /// empty table for a lookup type with no renames. The table's content depends only on the
        /// lookup type; the domain type only selects the cache slot. Null arguments give a fresh
        /// empty map that is not cached.
        /// </summary>
        public static Dictionary<string, string> GetPropertiesMap(Type domainEntityType, Type type)
        {
            if (domainEntityType == null || type == null)
                return new Dictionary<string, string>();

            Guid outType = domainEntityType.GUID;
            Guid t = type.GUID;

            if (!mapTypeToPropertiesMap.ContainsKey(outType))
                mapTypeToPropertiesMap.Add(outType, new Dictionary<Guid, Dictionary<string, string>>());
            if (mapTypeToPropertiesMap[outType].ContainsKey(t))
                return mapTypeToPropertiesMap[outType][t];

            Dictionary<string, string> mapTypes = new Dictionary<string, string>();
            if (type == typeof(DigitalInputLookupData))
            {
                mapTypes.Add("StatusBits", "Status");
                mapTypes.Add(DeletePropertyName, "IsDeleted");
            }
            if (type == typeof(DigitalOutputLookupData))
            {
                mapTypes.Add("StatusBits", "Status");
                mapTypes.Add(DeletePropertyName, "IsDeleted");
            }
            if (type == typeof(SensorLookupData))
            {
                mapTypes.Add("StatusBits", "Status");
                mapTypes.Add(DeletePropertyName, "IsDeleted");
                // Dotted keys match names as they arrive in a property list, so a nested domain
                // value such as IOSample.DecimalPlaces lands on a flat property of the lookup
                // data.
                mapTypes.Add("IOSample.DecimalPlaces", "DecimalPlaces");
                mapTypes.Add("IOSample.ScaledMaximumRange", "Maximum");
                mapTypes.Add("IOSample.ScaledMinimumRange", "Minimum");
                mapTypes.Add("IOSample.NormalMaximumRange", "NormalMaximum");
                mapTypes.Add("IOSample.NormalMinimumRange", "NormalMinimum");
                mapTypes.Add("IOSample.ValidMaximumRange", "ValidMaximum");
                mapTypes.Add("IOSample.ValidMinimumRange", "ValidMinimum");
            }
            if (type == typeof(MeterLookupData))
            {
                mapTypes.Add("StatusBits", "Status");
                mapTypes.Add(DeletePropertyName, "IsDeleted");
                mapTypes.Add("IOSample.DecimalPlaces", "DecimalPlaces");
                mapTypes.Add("IOSample.ScaledMaximumRange", "ScaleMaximum");
                mapTypes.Add("IOSample.ScaledMinimumRange", "ScaleMinimum");
                mapTypes.Add("IOSample.NormalMaximumRange", "NormalMaximum");
                mapTypes.Add("IOSample.NormalMinimumRange", "NormalMinimum");
                mapTypes.Add("IOSample.ValidMaximumRange", "ValidMaximum");
                mapTypes.Add("IOSample.ValidMinimumRange", "ValidMinimum");
            }
            if (type == typeof(EventTypeLookupData))
            {
                mapTypes.Add("Text", "Description");
                mapTypes.Add("NotifyEmail", "EMailNotify");
                mapTypes.Add("NotifySMS", "SmsNotify");
                mapTypes.Add("NotifyPopup", "PopupNotify");
            }
            if (type == typeof(FilterProgramLookupData))
            {
                mapTypes.Add("DPInput", "DP");
                mapTypes.Add("NumOfFilterValves", "NumberOfFilterValves");
            }
            if (type == typeof(FertFarmLookupData))
            {
                mapTypes.Add("Fertilize", "Status");
                mapTypes.Add("FertPumpsAlarms", "ProgramStatus");                
                mapTypes.Add(DeletePropertyName, "IsDeleted");                
            }
            if (type == typeof(FertTankLookupData))
            {
                mapTypes.Add("CurrQuantity", "CurrQuantity");
            }
            mapTypeToPropertiesMap[domainEntityType.GUID].Add(t, mapTypes);

            return mapTypes;
        }

        /// <summary>
        /// Copies parallel lists of names and values onto a lookup-data entity, renaming each name
        /// through GetPropertiesMap first. It returns false only when an argument is null or the
        /// list lengths differ. Names the entity lacks are skipped, so true does not mean anything
        /// was set. For a SensorLookupData, the pair 'StatusBits' and 5 sets Status to 5.
        /// </summary>
        public static bool UpdateFromDomainEntityProperties(System.Type domainEntityType, object entity, List<string> properties, List<object> values)
        {
            if (domainEntityType == null)
                return false;
            if (entity == null)
                return false;
            if (properties == null)
                return false;
            if (values == null)
                return false;
            if (properties.Count != values.Count)
                return false;

            Dictionary<string, PropertyInfo> propertiesMap = GetPropertiesInfoMap(entity.GetType());
            if (propertiesMap == null)
                return false;

            Dictionary<string, string> mapTypes = GetPropertiesMap(domainEntityType, entity.GetType());
            // A delete marker anywhere in the list overrides all other values. Only the mapped
            // flag, such as IsDeleted, is set to true, and the method returns true even when the
            // entity has no such property.
            if (properties.Contains(DeletePropertyName))
            {
                string s = DeletePropertyName;
                if (mapTypes.ContainsKey(s))
                    s = mapTypes[s];
                PropertyInfo p = null;
                if (!propertiesMap.TryGetValue(s, out p))
                    return true;

                p.SetValue(entity, true, null);
                return true;
            }

            for (int i = 0; i < properties.Count; ++i)
            {
                string s = properties[i];
                if (mapTypes.ContainsKey(s))
                    s = mapTypes[s];

                PropertyInfo p = null;
                if (!propertiesMap.TryGetValue(s, out p))
                    continue;

                object v = values[i];
                // Each assignment is wrapped so that an exception from SetValue skips only that
                // property and the loop carries on with the rest.
                try
                {
                    // A bool becomes 1 or 0 when the target property is int, UInt16 or byte, so
                    // true written to an int property stores 1. Values of other mismatched types
                    // reach SetValue unchanged.
                    if (v is bool && p.PropertyType != typeof(bool))
                    {
                        if (p.PropertyType == typeof(int))
                        {
                            if ((bool)v)
                                v = Convert.ToInt32(1);
                            else
                                v = Convert.ToInt32(0);
                        }
                        if (p.PropertyType == typeof(UInt16))
                        {
                            if ((bool)v)
                                v = Convert.ToUInt16(1);
                            else
                                v = Convert.ToUInt16(0);
                        }
                        if (p.PropertyType == typeof(byte))
                        {
                            if ((bool)v)
                                v = Convert.ToByte(1);
                            else
                                v = Convert.ToByte(0);
                        }
                    }
                    p.SetValue(entity, v, null);
                }
                catch (Exception)
                {
                }
            }


            return true;
        }

        /// <summary>
        /// Cleans the 'Name' and 'Description' of an added element, or whichever of them was modified,
        /// so that they carry no extra leading or trailing white space.
        /// </summary>
        public static void FixElementName(IElement e)
        {
            // Entities that do not implement ITrackable, and those in any state other than Added
            // or Modified, are returned untouched.
            TrackableEntities.ITrackable te = e as TrackableEntities.ITrackable;
            if (te == null)
                return;

            if (te.TrackingState == TrackableEntities.TrackingState.Added)
            {
                e.Name = Utilities.GetClearString(e.Name);
                e.Description = Utilities.GetClearString(e.Description);
            }
            else if (te.TrackingState == TrackableEntities.TrackingState.Modified)
            {
                if (te.ModifiedProperties.Contains("Name"))
                    e.Name = Utilities.GetClearString(e.Name);
                if (te.ModifiedProperties.Contains("Description"))
                    e.Description = Utilities.GetClearString(e.Description);
            }
        }
    }    

}
