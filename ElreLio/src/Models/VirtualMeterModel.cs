/*
 * Wraps a stored virtual meter, or its lookup record, as a view model that shows flow held in
 * gallons per minute and volume totals held in gallons as text in the meter's chosen units. The
 * constructors copy raw readings, unit ids, decimal places and timestamps, and set a first icon.
 * The async PrepareAllData then fills the formatted strings by looking up units, so code that
 * reads FormattedFlow or the accumulation texts needs it to have run first. SetOwner replaces the
 * owner link. The user's access level is fetched once and cached for CanOperate, CanEdit,
 * CanSample and CanSetLocation.
 */
using System;
using SYTAREX.Application;
using SYTAREX.Domain;
using System.Threading.Tasks;

namespace ElreLio.Models
{
    /// <summary>
    /// Implements IEntity. EntityType reports VirtualMeter whichever constructor built the object.
    /// </summary>
    public class VirtualMeterModel : IEntity
    {
        #region Ctor
        /// <summary>
        /// Turns a stored meter into a view model; formatted strings stay unset until
        /// PrepareAllData runs.
        /// </summary>
        public VirtualMeterModel(VirtualMeter meter, FieldUnit fu, int utcOffset)
        {
            this.FieldUnit = fu;
            // The stored meter keeps its owner type as a number, so it is cast to the enum here;
            // the lookup constructor receives it already typed.
            this.ownerType = (IccEntityType)meter.OwnerType;
            this.ownerId = meter.OwnerID;
            this.filedUnitID = meter.FieldUnitId;
            this.utcOffset = utcOffset;
            this.Name = meter.Name;
            this.Desc = meter.Description;
            this.Id = meter.Id;
            this.AccessId = meter.AccessId;
            IsAlarm = false;
            StatusText = string.Empty;
            Longitude = meter.Longitude;
            Latitude = meter.Latitude;
            // The owner starts as an empty link rather than null, and stays that way until
            // SetOwner is called.
            this.OwnerElement = new ElementLinkModel();

            this.FlowUnit = meter.FlowUnit;
            this.VolumeUnit = meter.VolumeUnit;
            // A missing pulse unit is stored as 0, which the unit-string getters treat as "no
            // unit".
            this.PulseUnit = meter.PulseUnit ?? 0;
            // Flow decimal places come from the meter's IO sample, while volume decimal places
            // come from the meter itself.
            this.FlowDecimalPlaces = meter.IOSample.DecimalPlaces;
            this.VolumeDecimalPlaces = meter.VolumeDecimalPlaces;
            this.Flow = meter.Flow;
            this.Accumulation = meter.Accumulator;
            this.AccDay = meter.AccDay;
            this.AccWeek = meter.AccWeek;
            this.AccMonth = meter.AccMonth;
            this.AccYear = meter.AccYear;

            this.fieldUnitId = meter.FieldUnitId;
            // Each timestamp is stored twice with the same UTC offset: a sortable form for
            // ordering and a formatted form for display.
            this.LastSample = AppLogic.ElreLioUtils.GetSortedDatetime(meter.LastSample, this.utcOffset);
            this.LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(meter.LastSample, this.utcOffset);
            this.LastUpdate = AppLogic.ElreLioUtils.GetSortedDatetime(meter.LastUpdate, this.utcOffset);
            this.LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(meter.LastUpdate, this.utcOffset);
            // Computed here so the icon is available before PrepareAllData; PrepareAllData
            // computes it again.
            this.StatusImage = GetStatusImage();
        }
                /// <summary>
                /// Builds the model from lookup data, which fills only the sortable LastSample;
                /// LastSampleStr, LastUpdate and LastUpdateStr stay null.
                /// </summary>
                public VirtualMeterModel(SYTAREX.Service.Interfaces.DataEntities.MeterLookupData meter, FieldUnit fu, int utcOffset)
        {
            this.FieldUnit = fu;
            this.ownerType = meter.OwnerType;
            this.ownerId = meter.OwnerId;
            this.filedUnitID = meter.FieldUnitId;
            this.utcOffset = utcOffset;
            this.Name = meter.Name;
            this.Desc = meter.Description;
            this.Id = meter.Id;
            this.AccessId = meter.AccessId;
            IsAlarm = false;
            StatusText = string.Empty;
            Longitude = meter.Longitude;
            Latitude = meter.Latitude;
            this.OwnerElement = new ElementLinkModel();

            this.FlowUnit = meter.FlowUnit;
            this.VolumeUnit = meter.VolumeUnit;
            // The lookup record's pulse unit is assigned directly, without the ?? 0 fallback that
            // the other constructor applies.
            this.PulseUnit = meter.PulseUnit;
            this.FlowDecimalPlaces = meter.DecimalPlaces;
            this.VolumeDecimalPlaces = meter.VolumeDecimalPlaces;
            this.Flow = meter.Flow;
            this.Accumulation = meter.Accumulator;
            this.AccDay = meter.AccDay;
            this.AccMonth = meter.AccMonth;
            this.AccWeek = meter.AccWeek;
            this.AccYear = meter.AccYear;

            this.fieldUnitId = meter.FieldUnitId;
            this.LastSample = AppLogic.ElreLioUtils.GetSortedDatetime(meter.LastSample, this.utcOffset);
            // IsAlarm was set to false above, so this first icon never carries an alarm suffix.
            this.StatusImage = GetStatusImage();
        }


