/*
 * Builds a view model for one IRRInetM slave I/O module from either an IRRInetMSlave record or an
 * IOModuleLookupData row. Each constructor copies the identity, address and position fields. It
 * formats the sample and update times with the given UTC offset. It derives a status text, an
 * image key and a multi-line fault description from the module's status bits. PrepareAllData then
 * fills the module type name and the operate and edit rights, which share one cached authority
 * value and need User to be set first. BuildIO collects the I/O points that belong to this module
 * into per-channel link dictionaries.
 */
namespace ElreLio.Models
{
    using SYTAREX.Application;
    using static SYTAREX.Application.CacheData;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces.DataEntities;
    using global::ElreLio.AppLogic;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading.Tasks;
    using Role = SYTAREX.Domain.Role;

    public class IRRInetMSlaveModel : IEntity
    {
        #region private member

        /// <summary>
        /// UTC offset kept from the constructor so that BuildIO can pass the same offset to every
        /// child model it creates.
        /// </summary>
        private int utcOffset;

        #endregion private member

        #region Constructor

        public IRRInetMSlaveModel(IRRInetMSlave slave, FieldUnit fu, int utcOffset)
        {
            // A null source leaves only Id 0 and an empty Name set; FieldUnit stays null and every
            // other member keeps its default value.
            if (slave == null)
            {
                this.Id = 0;
                this.Name = string.Empty;
                return;
            }

            // FieldUnit is assigned before the status fields below because GetImage reads it
            // through FieldUnitBL.HasMajorIssue.
            this.FieldUnit = fu;
            this.utcOffset = utcOffset;
            this.Name = slave.Name;
            this.Desc = slave.Description;
            this.Id = slave.Id;
            this.Address = slave.Address;
            this.SiteId = slave.SiteID;
            // Each timestamp is stored twice, once through ElreLioUtils.GetSortedDatetime and once
            // through Utilities.GetFormattedDateTime, both with the same offset.
            this.LastSample = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(slave.LastSample, this.utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(slave.LastSample, this.utcOffset);
            this.LastUpdate = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(slave.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(slave.LastUpdate, this.utcOffset);
            this.StatusText = this.GetStatusText(slave);
            this.StatusImage = this.GetImage(slave);
            this.DetailedStatus = this.GetDetailedStatus(slave);
            this.Longitude = slave.Longitude;
            this.Latitude = slave.Latitude;
        }

        /// <summary>
        /// The lookup-row overload fills the same members, but its address fields come from rack
        /// and slot indexes instead of Address and SiteID.
        /// </summary>
        public IRRInetMSlaveModel(IOModuleLookupData slave, FieldUnit fu, int utcOffset)
        {
            if (slave == null)
            {
                this.Id = 0;
                this.Name = string.Empty;
                return;
            }

            this.FieldUnit = fu;
            this.utcOffset = utcOffset;
            this.Name = slave.Name;
            this.Desc = slave.Description;
            this.Id = slave.Id;
            // RackIndex becomes Address, and SlotIndex is cast to int to fill SiteId.
            this.Address = slave.RackIndex;
            this.SiteId = (int)slave.SlotIndex;
            this.LastSample = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(slave.LastSample, this.utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(slave.LastSample, this.utcOffset);
            this.LastUpdate = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(slave.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(slave.LastUpdate, this.utcOffset);
            this.StatusText = this.GetStatusText(slave);
            this.StatusImage = this.GetImage(slave);
            this.DetailedStatus = this.GetDetailedStatus(slave);
            this.Longitude = slave.Longitude;
            this.Latitude = slave.Latitude;
        }
        #endregion Constructor

        #region Model Set

        public int Id { get; set; }

        ///<summary>Name of the entity</summary>
        public string Name { get; set; }

        ///<summary>Description of the entity</summary>
        public string Desc { get; set; }

        ///<summary>Returns an Image Url depend on the status of the entity</summary>
        public string StatusImage { get; set; }

        ///<summary>Returns if the Entity is in Alarm or not</summary>
        public bool IsAlarm { get; set; }

        ///<summary>Failure Status of the entity</summary>
        public string FailureStr => ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(this.FieldUnit));

        ///<summary>Status text of the entity</summary>
        public string StatusText { get; set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public string LastSample { get; private set; }

        public string LastUpdate { get; private set; }

        public string LastSampleStr { get; private set; }

        public string LastUpdateStr { get; private set; }

        ///<summary>
        /// It represent the access link for the internal user
        /// Used to get advanced view.
        ///</summary>
        public int AccessId { get; set; }

        /// <summary>
        /// IRRInetM Slave address
        /// </summary>
        public int Address { get; set; }

        /// <summary>
        /// Caches the user's access level for this module's field unit. The first IsCanOperate or
        /// IsCanEdit call stores it, and every later call compares against the stored value without
        /// calling the lookup again.
        /// </summary>
        private int? authority { get; set; }

        /// <summary>
        /// Stays false until PrepareAllData runs, and CanSample mirrors it.
        /// </summary>
        public bool CanOperate { get; set; }

        public bool CanEdit { get; set; }

        public string DownloadStage { get; set; }

        public string UploadStage { get; set; }

        public UserModel User { get; set; }

        #endregion

        #region Optimize Section

        /// <summary>
        /// Get the default data of the entity link
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            // Packs the already computed fields into a link tagged as IRRInetMSlave, so call it
            // only after the constructor has set the status fields.
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.IRRInetMSlave, this.Latitude, this.Longitude);
        }
        public string BaseClass
        {
            get
            {
                return "irrinetmslave";
            }
        }

        /// <summary>
        /// Both computed properties read the current flags on each access rather than copying them
        /// at construction.
        /// </summary>
        public bool CanSample => this.CanOperate;
        public int EntityType => (int)IccEntityType.IRRInetMSlave;

        public int SiteId { get; private set; }

        #endregion Optimize Section

        #region Private Methods
        /// <summary>
        /// A null Status counts as 0 here, so a module with no status is rendered like one with
        /// every bit clear.
        /// </summary>
        private string GetImage(IRRInetMSlave slave)
        {
            int module = slave.IOModuleTypeId;
            int status = slave.Status.GetValueOrDefault();

            return this.GetImage(module, status);
        }

        private string GetImage(IOModuleLookupData slave)
        {
            int module = slave.ModuleTypeId;
            int status = slave.Status;

            return this.GetImage(module, status);
        }

        /// <summary>
        /// Builds the image key from a type prefix, an open or closed letter and optional suffixes.
        /// Example: bit 0x40000000 set, a comm failure and a field unit with a major issue give
        /// "m_o_a_p". Bit 0x40000000 clear with no failure and no issue gives "m_c".
        /// </summary>
        private string GetImage(int module, int status)
        {
            StringBuilder sbImage = new StringBuilder();
            var moduleType = (IOModuleType.ModuleTypes)module;

            // The switch has only a default branch, so every module type currently gets the "m_"
            // prefix; another prefix would need its own case here.
            switch (moduleType)
            {
                default:
                    sbImage.Append("m_");
                    break;
            }

            // Only bit 0x40000000 selects between "o" and "c".
            if ((status & 0x40000000) != 0)
            {
                sbImage.Append("o");
            }
            else
            {
                sbImage.Append("c");
            }

            // A single "_a" is appended whether a comm failure, a hardware failure or both are
            // present.
            if (ScorpioBL.HasCommFailure(status) || ScorpioBL.HasHWFailure(status))
            {
                sbImage.Append("_a");
            }

            // The "_p" suffix depends on the owning field unit, not on this module's status.
            if (FieldUnitBL.HasMajorIssue(this.FieldUnit))
            {
                sbImage.Append("_p");
            }

            return sbImage.ToString();
        }

        private string GetStatusText(IRRInetMSlave slave)
        {
            int status = slave.Status.GetValueOrDefault();
            return this.GetStatusText(status);
        }

        private string GetStatusText(IOModuleLookupData slave)
        {
            int status = slave.Status;
            return this.GetStatusText(status);
        }

        /// <summary>
        /// A comm failure takes priority over a hardware failure, so only one text is returned; if
        /// neither check matches, the result is an empty string.
        /// </summary>
        private string GetStatusText(int status)
        {
            if (ScorpioBL.HasCommFailure(status))
            {
                return IccDictionary.CommFail;
            }

            if (ScorpioBL.HasHWFailure(status))
            {
                return IccDictionary.HardwareFailure;
            }

            return string.Empty;
        }

        /// <summary>
        /// Must run after User is assigned and with a non-null slave, because GetModuleType
        /// dereferences the slave before any null check. IsCanOperate runs before IsCanEdit and
        /// fills the shared authority cache that IsCanEdit then reuses.
        /// </summary>
        internal async Task PrepareAllData(IRRInetMSlave slave)
        {
            this.ModuleType = this.GetModuleType(slave);
            this.CanOperate = this.IsCanOperate(slave);
            this.CanEdit = this.IsCanEdit(slave);
        }

        /// <summary>
        /// Returns true when the access level is at least Operate. If authority is already cached,
        /// the slave argument is ignored.
        /// </summary>
        private bool IsCanOperate(IRRInetMSlave slave)
        {
            if (this.authority.HasValue)
            {
                return this.authority.GetValueOrDefault() >= (int)Role.AccessType.Operate;
            }

            if (slave == null)
            {
                return false;
            }

            // Looks up the user's FieldUnitDefAccess for the module's field unit and caches it as
            // an int, so only one lookup is made per instance.
            var userAccess = this.User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, slave.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, slave.FieldUnitId);
            this.authority = (int)userAccess;
            return userAccess >= Role.AccessType.Operate;
        }

        /// <summary>
        /// Same pattern as IsCanOperate, with EditAll as the threshold.
        /// </summary>
        private bool IsCanEdit(IRRInetMSlave slave)
        {
            if (this.authority.HasValue)
            {
                return this.authority.GetValueOrDefault() >= (int)Role.AccessType.EditAll;
            }

            if (slave == null)
            {
                return false;
            }

            var userAccess = this.User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, slave.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, slave.FieldUnitId);
            this.authority = (int)userAccess;
            return userAccess >= Role.AccessType.EditAll;
        }

