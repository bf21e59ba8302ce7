/*
 * Builds the display model for one I/O module of a field unit. The constructor copies identity,
 * rack and slot, formats the sample and update times with the UTC offset, and derives the status
 * text, image key and tooltip from the module status. PrepareAllData is called later to fill the
 * module type name and the operate permission. BuildIO fills the channel-keyed link maps from
 * shared lookup lists, keeping only entries whose module id matches. GetEntityLink turns the model
 * into a link whose label is the one-based slot, with the rack included for Xmodule units.
 */
using System.Collections.Generic;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Common;
using SYTAREX.Application;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using static SYTAREX.Application.CacheData;
using System.Text;
using System;
using AccessType = SYTAREX.Domain.Role.AccessType;
using Authorities = SYTAREX.Domain.Role.Authorities;

namespace ElreLio.Models
{
    public class LocalModuleModel : IEntity
    {
        /// <summary>
        /// Digital inputs, meters and sensors all share this map, keyed by module channel; the
        /// first entry added for a channel is kept.
        /// </summary>
        public Dictionary<int, ElementLinkModel> DIs = new Dictionary<int, ElementLinkModel>();
        /// <summary>
        /// Digital outputs, analog inputs and analog outputs each get their own channel-keyed map,
        /// filled by BuildIO.
        /// </summary>
        public Dictionary<int, ElementLinkModel> DOs = new Dictionary<int, ElementLinkModel>();
        public Dictionary<int, ElementLinkModel> AIs = new Dictionary<int, ElementLinkModel>();
        public Dictionary<int, ElementLinkModel> AOs = new Dictionary<int, ElementLinkModel>();