        /// <summary>
        /// With previewOnly set, only the flow text and icon are filled; accumulation and unit
        /// strings stay null.
        /// </summary>
        internal async Task PrepareAllData(bool previewOnly = false)
        {
            // Flow is formatted first so that preview mode, which returns right after the icon,
            // still has the flow text that GetEntityLink uses as status.
            this.FormattedFlow = await GetFormattedFlow();
            // Recomputed because Flow, IsAlarm and OwnerElement are settable and may have changed
            // since construction.
            StatusImage = GetStatusImage();
            if (previewOnly)
                return;
            // The five totals are formatted one after another, and each call does its own unit
            // lookups.
            this.FormattedAccumulation = await GetFormattedAccumulation(VirtualMeterBL.Properties.Accumulator);
            this.FormattedAccDay = await GetFormattedAccumulation(VirtualMeterBL.Properties.DailyAcc);
            this.FormattedAccWeek = await GetFormattedAccumulation(VirtualMeterBL.Properties.WeeklyAcc);
            this.FormattedAccMonth = await GetFormattedAccumulation(VirtualMeterBL.Properties.MonthlyAcc);
            this.FormattedAccYear = await GetFormattedAccumulation(VirtualMeterBL.Properties.YearlyAcc);
            this.FormattedVolumeUnit = await GetVolumeUnitString();
            this.FormattedPulseUnit = await GetPulseUnitString();
            // ValueUnitString holds the flow unit's abbreviation, or an empty string when there is
            // no flow unit.
            this.ValueUnitString = await GetValueUnitString();
        }

        /// <summary>
        /// Returns whether an owner line was linked; with no main line the owner becomes an empty
        /// link rather than null.
        /// </summary>
        public async Task<bool> SetOwner(MainLine mainLine)
        {
            if (mainLine == null)
            {
                OwnerElement = new ElementLinkModel();
                return false;
            }
            else
            {
                // The owner link is built from a MainLineModel that shares this meter's field unit
                // and UTC offset, so the link's icon and status come from that model.
                MainLineModel model = new MainLineModel(mainLine, this.FieldUnit, this.utcOffset);
                OwnerElement = model.GetEntityLink();
                return true;
            }
        }
        #endregion

        #region Properties
        public double Flow { get; set; }
        public int? FlowUnit { get; set; }
        public int VolumeUnit { get; set; }
        public int PulseUnit { get; set; }
        public int FlowDecimalPlaces { get; set; }
        public int VolumeDecimalPlaces { get; set; }
        public double Accumulation { get; set; }
        public double AccDay { get; set; }
        public double AccWeek { get; set; }
        public double AccMonth { get; set; }
        public double AccYear { get; set; }
        public string FormattedFlow { get; set; }
        /// <summary>
        /// Flow is held in GPM and converted to the chosen flow unit; with no matching unit the raw
        /// number is shown without unit or rounding.
        /// </summary>
        public async Task<string> GetFormattedFlow()
        {
            // A null FlowUnit becomes 0 and is looked up like any other id; when no unit comes
            // back, the else branch shows the unrounded number.
            Unit unit = await AppLogic.ElreLioUtils.GetUnit(FlowUnit.GetValueOrDefault());
            if (unit != null)
            {
                // The gallons-per-minute unit is looked up as the source unit, and the result is
                // converted into the chosen flow unit before rounding.
                double val = UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit((int)SYTAREX.Domain.Unit.Units.GallonPerMinute), unit, this.Flow);
                // FlowDecimalPlaces sets the digits, so 12.345 with 1 place shows as "12.3".
                string res = string.Format("{0:F" + this.FlowDecimalPlaces.ToString() + "}", val);
                return res + " " + unit.Abbreviation;
            }
            else
                return this.Flow.ToString();
        }