        #endregion Private Methods

        #region Module Details

        /// <summary>
        /// Resolves the module type id through the shared cache. An unknown id returns an empty
        /// string rather than null.
        /// </summary>
        private string GetModuleType(IRRInetMSlave slave)
        {
            int ver = slave.IOModuleTypeId;
            IOModuleType mt = Cache.GetModuleType(ver);
            if (mt == null)
            {
                return string.Empty;
            }

            return mt.Name;
        }

        public string ModuleType { get; set; }

        public string DetailedStatus { get; set; }

        /// <summary>
        /// A null Status becomes 0 and is reinterpreted as uint, so high bits keep their bit
        /// pattern when the mask tests below run.
        /// </summary>
        private string GetDetailedStatus(IRRInetMSlave slave)
        {
            uint status = (uint)slave.Status.GetValueOrDefault();
            return this.GetDetailedStatus(status);
        }

        private string GetDetailedStatus(IOModuleLookupData slave)
        {
            uint status = (uint)slave.Status;
            return this.GetDetailedStatus(status);
        }

        /// <summary>
        /// Tests six fault bits in a fixed order and joins the matching texts with line breaks.
        /// Example: CommFailure and BatteryLow both set give the comm-failure text, a newline, then
        /// the battery-low text. No matching bit returns StatusOK.
        /// </summary>
        private string GetDetailedStatus(uint status)
        {
            string statusDes = string.Empty;
            if ((status & (uint)Scorpio.StatusBits.CommFailure) > 0)
            {
                // A newline is added only when earlier text exists, so the first fault has no
                // leading separator.
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.VelvetroDef_Failure_CommFailure;
            }

            if ((status & (uint)Scorpio.StatusBits.ACFailure) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.VelvetroDef_Failure_ACFailure;
            }

            if ((status & (uint)Scorpio.StatusBits.BatteryLow) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.VelvetroDef_Failure_BatteryLow;
            }

            if ((status & (uint)Scorpio.StatusBits.DCFailure) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.VelvetroDef_Failure_DCFailure;
            }

            if ((status & (uint)Scorpio.StatusBits.OverCurrent) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.VelvetroDef_Failure_OverCurrent;
            }

            if ((status & (uint)Scorpio.StatusBits.VSOLNotValid) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.VelvetroDef_Failure_VSOLNotValid;
            }

            if (string.IsNullOrEmpty(statusDes))
            {
                return SytarexDictionary.StatusOK;
            }

            return statusDes;
        }

