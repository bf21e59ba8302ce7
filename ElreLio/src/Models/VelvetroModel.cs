/*
 * Builds a display model for an I/O module from either a domain Scorpio record or an
 * IOModuleLookupData row. Both constructors fill the same fields and delegate to shared int- or
 * uint-based helpers for the status text, icon key and detailed status. A constructed model is
 * then completed in two separate steps. PrepareAllData resolves the module type name and the
 * permission flags through the assigned User. BuildIO picks this module's channels out of lists of
 * inputs and outputs and stores them in four channel-keyed dictionaries of entity links. The field
 * unit and UTC offset given to the constructor are reused by both steps.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using ElreLio.AppLogic;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Data.Common;
using SYTAREX.Common;

namespace ElreLio.Models
{
    public class VelvetroModel : IEntity
    {
        /// <summary>
        /// Stored for BuildIO, which passes it to every channel model it creates.
        /// </summary>
        private int utcOffset;

        /// <summary>
        /// Each dictionary is keyed by channel number on this module, and each value is an entity
        /// link. DIs holds plain digital inputs, meters and sensors together, and all four are
        /// filled only by BuildIO.
        /// </summary>
        public Dictionary<int, ElementLinkModel> DIs = new Dictionary<int, ElementLinkModel>();
        public Dictionary<int, ElementLinkModel> DOs = new Dictionary<int, ElementLinkModel>();
        public Dictionary<int, ElementLinkModel> AIs = new Dictionary<int, ElementLinkModel>();
        public Dictionary<int, ElementLinkModel> AOs = new Dictionary<int, ElementLinkModel>();

        public VelvetroModel(Scorpio scorpio, FieldUnit fu, int utcOffset)
        {
            // A null record leaves a blank model with Id 0 and an empty Name. FieldUnit, the
            // timestamps and the status strings stay null, and utcOffset stays 0.
            if (scorpio == null)
            {
                Id = 0; Name = string.Empty; return;
            }
            FieldUnit = fu;

            this.utcOffset = utcOffset;

            Name = scorpio.Name;
            Desc = scorpio.Description;
            Id = scorpio.Id;
            Address = scorpio.Address;

            LastSample = ElreLioUtils.GetSortedDatetime(scorpio.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(scorpio.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(scorpio.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(scorpio.LastUpdate, this.utcOffset);
            // GetImage reads FieldUnit for the major-issue suffix, so FieldUnit must be assigned
            // before these calls.
            StatusText = GetStatusText(scorpio);
            StatusImage = GetImage(scorpio);
            DetailedStatus = GetDetailedStatus(scorpio);

            Longitude = scorpio.Longitude;
            Latitude = scorpio.Latitude;
        }

        public VelvetroModel(IOModuleLookupData scorpio, FieldUnit fu, int utcOffset)
        {
            if (scorpio == null)
            {
                Id = 0; Name = string.Empty; return;
            }
            FieldUnit = fu;

            this.utcOffset = utcOffset;

            Name = scorpio.Name;
            Desc = scorpio.Description;
            Id = scorpio.Id;
            // Address holds the slot index here, but the record's own Address in the Scorpio
            // constructor.
            Address = (int)scorpio.SlotIndex;

            LastSample = ElreLioUtils.GetSortedDatetime(scorpio.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(scorpio.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(scorpio.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(scorpio.LastUpdate, this.utcOffset);
            StatusText = GetStatusText(scorpio);
            StatusImage = GetImage(scorpio);
            DetailedStatus = GetDetailedStatus(scorpio);

            Longitude = scorpio.Longitude;
            Latitude = scorpio.Latitude;
        }

        private string GetModuleType(Scorpio scorpio)
        {
            var typeId = scorpio.IOModuleTypeId;
            return GetModuleType(typeId);
        }

        private string GetModuleType(IOModuleLookupData scorpio)
        {
            var typeId = scorpio.ModuleTypeId;
            return GetModuleType(typeId);
        }

        private string GetModuleType(int moduleId)
        {
            // Falls back to an empty name when the cache has no module type for the id.
            var mt = CacheData.Cache.GetModuleType(moduleId);
            if (mt == null)
            {
                return string.Empty;
            }
            return mt.Name;
        }

        private string GetImage(Scorpio scorpio)
        {
            // Casting the type id to the enum does not validate it. A null Status counts as 0,
            // which gives the closed "c" state.
            var mType = (IOModuleType.ModuleTypes)scorpio.IOModuleTypeId;
            return GetImage(mType, scorpio.Status.GetValueOrDefault());
        }

        private string GetImage(IOModuleLookupData scorpio)
        {
            var mType = (IOModuleType.ModuleTypes)scorpio.ModuleTypeId;
            return GetImage(mType, scorpio.Status);
        }

        /// <summary>
        /// Icon key is a family prefix plus a state. Module types in the SCORPIO, RTP and VELVETRO
        /// cases, and any type not listed, use "int_". The Modbus and Prolog-style types use "m_".
        /// Then "o" or "c" follows from bit 0x40000000. Then "_a" is added on a comm or hardware
        /// failure, and "_p" on a field-unit major issue. For example, a MODBUS module with status
        /// 0x40000000 and no failures gives "m_o".
        /// </summary>
        private string GetImage(IOModuleType.ModuleTypes moduleType, int status)
        {
            StringBuilder sb = new StringBuilder();
            // The switch has only a default branch, so every module type gets the "int_" prefix.
            switch (moduleType)
            {
                default: sb.Append("int_"); break;
            }

            if ((status & 0x40000000) != 0)
            {
                sb.Append("o");
            }
            else
            {
                sb.Append("c");
            }
            // A comm failure and a hardware failure together still add only one "_a".
            if (ScorpioBL.HasCommFailure(status) || ScorpioBL.HasHWFailure(status))
            {
                sb.Append("_a");
            }

            if (FieldUnitBL.HasMajorIssue(FieldUnit))
                sb.Append("_p");

            return sb.ToString();
        }

        private string GetStatusText(Scorpio scorpio)
        {
            int status = (scorpio.Status.GetValueOrDefault());
            return GetStatusText(status);
        }

        private string GetStatusText(IOModuleLookupData scorpio)
        {
            int status = scorpio.Status;
            return GetStatusText(status);
        }

        private string GetStatusText(int status)
        {
            // Comm failure is checked first and wins when both bits are set. At most one message
            // is returned, and an empty string when neither failure is present.
            if (ScorpioBL.HasCommFailure(status))
            {
                return SYTAREX.Resources.IccDictionary.CommFail;
            }
            else if (ScorpioBL.HasHWFailure(status))
            {
                return SYTAREX.Resources.IccDictionary.HardwareFailure;
            }
            return string.Empty;
        }

        /// <summary>
        /// User must be assigned before this runs. IsCanOperate performs the authority lookup and
        /// caches it, and IsCanEdit then reads the cached level. The method contains no await, so
        /// it finishes before its Task is returned.
        /// </summary>
        internal async Task PrepareAllData(Scorpio scorpio)
        {
            ModuleType = GetModuleType(scorpio);
            CanOperate = IsCanOperate(scorpio);
            CanEdit = IsCanEdit(scorpio);

        }

        private bool IsCanOperate(Scorpio scorpio)
        {
            if (authority.HasValue)
                return authority.Value >= (int)SYTAREX.Domain.Role.AccessType.Operate;

            // A null record returns false without caching anything, so a later call still performs
            // the lookup.
            if (scorpio == null)
                return false;
            // Authority is requested for the module's field unit, with FieldUnitId as the entity
            // id rather than the module's own Id.
            var aut = User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, scorpio.FieldUnitId, 0, 0, IccEntityType.FieldUnit, scorpio.FieldUnitId);
            authority = (int)aut;
            if (aut >= Role.AccessType.Operate)
                return true;
            else
                return false;
        }

        private bool IsCanEdit(Scorpio scorpio)
        {
            // Applies the same Operate threshold to the same cached level as IsCanOperate.
            if (authority.HasValue)
                return authority.Value >= (int)SYTAREX.Domain.Role.AccessType.Operate;

            if (scorpio == null)
                return false;
            var aut = User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, scorpio.FieldUnitId, 0, 0, IccEntityType.FieldUnit, scorpio.FieldUnitId);
            authority = (int)aut;
            if (aut >= Role.AccessType.Operate)
                return true;
            else
                return false;
        }

        #region IEntitiy members

        public int Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        public string Desc
        {
            get;
            set;
        }
        public string StatusImage
        {
            get;
            set;
        }
        public bool IsAlarm
        {
            get;
            set;
        }
        public string FailureStr
        {
            get
            {
                // Built on each read from the field unit's faults, not from this module's own
                // status bits.
                return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }
        public string StatusText
        {
            get;
            set;
        }
        public double? Longitude
        {
            get;
            set;
        }
        public double? Latitude
        {
            get;
            set;
        }
        public string LastSample
        {
            get;
            private set;
        }
        public string LastUpdate
        {
            get;
            private set;
        }
        public string LastSampleStr
        {
            get;
            private set;
        }
        public string LastUpdateStr
        {
            get;
            private set;
        }
        public int AccessId
        {
            get;
            set;
        }
        public int Address
        {
            get;
            set;
        }

        /// <summary>
        /// Null until the first permission check, then reused by every later check on this
        /// instance.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate
        {
            get;
            set;
        }
        public bool CanEdit
        {
            get;
            set;
        }

        public string DownloadStage
        {
            get;
            set;
        }

        public string UploadStage
        {
            get;
            set;
        }

        public UserModel User
        {
            get;
            set;
        }

        public ElementLinkModel GetEntityLink()
        {
            // StatusImage here is the value stored by the constructor, not recomputed, and the
            // link is tagged with the Scorpio entity type.
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.Scorpio, Latitude, Longitude);
        }

        public string BaseClass
        {
            get
            {
                return "velvetro";
            }
        }

        public bool CanSample
        {
            // Mirrors the stored CanOperate, which stays false until PrepareAllData has run.
            get
            {
                return CanOperate;
            }
        }

        public int EntityType
        {
            get
            {
                return (int)IccEntityType.Scorpio;
            }
        }

        public string ModuleType
        {
            get;
            set;
        }
        public string DetailedStatus
        {
            get; set;
        }
        private string GetDetailedStatus(SYTAREX.Domain.Scorpio scorpio)
        {
            // Casting the int status to uint keeps its bit pattern. A null Status becomes 0 and
            // reports OK.
            uint status = (uint)scorpio.Status.GetValueOrDefault();
            return GetDetailedStatus(status);
        }

        private string GetDetailedStatus(IOModuleLookupData scorpio)
        {
            uint status = (uint)scorpio.Status;
            return GetDetailedStatus(status);
        }

        private string GetDetailedStatus(uint status)
        {
            // Bits are tested in the order 0x1, 0x20, 0x2, 0x8, 0x4, 0x10, and the messages appear
            // in that order. A newline goes before every message except the first, so status 0x3
            // gives the comm-failure text, a newline, then the battery-low text.
            string statusStr = string.Empty;
            if ((status & 0x1u) > 0)
            {
                statusStr += (!string.IsNullOrWhiteSpace(statusStr)) ? Environment.NewLine : string.Empty;
                statusStr += SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_CommFailure;
            }
            if ((status & 0x20u) > 0)
            {
                statusStr += (!string.IsNullOrWhiteSpace(statusStr)) ? Environment.NewLine : string.Empty;
                statusStr += SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_ACFailure;
            }
            if ((status & 0x2u) > 0)
            {
                statusStr += (!string.IsNullOrWhiteSpace(statusStr)) ? Environment.NewLine : string.Empty;
                statusStr += SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_BatteryLow;
            }
            if ((status & 0x8u) > 0)
            {
                statusStr += (!string.IsNullOrWhiteSpace(statusStr)) ? Environment.NewLine : string.Empty;
                statusStr += SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_DCFailure;
            }
            if ((status & 0x4u) > 0)
            {
                statusStr += (!string.IsNullOrWhiteSpace(statusStr)) ? Environment.NewLine : string.Empty;
                statusStr += SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_OverCurrent;
            }
            if ((status & 0x10u) > 0)
            {
                statusStr += (!string.IsNullOrWhiteSpace(statusStr)) ? Environment.NewLine : string.Empty;
                statusStr += SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_VSOLNotValid;
            }

            // When none of the six bits is set the result is StatusOK; other bits, such as
            // 0x40000000, are ignored here.
            if (string.IsNullOrEmpty(statusStr))
                return SYTAREX.Resources.SytarexDictionary.StatusOK;

            return statusStr;
        }

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// scorpio must be non-null whenever any list is non-empty, because its Id picks out this
        /// module's entries. Null lists are skipped.
        /// </summary>
        internal void BuildIO(Scorpio scorpio,
            List<AI> ais,
            List<AO> aos,
            List<DI> dis,
            List<MeterDI> meters,
            List<SensorDI> sensors,
            List<DOValve> dos)
        {
            if(dis != null)
            {
                foreach (var di in dis)
                {
                    if (di.IOModuleId == scorpio.Id)
                    {
                        // A channel model is built for every matching entry, even when its channel
                        // is already taken.
                        DigitalInputModel m = new DigitalInputModel(di, FieldUnit, utcOffset);
                        // The first entry on a channel wins, and later entries on that channel are
                        // dropped silently. Digital inputs, meters and sensors share DIs and are
                        // added in that order, so a digital input on channel 3 hides a meter on
                        // channel 3.
                        if (!DIs.ContainsKey(di.IOModuleChannel))
                        {
                            DIs.Add(di.IOModuleChannel, m.GetEntityLink());
                        }
                    }
                }
            }
            if(meters != null)
            {
                foreach (var meter in meters)
                {
                    if (meter.IOModuleId == scorpio.Id)
                    {
                        MeterModel m = new MeterModel(meter, FieldUnit, utcOffset);
                        if (!DIs.ContainsKey(meter.IOModuleChannel))
                        {
                            DIs.Add(meter.IOModuleChannel, m.GetEntityLink());
                        }
                    }
                }
            }
            if(sensors != null)
            {
                foreach (var sensor in sensors)
                {
                    if (sensor.IOModuleId == scorpio.Id)
                    {
                        SensorModel m = new SensorModel(sensor, FieldUnit, utcOffset);
                        if (!DIs.ContainsKey(sensor.IOModuleChannel))
                        {
                            DIs.Add(sensor.IOModuleChannel, m.GetEntityLink());
                        }
                    }
                }
            }
            if (dos != null)
            {
                foreach(var d in dos)
                {
                    if(d.IOModuleId == scorpio.Id)
                    {
                        DigitalOutputModel m = new DigitalOutputModel(d, FieldUnit, utcOffset);
                        // DOs, AIs and AOs each keep only the first entry per channel in the same
                        // way.
                        if (!DOs.ContainsKey(d.IOModuleChannel))
                        {
                            DOs.Add(d.IOModuleChannel, m.GetEntityLink());
                        }
                    }
                }
            }
            // Analog inputs are added to AIs here, and analog outputs to AOs in the loop below.
            if (ais != null)
            {
                foreach(var ai in ais)
                {
                    if(ai.IOModuleId == scorpio.Id)
                    {
                        AnalogInputModel m = new AnalogInputModel(ai, FieldUnit, utcOffset);
                        if (!AIs.ContainsKey(ai.IOModuleChannel))
                        {
                            AIs.Add(ai.IOModuleChannel, m.GetEntityLink());
                        }
                    }
                }
            }
            if(aos != null)
            {
                foreach (var ao in aos)
                {
                    if (ao.IOModuleId == scorpio.Id)
                    {
                        AnalogOutputModel m = new AnalogOutputModel(ao, FieldUnit, utcOffset);
                        if (!AOs.ContainsKey(ao.IOModuleChannel))
                        {
                            AOs.Add(ao.IOModuleChannel, m.GetEntityLink());
                        }
                    }
                }
            }
        }

        public bool CanSetLocation
        {
            get
            {
                // Reads the stored CanEdit, which stays false until PrepareAllData has run.
                return CanEdit;
            }
        }
        #endregion

    }
}
