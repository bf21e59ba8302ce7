/*
 * Builds a display model for an analog output from either a full domain record or a lighter lookup
 * record. The constructor copies names, location, alarm flags, fault text and timezone-adjusted
 * timestamps. Value text, unit abbreviation and input step need an asynchronous unit lookup, so a
 * caller must await PrepareAlldata with the same source object before those properties hold
 * anything. Permission checks go through the assigned User and PhysicalConnection, and the result
 * is cached in one field shared by CanOperate and CanEdit, so both must be set before either is
 * read.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System.Threading.Tasks;

namespace ElreLio.Models
{
    /// <summary>
    /// Analog Output ElreLio model to be displayed on an ElreLio view
    /// </summary>
    public class AnalogOutputModel : IEntity
    {
        uint status;
        uint hwStatus;
        /// <summary>
        /// Offset handed to the date helpers when LastSample and LastUpdate are turned into
        /// sortable and formatted strings.
        /// </summary>
        int utcOffset;

        #region construction

        public AnalogOutputModel(SYTAREX.Domain.AO ao, SYTAREX.Domain.FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;
            // An alarm is raised when either of the two lowest status bits is set, and a null
            // StatusBits counts as 0; for example StatusBits 2 gives IsAlarm true, while 4 leaves
            // it false.
            if ((ao.StatusBits.GetValueOrDefault() & 1) > 0) IsAlarm = true;
            if ((ao.StatusBits.GetValueOrDefault() & 2) > 0) IsAlarm = true;

            this.utcOffset = utcOffset;
            Name = ao.Name;
            Desc = ao.Description;
            Id = ao.Id;
            AccessId = ao.AccessId;
            LastSample = ElreLioUtils.GetSortedDatetime(ao.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(ao.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(ao.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(ao.LastUpdate, this.utcOffset);
            status = (uint)ao.StatusBits.GetValueOrDefault();
            hwStatus = (uint)ao.HWStatus;
            StatusText = string.Empty;
            Longitude = ao.Longitude;
            Latitude = ao.Latitude;
            // The output's own faults are built from its status, hardware status and connection
            // type, and then the field unit's faults are appended to the same string through
            // AddFaults.
            FaultStr = SYTAREX.Application.AnalogOutputBL.GetFaultsText(ao.StatusBits.GetValueOrDefault(), ao.HWStatus, (int)ao.PhysicalConnectionType.GetValueOrDefault());
            FaultStr = ElreLioUtils.AddFaults(FaultStr, FieldUnitBL.GetFaults(fu));
            // Only this constructor reads the scaled range from IOSample; the lookup-record
            // constructor leaves both values at 0.
            ScaledMinimumRange = ao.IOSample.ScaledMinimumRange;
            ScaledMaximumRange = ao.IOSample.ScaledMaximumRange;
            // Bit 0 of PendingRequest marks a set-value request that is still outstanding.
            PendingSetValue = (ao.PendingRequest & 1) > 0;
        }

        /// <summary>
        /// Matches the domain-record constructor except that it reads Status directly from the
        /// lookup record and sets no scaled range.
        /// </summary>
        public AnalogOutputModel(SensorLookupData ao, SYTAREX.Domain.FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;
            if ((ao.Status & 1) > 0) IsAlarm = true;
            if ((ao.Status & 2) > 0) IsAlarm = true;

            this.utcOffset = utcOffset;
            Name = ao.Name;
            Desc = ao.Description;
            Id = ao.Id;
            AccessId = ao.AccessId;
            LastSample = ElreLioUtils.GetSortedDatetime(ao.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(ao.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(ao.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(ao.LastUpdate, this.utcOffset);
            status = (uint)ao.Status;
            hwStatus = (uint)ao.HWStatus;
            StatusText = string.Empty;
            Longitude = ao.Longitude;
            Latitude = ao.Latitude;
            FaultStr = SYTAREX.Application.AnalogOutputBL.GetFaultsText(ao.Status, ao.HWStatus, (int)ao.PhysicalConnectionType);
            FaultStr = ElreLioUtils.AddFaults(FaultStr, FieldUnitBL.GetFaults(fu));
            PendingSetValue = (ao.PendingRequest & 1) > 0;
        }

        #endregion construction

        #region preperation
        /// <summary>
        /// Fills the four display properties that depend on the unit lookup or the decimal places;
        /// the unit is fetched twice, once here and once inside GetFormattedValue.
        /// </summary>
        internal async Task PrepareAlldata(SYTAREX.Domain.AO ao)
        {
            FormattedValue = await GetFormattedValue(ao);
            ValueUnitString = await GetValueUnitString(ao.Unit);
            FormattedValueWithoutUnit = GetFormattedValueWithoutUnit(ao);
            ValueSteps = GetValueSteps(ao);
        }

        internal async Task PrepareAlldata(SensorLookupData ao)
        {
            FormattedValue = await GetFormattedValue(ao);
            ValueUnitString = await GetValueUnitString(ao.Unit);
            FormattedValueWithoutUnit = GetFormattedValueWithoutUnit(ao);
            ValueSteps = GetValueSteps(ao);
        }
        public async Task<string> GetFormattedValue(SYTAREX.Domain.AO ao)
        {
            // With DecimalPlaces 2 the format becomes "{0:F2}", so a value of 3.14159 becomes
            // "3.14" and the result is "3.14 " followed by the unit abbreviation; when no unit is
            // found, the text ends in a trailing space.
            string value = string.Format("{0:F" + ao.IOSample.DecimalPlaces + "}", ao.Value);
            string unit = await GetValueUnitString(ao.Unit);
            return value + " " + unit;
        }
        public async Task<string> GetFormattedValue(SensorLookupData ao)
        {
            string value = string.Format("{0:F" + ao.DecimalPlaces + "}", ao.Value);
            string unit = await GetValueUnitString(ao.Unit);
            return value + " " + unit;
        }


        public string FormattedValueWithoutUnit { get; set; }

        private string GetFormattedValueWithoutUnit(SYTAREX.Domain.AO ao)
        {
            // A null source yields an empty string.
            if (ao == null) return string.Empty;
            return string.Format("{0:F" + ao.IOSample.DecimalPlaces + "}", ao.Value);
        }

        private string GetFormattedValueWithoutUnit(SensorLookupData ao)
        {
            if (ao == null) return string.Empty;
            return string.Format("{0:F" + ao.DecimalPlaces + "}", ao.Value);
        }


        public string ValueSteps { get; set; }
        private string GetValueSteps(SYTAREX.Domain.AO ao)
        {
            // A null source falls back to a step of "1"; otherwise the step text is derived from
            // the number of decimal places.
            if (ao == null) return "1";
            return ElreLioUtils.GetStep(ao.IOSample.DecimalPlaces);
        }

        private string GetValueSteps(SensorLookupData ao)
        {
            if (ao == null) return "1";
            return ElreLioUtils.GetStep(ao.DecimalPlaces);
        }

        public async Task<string> GetValueUnitString(int? aoUnit)
        {
            // A null unit id is looked up as 0, and when the lookup returns nothing the result is
            // an empty string.
            var unit = await ElreLioUtils.GetUnit(aoUnit.GetValueOrDefault());
            if (unit != null) return unit.Abbreviation;
            return string.Empty;
        }

        #endregion preperation

        #region interface
        public ElementLinkModel GetEntityLink()
        {
            // StatusText is empty after construction unless a caller sets it, so the link normally
            // carries the name, description, image and location.
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, SYTAREX.Application.IccEntityType.AnalogOutput, Latitude, Longitude);
        }

        #endregion interface

        #region properties

        public int Id { get; set; }
        public int EntityType { get { return (int)SYTAREX.Application.IccEntityType.AnalogOutput; } }

        public string Name { get; set; }
        public string Desc { get; set; }
        public bool IsAlarm { get; set; }
        public int AccessId { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string FaultStr { get; set; }
        public double ScaledMinimumRange { get; set; }
        public double ScaledMaximumRange { get; set; }
        public bool PendingSetValue { get; set; }

        public string StatusImage
        {
            get
            {
                // The image key is built by adding suffixes: an alarmed output on a field unit
                // with a major issue gives "ao_a_p", and one with neither condition gives plain
                // "ao".
                string result = "ao";
                if (IsAlarm) result += "_a";
                if (FieldUnitBL.HasMajorIssue(FieldUnit)) result += "_p";
                return result;
            }
        }

        public ElreLioUtils.PhysicalConnectionStructure PhysicalConnection { get; set; }
        /// <summary>
        /// Cached access level shared by CanOperate and CanEdit; null means the level has not been
        /// queried yet.
        /// </summary>
        int? authority { get; set; }
        public bool CanOperate
        {
            get
            {
                // Once the level is cached it is reused, so later changes to User or
                // PhysicalConnection do not change the answer.
                if (authority != null) return authority >= (int)AccessType.EditAll;
                // Find and cache
                AccessType auth = User.GetUserAuthority(
                    Authorities.IODefAccess, PhysicalConnection.FieldUnitId, 0, IccEntityType.FieldUnit,
                    IccEntityType.AnalogOutput, Id);
                // Storing the level here also answers CanEdit, because both properties read and
                // write this same field and compare it against the same EditAll threshold.
                authority = (int)auth;
                if (auth >= AccessType.EditAll) return true;
                return false;
            }
        }
        public bool CanEdit
        {
            get
            {
                // Uses the same query, cache and threshold as CanOperate, so the two always agree
                // for a given model.
                if (authority != null) return authority >= (int)AccessType.EditAll;
                // Find and cache
                AccessType auth = User.GetUserAuthority(
                    Authorities.IODefAccess, PhysicalConnection.FieldUnitId, 0, IccEntityType.FieldUnit,
                    IccEntityType.AnalogOutput, Id);
                authority = (int)auth;
                if (auth >= AccessType.EditAll) return true;
                return false;
            }
        }
        public bool CanSetLocation => CanEdit;
        
        public UserModel User
        {
            get;
            set;
        }

        public string FormattedValue { get; private set; }
        public string ValueUnitString { get; private set; }
        public string BaseClass { get { return "analogoutput"; } }
        /// <summary>
        /// Sampling permission follows CanOperate, so reading this property may trigger the
        /// authority query.
        /// </summary>
        public bool CanSample { get { return CanOperate; } }

        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        public SYTAREX.Domain.FieldUnit FieldUnit { get; internal set; }
        #endregion properties
    }
}
