/*
 * Builds the display state of one fertilizer pump from either a FertPump entity or a
 * FertPumpLookupData row. The constructors decode the pump's Status bits into the open, alarm and
 * closed flags and the pause state, then derive StatusImage and StatusText from them.
 * PrepeareAllData then recomputes these with the meter, the valve and the user's permissions,
 * taking the open flags from the valve's status instead of the pump's. The derived values depend
 * on each other in a fixed order: IsClosed needs both open flags, StatusImage needs IsClosed,
 * IsAlarm and PauseStatus, and StatusText needs IsAlarm. One cached authority level serves both
 * the operate and edit checks.
 */
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Web;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
using static SYTAREX.Domain.Role;
using ElreLio.AppLogic;

namespace ElreLio.Models
{
    public class FertPumpModel : IEntity
    {
        /// <summary>
        /// Kept so that the meter, valve and fert farm models built later convert times with the
        /// same offset.
        /// </summary>
        private int utcOffset;

        public FertPumpModel()
        {
        }

        /// <summary>
        /// Each assignment needs the ones before it: GetIsClosed reads the two open flags,
        /// GetStatusImage reads IsClosed, IsAlarm and PauseStatus, and GetStatusText reads IsAlarm.
        /// Moving a line up can leave a flag at its default of false when it is read.
        /// </summary>
        public FertPumpModel(FertPump fertPump, FieldUnit fu, int utcOffset)
        {
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = fertPump.Name;
            Desc = fertPump.Description;
            Id = fertPump.Id;
            AccessId = fertPump.AccessId;
            LastSample = ElreLioUtils.GetSortedDatetime(fertPump.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(fertPump.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(fertPump.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(fertPump.LastUpdate, this.utcOffset);
            Longitude = fertPump.Longitude;
            Latitude = fertPump.Latitude;
            HasManualOpen = (fertPump.Status & (int)FertPump.FertPumpStatuses.ValveManualOpen) != 0;
            HasProgramOpen = (fertPump.Status & (int)FertPump.FertPumpStatuses.ValveProgramOpen) != 0;
            IsAlarm = GetIsAlarm(fertPump.Status);
            IsClosed = GetIsClosed();
            PauseStatus = (FertPumpBL.PauseStates)fertPump.PauseStatus;
            PauseUntil = fertPump.ResumeTime;
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fertPump.Status);
            SetPendings(fertPump.PendingRequest);
        }
        /// <summary>
        /// Mirrors the entity constructor. AccessId is fixed at 0, and PauseUntil is taken from the
        /// row's PauseUntil instead of ResumeTime.
        /// </summary>
        public FertPumpModel(FertPumpLookupData fertPump, FieldUnit fu, int utcOffset)
        {
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = fertPump.Name;
            Desc = fertPump.Description;
            Id = fertPump.Id;
            AccessId = 0;
            LastSample = ElreLioUtils.GetSortedDatetime(fertPump.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(fertPump.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(fertPump.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(fertPump.LastUpdate, this.utcOffset);
            Longitude = fertPump.Longitude;
            Latitude = fertPump.Latitude;
            HasManualOpen = (fertPump.Status & (int)FertPump.FertPumpStatuses.ValveManualOpen) != 0;
            HasProgramOpen = (fertPump.Status & (int)FertPump.FertPumpStatuses.ValveProgramOpen) != 0;
            IsAlarm = GetIsAlarm(fertPump.Status);
            IsClosed = GetIsClosed();
            PauseStatus = (FertPumpBL.PauseStates)fertPump.PauseStatus;
            PauseUntil = fertPump.PauseUntil;
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fertPump.Status);
            SetPendings(fertPump.PendingRequest);
        }

        /// <summary>
        /// FertUnit and FertFlowUnit are set only when a meter is given and must be assigned before
        /// GetMeterAccumulatorStr and GetFertFlowStr read them. IsCanOperate runs first, so its
        /// authority lookup is cached and IsCanEdit reuses it. User must be set beforehand unless
        /// fp is null. StatusImage and StatusText are rebuilt last, from the valve-based open
        /// flags.
        /// </summary>
        internal async Task PrepeareAllData(FertPump fp, MeterDI fpMeter, DOValve valve, FertFarm fertFarm)
        {
            MeterModel mModel = null;
            if (fpMeter != null)
            {
                mModel = new MeterModel(fpMeter, FieldUnit, utcOffset);
                await mModel.PrepareAllData(fp);
                FertUnit = fpMeter.VolumeUnit;
                FertFlowUnit = fpMeter.FlowUnit.GetValueOrDefault();
            }
            MeterEntity = await GetMeterEntity(fpMeter, fp);
            MeterAccumulatorStr = await GetMeterAccumulatorStr(fpMeter);
            IsAlarm = GetIsAlarm(fp.Status);
            FertFlowStr = await GetFertFlowStr(fp, mModel);
            HasManualOpen = GetHasManualOpen(valve);
            HasProgramOpen = GetHasProgramOpen(valve);
            IsClosed = GetIsClosed();
            CanOperate = IsCanOperate(fp);
            CanEdit = IsCanEdit(fp);
            CanClearAlarm = IsCanClearAlarm(fp);
            PauseStatus = (FertPumpBL.PauseStates)fp.PauseStatus;
            PauseUntil = fp.ResumeTime;
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fp.Status);
            await SetValve(valve);
            if (fertFarm != null)
                SetFertFarm(fertFarm);
        }

        /// <summary>
        /// For example, a paused pump with no resume time, or one with a year before 2010, shows
        /// only the pause text. A later resume time is converted to local time and appended as a
        /// short date and a short time. Any other pause state gives an empty string.
        /// </summary>
        public string PauseMessage
        {
            get
            {
                if (PauseStatus == FertPumpBL.PauseStates.Pause)
                {
                    DateTime pauseUntil;
                    pauseUntil = PauseUntil ?? DateTime.MinValue;
                    if (pauseUntil.Year < 2010)
                        return IccDictionary.FertPump_PauseFertilizing;
                    else
                    {
                        pauseUntil = Utilities.FromUTC(pauseUntil, utcOffset).Value;
                        return IccDictionary.FertPump_PauseFertilizing + " " + pauseUntil.ToShortDateString() + " " + pauseUntil.ToShortTimeString();
                    }
                }
                return string.Empty;
            }
        }
        public FertPumpBL.PauseStates PauseStatus
        {
            get;
            set;
        }
        public DateTime? PauseUntil
        {
            get;
            set;
        }
        /// <summary>
        /// The lookup-data version of the entity overload above: it follows the same order but
        /// never sets FertFarmEntity.
        /// </summary>
        internal async Task PrepeareAllData(FertPump fp, MeterLookupData fpMeter, DigitalOutputLookupData valve)
        {
            MeterModel mModel = null;
            if (fpMeter != null)
            {
                mModel = new MeterModel(fpMeter, FieldUnit, utcOffset);
                await mModel.PrepareAllData(fp);
                FertUnit = fpMeter.VolumeUnit;
                FertFlowUnit = fpMeter.FlowUnit;
            }
            MeterEntity = await GetMeterEntity(fpMeter, fp);
            MeterAccumulatorStr = await GetMeterAccumulatorStr(fpMeter);
            FertFlowStr = await GetFertFlowStr(fp, mModel);
            IsAlarm = GetIsAlarm(fp.Status);
            HasManualOpen = GetHasManualOpen(valve);
            HasProgramOpen = GetHasProgramOpen(valve);
            IsClosed = GetIsClosed();
            CanOperate = IsCanOperate(fp);
            CanEdit = IsCanEdit(fp);
            CanClearAlarm = IsCanClearAlarm(fp);
            PauseStatus = (FertPumpBL.PauseStates)fp.PauseStatus;
            PauseUntil = fp.ResumeTime;
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fp.Status);
            await SetValve(valve);
        }

        public int Id
        {
            get;
            set;
        }
        public int EntityType
        {
            get
            {
                return (int)IccEntityType.FertPump;
            }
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



        public string StatusImage
        {
            get;
            set;
        }

        public bool PendingClearAlarm
        {
            get;
            set;
        }

        /// <summary>
        /// Only the ClearFertPumpAlarm request bit is decoded; other pending bits are ignored.
        /// </summary>
        void SetPendings(int pending)
        {
            PendingClearAlarm = (pending & (int)FertPump.FertPumpPendingRequest.ClearFertPumpAlarm) != 0;
        }


        /// <summary>
        /// Built from "fp", then "_o" or "_c", then "_a" on alarm, "_w" for any pause state other
        /// than Run, and "_p" for a field-unit major issue. For example, an open pump in alarm and
        /// paused gives "fp_o_a_w".
        /// </summary>
        private string GetStatusImage()
        {
            bool IsOpened = !IsClosed;
            bool IsAlarm = this.IsAlarm;

            string str = "fp";
            if (IsOpened)
                str += "_o";
            else
                str += "_c";
            if (IsAlarm)
                str += "_a";

            if (PauseStatus != FertPumpBL.PauseStates.Run)
                str += "_w";

            if (SYTAREX.Application.FieldUnitBL.HasMajorIssue(FieldUnit))
                str += "_p";
            return str;

        }

        public bool IsAlarm
        {
            get;
            set;
        }
        /// <summary>
        /// Either the UncontrolPump bit or the UnopenPump bit marks an alarm. No other bits do.
        /// </summary>
        private bool GetIsAlarm(int status)
        {
            if ((status & (int)FertPump.FertPumpStatuses.UncontrolPump) > 0)
                return true;
            if ((status & (int)FertPump.FertPumpStatuses.UnopenPump) > 0)
                return true;
            return false;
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

        public string FailureStr
        {
            get
            {
                return AppLogic.ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }

        /// <summary>
        /// The alarm texts are tested only when the IsAlarm property is already true, so IsAlarm
        /// must be assigned before this runs. After them come hardware failure when any
        /// StatusAlarmBits bit is set, then in-use, otherwise an empty string.
        /// </summary>
        private string GetStatusText(int status)
        {
            if (IsAlarm)
            {
                if ((status & (int)FertPump.FertPumpStatuses.UncontrolPump) > 0)
                    return IccDictionary.FertPump_UncontrolPump;
                if ((status & (int)FertPump.FertPumpStatuses.UnopenPump) > 0)
                    return IccDictionary.FertPump_UnOpenPump;
            }
            if ((status & FertPump.StatusAlarmBits) != 0)
                return IccDictionary.HardwareFailure;
            if ((status & (int)FertPump.FertPumpStatuses.InUse) != 0)
                return IccDictionary.FertPump_PumpInUse;
            return string.Empty;
        }
        /// <summary>
        /// Unit id for fertilizer volume. It keeps its default of 0 unless PrepeareAllData receives
        /// a meter.
        /// </summary>
        public int FertUnit
        {
            get;
            set;
        }
        public int FertFlowUnit
        {
            get;
            set;
        }

        private async Task<string> GetFertUnitStr()
        {
            Unit u = await AppLogic.ElreLioUtils.GetUnit(FertUnit);
            if (u == null)
                return string.Empty;
            return u.Abbreviation;
        }
        public UserModel User
        {
            get;
            set;
        }

        public bool IsClosed
        {
            get;
            set;
        }

        private bool GetIsClosed()
        {
            if (!HasManualOpen && !HasProgramOpen)
                return true;
            return false;
        }
        public bool HasManualOpen
        {
            get;
            set;
        }
        /// <summary>
        /// Counts a manual open only while the program-open bit is clear, so the two flags from a
        /// DOValve are never both true. The lookup overload below does not apply this exclusion.
        /// </summary>
        private bool GetHasManualOpen(DOValve v)
        {
            if (v == null)
                return false;
            return !DigitalOutputBL.IsProgramOpen(v.StatusBits) && DigitalOutputBL.IsManualOpen(v.StatusBits);
        }
        private bool GetHasManualOpen(DigitalOutputLookupData v)
        {
            if (v == null)
                return false;
            return DigitalOutputBL.IsManualOpen(((ChannelBaseLookupData)v).Status);
        }
        public bool HasProgramOpen
        {
            get;
            set;
        }
        /// <summary>
        /// A null StatusBits is read as 0, meaning not open.
        /// </summary>
        private bool GetHasProgramOpen(DOValve v)
        {
            if (v == null)
                return false;
            return DigitalOutputBL.IsProgramOpen(v.StatusBits.GetValueOrDefault());
        }
        private bool GetHasProgramOpen(DigitalOutputLookupData v)
        {
            if (v == null)
                return false;
            return DigitalOutputBL.IsProgramOpen(((ChannelBaseLookupData)v).Status);
        }

        /// <summary>
        /// Shared cache for IsCanOperate and IsCanEdit. Whichever runs first stores the user's
        /// level, and the other compares against it without another lookup.
        /// </summary>
        private int? authority;
        public bool CanOperate
        {
            get;
            set;
        }
        /// <summary>
        /// Returns false for a null pump only when nothing is cached yet. Otherwise it asks User
        /// for the pump's authority in its field unit, which requires User to be set.
        /// </summary>
        private bool IsCanOperate(FertPump fp)
        {
            if (authority != null)
                return (int)authority >= (int)Role.AccessType.Operate;

            if (fp == null)
                return false;
            Role.AccessType at = User.GetUserAuthority(Role.Authorities.FertPumpDefAccess, fp.FieldUnitID, 0, IccEntityType.None, IccEntityType.FertPump, fp.Id);

            authority = (int)at;

            if (at >= Role.AccessType.Operate)
                return true;

            return false;
        }

        public bool CanEdit
        {
            get;
            set;
        }
        private bool IsCanEdit(FertPump fp)
        {
            if (authority != null)
                return (int)authority >= (int)Role.AccessType.EditAll;

            if (fp == null)
                return false;
            Role.AccessType at = User.GetUserAuthority(Role.Authorities.FertPumpDefAccess, fp.FieldUnitID, 0, IccEntityType.None, IccEntityType.FertPump, fp.Id);
            authority = (int)at;

            if (at >= Role.AccessType.EditAll)
                return true;

            return false;
        }


        public bool CanClearAlarm
        {
            get;
            set;
        }
        /// <summary>
        /// An authorization check of its own. It neither uses nor fills the cached authority.
        /// </summary>
        private bool IsCanClearAlarm(FertPump fp)
        {
            if (fp == null)
                return false;
            return User.IsUserAuthorizedClearAlarm(fp.FieldUnitID, 0, IccEntityType.None, IccEntityType.FertPump, fp.Id);
        }

        public ElementLinkModel ValveEntity
        {
            get;
            set;
        }
        /// <summary>
        /// ValveAccumulator comes from the valve's accumulated water time when there is one,
        /// otherwise 0.
        /// </summary>
        public async Task SetValve(DOValve v)
        {
            var vModel = new DigitalOutputModel(v, FieldUnit, utcOffset);
            await vModel.PrepareAllData(v);
            ValveEntity = vModel.GetEntityLink();
            if (v != null && v.ValveAccumulation != null)
            {
                ValveAccumulator = v.ValveAccumulation.WaterTime;
            }
            else
                ValveAccumulator = 0;
        }
        /// <summary>
        /// Lookup rows carry no accumulation, so ValveAccumulator is always reset to 0 here.
        /// </summary>
        public async Task SetValve(DigitalOutputLookupData v)
        {
            var vModel = new DigitalOutputModel(v, FieldUnit, utcOffset);
            await vModel.PrepareAllData(v);
            ValveEntity = vModel.GetEntityLink();
            ValveAccumulator = 0;
        }

        public ElementLinkModel MeterEntity
        {
            get;
            set;
        }
        /// <summary>
        /// A null meter gives an empty ElementLinkModel instead of null, so callers can bind to the
        /// result directly.
        /// </summary>
        public async Task<ElementLinkModel> GetMeterEntity(MeterDI m, FertPump fp)
        {
            if (m == null)
                return new ElementLinkModel();
            var mModel = new MeterModel(m, FieldUnit, utcOffset);
            mModel.User = User;
            await mModel.PrepareAllData(fp);
            return mModel.GetEntityLink();
        }
        public async Task<ElementLinkModel> GetMeterEntity(MeterLookupData m, FertPump fp)
        {
            if (m == null)
                return new ElementLinkModel();
            var mModel = new MeterModel(m, FieldUnit, utcOffset);
            mModel.User = User;
            await mModel.PrepareAllData(fp);
            return mModel.GetEntityLink();
        }
        public int ValveAccumulator
        {
            get;
            set;
        }
        public string GetValveAccumulatorStr
        {
            get
            {
                return Utilities.GetFormattedTimeDuration(ValveAccumulator);
            }
        }
        public string MeterAccumulatorStr
        {
            get;
            private set;
        }
        public string FertFlowStr
        {
            get;
            private set;
        }
        /// <summary>
        /// Empty when there is no meter or FertUnit does not resolve to a unit. Otherwise it
        /// converts the meter's cubic-meter accumulator into FertUnit and formats it with the
        /// meter's volume decimals and the unit abbreviation. That unit is looked up again inside
        /// GetFertUnitStr.
        /// </summary>
        public async Task<string> GetMeterAccumulatorStr(MeterDI meter)
        {
            Unit fu = await AppLogic.ElreLioUtils.GetUnit(FertUnit);
            if (meter == null || fu == null)
                return string.Empty;
            double accumulator = UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit(Unit.Units.CubicMeter), fu, meter.Accumulator);
            return Utilities.GetFormattedValue(accumulator, meter.VolumeDecimalPlaces, await GetFertUnitStr());
        }
        public async Task<string> GetMeterAccumulatorStr(MeterLookupData meter)
        {
            Unit fu = await AppLogic.ElreLioUtils.GetUnit(FertUnit);
            if (meter == null || fu == null)
                return string.Empty;
            double accumulator = UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit(Unit.Units.CubicMeter), fu, meter.Accumulator);
            return Utilities.GetFormattedValue(accumulator, meter.VolumeDecimalPlaces, await GetFertUnitStr());
        }
        /// <summary>
        /// Has a value only when a MeterModel exists, which happens only when a meter was given.
        /// fp.FertFlow is converted from liters per minute into FertFlowUnit and formatted with the
        /// meter model's flow decimals.
        /// </summary>
        public async Task<string> GetFertFlowStr(FertPump fp, MeterModel mModel)
        {
            if (mModel == null)
                return string.Empty;

            Unit fu = await ElreLioUtils.GetUnit(FertFlowUnit);
            if (fu == null)
                return string.Empty;
            return Utilities.GetFormattedValue(UnitBL.Convert(await AppLogic.ElreLioUtils.GetUnit(Unit.Units.LiterPerMinute), fu, fp.FertFlow), mModel.FlowDecimalPlaces, fu.Abbreviation);
        }

        public ElementLinkModel FertFarmEntity
        {
            get;
            set;
        }
        /// <summary>
        /// Called only by the entity overload of PrepeareAllData, and only when a farm is given.
        /// </summary>
        public void SetFertFarm(FertFarm ff)
        {
            var ffModel = new FertFarmModel(ff, utcOffset);
            FertFarmEntity = ffModel.GetEntityLink();
        }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.FertPump, Latitude, Longitude);
        }

        public string BaseClass => "fertpump";

        /// <summary>
        /// Sampling and location editing follow the operate and edit permissions, so they stay
        /// false until PrepeareAllData has run.
        /// </summary>
        public bool CanSample => CanOperate;

        public FieldUnit FieldUnit
        {
            get;
            internal set;
        }

        public bool CanSetLocation => CanEdit;
    }
}
