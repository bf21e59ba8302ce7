/*
 * Builds a display and permission model for an I/O module from either a full Impact or a lookup
 * record, turning its timestamps into sortable and display strings shifted by a UTC offset. The
 * constructors fill identity, address and status strings. PrepareAllData must then run with the
 * full Impact to set ModuleType, CanOperate and CanEdit. Both permission checks share one cached
 * access level, read from the user's field-unit authority, so whichever check runs first queries
 * the user and the second only compares. CanSample and CanSetLocation mirror those two flags, so
 * they stay false until PrepareAllData has run.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Ca = SYTAREX.Application.CacheData;

namespace ElreLio.Models
{
    public class ImpactModel : IEntity
    {
        /// <summary>
        /// Used only to convert timestamps, and it stays 0 when a constructor receives a null
        /// impact.
        /// </summary>
        private int utcOffset = 0;

        /// <summary>
        /// A null impact yields Id 0 and an empty name. Every other field, including FieldUnit,
        /// keeps its default.
        /// </summary>
        public ImpactModel(Impact impact, FieldUnit fu, int utcOffset)
        {
            if (impact == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }
            FieldUnit = fu;
            this.utcOffset = utcOffset;
            Name = impact.Name;
            Desc = impact.Description;
            Id = impact.Id;
            Address = impact.Address;
            // Each timestamp is stored twice: the sortable string is for ordering and the Str
            // variant is for display, both shifted by the same offset.
            LastSample = ElreLioUtils.GetSortedDatetime(impact.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(impact.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(impact.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(impact.LastUpdate, this.utcOffset);

            StatusText = GetStatusText(impact);
            StatusImage = GetImage(impact);
            DetailedStatus = GetDetailedStatus(impact);
        }

        /// <summary>
        /// Lookup data has no address, so the slot index stands in as Address. Location is only
        /// copied in this constructor.
        /// </summary>
        public ImpactModel(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData impact, FieldUnit fu, int utcOffset)
        {
            if (impact == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = impact.Name;
            Desc = impact.Description;
            Id = impact.Id;
            Address = (int)impact.SlotIndex;
            LastSample = ElreLioUtils.GetSortedDatetime(impact.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(impact.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(impact.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(impact.LastUpdate, this.utcOffset);
            StatusText = GetStatusText(impact);
            StatusImage = GetImage(impact);
            DetailedStatus = GetDetailedStatus(impact);
            Longitude = impact.Longitude;
            Latitude = impact.Latitude;
        }


        /// <summary>
        /// The two overloads differ only in where the type id lives (IOModuleTypeId on Impact,
        /// ModuleTypeId on lookup data), and both hand it to the int overload for the cache lookup.
        /// </summary>
        private string GetModuleType(Impact impact)
        {
            int moduleTypeId = impact.IOModuleTypeId;
            return GetModuleType(moduleTypeId);
        }
        private string GetModuleType(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData impact)
        {
            int moduleTypeId = impact.ModuleTypeId;
            return GetModuleType(moduleTypeId);
        }
        private string GetModuleType(int moduleId)
        {
            var moduleType = Ca.Cache.GetModuleType(moduleId);

            // An id that the cache cannot resolve gives an empty ModuleType rather than null.
            if (moduleType == null)
                return string.Empty;

            return moduleType.Name;
        }


        private string GetImage(Impact impact)
        {
            // GetValueOrDefault turns a missing status into 0, so the full-impact path reaches the
            // int overload the same way the lookup path does.
            return GetImage(impact.Status.GetValueOrDefault());
        }
        private string GetImage(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData impact)
        {
            return GetImage(impact.Status);
        }
        private string GetImage(int status)
        {
            StringBuilder sb = new StringBuilder();
            // The key is "impact32" whatever the status value.
            sb.Append("impact32");

            FieldUnitBL.HasMajorIssue(FieldUnit);

            return sb.ToString();
        }

        private string GetStatusText(Impact impact)
        {
            var status = impact.Status.GetValueOrDefault();
            return GetStatusText(status);
        }

        private string GetStatusText(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData impact)
        {
            var status = impact.Status;
            return GetStatusText(status);
        }

        private string GetStatusText(int status)
        {
            // Returns an empty string for every status, so StatusText is always empty for this
            // model.
            return string.Empty;
        }

        /// <summary>
        /// Fills in the module type and permissions. CanOperate is computed first, and CanEdit then
        /// reads the access level it cached.
        /// </summary>
        internal async Task PrepareAllData(Impact impact)
        {
            // ModuleType is set only here; after construction it is null until this method runs.
            ModuleType = GetModuleType(impact);
            CanOperate = IsCanOperate(impact);
            CanEdit = IsCanEdit(impact);
        }

        private bool IsCanOperate(Impact impact)
        {
            // Any cached value counts, including one below the threshold, because the checks below
            // cache the level even when they fail.
            if (authority.HasValue)
                return authority >= (int)Role.AccessType.Operate;

            // With no impact nothing is cached, so a later call still queries the user's
            // authority.
            if (impact == null)
                return false;

            // Permissions come from the Commission authority on the owning field unit, not on the
            // module itself.
            var at = User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, impact.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, impact.FieldUnitId);
            // The level is cached before it is compared, so only the first call ever queries the
            // user's authority.
            authority = (int)at;
            if (at >= Role.AccessType.Operate)
            {
                return true;
            }

            return false;
        }

        private bool IsCanEdit(Impact impact)
        {
            // Because IsCanOperate has already cached the level, this branch decides CanEdit in
            // PrepareAllData. For example, a cached Operate level gives CanOperate true and
            // CanEdit false, with no second query. A cached level below Operate makes both false.
            if (authority.HasValue)
                return authority >= (int)Role.AccessType.EditAll;

            if (impact == null)
                return false;

            var at = User.GetUserAuthority(Role.Authorities.FieldUnitDefAccess, impact.FieldUnitId, 0, IccEntityType.None, IccEntityType.FieldUnit, impact.FieldUnitId);
            authority = (int)at;
            if (at >= Role.AccessType.EditAll)
            {
                return true;
            }

            return false;
        }


        #region IEntity
        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string StatusImage { get; set; }
        public bool IsAlarm { get; set; }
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
        /// <summary>
        /// Private and never reset in this class, so the first queried level holds for the life of
        /// the instance, whichever check stored it.
        /// </summary>
        private int? authority { get; set; }

        public bool CanOperate { get; set; }
        public bool CanEdit { get; set; }

        public string DownloadStage { get; set; }
        public string UploadStage { get; set; }

        public UserModel User { get; set; }

        public ElementLinkModel GetEntityLink()
        {
            // The link is tagged as LocalModule, and it carries the same status text and image as
            // the model.
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.LocalModule, Latitude, Longitude);
        }

        public string BaseClass
        {
            get
            {
                return "impact";
            }
        }

        /// <summary>
        /// Mirrors CanOperate, so it is false until PrepareAllData has set that flag.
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
                return 23;
            }
        }

        public string ModuleType { get; set; }

        public string DetailedStatus { get; set; }

        private string GetDetailedStatus(Impact impact)
        {
            // In C#'s default unchecked context the cast keeps the bit pattern, so a negative
            // status such as -1 becomes 4294967295. A missing status becomes 0.
            var status = (UInt32)impact.Status.GetValueOrDefault();
            return GetDetailedStatus(status);
        }
        private string GetDetailedStatus(SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData impact)
        {
            var status = (UInt32)impact.Status;
            return GetDetailedStatus(status);
        }
        private string GetDetailedStatus(UInt32 status)
        {
            string state = string.Empty;

            // state is never given a failure message here, so the result is always StatusOK.
            if (string.IsNullOrEmpty(state))
                return SytarexDictionary.StatusOK;

            return state;
        }

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// Mirrors CanEdit, so location editing is allowed only after PrepareAllData finds at least
        /// EditAll access.
        /// </summary>
        public bool CanSetLocation { get { return CanEdit; } }
        #endregion IEntity
    }
}