        #endregion Module Details

        #region IO 

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// The slave must be non-null whenever any list is non-null, since each item is compared
        /// with slave.Id. Null lists are skipped. Points whose IOModuleId differs are ignored, and
        /// each remaining point is wrapped in its own model built with this FieldUnit and offset.
        /// </summary>
        internal void BuildIO(IRRInetMSlave slave, List<AI> ais, List<AO> aos, List<DI> dis, List<MeterDI> meters, List<SensorDI> sensors, List<DOValve> dos)
        {
            if (dis != null)
            {
                foreach (DI item in dis)
                {
                    if (item.IOModuleId != slave.Id)
                    {
                        continue;
                    }

                    DigitalInputModel di = new DigitalInputModel(item, this.FieldUnit, this.utcOffset);
                    // The first point on a channel wins; later points on the same channel are
                    // dropped instead of raising a duplicate-key error.
                    if (!this.DIs.ContainsKey(item.IOModuleChannel))
                    {
                        this.DIs.Add(item.IOModuleChannel, di.GetEntityLink());
                    }
                }
            }

            if (meters != null)
            {
                foreach (MeterDI item in meters)
                {
                    if (item.IOModuleId != slave.Id)
                    {
                        continue;
                    }

                    MeterModel meter = new MeterModel(item, this.FieldUnit, this.utcOffset);
                    // Meters and sensors share the DIs dictionary with plain digital inputs.
                    // Because the loops run in this order, a plain input takes precedence over a
                    // meter or sensor on the same channel, and a meter takes precedence over a
                    // sensor.
                    if (!this.DIs.ContainsKey(item.IOModuleChannel))
                    {
                        this.DIs.Add(item.IOModuleChannel, meter.GetEntityLink());
                    }
                }
            }

            if (sensors != null)
            {
                foreach (SensorDI item in sensors)
                {
                    if (item.IOModuleId != slave.Id)
                    {
                        continue;
                    }

                    SensorModel sensor = new SensorModel(item, this.FieldUnit, this.utcOffset);
                    if (!this.DIs.ContainsKey(item.IOModuleChannel))
                    {
                        this.DIs.Add(item.IOModuleChannel, sensor.GetEntityLink());
                    }
                }
            }

            if (dos != null)
            {
                foreach (DOValve item in dos)
                {
                    if (item.IOModuleId != slave.Id)
                    {
                        continue;
                    }

                    DigitalOutputModel di = new DigitalOutputModel(item, this.FieldUnit, this.utcOffset);
                    if (!this.DOs.ContainsKey(item.IOModuleChannel))
                    {
                        this.DOs.Add(item.IOModuleChannel, di.GetEntityLink());
                    }
                }
            }

            if (ais != null)
            {
                foreach (AI item in ais)
                {
                    if (item.IOModuleId != slave.Id)
                    {
                        continue;
                    }

                    AnalogInputModel ai = new AnalogInputModel(item, this.FieldUnit, this.utcOffset);
                    if (!this.AIs.ContainsKey(item.IOModuleChannel))
                    {
                        this.AIs.Add(item.IOModuleChannel, ai.GetEntityLink());
                    }
                }
            }

            if (aos != null)
            {
                foreach (AO item in aos)
                {
                    if (item.IOModuleId != slave.Id)
                    {
                        continue;
                    }

                    AnalogOutputModel ao = new AnalogOutputModel(item, this.FieldUnit, this.utcOffset);
                    if (!this.AOs.ContainsKey(item.IOModuleChannel))
                    {
                        this.AOs.Add(item.IOModuleChannel, ao.GetEntityLink());
                    }
                }
            }
        }

        /// <summary>
        /// Each dictionary is keyed by IOModuleChannel. Repeated BuildIO calls add to these
        /// dictionaries and never clear or replace existing entries.
        /// </summary>
        public Dictionary<int, ElementLinkModel> DIs = new Dictionary<int, ElementLinkModel>();

        public Dictionary<int, ElementLinkModel> DOs = new Dictionary<int, ElementLinkModel>();

        public Dictionary<int, ElementLinkModel> AIs = new Dictionary<int, ElementLinkModel>();

        public Dictionary<int, ElementLinkModel> AOs = new Dictionary<int, ElementLinkModel>();

        /// <summary>
        /// Location editing follows the edit right, so it is false until PrepareAllData has run.
        /// </summary>
        public bool CanSetLocation => CanEdit;

        #endregion IO 
    }
}
