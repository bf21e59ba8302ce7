/*
 * Builds a display model for a flow meter from either a MeterDI record or a MeterLookupData row,
 * together with the field unit the meter belongs to and a UTC offset. The constructors copy raw
 * values and derive the alarm flag, the fault text, the meter kind and the status image.
 * PrepareAllData then fills the unit-converted display strings asynchronously: flow is converted
 * from cubic meters per hour and accumulations from cubic meters, through ElreLioUtils.GetUnit and
 * UnitBL.Convert. Its MainLine and FertPump overloads also attach a link to the owner. CanOperate
 * and CanEdit query the attached User once and cache the level in a shared field, so User and
 * PhysicalConnection must be set before either is read.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;
using System.Threading.Tasks;

namespace ElreLio.Models
{
    /// <summary>
    /// Implements IEntity so meters can be listed and linked alongside other entity models;
    /// EntityType, BaseClass and GetEntityLink identify it as a MeterDI.
    /// </summary>
    public class MeterModel : IEntity
    {
        /// <summary>
        /// Owner kind and owner id of the meter, kept for the permission query in CanOperate and
        /// CanEdit.
        /// </summary>
        private IccEntityType ownerType;

        private int ownerId;

        private int filedUnitID;

        /// <summary>
        /// Offset applied to the sample and update times and handed to the owner models built in
        /// SetOwner.
        /// </summary>
        private int utcOffset;

        /// <summary>
        /// Fills the model from a full MeterDI record. FieldUnit is assigned first because the
        /// fault text and the status image read it. Type, Flow and IsAlarm must all be set before
        /// GetStatusImage runs near the end.
        /// </summary>
        public MeterModel(MeterDI meter, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;

            ownerType = (IccEntityType)meter.OwnerType;
            ownerId = meter.OwnerID;
            filedUnitID = meter.FieldUnitId;

            // A missing status word counts as 0, which sets none of the alarm bits tested below.
            int statusBits = meter.StatusBits.GetValueOrDefault();

            // Any one of these five status bits marks the meter as in alarm; otherwise IsAlarm
            // keeps its default false. Example: a status of 0x00000008 matches the second test and
            // sets the alarm.
            if ((statusBits & 0x00004) != 0 ||
                (statusBits & 0x00008) != 0 ||
                (statusBits & 0x40000000) != 0 ||
                (statusBits & 0x01000000) != 0 ||
                (statusBits & 0x00010) != 0)
            {
                IsAlarm = true;
            }

            this.utcOffset = utcOffset;

            Name = meter.Name;
            Desc = meter.Description;
            Id = meter.Id;
            AccessId = meter.AccessId;
            StatusText = string.Empty;
            Longitude = meter.Longitude;
            Latitude = meter.Latitude;
            FlowUnit = meter.FlowUnit;
            PulseUnit = meter.PulseUnit;

            // Empty owner link until PrepareAllData(MainLine) or PrepareAllData(FertPump) replaces
            // it.
            OwnerElement = new ElementLinkModel();
            VolumeDecimalPlaces = meter.VolumeDecimalPlaces;
            Flow = meter.Flow;
            // Flow precision is read from the meter's IOSample, so the record must carry a
            // non-null IOSample here.
            FlowDecimalPlaces = meter.IOSample.DecimalPlaces;
            Accumulator = meter.Accumulator;
            DayAcc = meter.AccDay;
            WeekAcc = meter.AccWeek;
            MonthAcc = meter.AccMonth;
            YearAcc = meter.AccYear;
            VolumeUnit = meter.VolumeUnit;
            HWStatus = meter.HWStatus;
            // The meter's own fault text comes first; AddFaults then merges in the field unit's
            // faults.
            FailureStr = GetFailureStr(meter);
            FailureStr = ElreLioUtils.AddFaults(FailureStr, FieldUnitBL.GetFaults(FieldUnit));
            // Type decides the image prefix in GetStatusImage, so it is computed before
            // StatusImage.
            this.Type = this.GetMeterType(meter.OwnerID, (IccEntityType)meter.OwnerType);
            StatusImage = GetStatusImage();

            // Each time is stored twice, as a sortable string and as a display string, both
            // shifted by utcOffset.
            LastSample = ElreLioUtils.GetSortedDatetime(meter.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(meter.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(meter.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(meter.LastUpdate, this.utcOffset);

            // Only the high-level flags come from the record; the low-level flags keep their
            // default false.
            IsDayHigh = meter.MaxDayAlarmLevelReported;
            IsWeekHigh = meter.MaxWeekAlarmLevelReported;
            IsMonthHigh = meter.MaxMonthAlarmLevelReported;
            IsYearHigh = meter.MaxYearAlarmLevelReported;
        }

        /// <summary>
        /// Maps the owner to a meter kind. No owner (id 0 or below) gives 0, a MainLine owner gives
        /// 1, a FertPump owner gives 2, and any other owner gives 0. Example: OwnerID 7 with owner
        /// type FertPump yields 2, which GetStatusImage turns into the prefix fm.
        /// </summary>
        private int GetMeterType(int ownerID, IccEntityType ownerType)
        {
            if (ownerID <= 0)
            {
                return 0;
            }

            if (ownerType == IccEntityType.MainLine)
            {
                return 1;
            }

            if (ownerType == IccEntityType.FertPump)
            {
                return 2;
            }

            return 0;
        }

        /// <summary>
        /// Fills the model from a MeterLookupData row, whose owner type is already typed and whose
        /// status word is not nullable. Unlike the MeterDI constructor, it sets no sample or update
        /// times and no high-level flags, so those stay null or false.
        /// </summary>
        public MeterModel(MeterLookupData meter, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;
            ownerType = meter.OwnerType;
            ownerId = meter.OwnerId;
            filedUnitID = meter.FieldUnitId;

            if ((meter.Status & 0x00004) != 0 ||
                (meter.Status & 0x00008) != 0 ||
                (meter.Status & 0x40000000) != 0 ||
                (meter.Status & 0x01000000) != 0 ||
                (meter.Status & 0x00010) != 0)
            {
                IsAlarm = true;
            }

            this.utcOffset = utcOffset;

            Name = meter.Name;
            Desc = meter.Description;
            Id = meter.Id;
            AccessId = meter.AccessId;
            StatusText = string.Empty;
            Longitude = meter.Longitude;
            Latitude = meter.Latitude;

            OwnerElement = new ElementLinkModel();
            VolumeDecimalPlaces = meter.VolumeDecimalPlaces;
            Flow = meter.Flow;
            FlowDecimalPlaces = meter.DecimalPlaces;
            Accumulator = meter.Accumulator;
            DayAcc = meter.AccDay;
            WeekAcc = meter.AccWeek;
            MonthAcc = meter.AccMonth;
            YearAcc = meter.AccYear;
            VolumeUnit = meter.VolumeUnit;
            HWStatus = meter.HWStatus;
            FailureStr = GetFailureStr(meter);
            FailureStr = ElreLioUtils.AddFaults(FailureStr, FieldUnitBL.GetFaults(FieldUnit));
            this.FlowUnit = meter.FlowUnit;
            this.PulseUnit = meter.PulseUnit;

            this.Type = this.GetMeterType(meter.OwnerId, meter.OwnerType);
            StatusImage = GetStatusImage();
        }

        /// <summary>
        /// Replaces OwnerElement with a link to the main line, built through a MainLineModel that
        /// shares this meter's field unit, offset and user. A null main line resets the link to an
        /// empty one and returns false.
        /// </summary>
        private async Task<bool> SetOwner(MainLine mainLine)
        {
            if (mainLine == null)
            {
                OwnerElement = new ElementLinkModel();
                return false;
            }

            MainLineModel mm = new MainLineModel(mainLine, FieldUnit, this.utcOffset);
            mm.User = User;
            mm.User = User;
            OwnerElement = mm.GetEntityLink();

            return true;
        }

        /// <summary>
        /// Works like the MainLine overload for a fertilizer pump owner, except that no user is
        /// passed to the pump model.
        /// </summary>
        private bool SetOwner(FertPump fertPump)
        {
            if (fertPump == null)
            {
                OwnerElement = new ElementLinkModel();
                return false;
            }

            FertPumpModel fpm = new FertPumpModel(fertPump, FieldUnit, this.utcOffset);
            OwnerElement = fpm.GetEntityLink();

            return true;
        }

        /// <summary>
        /// Runs the full preparation first, then attaches the main line owner link.
        /// </summary>
        internal async Task PrepareAllData(MainLine mainLine)
        {
            await PrepareAllData();
            await SetOwner(mainLine);
        }

        internal async Task PrepareAllData(FertPump fertPump)
        {
            await PrepareAllData();
            SetOwner(fertPump);
        }

        /// <summary>
        /// Fills the asynchronously computed display strings. The flow strings and the status image
        /// are always refreshed. With onlyPreviewData true it stops there, and the accumulation and
        /// unit strings keep their previous values, which are null on a fresh model.
        /// </summary>
        internal async Task PrepareAllData(bool onlyPreviewData = false)
        {
            this.FormattedFlowWithoutUnit = await GetFormattedFlowWithoutUnit();
            this.FormattedFlow = await GetFormattedFlow();
            StatusImage = GetStatusImage();

            if (onlyPreviewData)
            {
                return;
            }

            // VolumeUnitString must be set before the GetFormattedAccumulation calls below,
            // because each of them appends it to its value.
            VolumeUnitString = await GetVolumeUnitString();
            FormattedAccumulation = await GetFormattedAccumulation(MeterBL.Properties.Accumulation);
            FormattedDayAcc = await GetFormattedAccumulation(MeterBL.Properties.DailyAcc);
            FormattedWeekAcc = await GetFormattedAccumulation(MeterBL.Properties.WeeklyAcc);
            FormattedMonthAcc = await GetFormattedAccumulation(MeterBL.Properties.MonthlyAcc);
            FormattedYearAcc = await GetFormattedAccumulation(MeterBL.Properties.YearlyAcc);

            ValueUnitString = await GetValueUnitString();
            FormattedAccWithoutUnit = await GetFormattedAccWithoutUnit(MeterBL.Properties.Accumulation);
            FormattedDayAccWithoutUnit = await GetFormattedAccWithoutUnit(MeterBL.Properties.DailyAcc);
            FormattedWeekAccWithoutUnit = await GetFormattedAccWithoutUnit(MeterBL.Properties.WeeklyAcc);
            FormattedMonthAccWithoutUnit = await GetFormattedAccWithoutUnit(MeterBL.Properties.MonthlyAcc);
            FormattedYearAccWithoutUnit = await GetFormattedAccWithoutUnit(MeterBL.Properties.YearlyAcc);

            // PulseUnitStr is assigned only when a pulse unit is configured and the lookup finds
            // it.
            var unit = await GetPulseUnit();

            if (unit != null)
            {
                this.PulseUnitStr = unit.Abbreviation;
            }
        }

        public int? FlowUnit { get; set; }

        /// <summary>
        /// Returns the unit for a positive id and null for 0 or below, without a lookup.
        /// </summary>
        private async Task<Unit> GetFlowUnit(int meterFlowUnit)
        {
            if (meterFlowUnit > 0)
            {
                return await ElreLioUtils.GetUnit(meterFlowUnit);
            }

            return null;
        }

        public string PulseUnitStr { get; set; }
        public int? PulseUnit { get; set; }

        /// <summary>
        /// Looks up the pulse unit; when no PulseUnit is configured it returns null without a
        /// lookup.
        /// </summary>
        private async Task<Unit> GetPulseUnit()
        {
            if (this.PulseUnit != null)
            {
                return await ElreLioUtils.GetUnit(this.PulseUnit.GetValueOrDefault());
            }

            return null;
        }

        public string FormattedFlow { get; set; }

        /// <summary>
        /// Converts Flow from cubic meters per hour into FlowUnit and formats it fixed-point with
        /// FlowDecimalPlaces digits, then a space and the unit abbreviation. Example: a converted
        /// flow of 12.3456 with 2 decimal places gives "12.35 " followed by the abbreviation. When
        /// no unit is found, the text ends in a space.
        /// </summary>
        private async Task<string> GetFormattedFlow()
        {
            string flowUnitText = string.Empty;

            if (FlowUnit != null)
            {
                var flowUnitObj = await ElreLioUtils.GetUnit(this.FlowUnit.GetValueOrDefault());

                if (flowUnitObj != null)
                {
                    flowUnitText = flowUnitObj.Abbreviation;
                }
            }

            // Flow is stored in cubic meters per hour; both units are fetched so UnitBL.Convert
            // can scale the value into the display unit.
            var flowOriginUnit = await ElreLioUtils.GetUnit((int)Unit.Units.CubicMeterPerHour);
            var flowDistUnit = await ElreLioUtils.GetUnit(this.FlowUnit.GetValueOrDefault());
            var flow = UnitBL.Convert(flowOriginUnit, flowDistUnit, this.Flow);

            // The format string is built at run time, for example "{0:F2}" for two decimal places.
            return string.Format("{0:F" + FlowDecimalPlaces.ToString() + "}", flow) + " " + flowUnitText;
        }

        public double Flow
        {
            get;
            set;
        }

        public int FlowDecimalPlaces { get; set; }

        public double Accumulator { get; set; }

        public double DayAcc { get; set; }

        public double WeekAcc { get; set; }

        public double MonthAcc { get; set; }

        public double YearAcc { get; set; }

        public string FormattedFlowWithoutUnit { get; set; }

        /// <summary>
        /// Like GetFormattedFlow but without the unit suffix. When the flow unit cannot be found,
        /// the raw Flow is returned in default double formatting, unconverted and unrounded.
        /// </summary>
        private async Task<string> GetFormattedFlowWithoutUnit()
        {
            //Get Unit
            var flowUnitObj = await ElreLioUtils.GetUnit(this.FlowUnit.GetValueOrDefault());

            if (flowUnitObj != null)
            {
                //Get formatted Flow value
                var flowOriginUnit = await ElreLioUtils.GetUnit((int)Unit.Units.CubicMeterPerHour);
                var flow = UnitBL.Convert(flowOriginUnit, flowUnitObj, this.Flow);
                return string.Format("{0:F" + FlowDecimalPlaces.ToString() + "}", flow);
            }
            else
            {
                return this.Flow.ToString();
            }
        }

        public string FormattedAccWithoutUnit { get; set; }
        public string FormattedDayAccWithoutUnit { get; set; }
        public string FormattedWeekAccWithoutUnit { get; set; }
        public string FormattedMonthAccWithoutUnit { get; set; }
        public string FormattedYearAccWithoutUnit { get; set; }

        /// <summary>
        /// Picks the accumulator named by p; any other value of p leaves 0. When VolumeUnit is set,
        /// it converts the value from cubic meters into that unit and formats it fixed-point with
        /// FlowDecimalPlaces digits. Otherwise the raw value is returned through ToString.
        /// </summary>
        private async Task<string> GetFormattedAccWithoutUnit(MeterBL.Properties p)
        {
            double value = 0;

            switch (p)
            {
                case MeterBL.Properties.Accumulation:
                    value = this.Accumulator;
                    break;
                case MeterBL.Properties.DailyAcc:
                    value = this.DayAcc;
                    break;
                case MeterBL.Properties.WeeklyAcc:
                    value = this.WeekAcc;
                    break;
                case MeterBL.Properties.MonthlyAcc:
                    value = this.MonthAcc;
                    break;
                case MeterBL.Properties.YearlyAcc:
                    value = this.YearAcc;
                    break;
            }

            // Accumulators are stored in cubic meters, so cubic meters is the source unit of the
            // conversion.
            if (this.VolumeUnit > 0)
            {
                var unit = await ElreLioUtils.GetUnit((int)Unit.Units.CubicMeter);
                var tUnit = await ElreLioUtils.GetUnit(VolumeUnit);
                value = UnitBL.Convert(unit, tUnit, value);
                return String.Format("{0:F" + FlowDecimalPlaces.ToString() + "}", value);
            }
            else
            {
                return value.ToString();
            }
        }
        public string ValueUnitString { get; set; }

        /// <summary>
        /// Returns the abbreviation of the flow unit, or an empty string when no flow unit is set
        /// or the lookup finds none.
        /// </summary>
        private async Task<string> GetValueUnitString()
        {
            if (this.FlowUnit.HasValue)
            {
                var unit = await ElreLioUtils.GetUnit(this.FlowUnit.GetValueOrDefault());

                if (unit != null)
                {
                    return unit.Abbreviation;
                }
            }

            return string.Empty;
        }

        public string VolumeUnitString { get; set; }
        public int VolumeUnit { get; set; }

        /// <summary>
        /// Returns the abbreviation of the volume unit; 0 means no unit is configured and yields an
        /// empty string.
        /// </summary>
        private async Task<string> GetVolumeUnitString()
        {
            if (VolumeUnit != 0)
            {
                var unit = await ElreLioUtils.GetUnit(VolumeUnit);

                if (unit != null)
                {
                    return unit.Abbreviation;
                }
            }

            return string.Empty;
        }

        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Fixed entity kind reported to IEntity consumers.
        /// </summary>
        public int EntityType
        {
            get { return (int)IccEntityType.MeterDI; }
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

        public int AccessId
        {
            get;
            set;
        }

        public bool IsAlarm
        {
            get;
            set;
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

        public int Type
        {
            get;
            set;
        }

        public byte VolumeDecimalPlaces
        {
            get;
            set;
        }

        /// <summary>
        /// Link used when this meter appears under another element. It carries FormattedFlow, so it
        /// shows a value only after PrepareAllData has run.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(this.Id, this.Name, this.Desc, FormattedFlow, StatusImage, IccEntityType.MeterDI, this.Latitude, this.Longitude);
        }

        public ElementLinkModel OwnerElement
        {
            get;
            set;
        }

        public string StatusImage { get; set; }

        /// <summary>
        /// Builds the icon key from three parts: a prefix by Type (m, wm or fm), a flow/alarm
        /// suffix (_c for zero flow, _o for positive flow, each followed by _a when in alarm), and
        /// _p when the field unit has a major issue. Example: Type 1, Flow 3.5, alarm on and a
        /// major issue give "wm_o_a_p". A negative Flow matches none of the flow branches and adds
        /// no flow suffix.
        /// </summary>
        public string GetStatusImage()
        {
            string statusImage = null;

            if (this.Type == 0)
            {
                statusImage = "m";
            }
            else if (this.Type == 1)
            {
                statusImage = "wm";
            }
            else if (this.Type == 2)
            {
                statusImage = "fm";
            }

            if (this.Flow == 0 && !IsAlarm)
            {
                statusImage += "_c";
            }
            else if (this.Flow > 0 && !IsAlarm)
            {
                statusImage += "_o";
            }
            else if (this.Flow == 0 && IsAlarm)
            {
                statusImage += "_c_a";
            }
            else if (this.Flow > 0 && IsAlarm)
            {
                statusImage += "_o_a";
            }

            if (FieldUnitBL.HasMajorIssue(this.FieldUnit))
            {
                statusImage += "_p";
            }
            return statusImage;
        }

        /// <summary>
        /// True only for remote, mesh or SBD telemetry connections; an unset address type counts as
        /// not remote. PhysicalConnection must be assigned before this is read.
        /// </summary>
        public bool IsRemoteUnit
        {
            get
            {
                if (this.PhysicalConnection.AddressType == null)
                {
                    return false;
                }
                IOPhysicalConnectionType et = (IOPhysicalConnectionType)this.PhysicalConnection.AddressType;
                return (et == IOPhysicalConnectionType.RemoteTelemetryUnit || et == IOPhysicalConnectionType.MeshTelemetryUnit || et == IOPhysicalConnectionType.SBD);
            }
        }

        public string FormattedAccumulation { get; set; }

        public string FormattedDayAcc { get; set; }

        public string FormattedWeekAcc { get; set; }

        public string FormattedMonthAcc { get; set; }

        public string FormattedYearAcc { get; set; }

        public ElreLioUtils.PhysicalConnectionStructure PhysicalConnection { get; set; }

        public int HWStatus { get; set; }

        public string FailureStr { get; set; }

        /// <summary>
        /// Builds the meter's fault text from its status bits, owner type, hardware status,
        /// connection type, program status and owner status. Missing status bits and a missing
        /// connection type count as 0.
        /// </summary>
        private string GetFailureStr(MeterDI meter)
        {
            int prgStatus = meter.ProgramStatus;
            byte ownType = meter.OwnerType;
            int ownerStatus = meter.OwnerStatus;

            return MeterBL.GetFaultsText(meter.StatusBits.GetValueOrDefault(), meter.OwnerType,
                                            meter.HWStatus, meter.PhysicalConnectionType.GetValueOrDefault(), prgStatus, ownerStatus);
        }

        /// <summary>
        /// Builds the same fault text for a lookup row, casting its typed owner and connection
        /// values to bytes for MeterBL.
        /// </summary>
        private string GetFailureStr(MeterLookupData meter)
        {
            int prgStatus = meter.ProgramStatus;
            IccEntityType ownType = meter.OwnerType;
            int ownerStatus = meter.OwnerStatus;

            return MeterBL.GetFaultsText(meter.Status, (byte)meter.OwnerType,
                                            meter.HWStatus, (byte)meter.PhysicalConnectionType, prgStatus, ownerStatus);
        }

        /// <summary>
        /// Selects the accumulator named by p, converts it from cubic meters into VolumeUnit, and
        /// formats it with VolumeDecimalPlaces and the already computed VolumeUnitString. When
        /// VolumeUnit is 0 or its lookup fails, the unconverted value is returned through ToString
        /// with no unit.
        /// </summary>
        public async Task<string> GetFormattedAccumulation(MeterBL.Properties p)
        {
            Unit tUnit = null;

            if (VolumeUnit > 0)
            {
                tUnit = await ElreLioUtils.GetUnit(VolumeUnit);
            }

            double value = 0;

            switch (p)
            {
                case MeterBL.Properties.Accumulation:
                    value = this.Accumulator;
                    break;
                case MeterBL.Properties.DailyAcc:
                    value = this.DayAcc;
                    break;
                case MeterBL.Properties.WeeklyAcc:
                    value = this.WeekAcc;
                    break;
                case MeterBL.Properties.MonthlyAcc:
                    value = this.MonthAcc;
                    break;
                case MeterBL.Properties.YearlyAcc:
                    value = this.YearAcc;
                    break;
            }

            if (tUnit != null)
            {
                value = UnitBL.Convert(Unit.Units.CubicMeter, tUnit, value);
                return Utilities.GetFormattedValue(value, VolumeDecimalPlaces, VolumeUnitString);
            }
            else
            {
                return value.ToString();
            }
        }

        public UserModel User { get; set; }

        public string BaseClass
        {
            get
            {
                return "meter";
            }
        }

        /// <summary>
        /// Cached access level shared by CanOperate and CanEdit. It is null until the first of them
        /// queries the user; after that, neither of them queries again.
        /// </summary>
        private int? authority { get; set; }

        /// <summary>
        /// True when the user's IODefAccess level for this meter, its field unit and its owner is
        /// at least Operate. The first read needs User and PhysicalConnection to be set.
        /// </summary>
        public bool CanOperate
        {
            get
            {
                if (authority == null)
                {
                    var au = this.User.GetUserAuthority(Role.Authorities.IODefAccess,
                                                         this.PhysicalConnection.FieldUnitId,
                                                         this.ownerId,
                                                         this.ownerType,
                                                         IccEntityType.MeterDI,
                                                         Id);

                    authority = (int)au;

                    if (au >= Role.AccessType.Operate)
                    {
                        return true;
                    }
                }
                else
                {
                    if (authority >= (int)Role.AccessType.Operate)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the same lookup as CanOperate, compared against EditAll. Whichever of the two
        /// properties is read first fills the shared cache for the other.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                if (authority == null)
                {
                    var au = this.User.GetUserAuthority(Role.Authorities.IODefAccess,
                                                         this.PhysicalConnection.FieldUnitId,
                                                         this.ownerId,
                                                         this.ownerType,
                                                         IccEntityType.MeterDI,
                                                         Id);

                    authority = (int)au;

                    if (au >= Role.AccessType.EditAll)
                    {
                        return true;
                    }
                }
                else
                {
                    if (authority >= (int)Role.AccessType.EditAll)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Sampling is permitted exactly when operating is.
        /// </summary>
        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

        /// <summary>
        /// Sortable time string shifted by utcOffset; only the MeterDI constructor sets it.
        /// </summary>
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

        /// <summary>
        /// Field unit whose faults and major-issue state feed FailureStr and the _p suffix of the
        /// status image.
        /// </summary>
        public FieldUnit FieldUnit { get; internal set; }

        public bool IsDayLow { get; set; }

        /// <summary>
        /// Copied from the record's day alarm-level flag, and only by the MeterDI constructor.
        /// </summary>
        public bool IsDayHigh { get; set; }

        public bool IsWeekLow { get; set; }

        public bool IsWeekHigh { get; set; }

        public bool IsMonthLow { get; set; }

        public bool IsMonthHigh { get; set; }

        public bool IsYearLow { get; set; }

        public bool IsYearHigh { get; set; }

        /// <summary>
        /// Moving the meter on the map requires edit rights.
        /// </summary>
        public bool CanSetLocation
        {
            get
            {
                return CanEdit;
            }
        }
    }
}