        public LocalModuleModel(IOModuleLookupData module, FieldUnit fu, int utcOffset)
        {
            // A null module gives a placeholder with Id 0 and an empty name; FieldUnit, the times,
            // the status fields and utcOffset keep their defaults.
            if (module == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }

            this.utcOffset = utcOffset;
            // FieldUnit is assigned here because GetImage and BuildIO read it.
            FieldUnit = fu;
            Name = module.Name;
            Desc = module.Description;
            Id = module.Id;
            Slot = (Int32) module.SlotIndex;
            Rack = module.RackIndex;

            // LastSample/LastUpdate take the ElreLioUtils.GetSortedDatetime form and the *Str
            // properties take the Utilities display form; both are computed with utcOffset.
            LastSample = ElreLioUtils.GetSortedDatetime(module.LastSample, utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(module.LastSample, utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(module.LastUpdate, utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(module.LastUpdate, utcOffset);

            StatusText = GetStatusText(module);
            StatusImage = GetImage(module);

            DetailedStatus = GetDetailedStatus(module);

            Longitude = fu.Longitude;
            Latitude = fu.Latitude;
        }

        string GetModuleType(IOModuleLookupData module)
        {
            IOModuleType tp = Cache.GetModuleType(module.ModuleTypeId);
            if (tp == null)
                return string.Empty;

            return tp.Name;
        }

        /// <summary>
        /// Builds an image key from a field unit type prefix, then "c", then "_a" when the module
        /// status maps to an alarm type, then "_p" when the field unit has a major issue. For
        /// example, an Xmodule unit with an alarmed module and no major issue gives "xm_c_a".
        /// </summary>
        string GetImage(IOModuleLookupData module)
        {
            StringBuilder sb = new StringBuilder();
            // A null FieldUnitTypeId is treated as Xlink, and an unlisted type also falls through
            // to the "xl_" prefix.
            switch ((SlotType) (FieldUnit.FieldUnitTypeId ?? (int)SlotType.Xlink))
            {
                case SlotType.edgeLink:
                    sb.Append("edge_");
                    break;
                case SlotType.aceLink:
                    sb.Append("ace_");
                    break;
                case SlotType.master:
                    sb.Append("m_");
                    break;
                case SlotType.Xlink:
                    sb.Append("xl_");
                    break;
                case SlotType.Xmodule:
                    sb.Append("xm_");
                    break;
                default:
                    sb.Append("xl_");
                    break;
            }

            sb.Append("c");
            if (Utilities.IsStatusTypeAlarm(LocalModuleBL.GetAlarmStatusType(module.Status)))
                sb.Append("_a");

            if (FieldUnitBL.HasMajorIssue(FieldUnit))
                sb.Append("_p");

            return sb.ToString();
        }

        string GetStatusText(IOModuleLookupData module)
        {
            return LocalModuleBL.GetAlarmStatusText(module.Status, false);

        }

        /// <summary>
        /// User must be assigned before this runs with a non-null module, because IsCanOperate
        /// queries it when no authority is cached.
        /// </summary>
        internal void PrepareAllData(IOModuleLookupData module)
        {
            ModuleType = GetModuleType(module);
            CanOperate = IsCanOperate(module);
        }

        /// <summary>
        /// Caches the HWDefAccess authority for the module's field unit in authority on the first
        /// query. IsCanEdit shares that cache, so whichever method runs first fills it and later
        /// calls only compare against it.
        /// </summary>
        bool IsCanOperate(IOModuleLookupData module)
        {
            if (authority != null)
                return authority >= (int)AccessType.Operate;

            // A null module returns false without caching anything, so a later call with a module
            // still queries.
            if (module == null)
                return false;

            var res = User.GetUserAuthority(Authorities.HWDefAccess,
                                                              module.FieldUnitId,
                                                              0,
                                                              IccEntityType.FieldUnit,
                                                              IccEntityType.LocalModule,
                                                              module.FieldUnitId
                                                            );

            // The result is stored even when it is below Operate, which keeps later checks from
            // querying again.
            authority = (int)res;
            if (res >= AccessType.Operate)
                return true;

            return false;
        }

        /// <summary>
        /// Does the same as IsCanOperate but checks against EditAll, and reuses any authority value
        /// already cached.
        /// </summary>
        bool IsCanEdit(IOModuleLookupData module)
        {
            if (authority != null)
                return authority >= (int)AccessType.EditAll;

            if (module == null)
                return false;

            var res = User.GetUserAuthority(Authorities.HWDefAccess,
                                                              module.FieldUnitId,
                                                              0,
                                                              IccEntityType.FieldUnit,
                                                              IccEntityType.LocalModule,
                                                              module.FieldUnitId
                                                            );

            authority = (int)res;
            if (res >= AccessType.EditAll)
                return true;

            return false;
        }



        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string StatusImage { get; set; }

        public bool IsAlarm { get; set; }

        /// <summary>
        /// This is recomputed on every read from the faults of the owning field unit, not from the
        /// module status.
        /// </summary>
        public string FailureStr
        {
            get
            {
                return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }

        public string StatusText { get; set; }

        public double? Longitude { get; set; }
        public double? Latitude { get; set; }

        public string LastSample { get; private set; }

        public string LastUpdate { get; private set; }

        public string LastSampleStr { get; private set; }

        public string LastUpdateStr { get; private set; }

        public int AccessId { get; set; }
        public int Address { get; set; }
        public int Slot { get; set; }
        public int Rack { get; set; }
        int? authority { get; set; }
        public bool CanOperate { get; set; }

        public bool CanEdit
        {
            get; set;
        }

        public UserModel User { get; set; }
        #region IEntity

        /// <summary>
        /// Uses Xlink when there is no FieldUnit. Slot is zero-based and is shown one-based: for an
        /// Xmodule unit with Rack 1 and Slot 2, the label is RackSlotFormat filled with 1 and 3;
        /// any other type uses SlotFormat with 3 only.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            SlotType tp = SlotType.Xlink;
            if (FieldUnit != null)
                tp = (SlotType)(FieldUnit.FieldUnitTypeId ?? (int)SlotType.Xlink);

            var slotNum = string.Empty;
            if (tp == SlotType.Xmodule)
                slotNum = string.Format(IccDictionary.IOConnectionDef_RackSlotFormat, Rack, Slot + 1);
            else
                slotNum = string.Format(IccDictionary.IOConnectionDef_SlotFormat, Slot + 1);

            return new ElementLinkModel(Id, slotNum, Name, StatusText, this.StatusImage, IccEntityType.LocalModule, ((IEntity)this).Latitude, ((IEntity)this).Longitude, null);
        }

        public string BaseClass
        {
            get
            {
                return "localmodule";
            }
        }

        /// <summary>
        /// This mirrors CanOperate, so it stays false until PrepareAllData has run.
        /// </summary>
        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

        public int EntityType
        {
            get
            {
                return (int)IccEntityType.LocalModule;
            }
        }
        #endregion

        public string ModuleType { get; set; }

        public string DetailedStatus { get; set; }

        /// <summary>
        /// An empty tooltip from the module status is shown as the generic OK text.
        /// </summary>
        private string GetDetailedStatus(IOModuleLookupData module)
        {
            string result = string.Empty;

            result = LocalModuleBL.GetAlarmStatusTooltip(module.Status);
            if (string.IsNullOrEmpty(result))
                return SytarexDictionary.StatusOK;

            return result;
        }

        private int utcOffset { get; }

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// For each non-null lookup list, keeps only the items whose IOModuleId equals module.Id.
        /// Each kept item is built into its own model with this FieldUnit and utcOffset, and its
        /// entity link is stored under its channel. module must be non-null.
        /// </summary>
        internal void BuildIO(IOModuleLookupData module, List<AI> aisLookup, List<AO> aosLookup, List<DI> disLookup, List<MeterDI> metersLookup, List<SensorDI> sensorsLookup, List<DOValve> dosLookup)
        {
            if (disLookup != null)
            {
                foreach (var di in disLookup)
                {
                    if (di.IOModuleId != module.Id)
                        continue;

                    DigitalInputModel dim = new DigitalInputModel(di, FieldUnit, utcOffset);
                    if (!DIs.ContainsKey(di.IOModuleChannel))
                        DIs.Add(di.IOModuleChannel, dim.GetEntityLink());
                }
            }

            if (metersLookup != null)
            {
                foreach (var meter in metersLookup)
                {
                    if (meter.IOModuleId != module.Id)
                        continue;

                    MeterModel mod = new MeterModel(meter, FieldUnit, utcOffset);
                    // Meters are added after plain digital inputs, so a digital input already on a
                    // channel wins; a DI and a meter both on channel 3 leave the DI link in
                    // DIs[3].
                    if (!DIs.ContainsKey(meter.IOModuleChannel))
                        DIs.Add(meter.IOModuleChannel, mod.GetEntityLink());
                }
            }

            if (sensorsLookup != null)
            {
                foreach (var sensor in sensorsLookup)
                {
                    if (sensor.IOModuleId != module.Id)
                        continue;

                    SensorModel sensorItem = new SensorModel(sensor, FieldUnit, utcOffset);
                    // Sensors come last into DIs and are skipped on any channel already taken by a
                    // digital input or a meter.
                    if (!DIs.ContainsKey(sensor.IOModuleChannel))
                        DIs.Add(sensor.IOModuleChannel, sensorItem.GetEntityLink());
                }
            }


            if (dosLookup != null)
            {
                foreach (var doo in dosLookup)
                {
                    if (doo.IOModuleId != module.Id)
                        continue;

                    DigitalOutputModel dom = new DigitalOutputModel(doo, FieldUnit, utcOffset);
                    // Outputs, and below them the analog channels, use the same first-wins rule
                    // within their own maps.
                    if (!DOs.ContainsKey(doo.IOModuleChannel))
                        DOs.Add(doo.IOModuleChannel, dom.GetEntityLink());
                }
            }

            if (aisLookup != null)
            {
                foreach (var ai in aisLookup)
                {
                    if (ai.IOModuleId != module.Id)
                        continue;

                    AnalogInputModel aim = new AnalogInputModel(ai, FieldUnit, utcOffset);
                    if (!AIs.ContainsKey(ai.IOModuleChannel))
                        AIs.Add(ai.IOModuleChannel, aim.GetEntityLink());
                }
            }

            if (aosLookup != null)
            {
                foreach (var ao in aosLookup)
                {
                    if (ao.IOModuleId != module.Id)
                        continue;

                    AnalogOutputModel aom = new AnalogOutputModel(ao, FieldUnit, utcOffset);
                    if (!AOs.ContainsKey(ao.IOModuleChannel))
                        AOs.Add(ao.IOModuleChannel, aom.GetEntityLink());
                }
            }
        }

        #region esri
        /// <summary>
        /// Modules report that their map location cannot be set.
        /// </summary>
        public bool CanSetLocation
        {
            get
            {
                return false;
            }
        }
        #endregion

    }
}
