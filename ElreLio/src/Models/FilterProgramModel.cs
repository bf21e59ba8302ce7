/*
 * Builds a display model for one filter program, from either a full FilterProgram entity or a
 * lighter lookup record, and turns its dates and durations into text using the given UTC offset.
 * Labels and interval text depend on whether flushing is counted by Time or by Quantity. After
 * construction, a PrepareAllData overload links the meter, valves, main line and digital input,
 * then refreshes the remaining-interval fields. SetAuthorities fills the edit and operate flags
 * from User, which must already be set, and caches the looked-up authority. The Set methods parse
 * entered durations and record changed fields, which HtmlDirty reads back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ElreLio.AppLogic;
using SYTAREX.Domain;
using SYTAREX.Common;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using static SYTAREX.Domain.Role;
using System.Threading.Tasks;
using System.Linq;
using SYTAREX.Resources;

namespace ElreLio.Models
{
    public class FilterProgramModel : IValidatableObject, IEntity
    {
        /// <summary>
        /// Holds the names passed to MarkModified by the Set methods and by
        /// SetRemainingVolumeIntervalBetweenFlushing. HtmlDirty reads it, so the name a setter
        /// records must be the one the page asks about.
        /// </summary>
        private Dictionary<string, bool> ModifiedFields = new Dictionary<string, bool>();
        public int MaxWaterTime = 356400;
        /// <summary>
        /// Builds the model from a full entity. Besides the fields shared with the lookup
        /// constructor, it fills AccessId, all duration strings, DPConsecutiveFlushes and the
        /// between-flushes texts.
        /// </summary>
        public FilterProgramModel(FilterProgram filterProgram, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;
            Name = filterProgram.Name;
            // Must be assigned before the date conversions below, because they read the field and
            // not the parameter.
            this.utcOffset = utcOffset;
            Desc = filterProgram.Description;
            Id = filterProgram.Id;
            AccessId = filterProgram.AccessId;
            // LastSample comes from ElreLioUtils.GetSortedDatetime and is kept apart from the
            // formatted LastSampleStr built on the next line.
            LastSample = ElreLioUtils.GetSortedDatetime(filterProgram.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(filterProgram.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(filterProgram.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(filterProgram.LastUpdate, this.utcOffset);
            StatusText = SYTAREX.Application.FilterProgramBL.GetStatus(filterProgram.Status);
            Longitude = filterProgram.Longitude;
            Latitude = filterProgram.Latitude;
            RemainingIntervalBetweenFlushes = filterProgram.RemainingIntervalBetweenFlushes;
            RemainingDelayBeforeStartFlushingStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.RemainingDelayBeforeStartFlushing);
            RemainingDelayBetweenFilterValvesStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.RemainingDelayBetweenFilterValves);
            RemainingFlushingTimeStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.RemainingFlushingTime);
            if ((SYTAREX.Domain.FilterBasis)filterProgram.FilterBasis == SYTAREX.Domain.FilterBasis.Time)
            {
                // On the Time basis the stored interval is scaled by 60 before formatting. For
                // example, a stored 90 is formatted from 5400.
                RemainingIntervalBetweenFlushesStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.RemainingIntervalBetweenFlushes * 60);
            }
            else
            {
                // Left empty on the Quantity basis until FillRemainingVolume runs and replaces it
                // with the plain number.
                RemainingIntervalBetweenFlushesStr = "";
            }
            FilterBasis = filterProgram.FilterBasis;
            FilterBasisStr = GetFilterBasisStr(filterProgram.FilterBasis);
            DPConsecutiveFlushes = filterProgram.DPConsecutiveFlushes;
            BetweenFlushesStr = GetBetweenFlushesStr(filterProgram.IntervalBetweenFlushing, filterProgram.FilterBasis);
            BetweenFlushesHeaderStr = GetBetweenFlushesHeaderStr(filterProgram.IntervalBetweenFlushing, filterProgram.FilterBasis);
            FlushDurationStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.FlushDuration);
            DelayBeforeStartFlushingStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.DelayBeforeStartFlushing);
            DelayBetweenFilterValvesStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(filterProgram.DelayBetweenFilterValves);
            // GetStatusImage reads FieldUnit, which is why FieldUnit is assigned first.
            StatusImage = GetStatusImage(filterProgram.Status);
        }

        /// <summary>
        /// Builds the model from a lookup record. AccessId and RemainingIntervalBetweenFlushes are
        /// zero, and the duration strings, DPConsecutiveFlushes and the between-flushes texts keep
        /// their defaults (null or 0).
        /// </summary>
        public FilterProgramModel(FilterProgramLookupData filterProgram, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;
            Name = filterProgram.Name;
            this.utcOffset = utcOffset;
            Desc = filterProgram.Description;
            Id = filterProgram.Id;
            AccessId = 0;
            LastSample = ElreLioUtils.GetSortedDatetime(filterProgram.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(filterProgram.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(filterProgram.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(filterProgram.LastUpdate, this.utcOffset);
            RemainingIntervalBetweenFlushes = 0;
            StatusText = SYTAREX.Application.FilterProgramBL.GetStatus(filterProgram.Status);
            Longitude = filterProgram.Longitude;
            Latitude = filterProgram.Latitude;
            FilterBasis = FilterBasis = filterProgram.FilterBasis;
            FilterBasisStr = GetFilterBasisStr(filterProgram.FilterBasis);
            StatusImage = GetStatusImage(filterProgram.Status);
        }

        /// <summary>
        /// Fills the links for the entity-typed inputs. The meter model is fully prepared, but each
        /// valve is turned into a link without its own preparation. Any null input leaves its link
        /// unset, except ValvesEntity, which becomes an empty list. It ends by refreshing the
        /// remaining-interval fields.
        /// </summary>
        internal async Task PrepareAllData(MeterLookupData meter, DI dpInput, List<DOValve> valves, DOValve valveToClose, MainLine mainLine, List<DigitalOutputLookupData> mainLineValves)
        {
            if (meter != null)
            {
                FilterMeterModel = new MeterModel(meter, FieldUnit, utcOffset);
                await FilterMeterModel.PrepareAllData(false);
            }

            var valvesEntity = new List<ElementLinkModel>();
            if (valves != null)
            {
                foreach (DOValve dov in valves)
                {
                    DigitalOutputModel doM = new DigitalOutputModel(dov, FieldUnit, utcOffset);
                    valvesEntity.Add(doM.GetEntityLink());
                }                    
            }
            ValvesEntity = valvesEntity;
            if (valveToClose != null)
            {
                DigitalOutputModel dovm = new DigitalOutputModel(valveToClose, FieldUnit, utcOffset);
                ValveToClose = dovm.GetEntityLink();
            }
            if (mainLine != null)
            {
                MainLineModel mlModel = new MainLineModel(mainLine, FieldUnit, utcOffset);
                // The main line model receives this model's User before its link is built, so User
                // should be set before PrepareAllData is called.
                mlModel.User = User;
                MainLineEntity = mlModel.GetEntityLink();
            }
            if (dpInput != null)
            {
                DigitalInputModel dim = new DigitalInputModel(dpInput, FieldUnit, utcOffset);
                DPInputEntity = dim.GetEntityLink();
            }
            PrepareAllData();
        }

        /// <summary>
        /// Lookup-typed variant. Unlike the entity variant, it awaits PrepareAllData on each valve
        /// model in list order before taking its link, and it fills the remaining-interval fields
        /// once after the meter is prepared and again at the end.
        /// </summary>
        internal async Task PrepareAllData(MeterLookupData meter, DigitalInputLookupData dpInput, List<DigitalOutputLookupData> valves, DigitalOutputLookupData valveToClose, MainLine mainLine, List<DigitalOutputLookupData> mainLineValves)
        {
            if (meter != null)
            {
                FilterMeterModel = new MeterModel(meter, FieldUnit, utcOffset);
                await FilterMeterModel.PrepareAllData(false);
            }

            FillRemainingVolume();

            var valvesEntity = new List<ElementLinkModel>();
            if (valves != null)
            {
                foreach (DigitalOutputLookupData dov in valves)
                {
                    DigitalOutputModel vModel = new DigitalOutputModel(dov, FieldUnit, utcOffset);
                    await vModel.PrepareAllData(dov);
                    valvesEntity.Add(vModel.GetEntityLink());
                }
            }
            ValvesEntity = valvesEntity;
            if (valveToClose != null)
            {
                DigitalOutputModel dovm = new DigitalOutputModel(valveToClose, FieldUnit, utcOffset);
                ValveToClose = dovm.GetEntityLink();
            }
            if (mainLine != null)
            {
                MainLineModel mlModel = new MainLineModel(mainLine, FieldUnit, utcOffset);
                mlModel.User = User;
                MainLineEntity = mlModel.GetEntityLink();
            }
            if (dpInput != null)
            {
                DigitalInputModel dim = new DigitalInputModel(dpInput, FieldUnit, utcOffset);
                DPInputEntity = dim.GetEntityLink();
            }
            PrepareAllData();
        }

        /// <summary>
        /// Only refreshes the remaining-interval fields from RemainingIntervalBetweenFlushes and
        /// FilterBasis.
        /// </summary>
        internal void PrepareAllData()
        {
            FillRemainingVolume();
        }

        /// <summary>
        /// Copies the integer interval into RemainingVolumeIntervalBetweenFlushing without unit
        /// conversion, then rebuilds its text. A stored 250 becomes "250" on Quantity, while on
        /// Time it is formatted from 15000.
        /// </summary>
        private void FillRemainingVolume()
        {
            RemainingVolumeIntervalBetweenFlushing = RemainingIntervalBetweenFlushes;
            if ((SYTAREX.Domain.FilterBasis) this.FilterBasis == SYTAREX.Domain.FilterBasis.Time)
            {
                RemainingIntervalBetweenFlushesStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(RemainingIntervalBetweenFlushes * 60);
            }
            else
            {
                RemainingIntervalBetweenFlushesStr = RemainingIntervalBetweenFlushes.ToString();
            }
        }

        private void MarkModified(string fieldName)
        {
            ElreLioUtils.MarkModified(ModifiedFields, fieldName);
        }

        /// <summary>
        /// Delegates to ElreLioUtils with the fields recorded in ModifiedFields and the caller's
        /// validity flag.
        /// </summary>
        public string HtmlDirty(bool modelInvalid, string propertyName)
        {
            return ElreLioUtils.HtmlDirty(ModifiedFields, modelInvalid, propertyName);
        }

        public int Id { get; set; }
        public int EntityType { get { return (int) IccEntityType.FilterProgram; } }
        public string Name { get; set; }
        public string Desc { get; set; }
        public bool IsAlarm { get; set; }
        public int AccessId { get; set; }
        /// <summary>
        /// Only the constructors set this, so it reflects the record and offset given at
        /// construction.
        /// </summary>
        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        /// <summary>
        /// It doesn't set the date because it's complicated to parse it into string bc of culture. Also it allows us to debug the page better.
        /// </summary>
        public string LastSampleStr { get; private set; }
        /// <summary>
        /// It doesn't set the date because it's complicated to parse it into string bc of culture. Also it allows us to debug the page better.
        /// </summary>
        public string LastUpdateStr { get; private set; }
        public string StatusImage { get; private set; }

        /// <summary>
        /// Builds the status CSS class name from "flt". It adds "_o" when any of the Flushing, DP
        /// or ValveManualOpen bits is set, and "_c" otherwise. It then adds "_p" when the field
        /// unit has a major issue. For example, a flushing program on a unit with a major issue
        /// gives "flt_o_p".
        /// </summary>
        private string GetStatusImage(int status)
        {
            string className = "flt";
            if ((status & (int)FilterProgram.StatusBits.Flushing) > 0
                || (status & (int)FilterProgram.StatusBits.DP) > 0
                || (status & (int)FilterProgram.StatusBits.ValveManualOpen) > 0)
            {
                className += "_o";
            }
            else
            {
                className += "_c";
            }
            if (SYTAREX.Application.FieldUnitBL.HasMajorIssue(FieldUnit))
            {
                className += "_p";
            }
            return className;
        }
        /// <summary>
        /// GetCanEdit runs first and caches the authority, so GetCanOperate reuses that value
        /// without asking User again. If User is null nothing is cached and both flags end up
        /// false.
        /// </summary>
        internal void SetAuthorities(FilterProgram fp)
        {
            CanEdit = GetCanEdit(fp);
            CanOperate = GetCanOperate(fp);
        }

        public bool IsFlushing { get; set; }

        /// <summary>
        /// Reports true only when the Flushing status bit is set. A null program gives false.
        /// </summary>
        private bool GetIsFlushing(FilterProgram fp)
        {
            if (fp == null)
                return false;

            if ((fp.Status & (int)FilterProgram.StatusBits.Flushing) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputed on every read from the current FieldUnit's faults, starting from an empty
        /// string.
        /// </summary>
        public string FailureStr
        {
            get
            {
                string faultStr = string.Empty;
                faultStr = ElreLioUtils.AddFaults(faultStr, SYTAREX.Application.FieldUnitBL.GetFaults(FieldUnit));
                return faultStr;
            }
        }

        public string StatusText { get; set; }


        public double? Longitude { get; set; }
        public double? Latitude { get; set; }

        public string FilterBasisStr { get; set; }
        public int FilterBasis { get; set; }
        /// <summary>
        /// Maps the basis code to its resource text, giving an empty string for any code other than
        /// Quantity or Time.
        /// </summary>
        private string GetFilterBasisStr(int filterBasis)
        {
            if (filterBasis == (int)SYTAREX.Domain.FilterBasis.Quantity)
            {
                return SYTAREX.Resources.IccDictionary.Quantity;
            }
            else if (filterBasis == (int)SYTAREX.Domain.FilterBasis.Time)
            {
                return SYTAREX.Resources.SytarexDictionary.Time;
            }
            return string.Empty;
        }

        public int DPConsecutiveFlushes { get; set; }

        public string BetweenFlushesStr { get; set; }
        /// <summary>
        /// On Quantity the interval is shown as a plain number. On Time it is formatted after
        /// scaling by 60, so 30 is formatted from 1800. Any other basis gives an empty string.
        /// </summary>
        private string GetBetweenFlushesStr(int betweenFlushes, int filterBasis)
        {
            if (filterBasis == (int)SYTAREX.Domain.FilterBasis.Quantity)
            {
                return betweenFlushes.ToString();
            }
            else if (filterBasis == (int)SYTAREX.Domain.FilterBasis.Time)
            {
                return SYTAREX.Common.Utilities.GetFormattedTimeDuration(betweenFlushes * 60);
            }
            return string.Empty;
        }
        /// <summary>
        /// Picks the column header matching the text GetBetweenFlushesStr produces for the same
        /// basis, and an empty string for other bases.
        /// </summary>
        private string GetBetweenFlushesHeaderStr(int betweenFlushes, int filterBasis)
        {
            if (filterBasis == (int)SYTAREX.Domain.FilterBasis.Quantity)
            {
                return IccDictionary.FilterProgramDef_IntervalBetweenFlushesVolume;
            }
            else if (filterBasis == (int)SYTAREX.Domain.FilterBasis.Time)
            {
                return IccDictionary.FilterProgramDef_IntervalBetweenFlushing;
            }
            return string.Empty;
        }
        public string BetweenFlushesHeaderStr { get; set; }
        public string FlushDurationStr { get; set; }
        public string DelayBeforeStartFlushingStr { get; set; }
        public string DelayBetweenFilterValvesStr { get; set; }

        public ElementLinkModel MainLineEntity { get; set; }
        public ElementLinkModel DPInputEntity { get; set; }
        public List<ElementLinkModel> ValvesEntity { get; set; }
        public ElementLinkModel ValveToClose { get; set; }

        public UserModel User { get; set; }

        /// <summary>
        /// The program counts as closed unless either valve-id list holds at least one entry. A
        /// null list counts as empty.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                if (ManualOpenValvesId != null && ManualOpenValvesId.Count > 0)
                    return false;
                if (ProgramOpenValvesId != null && ProgramOpenValvesId.Count > 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Null until the first successful authority lookup. After that, both permission getters
        /// answer from this value whatever program is passed.
        /// </summary>
        int? authority { get; set; }

        public int PulseUnit { get; private set; }
        public int RemainingIntervalBetweenFlushes { get; set; }

        public MeterModel FilterMeterModel { get; private set; }
        public bool CanOperate { get; set; }
        /// <summary>
        /// Grants operation when the authority is at least Operate. It looks up the user's filter
        /// access for this program's field unit and id, and stores the result for later calls.
        /// </summary>
        private bool GetCanOperate(FilterProgram fp)
        {
            if (authority.HasValue)
                return authority >= (int)AccessType.Operate;
            if (fp == null)
                return false;
            if (User == null)
                return false;
            var acc = User.GetUserAuthority(Role.Authorities.FilterDefAccess, fp.FieldUnitID, 0, IccEntityType.None, IccEntityType.FilterProgram, fp.Id);
            authority = (int)acc;
            if (acc >= AccessType.Operate)
            {
                return true;
            }
            return false;
        }

        public bool CanEdit { get; set; }
        /// <summary>
        /// Same lookup and caching as GetCanOperate, but it needs at least EditAll. Because the
        /// cached value is shared, whichever getter runs first decides the authority for both.
        /// </summary>
        private bool GetCanEdit(FilterProgram fp)
        {
            if (authority.HasValue)
                return authority >= (int)AccessType.EditAll;
            if (fp == null)
                return false;
            if (User == null)
                return false;
            var acc = User.GetUserAuthority(Role.Authorities.FilterDefAccess, fp.FieldUnitID, 0, IccEntityType.None, IccEntityType.FilterProgram, fp.Id);
            authority = (int)acc;
            if (acc >= AccessType.EditAll)
            {
                return true;
            }
            return false;
        }

        public string RemainingDelayBeforeStartFlushingStr { get; set; }
        /// <summary>
        /// Parses the entered text and stores it reformatted. If parsing fails, the previous text
        /// stays, but the field is still marked modified.
        /// </summary>
        public void SetRemainingDelayBeforeStartFlushingStr(string value)
        {
            int? spanMsValue = SYTAREX.Common.Utilities.ParseDuration(value);
            if (spanMsValue != null)
            {
                RemainingDelayBeforeStartFlushingStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(spanMsValue.Value);
            }
            // Marking happens whether or not parsing succeeded, so HtmlDirty flags the field
            // either way.
            MarkModified("RemainingDelayBeforeStartFlushingStr");
        }

        public string RemainingDelayBetweenFilterValvesStr { get; set; }
        public void SetRemainingDelayBetweenFilterValvesStr(string value)
        {
            int? spanMsValue = SYTAREX.Common.Utilities.ParseDuration(value);
            if (spanMsValue != null)
            {
                RemainingDelayBetweenFilterValvesStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(spanMsValue.Value);
            }
            MarkModified("RemainingDelayBetweenFilterValvesStr");
        }

        public string RemainingFlushingTimeStr { get; set; }
        /// <summary>
        /// Same parse, reformat and mark sequence as the other duration setters, applied to the
        /// remaining flushing time.
        /// </summary>
        public void SetGetRemainingFlushingTimeStr(string value)
        {
            int? spanMsValue = SYTAREX.Common.Utilities.ParseDuration(value);
            if (spanMsValue != null)
            {
                RemainingFlushingTimeStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(spanMsValue.Value);
            }
            MarkModified("RemainingFlushingTimeStr");
        }

        public string RemainingIntervalBetweenFlushesStr { get; set; }
        public void SetRemainingTimeIntervalBetweenFlushingStr(string value)
        {
            int? spanMsValue = SYTAREX.Common.Utilities.ParseDuration(value);
            if (spanMsValue != null)
            {
                RemainingIntervalBetweenFlushesStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(spanMsValue.Value);
            }
            // The recorded name is the one Validate reports for this interval, not this property's
            // own name.
            MarkModified("RemainingTimeIntervalBetweenFlushingStr");
        }
        public List<int> ManualOpenValvesId { get; set; }
        /// <summary>
        /// Collects the ids of manually open valves in fpValves. It returns the first id in
        /// fp.FilterProgramValves order that is among them, and 0 when none matches or fp is null.
        /// </summary>
        private int GetManualOpenValvesId(FilterProgram fp, List<DigitalOutputLookupData> fpValves)
        {
            if (fp == null)
                return 0;

            //Get the list of valves that fulfill the condition
            var fpManualValves = fpValves
                .Where(v => DigitalOutputBL.IsManualOpen(v.Status))
                .Select(v => v.Id)
                .ToList();

            //Check if one of them belongs to the current filter program 
            foreach (var fpValve in fp.FilterProgramValves)
            {
                if (fpManualValves.Contains(fpValve.Id))
                {
                    return fpValve.Id;
                }
            }
            return 0;
        }

        public List<int> ProgramOpenValvesId { get; set; }
        /// <summary>
        /// Same search as GetManualOpenValvesId, but matching valves whose status is program-open.
        /// </summary>
        private int GetProgramOpenValvesId(FilterProgram fp, List<DigitalOutputLookupData> fpValves)
        {
            if (fp == null)
                return 0;
            
            //Get the list of valves that fulfill the condition
            var fpProgramValves = fpValves
                .Where(v => DigitalOutputBL.IsProgramOpen(v.Status))
                .Select(v => v.Id)
                .ToList();

            //Check if one of them belongs to the current filter program 
            foreach(var fpValve in fp.FilterProgramValves)
            {
                if (fpProgramValves.Contains(fpValve.Id))
                {
                    return fpValve.Id;
                }
            }
            return 0;
        }

        public List<int> CurrentFlushingValvesId { get; set; }
        /// <summary>
        /// Same search, matching any valve whose status counts as open, and returning 0 when none
        /// of the program's valves is open.
        /// </summary>
        private int GetCurrentFlushingValvesId(FilterProgram fp, List<DigitalOutputLookupData> fpValves)
        {
            if (fp == null)
                return 0;


            //Get the list of valves that fulfill the condition
            var fpOpenValves = fpValves
                .Where(v => DigitalOutputBL.IsOpen(v.Status))
                .Select(v => v.Id)
                .ToList();

            //Check if one of them belongs to the current filter program 
            foreach (var fpValve in fp.FilterProgramValves)
            {
                if (fpOpenValves.Contains(fpValve.Id))
                {
                    return fpValve.Id;
                }
            }
            return 0;
        }

        /// <summary>
        /// The input step for volume fields comes from the meter's volume decimal places. Without a
        /// meter it is an empty string.
        /// </summary>
        public string VolumeSteps
        {
            get
            {
                if (FilterMeterModel != null)
                {
                    return ElreLioUtils.GetStep(FilterMeterModel.VolumeDecimalPlaces);
                }
                return string.Empty;
            }
        }

        public double RemainingVolumeIntervalBetweenFlushing { get; private set; }
        /// <summary>
        /// Converts the stored interval from the meter's pulse unit into its volume unit, treating
        /// a null pulse unit as 0. Without a meter it returns 0.
        /// </summary>
        public async Task<double> GetRemainingVolumeIntervalBetweenFlushing()
        {
            if (FilterMeterModel != null)
            {
                return SYTAREX.Application.UnitBL.Convert(await ElreLioUtils.GetUnit(FilterMeterModel.PulseUnit ?? 0),
                                                await ElreLioUtils.GetUnit(FilterMeterModel.VolumeUnit),
                                                this.RemainingIntervalBetweenFlushes);
            }
            return 0;
        }
        /// <summary>
        /// Converts an entered volume back into pulse units and truncates it by the int cast, so
        /// 12.7 pulses stores 12. It then marks the field and refreshes the derived values. Without
        /// a meter, only the double property is reset to 0, and nothing is converted or marked.
        /// </summary>
        public async Task SetRemainingVolumeIntervalBetweenFlushing(double value)
        {
            if (FilterMeterModel != null)
            {
            RemainingIntervalBetweenFlushes = (int) SYTAREX.Application.UnitBL.Convert(await ElreLioUtils.GetUnit(FilterMeterModel.VolumeUnit), await ElreLioUtils.GetUnit(FilterMeterModel.PulseUnit ?? 0), value);
            MarkModified("RemainingVolumeIntervalBetweenFlushing");
                FillRemainingVolume();
            }
            else
            {
                RemainingVolumeIntervalBetweenFlushing = 0;
            }
        }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            return null;
        }

        /// <summary>
        /// Checks the given entity's values, not this model's, and yields results lazily, each tied
        /// to the model member the page shows. Both delays must lie between 0 and Int16.MaxValue
        /// (32767), and the flushing time between 0 and 1966020.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext, FilterProgram fp)
        {
            if (fp.RemainingDelayBeforeStartFlushing > Int16.MaxValue || fp.RemainingDelayBeforeStartFlushing < 0)
            {
                yield return new ValidationResult(
                   string.Format(SYTAREX.Resources.IccDictionary.Messages_ErrorRange, SYTAREX.Common.Utilities.GetFormattedTimeDuration(0), SYTAREX.Common.Utilities.GetFormattedTimeDuration(Int16.MaxValue)),
                   new[] { "RemainingDelayBeforeStartFlushingStr" });
            }
            if (fp.RemainingDelayBetweenFilterValves > Int16.MaxValue || fp.RemainingDelayBetweenFilterValves < 0)
            {
                yield return new ValidationResult(
                    string.Format(SYTAREX.Resources.IccDictionary.Messages_ErrorRange, SYTAREX.Common.Utilities.GetFormattedTimeDuration(0), SYTAREX.Common.Utilities.GetFormattedTimeDuration(Int16.MaxValue)),
                   new[] { "RemainingDelayBetweenFilterValvesStr" });
            }
            if (fp.RemainingFlushingTime > 1966020 || fp.RemainingFlushingTime < 0)
            {
                yield return new ValidationResult(
                    string.Format(SYTAREX.Resources.IccDictionary.Messages_ErrorRange, SYTAREX.Common.Utilities.GetFormattedTimeDuration(0), SYTAREX.Common.Utilities.GetFormattedTimeDuration(1966020)),
                   new[] { "RemainingFlushingTimeStr" });
            } 
            // Any basis other than Quantity, including Time, is checked against 0 to 32767 and
            // reported as a duration. Quantity allows 0 to 65535 and reports plain numbers.
            if (fp.FilterBasis != (int)SYTAREX.Domain.FilterBasis.Quantity)
            {
                if (fp.RemainingIntervalBetweenFlushes > Int16.MaxValue || fp.RemainingIntervalBetweenFlushes < 0)
                {
                    yield return new ValidationResult(
                        string.Format(SYTAREX.Resources.IccDictionary.Messages_ErrorRange, SYTAREX.Common.Utilities.GetFormattedTimeDuration(0), SYTAREX.Common.Utilities.GetFormattedTimeDuration(Int16.MaxValue)),
                        new[] { "RemainingTimeIntervalBetweenFlushingStr" });
                }
            }
            else
            {
                if (fp.RemainingIntervalBetweenFlushes > UInt16.MaxValue || fp.RemainingIntervalBetweenFlushes < 0)
                {
                    yield return new ValidationResult(
                        string.Format(SYTAREX.Resources.IccDictionary.Messages_ErrorRange, SYTAREX.Common.Utilities.GetFormattedValue(0,0), SYTAREX.Common.Utilities.GetFormattedValue(UInt16.MaxValue, 0)),
                        new[] { "RemainingVolumeIntervalBetweenFlushing" });
                }
           }
        }

        public ElementLinkModel GetEntityLink()
        {
            // Packs the identity, status text, status image and position into a link typed as a
            // filter program.
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.FilterProgram, Latitude, Longitude);
        }

        public string BaseClass
        {
            get { return "filterprogram"; }
        }

        /// <summary>
        /// Mirrors CanOperate, so it stays false until SetAuthorities has run with a User.
        /// </summary>
        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

        #region IEntity Members


        /// <summary>
        /// Assigned first by both constructors and read by GetStatusImage, FailureStr and the child
        /// models built in PrepareAllData.
        /// </summary>
        public FieldUnit FieldUnit
        {
            get;
            internal set;
        }

        /// <summary>
        /// Set by the constructors and passed to every child model, so all their dates use the same
        /// offset.
        /// </summary>
        private int utcOffset;

        #endregion

        /// <summary>
        /// Mirrors CanEdit, so it follows the same SetAuthorities and User requirements.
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
