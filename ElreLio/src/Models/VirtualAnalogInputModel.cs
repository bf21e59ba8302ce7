/*
 * Wraps a VirtualAI record and its FieldUnit as a view model for display and linking. The
 * constructor copies identity, location and access id, and converts the two timestamps by the
 * given UTC offset. FormattedValue stays null until PrepareAllData is awaited. The status image
 * and fault text come from the field unit's state. The permission flags ask the assigned User once
 * and then reuse the cached level, so User must be set before any Can* property is read.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System.Threading.Tasks;
namespace ElreLio.Models
{
    public class VirtualAnalogInputModel : IEntity
    {
        #region Ctor
        /// <summary>
        /// vai must be non-null because every field is read from it. fu is stored as given and is
        /// only consulted later, by FailureStr and StatusImage.
        /// </summary>
        public VirtualAnalogInputModel(VirtualAI vai, FieldUnit fu, int utcOffset)
        {
            this.FieldUnit = fu;
            this.VirtualAnalogInput = vai;
            this.Name = vai.Name;
            this.Desc = vai.Description;
            this.utcOffset = utcOffset;
            this.Id = vai.Id;
            this.StatusText = string.Empty;
            this.Longitude = vai.Longitude;
            this.Latitude = vai.Latitude;
            this.AccessId = vai.AccessId;
            this.fieldUnitId = vai.FieldUnitId;

            // Each timestamp is kept in two forms: a sortable string from GetSortedDatetime and a
            // display string from GetFormattedDateTime, both shifted by utcOffset.
            this.LastSample = AppLogic.ElreLioUtils.GetSortedDatetime(vai.LastSample, this.utcOffset);
            this.LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(vai.LastSample, this.utcOffset);
            this.LastUpdate = AppLogic.ElreLioUtils.GetSortedDatetime(vai.LastUpdate, this.utcOffset);
            this.LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(vai.LastUpdate, this.utcOffset);
        }

        /// <summary>
        /// Must be awaited after construction, since the constructor cannot run the asynchronous
        /// unit lookup that FormattedValue needs.
        /// </summary>
        internal async Task PrepareAllData()
        {
            this.FormattedValue = await GetFormattedValue();
        }
        #endregion

        #region Methods
        public async Task<string> GetFormattedValue()
        {
            VirtualAI val = this.VirtualAnalogInput;
            // The format string is built from the sample's decimal places. For example,
            // DecimalPlaces 2 gives "{0:F2}", so a value of 3.14159 becomes "3.14". The result is
            // then joined with the unit abbreviation by one space.
            string strVal = string.Format("{0:F" + val.IOSample.DecimalPlaces.ToString() + "}", val.Value);
            string strUnit = await GetValueUnitString();
            return strVal + " " + strUnit;
        }

        public async Task<string> GetValueUnitString()
        {
            // A null unit id is passed as 0. When no unit is found, an empty string is returned,
            // so the formatted value ends with a trailing space.
            Unit unit = await AppLogic.ElreLioUtils.GetUnit(this.VirtualAnalogInput.Unit.GetValueOrDefault());
            if (unit != null)
                return unit.Abbreviation;
            return string.Empty;
        }
        #endregion

        #region Properties
        public VirtualAI VirtualAnalogInput { get; private set; }
        public int Id { get; set; }

        public int EntityType
        {
            get { return (int)IccEntityType.VirtualAI; }
        }

        public string Name { get; set; }
        public string Desc { get; set; }
        public int AccessId { get; set; }
        public bool IsAlarm { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public UserModel User { get; set; }
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.VirtualAI, Latitude, Longitude);
        }
        public string FailureStr
        {
            get
            {
                // Starts from an empty string and lets AddFaults append the field unit's faults,
                // so the text reflects only field-unit faults.
                string failure = string.Empty;
                failure = AppLogic.ElreLioUtils.AddFaults(failure, FieldUnitBL.GetFaults(this.FieldUnit));
                return failure;
            }
        }

        public string StatusImage
        {
            get
            {
                // The "_p" suffix is added when the field unit reports a major issue. For example,
                // "vai" becomes "vai_p".
                string img = "vai";
                if (FieldUnitBL.HasMajorIssue(this.FieldUnit))
                    img += "_p";
                return img;
            }
        }

        public string PhysicalConnection { get; set; }
        /// <summary>
        /// Both hardware and communication failure texts are fixed as empty for this entity type.
        /// </summary>
        public string HWFailureStr
        {
            get
            {
                return string.Empty;
            }
        }
        public string CommFailureStr
        {
            get
            {
                return string.Empty;
            }
        }

        public string FormattedValue { get; private set; }

        public string BaseClass
        {
            get
            {
                return "virtualai";
            }
        }

        /// <summary>
        /// Caches the access level from the first permission lookup. CanOperate and CanEdit share
        /// it, so one User query serves both thresholds.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate
        {
            get
            {
                if (authority != null)
                    return (Role.AccessType)authority.Value >= Role.AccessType.Operate;
                // Looks up IO definition access for this field unit and this virtual input's id.
                // This throws if User has not been assigned.
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, fieldUnitId, 0, IccEntityType.None, IccEntityType.VirtualAI, this.Id);
                authority = (int)access;
                if (access >= Role.AccessType.Operate)
                    return true;
                else
                    return false;
            }
        }
        public bool CanEdit
        {
            get
            {
                if (authority != null)
                    return (Role.AccessType)authority.Value >= Role.AccessType.EditAll;
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, fieldUnitId, 0, IccEntityType.None, IccEntityType.VirtualAI, this.Id);
                authority = (int)access;
                if (access >= Role.AccessType.EditAll)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Sampling uses the same Operate threshold as CanOperate.
        /// </summary>
        public bool CanSample { get { return CanOperate; } }

        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }

        public FieldUnit FieldUnit { get; internal set; }

        private int fieldUnitId = 0;
        private int utcOffset;
        #endregion


        /// <summary>
        /// Changing the location needs EditAll access, the same level as CanEdit.
        /// </summary>
        public bool CanSetLocation { get => CanEdit; }
    }

}
