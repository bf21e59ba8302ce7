/*
 * Builds a display model for one digital output from either a full DOValve entity or a
 * DigitalOutputLookupData row, together with its field unit and a UTC offset. Constructors fill
 * identity, status flags, the owner-based Type, dates and fault text. The DOValve constructor also
 * reads the accumulated water time and, for SrcDec outputs, the solenoid diagnostics stored as
 * JSON. Volume values need a second, asynchronous step: a PrepareAllData overload assigns
 * MainLine, FertPump and Meter, then computes the water quantity in the meter's unit, the
 * accumulator text and the unit abbreviation. StatusImage combines Type with the open and alarm
 * flags, and the permission properties query the user's authority once and cache it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Service.Interfaces.DataEntities;


namespace ElreLio.Models
{
    public class DigitalOutputModel : IEntity
    {
        #region Private members
        /// <summary>
        /// Owner and field unit ids kept for the authority query in Authority.
        /// </summary>
        IccEntityType ownerType;
        int ownerId;
        int filedUnitID;
        SrcDecOutputDiag diagInfo;
        int utcOffset;
        /// <summary>
        /// Cached result of the user authority query, filled on first read of Authority.
        /// </summary>
        int? authority;

        #endregion Private members

        #region Constructors

        /// <summary>
        /// Full-entity constructor. It also reads water time, appends the field unit's faults and,
        /// for SrcDec outputs, formats the solenoid diagnostics.
        /// </summary>
        public DigitalOutputModel(DOValve doValve, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;

            ownerType = (IccEntityType)doValve.OwnerType;
            ownerId = doValve.OwnerID;
            filedUnitID = doValve.FieldUnitId;

            int status = doValve.StatusBits.GetValueOrDefault();
            // A null StatusBits counts as 0, so no open or status-bit alarm flag is raised from
            // it.
            updateStatus(status, doValve.HWStatus, doValve.ProgramStatus, doValve.PendingRequest);

            updateType(doValve.OwnerID, (IccEntityType)doValve.OwnerType, doValve.MainValve);

            this.utcOffset = utcOffset;
            Name = doValve.Name;
            Desc = doValve.Description;
            Id = doValve.Id;
            AccessId = doValve.AccessId;
            StatusText = string.Empty;
            Longitude = doValve.Longitude;
            Latitude = doValve.Latitude;

            LastSample = ElreLioUtils.GetSortedDatetime(doValve.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(doValve.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastUpdate, this.utcOffset);
            // Fault text takes into account the program status and the owner's type and status as
            // well as the output's own bits. The field unit's faults are appended next.
            FailureStr = DigitalOutputBL.GetFaultsText(doValve.StatusBits.GetValueOrDefault(), doValve.HWStatus,
                    (int)doValve.PhysicalConnectionType.GetValueOrDefault(), doValve.ProgramStatus, (IccEntityType)doValve.OwnerType, doValve.OwnerStatus);

            FailureStr = ElreLioUtils.AddFaults(FailureStr, global::SYTAREX.Application.FieldUnitBL.GetFaults(FieldUnit));

            WaterTime = GetWaterTime(doValve.ValveAccumulation);
            // Only outputs whose connection type is SrcDec read diagnostics; for the others the
            // diagnostic strings stay null.
            IsDecoder = (doValve.PhysicalConnectionType.GetValueOrDefault() == (int)IOPhysicalConnectionType.SrcDec);
            CanSutoDetectDecoderSolParams = false;
            if(IsDecoder)
            {
                // DiagInfo holds JSON. When deserializing yields null, every diagnostic string
                // stays null rather than showing the no-data text.
                var solDiagInfo = SYTAREX.Common.XmlHelper.DeserializeFromJson<SrcDecOutputDiag>(doValve.DiagInfo);
                if (solDiagInfo != null)
                {
                    // Each missing value shows the dictionary's no-data text; present values keep
                    // one or two decimals, so 12.5 becomes "12.5 mH" and 3 becomes "3.0 mH".
                    if (!solDiagInfo.Induction.HasValue)
                        Induction = SytarexDictionary.SrcDec_NoData;
                    else
                        Induction = string.Format("{0:##0.0#} mH", solDiagInfo.Induction);
                    if (!solDiagInfo.Resistance.HasValue)
                        Resistance = SytarexDictionary.SrcDec_NoData;
                    else
                        Resistance = string.Format("{0:##0.0#} ohm", solDiagInfo.Resistance);
                    if (!solDiagInfo.InrushVolts.HasValue)
                        InrushVolts = SytarexDictionary.SrcDec_NoData;
                    else
                        InrushVolts = string.Format("{0:##0.0#} volts", solDiagInfo.InrushVolts);
                    if (!solDiagInfo.HoldVolts.HasValue)
                        HoldVolts = SytarexDictionary.SrcDec_NoData;
                    else
                        HoldVolts = string.Format("{0:##0.0#} volts", solDiagInfo.HoldVolts);
                    // Inrush time is rounded to whole units, so 150.4 gives "150 ms".
                    if (!solDiagInfo.InrushTime.HasValue)
                        InrushTime = SytarexDictionary.SrcDec_NoData;
                    else
                        InrushTime = string.Format("{0:##0} ms", solDiagInfo.InrushTime);
                    DiagLastUpdate = SYTAREX.Common.Utilities.GetFormattedDateTime(solDiagInfo.LastUpdate, this.utcOffset);
                }

                // Solenoid type 0 is the only case that enables CanSutoDetectDecoderSolParams, and
                // only for decoder outputs.
                if(doValve.SolenoidType == 0) //PerDuration
                {
                    CanSutoDetectDecoderSolParams = true;
                }
            }
        }

        /// <summary>
        /// Lookup-row constructor: no accumulation is available, so WaterTime is 0. It adds no
        /// decoder diagnostics and no field unit faults.
        /// </summary>
        public DigitalOutputModel(DigitalOutputLookupData doValve, FieldUnit fu, int utcOffset)
        {
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            ownerType = doValve.OwnerType;
            ownerId = doValve.OwnerId;
            filedUnitID = doValve.FieldUnitId;

            updateStatus(doValve.Status, doValve.HWStatus, doValve.ProgramStatus, doValve.PendingRequest);

            updateType(doValve.OwnerId, doValve.OwnerType, doValve.MainValve);

            Name = doValve.Name;
            Desc = doValve.Description;
            Id = doValve.Id;
            AccessId = doValve.AccessId;
            // The OK text is blanked, so only non-OK statuses show up in StatusText and the entity
            // link.
            StatusText = DigitalOutputBL.StatusText(doValve.Status, (byte)doValve.ProgramStatus);
            if (StatusText == SytarexDictionary.StatusOK)
                StatusText = string.Empty;
            Longitude = doValve.Longitude;
            Latitude = doValve.Latitude;

            WaterTime = GetWaterTime(null);

            LastSample = ElreLioUtils.GetSortedDatetime(doValve.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(doValve.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastUpdate, this.utcOffset);
            FailureStr = DigitalOutputBL.GetFaultsText(doValve.Status, doValve.HWStatus, (int)doValve.PhysicalConnectionType, doValve.ProgramStatus,
                            doValve.OwnerType, doValve.OwnerStatus);
        }

        /// <summary>
        /// Used on mainlineaddedit and fertpumpaddedit
        /// </summary>
        internal async Task PrepareAllData(DOValve doValve, MainLineLookupData ml, FertPumpLookupData fp, MeterLookupData meter, int serverTimeOffset)
        {
            // These are assigned before the inner call because GetWaterQuantity and
            // GetVolumeUnitStr return 0 or empty while Meter is null.
            MainLine = ml;
            FertPump = fp;
            Meter = meter;
            await PrepareAllData(doValve);
            // IsManualOpen comes from the constructor's status decoding, so it must run on the
            // same valve.
            if (IsManualOpen)
            {
                if (!doValve.TargetManualCloseTime.HasValue)
                    RemainingManualOpen = doValve.RemainingManualOpen;
                else
                {
                    // The target close time is shifted by serverTimeOffset seconds and compared
                    // with now, then clamped at 0. Example: target 10:00:00 with offset 3600 gives
                    // 11:00:00; at 10:59:30 RemainingManualOpen is 30.
                    var target = doValve.TargetManualCloseTime ?? DateTime.UtcNow;
                    target = target.AddSeconds(serverTimeOffset);
                    var remain = (int)(target - DateTime.UtcNow).TotalSeconds;

                    if (remain <= 0) remain = 0;
                    RemainingManualOpen = remain;
                }
            }
        }
        

        /// <summary>
        /// Fills the volume-related values; Meter should already be set, or all three stay 0 or
        /// empty apart from the time part of AccumulatorStr.
        /// </summary>
        internal async Task PrepareAllData(DOValve doValve)
        {
            // WaterQuantity is assigned first, as AccumulatorStr reads it for its volume part.
            WaterQuantity = await GetWaterQuantity(doValve.ValveAccumulation);
            AccumulatorStr = await GetAccumulatorStr(doValve.ValveAccumulation);
            VolumeUnitStr = await GetVolumeUnitStr();
        }


        /// <summary>
        /// Lookup-row variant: it has no accumulation data, so only the unit abbreviation is
        /// computed after the lookups are assigned.
        /// </summary>
        internal async Task PrepareAllData(DigitalOutputLookupData doValve, MainLineLookupData ml, FertPumpLookupData fp, MeterLookupData meter)
        {
            MainLine = ml;
            FertPump = fp;
            Meter = meter;

            await PrepareAllData(doValve);
        }

        internal async Task PrepareAllData(DigitalOutputLookupData doValve)
        {
            VolumeUnitStr = await GetVolumeUnitStr();
        }

        #endregion Constructors
        /// <summary>
        /// Decodes the raw status into the open flags, the pending-request flags and the combined
        /// alarm flag.
        /// </summary>
        void updateStatus(int status, int hwStatus, int programStatus, int pendingChanged)
        {
            IsProgramOpen = DigitalOutputBL.IsProgramOpen(status);
            IsManualOpen = DigitalOutputBL.IsManualOpen(status, false);

            bool hasAlarm = IrrigationProgramBL.IsAlarmStatus((byte)programStatus);

            // Bit 0 of the pending request means a manual open is pending and bit 1 a manual
            // close; a value of 3 sets both.
            PendingManualOpen = (pendingChanged & 1) != 0;
            PendingManualClose = (pendingChanged & 2) != 0;

            // Any one of these sources is enough: an alarm program status, a nonzero hardware
            // status, or a hardware or communication problem bit.
            IsAlarm = hasAlarm
                || hwStatus != 0
                || DigitalOutputBL.HasHWProblems(status)
                || DigitalOutputBL.HasRTUCommFail(status)
                || DigitalOutputBL.HasCommFail(status);
        }

        /// <summary>
        /// Type values (the icon's prefix): 0 means no owner, 1 a fertiliser pump's valve ("f"), 2
        /// a filter program's valve ("ft"), 3 a main line's valve ("v") and 4 its main valve
        /// ("mv"). An owner of any other type keeps the previous Type.
        /// </summary>
        void updateType(int ownerId, IccEntityType ownerType, bool mainValve)
        {
            if (ownerId > 0)
            {
                if (ownerType == IccEntityType.FertPump)
                    Type = 1;
                else if (ownerType == IccEntityType.FilterProgram)
                    Type = 2;
                else if (ownerType == IccEntityType.MainLine)
                {
                    if (mainValve)
                        Type = 4;
                    else
                        Type = 3;
                }
            }
            else
                Type = 0;
        }


        /// <summary>
        /// Accumulated volume is stored in cubic metres and converted to the meter's volume unit.
        /// It returns 0 when there is no meter or no accumulation.
        /// </summary>
        public async Task<double> GetWaterQuantity(ValveAccumulation valveAccumulation)
        {
            if (Meter == null)
                return 0;

            if (valveAccumulation == null)
                return 0;

            var initUnit = await ElreLioUtils.GetUnit(Unit.Units.CubicMeter);
            var destUnit = await ElreLioUtils.GetUnit(Meter.VolumeUnit);
            return UnitBL.Convert(initUnit, destUnit, valveAccumulation.WaterVolume);
        }

        /// <summary>
        /// Inverse of GetWaterQuantity: converts a value in the meter's unit back to cubic metres
        /// and writes it into the valve's accumulation. Negative values, a missing accumulation or
        /// a missing meter leave the valve unchanged.
        /// </summary>
        public async Task SetWaterQuantity(DOValve doValve, double value)
        {
            if (value < 0 || doValve.ValveAccumulation == null)
                return;

            if (Meter == null)
                return;

            var initUnit = await ElreLioUtils.GetUnit(Meter.VolumeUnit);
            var waterQuantity = UnitBL.Convert(initUnit, await ElreLioUtils.GetUnit(Unit.Units.CubicMeter), value);
            doValve.ValveAccumulation.WaterVolume = waterQuantity;
        }

        [Range(0, 999999999999)]
        public int WaterTime { get; set; }

        /// <summary>
        /// Seconds of accumulated water time, or 0 without an accumulation record.
        /// </summary>
        private int GetWaterTime(ValveAccumulation valveAccumulation)
        {
            return valveAccumulation == null ? 0 : valveAccumulation.WaterTime;
        }

        public string WaterTimeStr { get { return SYTAREX.Common.Utilities.GetFormattedTimeDuration(WaterTime); } }

        public MainLineLookupData MainLine { get; set; }
        public FertPumpLookupData FertPump { get; set; }
        public MeterLookupData Meter { get; set; }

        /// <summary>
        /// Returns "0:00:00" without accumulation. Without a volume unit it returns the duration
        /// only; otherwise it returns "duration , volume unit" using the stored WaterQuantity and
        /// the meter's decimal places.
        /// </summary>
        public async Task<string> GetAccumulatorStr(ValveAccumulation valveAccumulation)
        {
            if (valveAccumulation == null)
                return "0:00:00";

            var timeAcc = SYTAREX.Common.Utilities.GetFormattedTimeDuration(valveAccumulation.WaterTime);
            var volUnit = await GetVolumeUnitStr();

            if (string.IsNullOrEmpty(volUnit))
                return timeAcc;

            return string.Format("{0} , {1}", timeAcc, SYTAREX.Common.Utilities.GetFormattedValue(WaterQuantity, Meter.VolumeDecimalPlaces, volUnit));
        }

        #region Public properties

        public int Id { get; set; }

        public int EntityType { get { return (int)IccEntityType.DigitalOutput; } }
        public string Name { get; set; }

        public string Desc { get; set; }

        public bool IsAlarm { get; set; }

        /// <summary>
        /// Unique number in the field unit (controller), used as identification in IProbe devices
        /// </summary>
        public int AccessId { get; set; }

        public string StatusText { get; set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public string FailureStr { get; set; }

        public bool IsProgramOpen { get; private set; }
        public bool IsManualOpen { get; private set; }
        public int  Type { get; private set; }

        public string ManualOpenDefaultDuration { get; set; }

        public bool PendingManualOpen { get; set; }
        public bool PendingManualClose { get; set; }

        /// <summary>
        /// The prefix comes from Type ("do" for 0 or anything unlisted), then a state suffix, then
        /// "_p" when the field unit has a major issue.
        /// </summary>
        public string StatusImage
        {
            get
            {
                string image = null;

                if (Type == 1)
                    image = "f";
                else if (Type == 2)
                    image = "ft";
                else if (Type == 3)
                    image = "v";
                else if (Type == 4)
                    image = "mv";
                else
                    image = "do";

                // Manual open takes precedence over program open: a manually open valve always
                // gets "_o_h" or "_o_a_h" whatever the program state. Example: Type 4, manual open
                // and an alarm give "mv_o_a_h".
                if (!IsProgramOpen && !IsAlarm && !IsManualOpen)
                    image += "_c";
                else if (IsProgramOpen && !IsAlarm && !IsManualOpen)
                    image += "_o";

                else if (!IsProgramOpen && IsAlarm && !IsManualOpen)
                    image += "_c_a";
                else if (IsProgramOpen && IsAlarm && !IsManualOpen)
                    image += "_o_a";

                else if (!IsAlarm && IsManualOpen)
                    image += "_o_h";
                else if (IsAlarm && IsManualOpen)
                    image += "_o_a_h";

                if (global::SYTAREX.Application.FieldUnitBL.HasMajorIssue(FieldUnit))
                    image += "_p";

                return image;
            }
        }

        public ElreLioUtils.PhysicalConnectionStructure PhysicalConnection { get; set; }

        public string AccumulatorStr { get; private set; }

        public double WaterQuantity { get; private set; }
        public string VolumeUnitStr { get; private set; }

        /// <summary>
        /// Returns empty when there is no meter or when the meter's unit cannot be resolved.
        /// </summary>
        public async Task<string> GetVolumeUnitStr()
        {
            if (Meter == null)
                return string.Empty;

            var volUnit = await ElreLioUtils.GetUnit(Meter.VolumeUnit);
            if (volUnit == null)
                return string.Empty;

            return volUnit.Abbreviation;
        }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.DigitalOutput, Latitude, Longitude, IsManualOpen ? 1 : 0);
        }


        /// <summary>
        /// Queries the user's authority with the owner and field unit context once and caches it;
        /// User must be assigned before the first read.
        /// </summary>
        private int? Authority
        {
            get
            {
                if (authority != null)
                    return authority;

                authority = (int)User.GetUserAuthority(Role.Authorities.IODefAccess, filedUnitID, ownerId, ownerType,
                        IccEntityType.DigitalOutput, Id);
                return authority;
            }
        }

        /// <summary>
        /// True when the cached authority is Operate or higher; CanEdit uses the same cache with
        /// EditAll.
        /// </summary>
        public bool CanOperate
        {
            get
            {
                if (Authority != null)
                    return Authority >= (int)SYTAREX.Domain.Role.AccessType.Operate;

                return false;
            }
        }
        public bool CanEdit
        {
            get
            {
                if (Authority != null)
                    return Authority >= (int)SYTAREX.Domain.Role.AccessType.EditAll;

                return false;
            }
        }

        public UserModel User { get; set; }

        public DigitalOutputLookupData ValveLookup { get; set; }

        public string BaseClass { get { return "digitaloutput"; } }

        public bool CanSample { get { return CanOperate; } }
        /// <summary>
        /// Requires a user record: supervisors always may, and others need the per-user
        /// CanOpenValveForever flag.
        /// </summary>
        public bool CanOpenForever
        {
            get
            {
                if (User == null || User.User == null)
                    return false;

                if (User.User.Supervisor)
                    return true;

                return User.User.CanOpenValveForever;
            }
        }

        public string LastSample { get; private set; }

        public string LastUpdate { get; private set; }

        public string LastSampleStr { get; private set; }

        public string LastUpdateStr { get; private set; }

        public FieldUnit FieldUnit { get; internal set; }

        public int RemainingManualOpen { get; private set; }
        /// <summary>
        /// Empty unless the output is manually open with a positive remaining time;
        /// RemainingManualOpen is set only by the PrepareAllData overload that takes the server
        /// offset.
        /// </summary>
        public string FormattedRemainingOpenDelay
        {
            get
            {
                if (!IsManualOpen || RemainingManualOpen <= 0)
                    return string.Empty;

                return SYTAREX.Common.Utilities.GetFormattedTimeDuration(RemainingManualOpen);
            }
        }

        #endregion Public properties

        public bool CanSetLocation { get { return CanEdit; } }

        public bool IsDecoder { get; set; }
        public bool CanSutoDetectDecoderSolParams { get; set; }

        public string DiagLastUpdate { get; set; }
        public string Induction { get; set; }
        public string Resistance { get; set; }
        public string InrushVolts { get; set; }
        public string InrushTime { get; set; }
        public string HoldVolts { get; set; }
    }

    /// <summary>
    /// Carries the editable accumulation values posted back for one output: its id, the water
    /// quantity and the water time text.
    /// </summary>
    public class DigitalOutputSaveData
    {
        public int Id { get; set; }
        public double WaterQuantity { get; set; }
        public string WaterTimeStr { get; set; }
    }
}