        public string ValueUnitString { get; set; }
        public async Task<string> GetValueUnitString()
        {
            // Unlike GetFormattedFlow, a null FlowUnit skips the lookup entirely and returns an
            // empty string.
            if (this.FlowUnit != null)
            {
                Unit unit = await AppLogic.ElreLioUtils.GetUnit(this.FlowUnit ?? 0);
                if (unit != null)
                    return unit.Abbreviation;
                return string.Empty;
            }
            return string.Empty;
        }
        public int Id { get; set; }

        public int EntityType
        {
            get { return (int)IccEntityType.VirtualMeter; }
        }

        public string Name { get; set; }
        public string Desc { get; set; }
        public int AccessId { get; set; }
        public bool IsAlarm { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public UserModel User { get; set; }
        public ElementLinkModel OwnerElement { get; set; }
        public string StatusImage { get; private set; }

        /// <summary>
        /// The prefix depends on whether OwnerElement is null, then open/closed and alarm suffixes
        /// follow, then "_p" for a field-unit major issue.
        /// </summary>
        private string GetStatusImage()
        {
            // The prefix is chosen first, then a state suffix, then an optional field-unit suffix,
            // in that fixed order.
            string img = null;
            // Both constructors and SetOwner always assign an OwnerElement, so this branch takes
            // "vwm" in practice.
            if (OwnerElement == null)
            {
                img = "vm";
            }
            else
            {
                img = "vwm";
            }

            // A negative flow matches none of these branches and gets no state suffix.
            if (Flow == 0.0 && !IsAlarm)
                img += "_c";
            else if (Flow > 0.0 && !IsAlarm)
                img += "_o";
            else if (Flow == 0.0 && IsAlarm)
                img += "_c_a";
            else if (Flow > 0.0 && IsAlarm)
                img += "_o_a";

            // The "_p" suffix reflects the owning field unit, not the meter itself.
            if (SYTAREX.Application.FieldUnitBL.HasMajorIssue(FieldUnit))
                img += "_p";

            return img;
        }

        public string FailureStr
        {
            get
            {
                string failure = string.Empty;
                // Fault text comes only from the owning field unit, added to an empty string.
                failure = AppLogic.ElreLioUtils.AddFaults(failure, FieldUnitBL.GetFaults(this.FieldUnit));
                return failure;
            }
        }

        public string FormattedVolumeUnit { get; set; }
        public string FormattedPulseUnit { get; set; }
        public string FormattedAccumulation { get; set; }
        public string FormattedAccDay { get; set; }
        public string FormattedAccWeek { get; set; }
        public string FormattedAccMonth { get; set; }
        public string FormattedAccYear { get; set; }

        /// <summary>
        /// Accumulations are held in gallons and converted to VolumeUnit; with no matching unit the
        /// raw number is returned unrounded.
        /// </summary>
        private async Task<string> GetFormattedAccumulation(VirtualMeterBL.Properties p)
        {
            // The volume unit is looked up once, before the switch picks which total to format.
            Unit accUnit = await AppLogic.ElreLioUtils.GetUnit(this.VolumeUnit);
            double acc = 0.0;
            // A property not listed below leaves acc at 0.0, which is then converted and formatted
            // like a real total.
            switch (p)
            {
                case VirtualMeterBL.Properties.Accumulator: acc = this.Accumulation; break;
                case VirtualMeterBL.Properties.DailyAcc: acc = this.AccDay; break;
                case VirtualMeterBL.Properties.WeeklyAcc: acc = this.AccWeek; break;
                case VirtualMeterBL.Properties.MonthlyAcc: acc = this.AccMonth; break;
                case VirtualMeterBL.Properties.YearlyAcc: acc = this.AccYear; break;
            }

            if (accUnit != null)
            {
                acc = UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit((int)SYTAREX.Domain.Unit.Units.Gallon), accUnit, acc);
                // VolumeDecimalPlaces sets the digits, so 1234.567 with 2 places becomes
                // "1234.57", followed by a space and the abbreviation.
                string res = string.Format("{0:F" + this.VolumeDecimalPlaces.ToString() + "}", acc);
                return res + " " + accUnit.Abbreviation;
            }
            else
                return acc.ToString();
        }

