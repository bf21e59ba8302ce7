/*
 * Builds the view model of an analog input from either the full AI entity or its sensor lookup
 * data. Both public constructors pass through the private one, which fixes identity, status text,
 * alarm and fault text, and then they set location and times. The caller must then run the
 * matching PrepareAllData to fill FormattedValue, which may fetch the unit through ElreLioUtils'
 * cache. User must be set before any Can* property is read, because Authority asks for the user's
 * access on first use and keeps the answer.
 */
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using static SYTAREX.Domain.Role;

namespace ElreLio.Models
{
    /// <summary>
    /// View model for one analog input, from the input itself or from its lookup data. The alarm
    /// state and fault text are fixed when it is constructed; FormattedValue is filled by
    /// PrepareAllData.
    /// </summary>
    public class AnalogInputModel : IEntity
    {
        /// <summary>
        /// The client's offset from UTC in minutes, applied to both the sample and update times.
        /// </summary>
        private readonly int utcOffset;
        /// <summary>
        /// The cached access level; null means it has not been asked yet. Changing User or
        /// FieldUnit after the first read does not change it.
        /// </summary>
        private int? authority;

        /// <summary>
        /// A null StatusBits counts as 0, so no alarm bits are set, and a null
        /// PhysicalConnectionType becomes enum value 0.
        /// </summary>
        public AnalogInputModel(AI ai, FieldUnit fu, int utcOffset)
            : this(ai.Id, ai.Name, ai.Description, ai.AccessId, ai.StatusBits.GetValueOrDefault(), ai.HWStatus,
                   (IOPhysicalConnectionType)ai.PhysicalConnectionType.GetValueOrDefault(), fu, utcOffset)
        {
            Longitude = ai.Longitude;
            Latitude = ai.Latitude;
            // SetTimes runs after the chained constructor because that constructor stores
            // utcOffset, which SetTimes uses.
            SetTimes(ai.LastSample, ai.LastUpdate);
        }

        public AnalogInputModel(SensorLookupData ai, FieldUnit fu, int utcOffset)
            : this(ai.Id, ai.Name, ai.Description, ai.AccessId, ai.Status, ai.HWStatus, ai.PhysicalConnectionType, fu, utcOffset)
        {
            Longitude = ai.Longitude;
            Latitude = ai.Latitude;
            SetTimes(ai.LastSample, ai.LastUpdate);
        }

        private AnalogInputModel(int id, string name, string desc, int accessId, int status, int hwStatus, IOPhysicalConnectionType pct, FieldUnit fu, int utcOffset)
        {
            Id = id;
            Name = name;
            Desc = desc;
            AccessId = accessId;
            FieldUnit = fu;
            this.utcOffset = utcOffset;
            StatusText = AnalogInputBL.StatusText(status);
            // Comm fail (bit 1) and hardware failure (bit 2) are the input's alarms.
            IsAlarm = AnalogInputBL.HasCommFail(status) || AnalogInputBL.HasHWProblems(status);
            // Joins the input's own faults and its field unit's faults with a newline; either side
            // may be empty.
            FailureStr = ElreLioUtils.AddFaults(AnalogInputBL.GetFaults(pct, status, hwStatus), FieldUnitBL.GetFaults(fu));
        }

        private void SetTimes(System.DateTime? lastSample, System.DateTime? lastUpdate)
        {
            // Each time gets two texts: one that sorts by time, and one formatted for display. A
            // null time gives empty sortable text.
            LastSample = ElreLioUtils.GetSortedDatetime(lastSample, utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(lastSample, utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(lastUpdate, utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(lastUpdate, utcOffset);
        }

        internal async Task PrepareAllData(AI ai)
        {
            // With no IOSample the value shows 2 decimals, and a null Unit becomes 0, meaning no
            // unit.
            FormattedValue = await GetFormattedValue(ai.IOSample == null ? 2 : ai.IOSample.DecimalPlaces, ai.Value, ai.Unit.GetValueOrDefault());
        }

        internal async Task PrepareAllData(SensorLookupData ai)
        {
            FormattedValue = await GetFormattedValue(ai.DecimalPlaces, ai.Value, ai.Unit);
        }

        /// <summary>
        /// The value with that many decimals, followed by the unit's abbreviation when the unit is
        /// known.
        /// </summary>
        public async Task<string> GetFormattedValue(int decimalPlaces, double value, int unitId)
        {
            // Unit id 0 skips the lookup, and a null unit passes no abbreviation, so the value is
            // shown bare.
            var unit = unitId == 0 ? null : await ElreLioUtils.GetUnit(unitId);
            return SYTAREX.Common.Utilities.GetFormattedValue(value, decimalPlaces, unit?.Abbreviation);
        }

        public int Id { get; set; }
        public int EntityType => (int)IccEntityType.AnalogInput;
        public string Name { get; set; }
        public string Desc { get; set; }
        public int AccessId { get; set; }
        public bool IsAlarm { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public UserModel User { get; set; }
        public FieldUnit FieldUnit { get; internal set; }
        public string FailureStr { get; set; }
        public string FormattedValue { get; private set; }
        public string LastSample { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastUpdateStr { get; private set; }
        public ElreLioUtils.PhysicalConnectionStructure PhysicalConnection { get; set; }
        public string BaseClass => "analoginput";

        /// <summary>
        /// "ai", with _a in alarm and _p when the field unit has a major issue.
        /// </summary>
        public string StatusImage
        {
            get
            {
                string img = "ai";
                if (IsAlarm)
                    img += "_a";
                // The suffixes add up in order: an input in alarm on a field unit with a major
                // issue gives "ai_a_p".
                if (FieldUnitBL.HasMajorIssue(FieldUnit))
                    img += "_p";
                return img;
            }
        }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.AnalogInput, Latitude, Longitude);
        }

        private AccessType Authority
        {
            get
            {
                // User must not be null here. With no field unit, the field-unit scope passed is
                // 0.
                if (authority == null)
                    authority = (int)User.GetUserAuthority(Authorities.IODefAccess, FieldUnit?.Id ?? 0, 0, IccEntityType.None, IccEntityType.AnalogInput, Id);
                return (AccessType)authority.Value;
            }
        }

        /// <summary>
        /// The Can* flags compare the cached access level against AccessType thresholds: sampling
        /// follows operate rights, and setting the location follows edit rights.
        /// </summary>
        public bool CanOperate => Authority >= AccessType.Operate;
        public bool CanEdit => Authority >= AccessType.EditAll;
        public bool CanSample => CanOperate;
        public bool CanSetLocation => CanEdit;
    }
}
