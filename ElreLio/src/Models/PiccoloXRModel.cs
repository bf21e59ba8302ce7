/*
 * Builds a view model for one Piccolo XR I/O module from either a Piccolo record or an
 * IOModuleLookupData row. The constructors copy identity, address and position fields, format the
 * sample and update times with the given UTC offset, and derive a status text, an image key and a
 * detailed fault list. When the primary status is clear and a secondary unit exists, these status
 * values can come from the secondary status instead. PrepareAllData, which needs User set first,
 * fills the module type, technician flag, rights, version label, link source and router flag.
 * LinkPIU attaches the owning PIU, and BuildIO gathers the module's I/O points per channel.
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

    public class PiccoloXRModel : IEntity
    {
        #region private member

        /// <summary>
        /// UTC offset kept from the constructor and passed unchanged to the child models built by
        /// LinkPIU and BuildIO.
        /// </summary>
        private int utcOffset;

        #endregion private member

        #region Constructor

        public PiccoloXRModel(Piccolo xr, FieldUnit fu, int utcOffset)
        {
            // A null source leaves only Id 0 and an empty Name set; FieldUnit, the addresses and
            // the status fields keep their defaults.
            if (xr == null)
            {
                this.Id = 0;
                this.Name = string.Empty;
                return;
            }

            // FieldUnit is assigned before the status fields because GetImage reads it through
            // FieldUnitBL.HasMajorIssue.
            this.FieldUnit = fu;
            this.utcOffset = utcOffset;
            this.Name = xr.Name;
            this.Desc = xr.Description;
            this.Id = xr.Id;
            this.Address = xr.Address;
            // SecondaryAddress is filled only when a secondary internal number is present;
            // otherwise it stays null.
            if (xr.SecondaryInternalNumber > 0)
            {
                this.SecondaryAddress = xr.SecondaryAddress;
            }

            // Each timestamp is stored twice, once through ElreLioUtils.GetSortedDatetime and once
            // through Utilities.GetFormattedDateTime, with the same offset.
            this.LastSample = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(xr.LastSample, this.utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(xr.LastSample, this.utcOffset);
            this.LastUpdate = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(xr.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(xr.LastUpdate, this.utcOffset);
            this.StatusText = this.GetStatusText(xr);
            this.StatusImage = this.GetImage(xr);
            this.DetailedStatus = this.GetDetailedStatus(xr);
            this.Longitude = xr.Longitude;
            this.Latitude = xr.Latitude;
        }

        /// <summary>
        /// The lookup-row overload never sets SecondaryAddress, and its image ignores the secondary
        /// status.
        /// </summary>
        public PiccoloXRModel(IOModuleLookupData xr, FieldUnit fu, int utcOffset)
        {
            if (xr == null)
            {
                this.Id = 0;
                this.Name = string.Empty;
                return;
            }

            this.FieldUnit = fu;
            this.utcOffset = utcOffset;
            this.Name = xr.Name;
            this.Desc = xr.Description;
            this.Id = xr.Id;
            // The slot index, cast to int, serves as the address for lookup rows.
            this.Address = (int)xr.SlotIndex;

            this.LastSample = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(xr.LastSample, this.utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(xr.LastSample, this.utcOffset);
            this.LastUpdate = ElreLio.AppLogic.ElreLioUtils.GetSortedDatetime(xr.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(xr.LastUpdate, this.utcOffset);
            this.StatusText = this.GetStatusText(xr);
            this.StatusImage = this.GetImage(xr);
            this.DetailedStatus = this.GetDetailedStatus(xr);
            this.Longitude = xr.Longitude;
            this.Latitude = xr.Latitude;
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

        ///<summary>Returns if the Entity is have technitian application or Not</summary>
        public bool IsTechnitian { get; set; }

        ///<summary>Returns if the Entity is in Alarm or not</summary>
        public bool IsAlarm { get; set; }

        ///<summary>Failure Status of the entity</summary>
        public string FailureStr => ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(this.FieldUnit));

        ///<summary>Status text of the entity</summary>
        public string StatusText { get; set; }

        /// <summary>
        /// Returns the last GPS longitude value of the Entity.
        ///</summary>
        /// <value>
        /// The longitude of the Entity as a nullable double. Values range from -180 to 180.
        ///</value>
        public double? Longitude { get; set; }

        /// <summary>
        /// Returns the last GPS latitude value of the Entity.
        ///</summary>
        /// <value>
        /// The latitude of the Entity as a nullable double. Values range from -90 to 90.
        /// </value>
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
        /// Filled from Address for Piccolo records and from SlotIndex for lookup rows.
        /// </summary>
        public int Address { get; set; }

        public int? SecondaryAddress { get; set; }

        /// <summary>
        /// Caches the user's access level for the field unit. The first rights check stores it and
        /// every later check reuses it without another lookup.
        /// </summary>
        private int? authority { get; set; }

        /// <summary>
        /// Stays false until PrepareAllData runs; CanSample and the operate threshold both depend
        /// on it.
        /// </summary>
        public bool CanOperate { get; set; }

        /// <summary>
        /// Stays false until PrepareAllData runs, and CanSetLocation mirrors it.
        /// </summary>
        public bool CanEdit { get; set; }

        public string DownloadStage { get; set; }

        public string UploadStage { get; set; }

        public UserModel User { get; set; }

        #endregion Model Set

        #region Optimize Section

        /// <summary>
        /// Get the default data of the entity link
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            // Packs the already computed fields into a link tagged as PiccoloXR, so it reflects
            // whatever status the constructor derived.
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.PiccoloXR, this.Latitude, this.Longitude);
        }

        ///<summary>Returns a string that represent the base class needed to the client</summary>
        public string BaseClass
        {
            get
            {
                return "piccoloxr";
            }
        }
        /// <summary>Determines whether this instance can sample.</summary>
        /// <returns>true, if this instance can sample, false otherwise.</returns>
        public bool CanSample => this.CanOperate;
        /// <summary>Gets the entity type.</summary>
        /// <value>The type of the entity.</value>
        public int EntityType => (int)IccEntityType.PiccoloXR;

        #endregion Optimize Section

        #region Module Details

        /// <summary>
        /// Resolves the module type id through the shared cache. An unknown id yields an empty
        /// string instead of null.
        /// </summary>
        private string GetModuleType(Piccolo piccolo)
        {
            int ver = piccolo.IOModuleTypeId;
            IOModuleType mt = Cache.GetModuleType(ver);
            if (mt == null)
            {
                return string.Empty;
            }

            return mt.Name;
        }

        /// <summary>
        /// Version, LinkBy and IsRouter are display strings filled only by PrepareAllData.
        /// </summary>
        public string Version { get; set; }

        public string LinkBy { get; set; }

        public string IsRouter { get; set; }

        public string ModuleType { get; set; }

        public string DetailedStatus { get; set; }

        /// <summary>
        /// Switches to the secondary status only when the primary status is 0, a secondary internal
        /// number exists and the secondary status is positive. Example: Status 0,
        /// SecondaryInternalNumber 2 and SecondaryStatus 5 make the details describe status 5 with
        /// the secondary wording.
        /// </summary>
        private string GetDetailedStatus(Piccolo xr)
        {
            uint status = (uint)xr.Status.GetValueOrDefault();
            if (status == 0 && xr.SecondaryInternalNumber > 0 && xr.SecondaryStatus.GetValueOrDefault() > 0)
            {
                status = (uint)xr.SecondaryStatus.GetValueOrDefault();
                return this.GetDetailedStatus(status, true);
            }

            return this.GetDetailedStatus(status, false);
        }

        /// <summary>
        /// For lookup rows, InternalNumber2 and HWStatus play the roles of the secondary number and
        /// secondary status.
        /// </summary>
        private string GetDetailedStatus(IOModuleLookupData xr)
        {
            uint status = (uint)xr.Status;
            if (status == 0 && xr.InternalNumber2 > 0 && xr.HWStatus > 0)
            {
                status = (uint)xr.HWStatus;
                return this.GetDetailedStatus(status, true);
            }

            return this.GetDetailedStatus(status, false);
        }

        /// <summary>
        /// Tests seven fault bits in a fixed order and joins the matching texts with line breaks.
        /// Only the comm-failure text changes with the secondary flag. Example: OwnerCommFail and
        /// ACFailure both set give the PIU comm-failure text, a newline, then the AC-failure text.
        /// No matching bit returns StatusOK.
        /// </summary>
        private string GetDetailedStatus(uint status, bool secondary)
        {
            string statusDes = string.Empty;
            if ((status & (uint)Scorpio.StatusBits.OwnerCommFail) > 0)
            {
                // A newline is added only when earlier text exists, so the first fault has no
                // leading separator.
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.PIUCommFailure;
            }

            if ((status & (uint)Scorpio.StatusBits.CommFailure) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                if (!secondary)
                {
                    statusDes += IccDictionary.PiccoloDef_Failure_CommFailure;
                }
                else
                {
                    statusDes += IccDictionary.PiccoloDef_Failure_SecondaryCommFailure;
                }
            }

            if ((status & (uint)Scorpio.StatusBits.ACFailure) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.PiccoloDef_Failure_ACFailure;
            }

            if ((status & (uint)Scorpio.StatusBits.BatteryLow) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.PiccoloDef_Failure_BatteryLow;
            }

            if ((status & (uint)Scorpio.StatusBits.DCFailure) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.PiccoloDef_Failure_DCFailure;
            }

            if ((status & (uint)Scorpio.StatusBits.OverCurrent) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.PiccoloDef_Failure_OverCurrent;
            }

            if ((status & (uint)Scorpio.StatusBits.VSOLNotValid) > 0)
            {
                statusDes += !string.IsNullOrWhiteSpace(statusDes) ? Environment.NewLine : string.Empty;
                statusDes += IccDictionary.PiccoloDef_Failure_VSOLNotValid;
            }

            if (string.IsNullOrEmpty(statusDes))
            {
                return SytarexDictionary.StatusOK;
            }

            return statusDes;
        }

        #endregion Module Details

        #region Private Methods
        /// <summary>
        /// Falls back to the secondary status whenever the primary status is 0 and a secondary
        /// number exists, even if the secondary status is also 0. A null status counts as 0.
        /// </summary>
        private string GetImage(Piccolo xr)
        {
            int status = xr.Status.GetValueOrDefault();
            if (xr.SecondaryInternalNumber > 0 && status == 0)
            {
                status = xr.SecondaryStatus.GetValueOrDefault();
            }

            return this.GetImage(status);
        }

        private string GetImage(IOModuleLookupData xr)
        {
            int status = xr.Status;
            return this.GetImage(status);
        }

        /// <summary>
        /// Same scheme as the other module image keys, with a fixed "xr_" prefix. Example: bit
        /// 0x40000000 clear, a hardware failure and no field-unit issue give "xr_c_a".
        /// </summary>
        private string GetImage(int status)
        {
            StringBuilder sbImage = new StringBuilder();    //image of PICCOLO
            sbImage.Append("xr_"); //"xr_" for piccolo

            // Only bit 0x40000000 selects between "o" and "c".
            if ((status & 0x40000000) != 0)
            {
                sbImage.Append("o");
            }
            else
            {
                sbImage.Append("c");
            }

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

        /// <summary>
        /// Falls back to the secondary status when the primary status is 0 and a secondary number
        /// exists, without requiring the secondary status to be positive.
        /// </summary>
        private string GetStatusText(Piccolo xr)
        {
            int status = xr.Status.GetValueOrDefault();
            if (status == 0 && xr.SecondaryInternalNumber > 0)
            {
                status = xr.SecondaryStatus.GetValueOrDefault();
                return this.GetStatusText(status, true);
            }

            return this.GetStatusText(status, false);
        }

        private string GetStatusText(IOModuleLookupData xr)
        {
            int status = xr.Status;
            if (status == 0 && xr.InternalNumber2 > 0 && xr.HWStatus > 0)
            {
                status = xr.HWStatus;
                return this.GetStatusText(status, true);
            }

            return this.GetStatusText(status, false);
        }

        /// <summary>
        /// A comm failure takes priority over a hardware failure. With the secondary flag set, the
        /// comm failure is reported with the secondary comm-failure text. If neither check matches,
        /// the result is an empty string.
        /// </summary>
        private string GetStatusText(int status, bool secondary)
        {
            if (ScorpioBL.HasCommFailure(status))
            {
                if (!secondary)
                {
                    return IccDictionary.CommFail;
                }
                else
                {
                    return IccDictionary.PiccoloDef_Failure_SecondaryCommFailure;
                }
            }

            if (ScorpioBL.HasHWFailure(status))
            {
                return IccDictionary.HardwareFailure;
            }

            return string.Empty;
        }

        /// <summary>
        /// Requires User and its inner User object to be non-null, and a non-null piccolo, because
        /// the module type and technician flag are read before any null check. IsCanOperate runs
        /// first and fills the authority cache that IsCanEdit reuses.
        /// </summary>
        internal async Task PrepareAllData(Piccolo piccolo)
        {
            this.ModuleType = this.GetModuleType(piccolo);
            this.IsTechnitian = this.User.User.Technician;
            this.CanOperate = this.IsCanOperate(piccolo);
            this.CanEdit = this.IsCanEdit(piccolo);

            //get version
            switch (piccolo.Version)
            {
                // Version codes 0, 1 and 2 map to "1.xx", "2.xx" and "3.xx"; any other code also
                // shows "1.xx".
                case 0:
                    this.Version = "1.xx";
                    break;
                case 1:
                    this.Version = "2.xx";
                    break;
                case 2:
                    this.Version = "3.xx";
                    break;
                default:
                    this.Version = "1.xx";
                    break;
            }

            //get Link by
            if (piccolo.LinkBy == 0)
            {
                this.LinkBy = IccDictionary.PIU;
            }
            else if (piccolo.LinkBy < 0)
            {
                this.LinkBy = IccDictionary.PiccoloXR_Automatic;
            }
            else
            {
                // Loads the linked Piccolo, passing false as the second argument. If it is not
                // found, LinkBy keeps its previous value, which is null on a fresh model.
                Piccolo p = await new PiccoloSAL().Get(piccolo.LinkBy, false);
                if (p != null)
                {
                    this.LinkBy = IccDictionary.VelvetroDef_RouterId + " " + p.Name + " " + p.Description;
                }
            }

            // Yes and No come from different dictionaries.
            this.IsRouter = piccolo.IsRouter ? SytarexDictionary.Yes : IccDictionary.No;
        }

        /// <summary>
        /// Returns true when the access level is at least Operate. If authority is already cached,
        /// the argument is ignored.
        /// </summary>
        private bool IsCanOperate(Piccolo xr)
        {
            if (this.authority.HasValue)
            {
                return this.authority.GetValueOrDefault() >= (int)Role.AccessType.Operate;
            }

            if (xr == null)
            {
                return false;
            }

            // Looks up FieldUnitDefAccess for this module's field unit and caches it as an int for
            // later checks.
            var userAccess = this.User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, xr.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, xr.FieldUnitId);
            this.authority = (int)userAccess;
            return userAccess >= Role.AccessType.Operate;
        }

        /// <summary>
        /// Same pattern as IsCanOperate, with EditAll as the threshold.
        /// </summary>
        private bool IsCanEdit(Piccolo xr)
        {
            if (this.authority.HasValue)
            {
                return this.authority.GetValueOrDefault() >= (int)Role.AccessType.EditAll;
            }

            if (xr == null)
            {
                return false;
            }

            var userAccess = this.User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, xr.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, xr.FieldUnitId);
            this.authority = (int)userAccess;
            return userAccess >= Role.AccessType.EditAll;
        }

        #endregion Private Methods

        #region IO

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// A null PIU, or one whose Id differs from the Piccolo's PIUId, leaves PIULink unchanged.
        /// This allows the method to be called once for each candidate PIU.
        /// </summary>
        internal void LinkPIU(Piccolo piccolo, PIU piu)
        {
            if (piu == null)
            {
                return;
            }

            if (piu.Id == piccolo.PIUId)
            {
                PIUModel piuModel = new PIUModel(piu, this.FieldUnit, this.utcOffset);
                this.PIULink = piuModel.GetEntityLink();
            }
        }

        ///<summary>A link object representing a link between the PIU and another Entity</summary>
        public ElementLinkModel PIULink { get; private set; }

        /// <summary>
        /// The piccolo must be non-null whenever any list is non-null, since each item is compared
        /// with piccolo.Id. Null lists are skipped, and points belonging to other modules are
        /// ignored.
        /// </summary>
        internal void BuildIO(Piccolo piccolo, List<AI> ais, List<AO> aos, List<DI> dis, List<MeterDI> meters, List<SensorDI> sensors, List<DOValve> dos)
        {
            if (dis != null)
            {
                foreach (DI item in dis)
                {
                    if (item.IOModuleId != piccolo.Id)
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
                    if (item.IOModuleId != piccolo.Id)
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
                    if (item.IOModuleId != piccolo.Id)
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
                    if (item.IOModuleId != piccolo.Id)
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
                    if (item.IOModuleId != piccolo.Id)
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
                    if (item.IOModuleId != piccolo.Id)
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
        /// Each dictionary is keyed by IOModuleChannel, and repeated BuildIO calls only add entries
        /// that are not already present.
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