        /// <summary>
        /// Unlike GetFormattedFlow, this looks the unit up whenever FlowUnit has a value, without
        /// checking that the lookup found one.
        /// </summary>
        public async Task<string> GetFormattedFlowWithoutUnit()
        {
            if (this.FlowUnit != null)
            {
                // The target unit lookup result goes straight into Convert, with no null check
                // like the one in GetFormattedFlow.
                double val = UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit((int)SYTAREX.Domain.Unit.Units.GallonPerMinute), await AppLogic.ElreLioUtils.GetUnit((int)this.FlowUnit), this.Flow);
                return string.Format("{0:F" + this.FlowDecimalPlaces.ToString() + "}", val);
            }
            else
                return this.Flow.ToString();
        }


        /// <summary>
        /// PrepareAllData does not fill these texts; they hold only what callers assign, for
        /// example from GetFormattedAccWithoutUnit.
        /// </summary>
        public string FormattedAccWithoutUnit { get; set; }
        public string FormattedDayAccWithoutUnit { get; set; }
        public string FormattedWeekAccWithoutUnit { get; set; }
        public string FormattedMonthAccWithoutUnit { get; set; }
        public string FormattedYearAccWithoutUnit { get; set; }
        /// <summary>
        /// Uses the same property switch as GetFormattedAccumulation, but chooses between
        /// converting and printing raw by checking VolumeUnit against 0 rather than by the lookup
        /// result.
        /// </summary>
        public async Task<string> GetFormattedAccWithoutUnit(VirtualMeterBL.Properties p)
        {
            double acc = 0.0;
            switch (p)
            {
                case VirtualMeterBL.Properties.Accumulator: acc = this.Accumulation; break;
                case VirtualMeterBL.Properties.DailyAcc: acc = this.AccDay; break;
                case VirtualMeterBL.Properties.WeeklyAcc: acc = this.AccWeek; break;
                case VirtualMeterBL.Properties.MonthlyAcc: acc = this.AccMonth; break;
                case VirtualMeterBL.Properties.YearlyAcc: acc = this.AccYear; break;
            }

            // A VolumeUnit of 0 means no unit, so the raw gallon figure is returned without
            // rounding.
            if (this.VolumeUnit != 0)
            {
                acc = UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit((int)SYTAREX.Domain.Unit.Units.Gallon), await AppLogic.ElreLioUtils.GetUnit(this.VolumeUnit), acc);
                return string.Format("{0:F" + this.VolumeDecimalPlaces.ToString() + "}", acc);
            }
            else
                return acc.ToString();
        }

        /// <summary>
        /// A VolumeUnit of 0 means no unit, so no lookup is made; an id that finds no unit also
        /// gives an empty string.
        /// </summary>
        public async Task<string> GetVolumeUnitString()
        {
            if (this.VolumeUnit != 0)
            {
                Unit unit = await AppLogic.ElreLioUtils.GetUnit(this.VolumeUnit);
                if (unit != null)
                    return unit.Abbreviation;
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// PulseUnit is 0 when the stored meter had none, so the lookup is skipped and the result
        /// is empty.
        /// </summary>
        public async Task<string> GetPulseUnitString()
        {
            if (PulseUnit != 0)
            {
                Unit unit = await AppLogic.ElreLioUtils.GetUnit(this.PulseUnit);
                if (unit != null)
                    return unit.Abbreviation;
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// The flow text becomes the link's status text, so it is empty until PrepareAllData has
        /// run.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            // The link takes the current StatusImage, which tracks flow and alarm only as of the
            // last icon computation.
            return new ElementLinkModel(Id, Name, Desc, FormattedFlow, StatusImage, IccEntityType.VirtualMeter, Latitude, Longitude);
        }
        public string BaseClass
        {
            get
            {
                return "virtualmeter";
            }
        }

        /// <summary>
        /// Shared by CanOperate and CanEdit and never cleared, so a change to User after the first
        /// rights check does not change later answers.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate
        {
            get
            {
                if (authority != null)
                    return (Role.AccessType)authority.Value >= Role.AccessType.Operate;
                // Asks for IO-definition access at this meter's field unit, scoped to the
                // VirtualMeter type and this Id.
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, fieldUnitId, 0, IccEntityType.None, IccEntityType.VirtualMeter, this.Id);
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
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, fieldUnitId, 0, IccEntityType.None, IccEntityType.VirtualMeter, this.Id);
                authority = (int)access;
                if (access >= Role.AccessType.EditAll)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Sampling needs the same rights as operating.
        /// </summary>
        public bool CanSample { get { return CanOperate; } }

        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }

        /// <summary>
        /// Read by GetStatusImage and FailureStr; it can be reassigned only from within the
        /// assembly.
        /// </summary>
        public FieldUnit FieldUnit { get; internal set; }

        private IccEntityType ownerType;
        private int ownerId;
        /// <summary>
        /// Both constructors set filedUnitID and fieldUnitId to the same value; the rights checks
        /// read only fieldUnitId.
        /// </summary>
        private int filedUnitID = 0;
        private int utcOffset;
        private int fieldUnitId = 0;
        #endregion


        /// <summary>
        /// Moving the meter on the map needs edit rights.
        /// </summary>
        public bool CanSetLocation { get => CanEdit; }
    }

}
