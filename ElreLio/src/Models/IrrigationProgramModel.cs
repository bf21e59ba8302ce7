/*
 * Builds a view model of one irrigation program for display and editing, from either a full
 * IrrigationProgram entity or a lighter IrrProgViewLookupData row. A constructor copies identity,
 * timing strings, project units and week flags. A later PrepareAllData call with the same kind of
 * source fills the day grids, meter and valve links, status flags, converted water quantities,
 * fert links and permissions. It then recomputes StatusText and StatusImage from those flags.
 * StatusCode, GroupStatusText and the formatted-preview methods read what PrepareAllData leaves
 * behind, so they give full results only after it has run. Validate checks edited values against
 * the meter's pulse-unit range or a time range, and the GetIP methods pass quantities back through
 * UnitBL.Convert with the unit order reversed.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static SYTAREX.Application.IrrigationProgramBL;
using static SYTAREX.Domain.IrrigationProgram;
using static SYTAREX.Domain.Role;

namespace ElreLio.Models
{
    /// <summary>
    /// Implements IValidatableObject, but the parameterless Validate throws, so callers must use
    /// the overload that takes the program entity and the meter. State is filled in two steps, a
    /// constructor and then PrepareAllData, and many properties keep their defaults until the
    /// second step.
    /// </summary>
    public class IrrigationProgramModel : IValidatableObject, IEntity
    {
        #region defines

        /// <summary>
        /// Starts at 14400 and is overwritten once by GetWaterTimeStr during construction: 14399
        /// when the program's actual water value is below 14400, otherwise 356400. It keeps 14400
        /// for quantity-based programs and for a null source.
        /// </summary>
        public int MaxWaterTime = 14400;

        /// <summary>
        /// Volume unit of the meter, set only in the entity PrepareAllData when a meter is given,
        /// and null otherwise. Every Get...Quantity and GetIP... conversion reads it, as does
        /// GetWaterUnitStr, so those calls must come after it is set. GetWaterUnitStr returns empty
        /// text and GetWaterInLiters returns NaN while it is null.
        /// </summary>
        public Unit waterUnit;
        /// <summary>
        /// Offset handed to date formatting in the constructor and to every child model built in
        /// PrepareAllData and SetIntFlags.
        /// </summary>
        private int utcOffset;

        #endregion

        #region constructors
        /// <summary>
        /// Constructor to create IrrigationProgramModel from IrrigationProgram
        /// </summary>
        public IrrigationProgramModel(IrrigationProgram ip, Project project, FieldUnit fu, int utcOffset)
        {
            // With no source entity only Id 0 and an empty Name are set. FieldUnit stays unset, so
            // members that read FieldUnit.SupportIrriv, such as StatusCode and GetStatusText, need
            // FieldUnit assigned before they are used on such an instance.
            if (ip == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }

            FieldUnit = fu;
            this.utcOffset = utcOffset;

            Name = ip.Name;
            Desc = ip.Description;
            Id = ip.Id;
            AccessId = ip.AccessId;

            // Each date is kept twice, once through GetSortedDatetime and once through
            // GetFormattedDateTime, both shifted by the same utcOffset.
            LastSample = ElreLioUtils.GetSortedDatetime(ip.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(ip.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(ip.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(ip.LastUpdate, this.utcOffset);
            LastStartTimeStr = Utilities.GetFormattedDateTime(ip.LastStartTime, this.utcOffset);
            LastFinishTimeStr = Utilities.GetFormattedDateTime(ip.LastFinishTime, this.utcOffset);
            // Must be set before GetStatusText on the next line, because its default branch
            // reports Finished when the field unit's SupportIrriv is 2 or higher and this count is
            // 0.
            ProgramRemainingCycles = ip.RemainingCycles;
            // At this point IsFinished, IsInProgram and the other group flags are still false, so
            // the group part of the text, taken from GroupStatusText, comes out empty.
            // PrepareAllData sets the flags and computes StatusText again.
            StatusText = GetStatusText(ip);
            Longitude = null;
            Latitude = null;
            PostFertPerPump = ip.PostFertPerPump;
            // CanSuspend is true only when the program has a group that is not yet suspended. With
            // a group, IsGroupSuspended on the next line is its inverse. Without a group both are
            // false.
            CanSuspend = GetCanSuspend(ip);
            IsGroupSuspended = GetIsGroupSuspended(ip);
            IrrigationBase = GetIrrigationBase(ip);
            // These duration strings are filled only for programs not based on quantity. For
            // quantity programs they are empty, and PrepareAllData fills the matching Quantity
            // properties instead.
            RemainWaterTimeStr = GetRemainWaterTimeStr(ip);
            // Besides formatting, GetWaterTimeStr rewrites MaxWaterTime as a side effect.
            WaterTimeStr = GetWaterTimeStr(ip);
            WaterDebtTimeStr = GetWaterDebtTimeStr(ip);
            BaseWaterTimeStr = GetBaseWaterTimeStr(ip);
            PostFertWaterTimeStr = GetPostFertWaterTimeStr(ip);
            ActualWaterTimeStr = GetActualWaterTimeStr(ip);
            NextStartTimeStr24 = GetNextStartTimeStr24(ip);
            CanDeactivate = GetCanDeactivate(ip);
            IsActive = GetIsActive(ip);
            // Main-line stop is not known here. PrepareAllData sets it from the main line model
            // when one is given.
            IsMainLineStop = false;
            ControlType = (IrrigationProgramBL.ControlTypes)ip.ControlType;
            // With a group, the index uses the group's AccessId and the program's IndexInGroup
            // through the dictionary format. Without a group only the bare IndexInGroup number is
            // shown and GroupId is 0.
            if (ip.IrrigationGroup != null)
            {
                GroupId = ip.IrrigationGroupId;
                GroupName = ip.IrrigationGroup.Name;
                GroupProgramIndex = string.Format(SytarexDictionary.IrrigationProgramDef_GroupProgramIndexFormat, ip.IrrigationGroup.AccessId, ip.IndexInGroup);
            }
            else
            {
                GroupId = 0;
                GroupName = string.Empty;
                GroupProgramIndex = ip.IndexInGroup.ToString();
            }

            HighFlowPercent = ip.HighFlowPercent;
            LowFlowPercent = ip.LowFlowPercent;
            OneWeekIrrigation = false;
            // Without a project the flow and area units stay 0, which makes GetGroundAreaStr and
            // the no-meter branch of GetExpectedFlowStr return empty text. Both week flags also
            // stay false.
            if (project != null)
            {
                DefaultFlowDecimalPlaces = project.WaterFlowDecimalPlaces;
                DefaultFlowUnit = project.WaterFlowUnit;
                OneWeekIrrigation = project.OneWeekIrrigation;
                GroundAreaUnit = project.GroundAreaUnit;
                GroundAreaDecimalPlaces = project.GroundAreaDecimalPlaces;

                ProjectBL projectBL = new ProjectBL(project);
                // Any week number other than 1 is treated as week 2, so exactly one of IsWeek1 and
                // IsWeek2 is true whenever a project is given.
                if (projectBL.GetWeekNumber() == 1)
                {
                    IsWeek1 = true;
                    IsWeek2 = false;
                }
                else
                {
                    IsWeek1 = false;
                    IsWeek2 = true;
                }
            }

            // Pending request bits of the program and its group are merged with bitwise OR; for
            // example program 0b0001 and group 0b0100 give 0b0101. The flags are set only when the
            // program has a group. Without one, every Pending flag and HasPending stay false.
            int pendings = ip.PendingRequest;
            if (ip.IrrigationGroup != null)
            {
                pendings |= ip.IrrigationGroup.PendingRequest;
                SetPendings(pendings);
            }

            // StatusCode here sees only IsActive and IsGroupSuspended, because the watering, alarm
            // and wait flags are still false. The image is therefore provisional until
            // PrepareAllData assigns it again.
            StatusImage = StatusCode;
        }

        /// <summary>
        /// Constructor to create IrrigationProgramModel from IrrProgViewLookupData
        /// </summary>
        public IrrigationProgramModel(IrrProgViewLookupData ip, Project project, FieldUnit fu, int utcOffset)
        {
            // Same empty fallback as the entity constructor: only Id and Name are set.
            if (ip == null)
            {
                Id = 0;
                Name = string.Empty;
                return;
            }

            FieldUnit = fu;
            this.utcOffset = utcOffset;

            Name = ip.Name;
            Desc = ip.Description;
            Id = ip.Id;
            // The lookup row carries no access id, dates, control type or flow percentages. These
            // are left as zero or empty, and CanSuspend and CanDeactivate are set false below.
            AccessId = 0;

            LastSample = string.Empty;
            LastSampleStr = string.Empty;
            LastUpdate = string.Empty;
            LastUpdateStr = string.Empty;
            ProgramRemainingCycles = ip.RemainingCycles;
            // Uses the raw status codes carried on the row. ProgramRemainingCycles was set just
            // above, and GetStatusText reads it in its default branch.
            StatusText = GetStatusText(ip.ProgramStatus, ip.GroupStatus);
            Longitude = null;
            Latitude = null;
            CanSuspend = false;
            IsGroupSuspended = ip.GroupSuspend;
            IrrigationBase = ip.IrrigationBasis;
            // The row's RemainingWater is formatted as a duration only when the basis is not
            // quantity; otherwise the string is empty.
            RemainWaterTimeStr = GetRemainWaterTimeStr((int)ip.IrrigationBasis, ip.RemainingWater);
            WaterTimeStr = GetWaterTimeStr(ip);
            WaterDebtTimeStr = GetWaterDebtTimeStr(ip);
            BaseWaterTimeStr = string.Empty;
            PostFertWaterTimeStr = string.Empty;
            // The actual time reuses the row's irrigation quantity, so ActualWaterTimeStr equals
            // WaterTimeStr on this path.
            ActualWaterTimeStr = GetWaterTimeStr(ip);
            NextStartTimeStr24 = string.Empty;
            CanDeactivate = false;
            IsActive = ip.Active;
            IsMainLineStop = false;
            ControlType = 0;
            GroupId = ip.GroupId;
            GroupName = ip.GroupName;
            // Unlike the entity constructor, the dictionary format is always used here, because
            // the row carries the group access id directly.
            GroupProgramIndex = string.Format(SytarexDictionary.IrrigationProgramDef_GroupProgramIndexFormat, ip.GroupAccessId, ip.IndexInGroup);

            HighFlowPercent = 0;
            LowFlowPercent = 0;
            OneWeekIrrigation = false;
            if (project != null)
            {
                DefaultFlowDecimalPlaces = project.WaterFlowDecimalPlaces;
                DefaultFlowUnit = project.WaterFlowUnit;
                OneWeekIrrigation = project.OneWeekIrrigation;
                GroundAreaUnit = project.GroundAreaUnit;
                GroundAreaDecimalPlaces = project.GroundAreaDecimalPlaces;

                ProjectBL projectBL = new ProjectBL(project);
                if (projectBL.GetWeekNumber() == 1)
                {
                    IsWeek1 = true;
                    IsWeek2 = false;
                }
                else
                {
                    IsWeek1 = false;
                    IsWeek2 = true;
                }
            }

            // Provisional like the entity path: only IsActive and IsGroupSuspended influence the
            // code until PrepareAllData sets the status flags.
            StatusImage = StatusCode;
        }
        #endregion

        #region Common properties

        /// <summary>
        /// Fills all 14 slots of daysNames with day names from the current culture, starting at its
        /// first day of week, and repeats the same seven names for the second week. For a
        /// Monday-first culture, i = 0 gives x = 1 (Monday) and i = 6 gives x = (1 + 6) % 7 = 0
        /// (Sunday).
        /// </summary>
        private void fillDaysNames()
        {
            var dayNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

            for (int i = 0; i < 7; ++i)
            {
                int x = ((int)firstDayOfWeek + i) % 7;
                daysNames[i] = dayNames[x];
                daysNames[i + 7] = dayNames[x];
            }
        }

        /// <summary>
        /// Translates the group's IrrigationDays bit mask into daySet, a 14-slot grid in the
        /// culture's day order. Bits 0 to 6 are read as the first week starting Sunday and bits 7
        /// to 13 as the second week. With a null group, daySet keeps its previous values, which are
        /// all false on a new instance.
        /// </summary>
        private void fillDaysSet(IrrigationGroup group)
        {
            if (group == null)
                return;
            DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var dayInterval = group.IrrigationDays;

            //Fill natural days
            for (int i = 0; i < 7; ++i)
            {
                // Slot i maps to bit (i + firstDayOfWeek) % 7; with a Sunday-first culture slot i
                // is simply bit i.
                int x = (i + (int)firstDayOfWeek) % 7;

                // For a Monday-first culture the last slot, Sunday, is the Sunday after Saturday,
                // so it reads bit 7 from the mask's second week instead of bit 0. Trace: i = 5
                // gives x = 6 (Saturday), and i = 6 gives x = 0, which is replaced by 7. Other
                // first days of week get no such adjustment.
                if (firstDayOfWeek != DayOfWeek.Sunday)
                {
                    if (firstDayOfWeek == DayOfWeek.Monday)
                    {
                        if (i == 6)
                        {
                            x = 7;
                        }
                    }
                }

                // A set bit marks the day as an irrigation day; for example, mask 0b10 with a
                // Sunday-first culture sets only slot 1.
                if ((dayInterval & (1 << x)) != 0)
                {
                    daySet[i] = true;
                }
                else
                {
                    daySet[i] = false;
                }
            }
            //Fill inverse days, inverse means that for odd weeks
            for (int i = 0; i < 7; ++i)
            {
                // Second row: the same mapping shifted by 7, so with Monday first the slots read
                // bits 8 to 13 for Monday to Saturday.
                int x = 7 + (i + (int)firstDayOfWeek) % 7;
                if (firstDayOfWeek != DayOfWeek.Sunday)
                {
                    // Here the closing Sunday wraps to bit 0, the first week's Sunday, mirroring
                    // the choice of bit 7 in the first row.
                    if (firstDayOfWeek == DayOfWeek.Monday)
                    {
                        if (i == 6)
                        {
                            x = 0;
                        }
                    }
                }
                if ((dayInterval & (1 << x)) != 0)
                {
                    daySet[i + 7] = true;
                }
                else
                {
                    daySet[i + 7] = false;
                }
            }
        }

        /// <summary>
        /// True only when PrepareAllData has linked a meter with a positive id. Before that call
        /// MeterElement is null and this is false.
        /// </summary>
        public bool CanIrrigateByVolume
        {
            get
            {
                return (MeterElement != null && MeterElement.Id > 0);
            }
        }

        /// <summary>
        /// Indexes 0 to 6 are the first week row and 7 to 13 the second, in the culture's day
        /// order. Any index outside 0 to 13 throws IndexOutOfRangeException. All entries are false
        /// until PrepareAllData runs with an entity that has a group.
        /// </summary>
        public bool IsDaySet(int index)
        {
            return daySet[index];
        }

        /// <summary>
        /// Same 0 to 13 indexing as IsDaySet; entries are null until PrepareAllData fills them.
        /// </summary>
        public string GetDayName(int index)
        {
            return daysNames[index];
        }

        /// <summary>
        /// Taken from the project and false when no project is given.
        /// </summary>
        public bool OneWeekIrrigation { get; set; }
        public bool IsWeek1 { get; set; }
        public bool IsWeek2 { get; set; }

        /// <summary>
        /// Per-instance record of the fields marked as changed, which HtmlDirty consults when
        /// rendering. It starts empty for every model.
        /// </summary>
        private Dictionary<string, bool> ModifiedFields = new Dictionary<string, bool>();
        private void MarkModified(string fieldName)
        {
            ElreLioUtils.MarkModified(ModifiedFields, fieldName);
        }

        public string HtmlDirty(bool modelInvalid, string propertyName)
        {
            return ElreLioUtils.HtmlDirty(ModifiedFields, modelInvalid, propertyName);
        }

        public int Id { get; set; }

        /// <summary>
        /// A fixed entity type, so this model is recognized as an irrigation program through
        /// IEntity.
        /// </summary>
        public int EntityType { get { return (int)IccEntityType.IrrigationProgram; } }

        public string Name { get; set; }
        public string Desc { get; set; }

        public string StatusImage { get; set; }

        public int DefaultFlowUnit { get; set; }
        public int DefaultFlowDecimalPlaces { get; set; }

        /// <summary>
        /// Returns StatusCode, so the image key is recomputed from the current flags on every call.
        /// </summary>
        private string GetStatusImage()
        {
            return StatusCode;
        }

        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        public string LastStartTimeStr { get; private set; }
        public string LastFinishTimeStr { get; private set; }

        public int GroupId { get; set; }
        public string GroupName { get; set; }
        public bool Selected { get; set; }

        public bool IsAlarm { get; set; }

        public bool HasFertAlarm { get; private set; }

        public bool IsFinished { get; set; }
        public bool IsInProgram { get; set; }
        public bool IsMainLineStop { get; set; }
        public bool IsGroupInStop { get; set; }
        public bool IsProgramInStop { get; set; }
        public bool IsInStop { get; set; }

        public bool PendingClearAlarm { get; set; }
        public bool PendingActivate { get; set; }
        public bool PendingDeactivate { get; set; }
        public bool PendingSuspend { get; set; }
        public bool PendingResume { get; set; }
        public bool PendingIrrigateNow { get; set; }
        public bool PendingIrrigateNowDebt { get; set; }
        public bool PendingIrrigateNowSelected { get; set; }
        public bool PendingIrrigateToday { get; set; }
        public bool PendingIrrigateTodayDebt { get; set; }
        public bool PendingIrrigateTodaySelected { get; set; }
        public bool HasPending { get; set; }
        /// <summary>
        /// Decodes the merged pending-request mask into one flag per request kind by testing each
        /// IrrigationProgramPendingRequest bit. HasPending is true when any bit is set, including
        /// bits that are not decoded into a named flag.
        /// </summary>
        private void SetPendings(int pending)
        {
            PendingActivate = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.Activate) != 0);
            PendingClearAlarm = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.ClearAlarm) != 0);
            PendingDeactivate = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.DeActivate) != 0);
            PendingSuspend = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.SuspendGroup) != 0);
            PendingResume = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.ResumeGroup) != 0);
            PendingIrrigateNow = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.IrrigateNow) != 0);
            PendingIrrigateNowDebt = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.IrrigateNowDebts) != 0);
            PendingIrrigateNowSelected = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.IrrigateNowSelected) != 0);
            PendingIrrigateToday = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.IrrigateToday) != 0);
            PendingIrrigateTodayDebt = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.IrrigateTodayDebts) != 0);
            PendingIrrigateTodaySelected = ((pending & (int)IrrigationProgram.IrrigationProgramPendingRequest.IrrigateTodaySelected) != 0);
            HasPending = (pending != 0);
        }

        internal string FormattedPreview { get; set; }
        //-------------------------------------------------------------------------
        internal async Task SetFormattedPreview(IrrigationProgram p, Project proj, string sep = " ")
        {
            // Builds a one-line preview into StatusText: the status text, the separator, the
            // remaining water, then the current flow and the expected flow in parentheses when
            // each formats to non-empty text. Without a linked meter, values are formatted from
            // the entity using the project's quantity and flow units, so proj is dereferenced
            // there. With a meter, the strings already prepared by PrepareAllData are reused, so
            // that call must come first.
            StringBuilder sb = new StringBuilder();
            sb.Append(GetStatusText(p));
            sb.Append(sep);

            // A null MeterElement, as before PrepareAllData, and a meter link with id 0 both lead
            // to the project-unit branch.
            if (MeterElement == null || MeterElement.Id == 0)
            {
                String rwStr = await GetFormattedRemainingWater(p.IrrigationBasis, p.RemainingWater, (Unit.Units)proj.WaterQuantityUnit, proj.WaterVolumeDecimalPlaces);
                String fStr = await GetFormattedFlow(p.ActualFlow, (Unit.Units)proj.WaterFlowUnit, proj.WaterFlowDecimalPlaces);
                sb.Append(SytarexDictionary.IrrigationProgramDef_RemainingWater);
                sb.Append(" ");
                sb.Append(rwStr);
                if (!String.IsNullOrEmpty(fStr))
                {
                    sb.Append(sep);
                    sb.Append(IccDictionary.Flow);
                    sb.Append(" ");
                    sb.Append(fStr);
                }

                // In this overload the expected flow is appended independently of the actual flow,
                // so it can appear even when no actual flow string was produced.
                fStr = await GetFormattedFlow(p.ExpectedFlow, (Unit.Units)proj.WaterFlowUnit, proj.WaterFlowDecimalPlaces);
                if (!String.IsNullOrEmpty(fStr))
                {
                    sb.Append(" (");
                    sb.Append(SytarexDictionary.IrrigationProgramDef_ExpectedFlow);
                    sb.Append(" ");
                    sb.Append(fStr);
                    sb.Append(")");
                }
            }
            else
            {
                string rwStr = string.Empty;
                // Quantity programs show the converted remaining volume text; time programs show
                // the duration string set by the constructor.
                if (p.IrrigationBasis == (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                {
                    rwStr = RemainingWaterQuantityFormatted;
                }
                else
                {
                    rwStr = RemainWaterTimeStr;
                }
                String fStr = ActualFlowStr;
                sb.Append(SytarexDictionary.IrrigationProgramDef_RemainingWater);
                sb.Append(" ");
                sb.Append(rwStr);
                if (!String.IsNullOrEmpty(fStr))
                {
                    sb.Append(sep);
                    sb.Append(IccDictionary.Flow);
                    sb.Append(" ");
                    sb.Append(fStr);
                }

                fStr = ExpectedFlowStr;
                if (!String.IsNullOrEmpty(fStr))
                {
                    sb.Append(" (");
                    sb.Append(SytarexDictionary.IrrigationProgramDef_ExpectedFlow);
                    sb.Append(" ");
                    sb.Append(fStr);
                    sb.Append(")");
                }
            }

            StatusText = sb.ToString();
        }

        //-------------------------------------------------------------------------
        internal async Task SetFormattedPreview(IrrProgViewLookupData p, Project proj, string sep = " ")
        {
            // Same layout as the entity overload, but it always formats from the row with the
            // project's units, because lookup models have no meter strings. proj is dereferenced.
            StringBuilder sb = new StringBuilder();
            sb.Append(GetStatusText(p.ProgramStatus, p.GroupStatus));
            sb.Append(sep);

            String rwStr = await GetFormattedRemainingWater(p.IrrigationBasis, p.RemainingWater, (Unit.Units)proj.WaterQuantityUnit, proj.WaterVolumeDecimalPlaces);
            String fStr = await GetFormattedFlow(p.ActualFlow, (Unit.Units)proj.WaterFlowUnit, proj.WaterFlowDecimalPlaces);
            sb.Append(SytarexDictionary.IrrigationProgramDef_RemainingWater);
            sb.Append(" ");
            sb.Append(rwStr);
            // Here the expected flow is nested under the actual flow check, so it is shown only
            // when the actual flow formatted to non-empty text.
            if (!String.IsNullOrEmpty(fStr))
            {
                sb.Append(sep);
                sb.Append(IccDictionary.Flow);
                sb.Append(" ");
                sb.Append(fStr);
               
                fStr = await GetFormattedFlow(p.ExpectedFlow, (Unit.Units)proj.WaterFlowUnit, proj.WaterFlowDecimalPlaces);
                if (!String.IsNullOrEmpty(fStr))
                {
                    sb.Append(" (");
                    sb.Append(SytarexDictionary.IrrigationProgramDef_ExpectedFlow);
                    sb.Append(" ");
                    sb.Append(fStr);
                    sb.Append(")");
                }
            }
            StatusText = sb.ToString();
        }

        /// <summary>
        /// Returns false when there is no program or group. Otherwise it returns true when the
        /// group's Group_Status equals any listed status, and an empty list gives false.
        /// </summary>
        private bool IsIrrigationGroupInStatus(IrrigationProgram ip, List<IrrigationGroup.GroupStatuses> statusList)
        {
            if (ip == null)
                return false;
            if (ip.IrrigationGroup == null)
                return false;

            foreach (IrrigationGroup.GroupStatuses st in statusList)
            {
                if (ip.IrrigationGroup.Group_Status == (int)st)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Overload for the raw status codes on lookup rows. A code outside the enum still casts,
        /// is not found, and gives false.
        /// </summary>
        private bool IsIrrigationGroupInStatus(int groupStatus, List<IrrigationGroup.GroupStatuses> statusList)
        {
            return statusList.Contains((IrrigationGroup.GroupStatuses)groupStatus);
        }

        /// <summary>
        /// Status 0 returns false before the lookup, so a program with no status never counts as
        /// alarmed, waiting, stopped or watering.
        /// </summary>
        private bool IsIrrigationProgramInStatus(int programStatus, List<IrrigationProgram.ProgramStatuses> statusList)
        {
            if (programStatus == 0)
                return false;
            return statusList.Contains((ProgramStatuses)programStatus);
        }

        public bool IsWaitForRelease { get; set; }
        public bool IsProgramWait { get; set; }
        public bool IsGroupWait { get; set; }
        public bool IsGroupWatering { get; set; }

        public bool IsGroupSuspended { get; set; }
        private bool GetIsGroupSuspended(IrrigationProgram ip)
        {
            if (ip.IrrigationGroup == null)
                return false;
            return ip.IrrigationGroup.GroupSuspend;
        }
        /// <summary>
        /// Combines waiting at program level and at group level; StatusCode treats either as a
        /// stop-like state.
        /// </summary>
        public bool IsWait
        {
            get { return IsProgramWait || IsGroupWait; }
        }

        public bool IsWatering { get; set; }

        public string GroupProgramIndexForSort { get; set; }
        public string GroupProgramIndex { get; set; }
        
        private string GetGroupProgramIndex(IrrigationProgram ip)
        {
            if (ip.IrrigationGroup == null)
                return string.Empty;
            return string.Format("G{0}P{1}", ip.IrrigationGroup.AccessId, ip.IndexInGroup);
        }
        #endregion

        #region Details properties

        /// <summary>
        /// Recomputed on every read from the field unit's faults, so it follows changes to
        /// FieldUnit; FieldUnit must be set.
        /// </summary>
        public string FailureStr
        {
            get { return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit)); }
        }

        public string GroundAreaStr { get; set; }
        /// <summary>
        /// Formats TotalArea, passed to UnitBL.Convert with SquareMeter first and the project's
        /// ground area unit second. It uses the project's decimal places and appends the unit
        /// abbreviation. Returns empty text when the project gave no area unit (0). PrepareAllData
        /// calls it after summing the valve areas into TotalArea.
        /// </summary>
        public async Task<string> GetGroundAreaStr()
        {
            int decimalPlaces = GroundAreaDecimalPlaces;
            if (GroundAreaUnit == 0)
                return string.Empty;
            Unit u = await ElreLioUtils.GetUnit(GroundAreaUnit);

            var quantity = UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.SquareMeter), u, TotalArea);

            return Utilities.GetFormattedValue(quantity, decimalPlaces) + " "+ u.Abbreviation;
        }

        public string StatusText { get; set; }

        public byte HighFlowPercent { get; set; }
        /// <summary>
        /// Shows the raw byte with a percent sign, for example 120 becomes "120%";
        /// LowFlowPercentStr below works the same way.
        /// </summary>
        public string HighFlowPercentStr { get { return HighFlowPercent.ToString() + "%"; } }
        public byte LowFlowPercent { get; set; }
        public string LowFlowPercentStr { get { return LowFlowPercent.ToString() + "%"; } }

        public string ExpectedFlowStr { get; set; }

        /// <summary>
        /// With a meter, the entity's expected flow goes through UnitBL.Convert with LiterPerHour
        /// first and the meter's flow unit second, and is formatted with the meter's
        /// VolumeDecimalPlaces. Without a meter, the project's default flow unit and decimals are
        /// used, and a default unit of 0 yields empty text.
        /// </summary>
        public async Task<string> GetExpectedFlowStr(IrrigationProgram ip, MeterLookupData meter)
        {
            int flowDecimalPlaces = DefaultFlowDecimalPlaces;
            Unit flowUnit;
            double flowValue;
            if (meter != null)
            {
                flowUnit = await ElreLioUtils.GetUnit(meter.FlowUnit);
                flowDecimalPlaces = meter.VolumeDecimalPlaces;
                flowValue = UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.LiterPerHour),
                    await ElreLioUtils.GetUnit(meter.FlowUnit), ip.ExpectedFlow);
            }
            else
            {
                if (DefaultFlowUnit == 0)
                    return string.Empty;
                flowUnit = await ElreLioUtils.GetUnit(DefaultFlowUnit);
                flowValue = UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.LiterPerHour), flowUnit, ip.ExpectedFlow);
            }

            return Utilities.GetFormattedValue(flowValue, flowDecimalPlaces) + " " + flowUnit.Abbreviation;
        }

        /// <summary>
        /// The reverse of GetExpectedFlowStr: the edited value is passed with the display unit
        /// first and LiterPerHour second. Without a meter and without a default flow unit it
        /// returns 0. The ip argument is not read.
        /// </summary>
        public async Task<double> GetDbExpectedFlow(IrrigationProgram ip, MeterLookupData meter, double value)
        {
            if (meter != null)
            {
                return UnitBL.Convert(await ElreLioUtils.GetUnit(meter.FlowUnit),
                    await ElreLioUtils.GetUnit(Unit.Units.LiterPerHour), value);
            }
            else
            {
                if (DefaultFlowUnit == 0)
                    return 0;
                return UnitBL.Convert(await ElreLioUtils.GetUnit(DefaultFlowUnit),
                    await ElreLioUtils.GetUnit(Unit.Units.LiterPerHour), value);
            }
        }
        public Double? Longitude { get; set; }
        public Double? Latitude { get; set; }

        /// <summary>
        /// Format the status as showed in the program info dialog
        /// </summary>
        /// <returns></returns>
        private string GetStatusText(IrrigationProgram ip)
        {
            // Returns empty text for a program without a group; otherwise it delegates with the
            // program and group status codes.
            if (ip.IrrigationGroup == null)
                return string.Empty;

            return GetStatusText((int)ip.Program_Status, (int)ip.IrrigationGroup.Group_Status);
        }

        /// <summary>
        /// Format the status as showed in the program info dialog
        /// </summary>
        /// <returns></returns>
        private string GetStatusText(int programStatus, int groupStatus)
        {

            // Program-level alarm, stop, wait and watering codes each have their own text and take
            // priority over the group state. For any other code, the program reads as Finished on
            // field units with SupportIrriv 2 or higher when no program cycles remain. A group
            // waiting for release has its own text. Otherwise GroupStatusText is prefixed with the
            // group label, or the result is empty. GroupStatusText reads this model's flags, not
            // the groupStatus argument.
            switch ((IrrigationProgram.ProgramStatuses)programStatus)
            {
                case IrrigationProgram.ProgramStatuses.AlarmHighFlow://131
                    return IccDictionary.IrrigationProgramStatus_HighFlow;
                case IrrigationProgram.ProgramStatuses.AlarmLowFlow://132
                    return IccDictionary.IrrigationProgramStatus_LowFlow;
                case IrrigationProgram.ProgramStatuses.AlarmNoFlow://133
                    return IccDictionary.IrrigationProgramStatus_UnOpen;
                case IrrigationProgram.ProgramStatuses.AlarmNoFertFlow://134
                    return IccDictionary.IrrigationProgramStatus_UnOpenFert;
                case IrrigationProgram.ProgramStatuses.StopACFail://111
                    return IccDictionary.IrrigationProgramStatus_StopACFail;
                case IrrigationProgram.ProgramStatuses.StopACOverCurrent://110
                    return IccDictionary.IrrigationProgramStatus_StopACOverCurrent;
                case IrrigationProgram.ProgramStatuses.StopFertMeterCommFail://106
                    return IccDictionary.IrrigationProgramStatus_StopFertMeterCommFail;
                case IrrigationProgram.ProgramStatuses.StopFertOutputCommFail://105
                    return IccDictionary.IrrigationProgramStatus_StopFertOutputCommFail;
                case IrrigationProgram.ProgramStatuses.StopFertUncontrol://103
                    return IccDictionary.IrrigationProgramStatus_StopFertUnControl;
                case IrrigationProgram.ProgramStatuses.StopMainValveCommFail://107
                    return IccDictionary.IrrigationProgramStatus_StopMainValveCommFail;
                case IrrigationProgram.ProgramStatuses.StopMeterCommFail://104
                    return IccDictionary.IrrigationProgramStatus_StopMeterCommFail;
                case IrrigationProgram.ProgramStatuses.StopStopCondition://108
                    return IccDictionary.IrrigationProgramStatus_StopStopCondition;
                case IrrigationProgram.ProgramStatuses.StopStopTime://101
                    return IccDictionary.IrrigationProgramStatus_StopStopTime;
                case IrrigationProgram.ProgramStatuses.StopFertNoFlow://102
                    return IccDictionary.IrrigationProgramStatus_StopUnopenFert;
                case IrrigationProgram.ProgramStatuses.StopWaterValveCommFail://109
                    return IccDictionary.IrrigationProgramStatus_StopWaterValveCommFail;
                case IrrigationProgram.ProgramStatuses.WaitACFail://207
                    return IccDictionary.IrrigationProgramStatus_WaitACFail;
                case IrrigationProgram.ProgramStatuses.WaitACOverCurrent://206
                    return IccDictionary.IrrigationProgramStatus_WaitACOverCurrent;
                case IrrigationProgram.ProgramStatuses.WaitFertMeterCommFail://203
                    return IccDictionary.IrrigationProgramStatus_WaitFertMeterCommFail;
                case IrrigationProgram.ProgramStatuses.WaitFertOutputCommFail://202
                    return IccDictionary.IrrigationProgramStatus_WaitFertOutputCommFail;
                case IrrigationProgram.ProgramStatuses.WaitMainValveCommFail://204
                    return IccDictionary.IrrigationProgramStatus_WaitMainValveCommFail;
                case IrrigationProgram.ProgramStatuses.WaitMeterCommFail://201
                    return IccDictionary.IrrigationProgramStatus_WaitMeterCommFail;
                case IrrigationProgram.ProgramStatuses.WaitWaterValveCommFail://205
                    return IccDictionary.IrrigationProgramStatus_WaitWaterValveCommFail;
                case IrrigationProgram.ProgramStatuses.Watering://2
                    return IccDictionary.IrrigationProgramStatus_Watering;
                default:
                    // FieldUnit must be set here. For example, SupportIrriv 2 with
                    // ProgramRemainingCycles 0 gives Finished whatever the group status is.
                    if (FieldUnit.SupportIrriv >= 2 && ProgramRemainingCycles == 0)
                        return IccDictionary.IrrigationProgramStatus_Finished;
                    switch ((IrrigationGroup.GroupStatuses)groupStatus)
                    {
                        case IrrigationGroup.GroupStatuses.WaitToRelease:
                            return IccDictionary.IrrigationGroupStatus_WaitForRelease;
                        default:
                            String sttt = GroupStatusText;
                            if (String.IsNullOrWhiteSpace(sttt))
                                return string.Empty;
                            return IccDictionary.IrrigationGroup + " " + GroupStatusText;
                    }
            }
        }

        public bool PostFertPerPump { get; set; }

        public ElementLinkModel MeterElement { get; set; }
        public ElementLinkModel MainLineElement { get; set; }
        public ElementLinkModel IrrigationGroupElement { get; set; }

        /// <summary>
        /// Both fert lists are rebuilt by each entity PrepareAllData; the lookup overload sets only
        /// FertPumpElements, to an empty list.
        /// </summary>
        public List<ElementLinkModel> FertPumpElements { get; set; }
        public List<ElementLinkModel> IrrigationProgramFertModels { get; set; }

        //-------------------------------
        internal async Task PrepareAllData(IrrigationProgram ip, List<DigitalOutputLookupData> ipValves, List<LookupData> ipDummies,
            MainLine mainLine, List<DigitalOutputLookupData> mlValves,
            MeterLookupData meter, List<FertPumpLookupData> fertPumps)
        {
            // Fills every detail property from the entity and its related data, and order matters.
            // Day grids come first, then the meter units, because the quantity conversions and
            // flow strings below read waterUnit and WaterFlowUnit. Valve areas are summed before
            // GroundAreaStr, and status flags are set before StatusText and the image. User should
            // be assigned beforehand, since child models, the clear-alarm check and the authority
            // lookups read it. A fresh list here keeps repeated calls from duplicating entries.
            IrrigationProgramFertModels = new List<ElementLinkModel>();

            fillDaysNames();
            fillDaysSet(ip.IrrigationGroup);
            if (meter != null)
            {
                // Meter settings are copied first: ValueUnit and ValueDecimalPlaces feed
                // GetFormattedRemainingWater, and WaterFlowUnit must be set before
                // GetActualFlowStr, which returns empty text while it is null.
                MeterPulseUnit = (Unit.Units)meter.PulseUnit;
                ValueUnit = meter.VolumeUnit;
                ValueDecimalPlaces = meter.VolumeDecimalPlaces;

                WaterFlowUnit = await GetWaterFlowUnit(meter);
                waterUnit = await GetWaterUnit(meter);
                WaterPulseUnit = await ElreLioUtils.GetUnit(meter.PulseUnit);
                ActualFlowStr = await GetActualFlowStr(ip, meter);
                ExpectedFlowStr = await GetExpectedFlowStr(ip, meter);
                WaterDecimalPlaces = GetWaterDecimalPlaces(meter);

                // The meter gets its own fully prepared model, and that model's status image and
                // location are copied into the link.
                MeterModel meterModel = new MeterModel(meter, FieldUnit, utcOffset);
                meterModel.User = User;
                await meterModel.PrepareAllData(false);
                MeterElement = new ElementLinkModel(meterModel.Id, meterModel.Name, meterModel.Desc,
                    string.Empty, meterModel.StatusImage, IccEntityType.MeterDI,
                    meterModel.Latitude, meterModel.Longitude);
            }
            else
            {
                // Without a meter every meter-based value keeps its default: waterUnit,
                // WaterFlowUnit and WaterPulseUnit are null, WaterDecimalPlaces is 0 and the flow
                // strings are unset.
                MeterElement = new ElementLinkModel();//The class will be initialized with empty values
            }
            ActualFactor = GetActualFactor(ip);

            // Reset before summing, so repeated calls do not accumulate area.
            TotalArea = 0;

            // ActivatesEntity is created only when valves are passed; otherwise it keeps its
            // previous value, null on a new model. Dummy flags are skipped too in that case,
            // because their loop is nested inside this block.
            if (ipValves != null)
            {
                ActivatesEntity = new List<ElementLinkModel>();
                foreach (DigitalOutputLookupData item in ipValves)
                {
                    DigitalOutputModel doModel = new DigitalOutputModel(item, FieldUnit, utcOffset);

                    ActivatesEntity.Add(doModel.GetEntityLink());

                    // The program's location is taken from the first valve that has both a
                    // latitude and a longitude; later valves do not replace it.
                    if (!Latitude.HasValue && (item.Latitude != null && item.Latitude.HasValue) &&
                        (item.Longitude != null && item.Longitude.HasValue))
                    {
                        Latitude = item.Latitude;
                        Longitude = item.Longitude;
                    }
                    // Every valve's GroundArea is added, whether or not it has a location.
                    TotalArea += item.GroundArea;
                }
                if (ipDummies != null)
                {
                    InternalFlagModel intModel;

                    foreach (LookupData item in ipDummies)
                    {
                        intModel = new InternalFlagModel(item, FieldUnit, utcOffset);

                        ActivatesEntity.Add(intModel.GetEntityLink());
                    }
                }
            }
            // Computed after the valve loop, so it includes the summed area; without valves it
            // formats 0.
            GroundAreaStr = await GetGroundAreaStr();
            if (mainLine != null)
            {

                MainLineModel mainLineModel = new MainLineModel(mainLine, FieldUnit, utcOffset);
                mainLineModel.User = User;
                MainLineElement = new ElementLinkModel(mainLineModel.Id,mainLineModel.Name, mainLineModel.Desc, 
                    string.Empty, mainLineModel.StatusImage, IccEntityType.MainLine,
                    mainLineModel.Latitude, mainLineModel.Longitude);
                // IsMainLineStop and HasMainLineAlarm change only when a main line is given;
                // otherwise they keep their earlier values.
                IsMainLineStop = mainLineModel.IsStop;
                HasMainLineAlarm = mainLine.Alarm > 0;
            }
            else
            {
                MainLineElement = new ElementLinkModel();//The class will be initialized with empty values
            }

            // Each flag below is a membership test of the program or group status code against a
            // fixed list. Program tests return false for status 0, and group tests return false
            // when there is no group.
            IsAlarm = IsIrrigationProgramInStatus(ip.Program_Status,
                new List<IrrigationProgram.ProgramStatuses>
                {
                    IrrigationProgram.ProgramStatuses.AlarmHighFlow,
                    IrrigationProgram.ProgramStatuses.AlarmLowFlow,
                    IrrigationProgram.ProgramStatuses.AlarmNoFlow,
                    IrrigationProgram.ProgramStatuses.AlarmNoFertFlow
                });

            IsFinished = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Finished
            });

            IsInProgram = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.InProgram
            });

            IsGroupWait = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Waiting
            });

            IsWaitForRelease = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.WaitToRelease
            });

            IsGroupWatering = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Watering
            });

            IsProgramWait = IsIrrigationProgramInStatus(ip.Program_Status,
                new List<IrrigationProgram.ProgramStatuses>
                {
                    IrrigationProgram.ProgramStatuses.WaitACFail,
                    IrrigationProgram.ProgramStatuses.WaitACOverCurrent,
                    IrrigationProgram.ProgramStatuses.WaitFertOutputCommFail,
                    IrrigationProgram.ProgramStatuses.WaitFertMeterCommFail,
                    IrrigationProgram.ProgramStatuses.WaitMainValveCommFail,
                    IrrigationProgram.ProgramStatuses.WaitMeterCommFail,
                    IrrigationProgram.ProgramStatuses.WaitWaterValveCommFail
                });

            IsGroupInStop = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Stop
            });

            IsProgramInStop = IsIrrigationProgramInStatus(ip.Program_Status,
                new List<IrrigationProgram.ProgramStatuses>
                {
                    IrrigationProgram.ProgramStatuses.StopACFail,
                    IrrigationProgram.ProgramStatuses.StopACOverCurrent,
                    IrrigationProgram.ProgramStatuses.StopFertOutputCommFail,
                    IrrigationProgram.ProgramStatuses.StopFertMeterCommFail,
                    IrrigationProgram.ProgramStatuses.StopFertUncontrol,
                    IrrigationProgram.ProgramStatuses.StopMainValveCommFail,
                    IrrigationProgram.ProgramStatuses.StopMeterCommFail,
                    IrrigationProgram.ProgramStatuses.StopStopCondition,
                    IrrigationProgram.ProgramStatuses.StopStopTime,
                    IrrigationProgram.ProgramStatuses.StopFertNoFlow,
                    IrrigationProgram.ProgramStatuses.StopWaterValveCommFail
                });

            // A stop at either the group or the program level counts as stopped.
            IsInStop = IsGroupInStop || IsProgramInStop;

            IsWatering = IsIrrigationProgramInStatus(ip.Program_Status,
                new List<ProgramStatuses>
                {
                    ProgramStatuses.Watering
                });
            // Irrigation can be started only when the group is Finished or Stop.
            CanIrrigate = IsIrrigationGroupInStatus(ip, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Finished,
                IrrigationGroup.GroupStatuses.Stop,
            });

            if (ip == null || ip.IrrigationGroup == null)
            {
                GroupProgramIndexForSort = string.Empty;
            }
            else
            {
                // Both numbers are left-padded with spaces to 8 and 4 characters so that string
                // sorting follows numeric order. AccessId 3 and IndexInGroup 12 give "G", 7
                // spaces, "3", 2 spaces, "12". That string sorts before AccessId 10, because a
                // space sorts before the digit 1.
                GroupProgramIndexForSort = string.Format("G{0}{1}", ip.IrrigationGroup.AccessId.ToString().Trim().PadLeft(8), ip.IndexInGroup.ToString().Trim().PadLeft(4));
            }

            // Recomputed now that the group flags are set, so GroupStatusText can contribute to
            // the text.
            StatusText = GetStatusText(ip);
            UserFactor = ip.UserFactor;

            // Quantities are converted only when valves are passed, and the conversions need
            // waterUnit from the meter branch above.
            if (ipValves != null)
            {
                WaterUnitStr = GetWaterUnitStr();
                RemainingWaterQuantity = await GetRemainingWaterQuantity(ip);
                WaterDebtQuantity = await GetWaterDebtQuantity(ip);
                WaterQuantity = await GetWaterQuantity(ip);
                BaseWaterQuantity = await GetBaseWaterQuantity(ip);
                ActualWaterQuantity = await GetActualWaterQuantity(ip);
                PostFertWaterQuantity = await GetPostFertWaterQuantity(ip);
            }

            IrrigationProgramFertModel firstFertModel = null;
            FertPumpElements = new List<ElementLinkModel>();
            int fpAlarmCnt = 0;
            // Fert links are built only when the program has fert entries and pump data was
            // supplied.
            if ((ip != null) && (ip.IrrigationProgramFerts != null) && ip.IrrigationProgramFerts.Count > 0 && fertPumps != null)
            {
                //Fill dictionary with fertPumps and MeterLookupData
                //Then fill full dictionary
                Dictionary<int, MeterLookupData> fertMeters = new Dictionary<int, MeterLookupData>();
                // The first pass collects each distinct positive MeterID of the referenced pumps
                // with a null placeholder, so all meters load in one GetLookupByIds call. A meter
                // the lookup does not return keeps null, and its pump is then prepared without
                // meter data.
                foreach (IrrigationProgramFert ipfp in ip.IrrigationProgramFerts)
                {
                    var fp = fertPumps.Where(fps => fps.Id == ipfp.FertPumpId).FirstOrDefault();
                    if (fp != null)
                    {
                        if (fp.MeterID > 0 && !fertMeters.ContainsKey(fp.MeterID))
                        {
                            fertMeters.Add(fp.MeterID, null);
                        }
                    }
                }
                if (fertMeters.Count > 0)
                {
                    foreach (MeterLookupData item in await new MeterDI_SAL().GetLookupByIds(fertMeters.Keys.ToList()))
                        fertMeters[item.Id] = item;
                }

                // The second pass builds the links and skips entries whose pump is not in
                // fertPumps. The alarm counter counts per entry, so a pump referenced by two
                // entries counts twice.
                foreach (IrrigationProgramFert ipfp in ip.IrrigationProgramFerts)
                {
                    var fp = fertPumps.Where(fps => fps.Id == ipfp.FertPumpId).FirstOrDefault();
                    if (fp != null)
                    {
                        if (FertPumpBL.IsAlarm(fp.Status))
                            fpAlarmCnt++;
                        MeterLookupData md = null;
                        if (fp.MeterID > 0 && fertMeters.ContainsKey(fp.MeterID))
                        {
                            md = fertMeters[fp.MeterID];
                        }
                        FertPumpModel fpModel = new FertPumpModel(fp, FieldUnit, utcOffset);
                        ElementLinkModel eFP = fpModel.GetEntityLink();
                        // The pump link carries the fert entry's Id rather than the pump's own,
                        // while its name, status and location come from the pump model.
                        FertPumpElements.Add(new ElementLinkModel(ipfp.Id, eFP.Name, eFP.Desc, eFP.StatusText, eFP.StatusImage, IccEntityType.FertPump,
                            eFP.Latitude, eFP.Longitude));

                        // The fert model receives this model and the entry, and its detail status
                        // supplies the text and image of the link; the link id comes from the fert
                        // model.
                        IrrigationProgramFertModel ipfpModel = new IrrigationProgramFertModel(this, ipfp, fpModel, utcOffset);
                        ElementLinkModel eIPF = ipfpModel.GetEntityLink();
                        eIPF = await ipfpModel.SetDetailStatus(this, ipfp, md);
                        ElementLinkModel ff = new ElementLinkModel(ipfpModel.Id, eIPF.Name, eIPF.Desc, eIPF.StatusText
                            , eIPF.StatusImage, IccEntityType.FertPump, eIPF.Latitude, eIPF.Longitude);
                        IrrigationProgramFertModels.Add(ff);
                        // Set only when the first fert entry's pump was found; otherwise it stays
                        // null.
                        if (ipfp == ip.IrrigationProgramFerts[0])
                        {
                            firstFertModel = ipfpModel;
                        }
                    }
                }
            }
            FertPumpsAlarms = fpAlarmCnt;

            // Formatted after the flags and ValueUnit are in place, because both the text and the
            // remaining water depend on them.
            FormattedStatus = await GetFormattedStatus(ip, firstFertModel);

            StatusImage = GetStatusImage();

            // Reassigned from the entity here, although the constructor already set the last two.
            StopTime = ip.ProgramStopTime;
            ProgramRemainingCycles = ip.RemainingCycles;
            PostFertPerPump = ip.PostFertPerPump;

            if (ip.IrrigationGroup != null)
            {
                RemainingDays = ip.IrrigationGroup.RemainingDays;
                RemainingCycles = ip.IrrigationGroup.RemainingCycles;
                DaysInterval = ip.IrrigationGroup.IrrigationDays;
                NumberOfCycles = ip.IrrigationGroup.NumberOfCycles;
                NextStartTime_DateTime = ip.IrrigationGroup.NextStartTime;
                // Start dates in 2010 or earlier, and a missing value, give 0 seconds. Assigning
                // NextStartTime goes through its setter, which replaces the NextStartTime_DateTime
                // stored on the previous line with today's date plus those seconds. For example,
                // 06:30 on any date becomes today at 23400 s, and a missing start becomes today at
                // 00:00.
                NextStartTime = ip.IrrigationGroup.NextStartTime.HasValue && ip.IrrigationGroup.NextStartTime.Value.Year > 2010 ? (int)ip.IrrigationGroup.NextStartTime.Value.TimeOfDay.TotalSeconds : 0;
                StartTime = ip.IrrigationGroup.StartTime;
                GroupStopTime = ip.IrrigationGroup.StopTime;
                IntervalBetweenCycles = ip.IrrigationGroup.IntervalBetweenCycles;
                IntervalBetweenCyclesStr = Utilities.GetFormattedTimeDuration(ip.IrrigationGroup.IntervalBetweenCycles);

                // DayInterval 0 means weekday-based timing with no minimum. Otherwise the timing
                // is an interval, and when individual days are also selected, Validate requires
                // RemainingDays to be at least 1; otherwise 0 is allowed.
                if (ip.IrrigationGroup.DayInterval == 0)
                {
                    //every day
                    MinRemainingDays = 0;
                    TimingDaysType = IrrigationProgramBL.IrrigationDaysType.WeekDays;
                }
                else if (ip.IrrigationGroup.IrrigationDays == 0)
                {
                    //Arbitrary irrigation days, not selected
                    MinRemainingDays = 0;
                    TimingDaysType = IrrigationProgramBL.IrrigationDaysType.Interval;
                }
                else
                {
                    //A n-days irrigations with individual days
                    MinRemainingDays = 1;
                    TimingDaysType = IrrigationProgramBL.IrrigationDaysType.Interval;
                }

                // Only value 1 maps to StartToStart; any other value, including 0, is EndToStart.
                if (ip.IrrigationGroup.IntervalType == 1)
                    IntervalType = IrrigationProgram.IntervalTypes.StartToStart;
                else
                    IntervalType = IrrigationProgram.IntervalTypes.EndToStart;
            }

            // IsCanEdit runs first and caches the user's authority level, and IsCanOperate then
            // reuses it, so both come from a single GetUserAuthority call.
            CanEdit = IsCanEdit(ip);
            CanOperate = IsCanOperate(ip);
            CanClearAlarm = IsCanClearAlarm(ip);
        }

        //-------------------------------
        internal async Task PrepareAllData(IrrProgViewLookupData ip)
        {
            // Lighter preparation for lookup rows: there is no meter, main line, valve or fert
            // pump data, so those links are empty and the area is 0. Status flags come from the
            // row's raw codes, and editing and operating are always denied. daySet is not filled,
            // so IsDaySet returns false for every day.
            fillDaysNames();
            MeterElement = new ElementLinkModel();//The class will be initialized with empty values
            ActualFactor = string.Empty;

            TotalArea = 0;
            GroundAreaStr = await GetGroundAreaStr();
            MainLineElement = new ElementLinkModel();//The class will be initialized with empty values

            IsAlarm = IsIrrigationProgramInStatus(ip.ProgramStatus,
                new List<IrrigationProgram.ProgramStatuses>
                {
                    IrrigationProgram.ProgramStatuses.AlarmHighFlow,
                    IrrigationProgram.ProgramStatuses.AlarmLowFlow,
                    IrrigationProgram.ProgramStatuses.AlarmNoFlow,
                    IrrigationProgram.ProgramStatuses.AlarmNoFertFlow
                });
            ProgramStatuses programStatus = (ProgramStatuses)ip.ProgramStatus;

            // Lookup rows carry no fert pump data, so a fert alarm is derived from the two fert
            // stop codes; this is the only place HasFertAlarm is set, and StatusCode shows it as
            // an alarm.
            HasFertAlarm = (programStatus == ProgramStatuses.StopFertNoFlow || programStatus == ProgramStatuses.StopFertUncontrol);

            IsFinished = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Finished
            });

            IsInProgram = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.InProgram
            });

            IsGroupWait = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Waiting
            });

            IsWaitForRelease = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.WaitToRelease
            });

            IsGroupWatering = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Watering
            });

            IsProgramWait = IsIrrigationProgramInStatus(ip.ProgramStatus,
                new List<IrrigationProgram.ProgramStatuses>
                {
                    IrrigationProgram.ProgramStatuses.WaitACFail,
                    IrrigationProgram.ProgramStatuses.WaitACOverCurrent,
                    IrrigationProgram.ProgramStatuses.WaitFertOutputCommFail,
                    IrrigationProgram.ProgramStatuses.WaitFertMeterCommFail,
                    IrrigationProgram.ProgramStatuses.WaitMainValveCommFail,
                    IrrigationProgram.ProgramStatuses.WaitMeterCommFail,
                    IrrigationProgram.ProgramStatuses.WaitWaterValveCommFail
                });

            IsGroupInStop = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Stop
            });

            IsProgramInStop = IsIrrigationProgramInStatus(ip.ProgramStatus,
                new List<IrrigationProgram.ProgramStatuses>
                {
                    IrrigationProgram.ProgramStatuses.StopACFail,
                    IrrigationProgram.ProgramStatuses.StopACOverCurrent,
                    IrrigationProgram.ProgramStatuses.StopFertOutputCommFail,
                    IrrigationProgram.ProgramStatuses.StopFertMeterCommFail,
                    IrrigationProgram.ProgramStatuses.StopFertUncontrol,
                    IrrigationProgram.ProgramStatuses.StopMainValveCommFail,
                    IrrigationProgram.ProgramStatuses.StopMeterCommFail,
                    IrrigationProgram.ProgramStatuses.StopStopCondition,
                    IrrigationProgram.ProgramStatuses.StopStopTime,
                    IrrigationProgram.ProgramStatuses.StopFertNoFlow,
                    IrrigationProgram.ProgramStatuses.StopWaterValveCommFail
                });

            IsInStop = IsGroupInStop || IsProgramInStop;
            IsWatering = IsIrrigationProgramInStatus(ip.ProgramStatus,
                new List<ProgramStatuses>
                {
                    ProgramStatuses.Watering
                });
            CanIrrigate = IsIrrigationGroupInStatus(ip.GroupStatus, new List<IrrigationGroup.GroupStatuses>
            {
                IrrigationGroup.GroupStatuses.Finished,
                IrrigationGroup.GroupStatuses.Stop,
            });

            // Same padding as the entity path; here the group access id is always present on the
            // row.
            GroupProgramIndexForSort = string.Format("G{0}{1}", ip.GroupAccessId.ToString().Trim().PadLeft(8), ip.IndexInGroup.ToString().Trim().PadLeft(4));
            StatusText = GetStatusText(ip.ProgramStatus, ip.GroupStatus);
            // Lookup rows carry no user factor, so 100 is used.
            UserFactor = 100;
            FertPumpElements = new List<ElementLinkModel>();
            FertPumpsAlarms = 0;

            StatusImage = GetStatusImage();

            // CanClearAlarm is not set here and stays false, so CanClearAlarms is false for lookup
            // models.
            CanEdit = false;
            CanOperate = false;
        }

        /// <summary>
        /// Returns the text of the first true flag, in the order Finished, InProgram, Stopped,
        /// Waiting, WaitForRelease, Watering. It is empty when no flag is set, as it is before
        /// PrepareAllData.
        /// </summary>
        public string GroupStatusText
        {
            get
            {
                if (IsFinished)
                {
                    return IccDictionary.IrrigationGroupStatus_Finished;
                }
                if (IsInProgram)
                {
                    return IccDictionary.IrrigationGroupStatus_InProgram;
                }
                if (IsGroupInStop)
                {
                    return IccDictionary.IrrigationGroupStatus_Stopped;
                }
                if (IsGroupWait)
                {
                    return IccDictionary.IrrigationGroupStatus_Waiting;
                }
                if (IsWaitForRelease)
                {
                    return IccDictionary.IrrigationGroupStatus_WaitForRelease;
                }
                if (IsGroupWatering)
                {
                    return IccDictionary.IrrigationGroupStatus_Watering;
                }
                return string.Empty;
            }
        }

        public IrrigationProgramBL.IrrigationDaysType TimingDaysType { get; set; }
        public IrrigationProgram.IntervalTypes IntervalType { get; set; }

        public bool HasFertData { get; set; }
        /// <summary>
        /// True when the entity has at least one fert entry; false for a null program or a null or
        /// empty list. It does not set HasFertData.
        /// </summary>
        public bool IsHasFertData(IrrigationProgram ip)
        {
            if (ip == null)
                return false;
            if ((ip.IrrigationProgramFerts != null) && ip.IrrigationProgramFerts.Count > 0)
            {
                return true;
            }
            return false;
        }

        public bool CanIrrigate { get; set; }

        public bool CanSuspend { get; set; }
        private bool GetCanSuspend(IrrigationProgram ip)
        {
            if (ip.IrrigationGroup == null)
                return false;
            return !ip.IrrigationGroup.GroupSuspend;
        }

        public bool IsActive { get; set; }
        private bool GetIsActive(IrrigationProgram ip)
        {
            if (ip == null)
                return false;
            return ip.Active;
        }

        public bool CanDeactivate { get; set; }
        /// <summary>
        /// Same result as GetIsActive: only an active program is offered deactivation.
        /// </summary>
        private bool GetCanDeactivate(IrrigationProgram ip)
        {
            if (ip == null)
                return false;
            return ip.Active;
        }

        public IrrigationProgramBL.ControlTypes ControlType { get; set; }

        public int IrrigationBase { get; set; }
        /// <summary>
        /// Returns the raw basis code, and 0 for a null program.
        /// </summary>
        private int GetIrrigationBase(IrrigationProgram ip)
        {
            if (ip == null)
                return 0;
            return ip.IrrigationBasis;
        }

        public Unit WaterPulseUnit { get; set; }

        /// <summary>
        /// Null without a meter; PrepareAllData stores the result in waterUnit.
        /// </summary>
        public async Task<Unit> GetWaterUnit(MeterLookupData meter)
        {
            if (meter != null)
            {
                return await ElreLioUtils.GetUnit(meter.VolumeUnit);
            }
            return null;
        }

        /// <summary>
        /// Set from the meter's flow unit in PrepareAllData and null otherwise, which makes
        /// GetActualFlowStr return empty text.
        /// </summary>
        public Unit WaterFlowUnit { get; private set; }

        private async Task<Unit> GetWaterFlowUnit(MeterLookupData meter)
        {
            if (meter != null)
            {
                return await ElreLioUtils.GetUnit(meter.FlowUnit);
            }
            return null;
        }

        public string RemainWaterTimeStr { get; set; }
        /// <summary>
        /// For time-based programs the remaining water is in seconds and is cast to int before
        /// formatting, so 90.7 becomes 90 s. Quantity programs get empty text.
        /// </summary>
        private string GetRemainWaterTimeStr(IrrigationProgram ip)
        {
            if ((ip != null) && (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
                return Utilities.GetFormattedTimeDuration((int)ip.RemainingWater);
            return string.Empty;
        }

        private string GetRemainWaterTimeStr(int irrigationBasis, double remainingWater)
        {
            if ((irrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
                return Utilities.GetFormattedTimeDuration((int)remainingWater);
            return string.Empty;
        }

        public double RemainingWaterQuantity { get; set; }
        /// <summary>
        /// Uses plain ToString of the converted value without WaterDecimalPlaces, then the unit
        /// abbreviation; when waterUnit is null, only a trailing space follows the number.
        /// </summary>
        public string RemainingWaterQuantityFormatted
        {
            get { return RemainingWaterQuantity.ToString() + " " + GetWaterUnitStr(); }
        }

        /// <summary>
        /// Returns 0 for time-based programs. For quantity programs it passes the stored
        /// RemainingWater to UnitBL.Convert with Liter first and waterUnit second.
        /// </summary>
        public async Task<double> GetRemainingWaterQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;

            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, ip.RemainingWater);
        }

        /// <summary>
        /// Same conversion as the private GetWaterDebtQuantity that PrepareAllData uses.
        /// </summary>
        public async Task<double> GetDebtWaterQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;
            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, ip.WaterDebt);
        }

        public double ActualWaterQuantity { get; set; }
        public string ActualWaterQuantityStr
        {
            // Unlike the other formatted quantities, this one applies WaterDecimalPlaces.
            get {return Utilities.GetFormattedValue(ActualWaterQuantity, WaterDecimalPlaces, GetWaterUnitStr()); }
        }

        /// <summary>
        /// A missing actual quantity is treated as 0 before conversion.
        /// </summary>
        public async Task<double> GetActualWaterQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;
            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, ip.ActualWaterQuantity.GetValueOrDefault());
        }

        public string ActualWaterTimeStr { get; set; }
        /// <summary>
        /// A missing actual value formats as 0 seconds.
        /// </summary>
        private string GetActualWaterTimeStr(IrrigationProgram ip)
        {
            if ((ip != null) && (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
            {
                return Utilities.GetFormattedTimeDuration((int)ip.ActualWaterQuantity.GetValueOrDefault());
            }
            return string.Empty;
        }

        public string WaterTimeStr { get; private set; }
        /// <summary>
        /// Besides formatting the WaterQuantity seconds, picks the MaxWaterTime limit from
        /// ActualWaterQuantity: below 14400 gives 14399, otherwise 356400. When ActualWaterQuantity
        /// is null the lifted comparison is false, so the larger limit is chosen.
        /// </summary>
        private string GetWaterTimeStr(IrrigationProgram ip)
        {
            if (ip != null && (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
            {
                if (ip.ActualWaterQuantity < 14400)
                {
                    MaxWaterTime = 14399;
                }
                else
                {
                    MaxWaterTime = 356400;
                }
                
                return Utilities.GetFormattedTimeDuration((int)ip.WaterQuantity);
            }
            return string.Empty;
        }

        /// <summary>
        /// Lookup version with the same limit choice, keyed on IrrQuantity, which is also the value
        /// formatted.
        /// </summary>
        private string GetWaterTimeStr(IrrProgViewLookupData ip)
        {
            if (ip != null && (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
            {
                if (ip.IrrQuantity < 14400)
                {
                    MaxWaterTime = 14399;
                }
                else
                {
                    MaxWaterTime = 356400;
                }
                return Utilities.GetFormattedTimeDuration((int)ip.IrrQuantity);
            }
            return string.Empty;
        }

        public double UserFactor { get; set; }
        public string UserFactorFormatted
        {
            // Whole percent: the value is formatted with 0 decimal places and a percent sign.
            get { return Utilities.GetFormattedValue(UserFactor, 0, "%"); }
        }

        public double WaterQuantity { get; set; }
        public string WaterQuantityFormatted
        {
            get { return Utilities.GetFormattedValue(WaterQuantity, WaterDecimalPlaces, GetWaterUnitStr()); }
        }
        /// <summary>
        /// Time-based programs give 0 here and use WaterTimeStr instead.
        /// </summary>
        public async Task<double> GetWaterQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;
            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, ip.WaterQuantity);
        }

        public string BaseWaterTimeStr { get; private set; }
        private string GetBaseWaterTimeStr(IrrigationProgram ip)
        {
            if ((ip != null) && (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
            {
                return Utilities.GetFormattedTimeDuration((int)ip.BaseQuantity.GetValueOrDefault());
            }
            return string.Empty;
        }

        public double BaseWaterQuantity { get; set; }
        public string BaseWaterQuantityFormatted
        {
            get { return BaseWaterQuantity.ToString() + " " + GetWaterUnitStr(); }
        }

        public async Task<double> GetBaseWaterQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;
            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, ip.BaseQuantity.GetValueOrDefault());
        }

        public string PostFertWaterTimeStr { get; private set; }
        private string GetPostFertWaterTimeStr(IrrigationProgram ip)
        {
            if ((ip != null) && (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity))
            {
                return Utilities.GetFormattedTimeDuration((int)ip.PostFert);
            }
            return string.Empty;
        }

        public double PostFertWaterQuantity { get; set; }
        public string PostFertWaterQuantityFormatted
        {
            get { return PostFertWaterQuantity.ToString() + " " + GetWaterUnitStr(); }
        }

        public async Task<double> GetPostFertWaterQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;

            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, ip.PostFert);
        }

        /// <summary>
        /// The reverse of GetWaterQuantity: passes the edited WaterQuantity with waterUnit first
        /// and Liter second, so a value shown in the meter unit can be turned back.
        /// </summary>
        public async Task<double> GetIPWaterQuantity()
        {
            return UnitBL.Convert(waterUnit, 
                await ElreLioUtils.GetUnit(Unit.Units.Liter),
                WaterQuantity);
        }

        /// <summary>
        /// Set from the meter's pulse unit in PrepareAllData and read by GetPulses; it keeps its
        /// default without a meter.
        /// </summary>
        private Unit.Units MeterPulseUnit { get; set; }


        /// <summary>
        /// Passes the quantity with Liter first and the meter's pulse unit second; the cast to int
        /// drops any fraction, so 12.9 pulses become 12.
        /// </summary>
        internal int GetPulses(double quantity)
        {
            return (int)UnitBL.Convert(Unit.Units.Liter, MeterPulseUnit, quantity);
        }

        /// <summary>
        /// Same reverse conversion as GetIPWaterQuantity, applied to the base quantity.
        /// </summary>
        public async Task<double> GetIPBaseWaterQuantity()
        {
            return UnitBL.Convert(waterUnit, 
                await ElreLioUtils.GetUnit(Unit.Units.Liter),
                BaseWaterQuantity);
        }

        /// <summary>
        /// Same reverse conversion, applied to the post-fert quantity.
        /// </summary>
        public async Task<double> GetIPPostFertWaterQuantity()
        {
            return UnitBL.Convert(waterUnit, 
                await ElreLioUtils.GetUnit(Unit.Units.Liter),
                PostFertWaterQuantity);
        }
        public string WaterDebtTimeStr { get; set; }
        private string GetWaterDebtTimeStr(IrrigationProgram ip)
        {
            if (ip != null && ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return Utilities.GetFormattedTimeDuration((int)ip.WaterDebt);
            return string.Empty;
        }

        private string GetWaterDebtTimeStr(IrrProgViewLookupData ip)
        {
            if (ip != null && ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return Utilities.GetFormattedTimeDuration((int)ip.WaterDebt);
            return string.Empty;
        }

        public double WaterDebtQuantity { get; set; }
        public string DebtWaterQuantityFormatted
        {
            get { return WaterDebtQuantity.ToString() + " " + GetWaterUnitStr(); }
        }
        /// <summary>
        /// Used by PrepareAllData: converts the stored debt for quantity programs, and returns 0
        /// for time-based programs.
        /// </summary>
        private async Task<double> GetWaterDebtQuantity(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                return 0;
            return UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), waterUnit, 
                ip.WaterDebt);
        }

        public int WaterDecimalPlaces { get; private set; }
        /// <summary>
        /// 0 decimals without a meter.
        /// </summary>
        private int GetWaterDecimalPlaces(MeterLookupData meter)
        {
            int waterDecimalPlaces = 0;
            if (meter != null)
            {
                waterDecimalPlaces = meter.VolumeDecimalPlaces;
            }
            return waterDecimalPlaces;
        }

        /// <summary>
        /// Input step derived from WaterDecimalPlaces, so it follows the meter's volume precision.
        /// </summary>
        public string WaterQuantityStep
        {
            get { return ElreLioUtils.GetStep(WaterDecimalPlaces); }
        }

        public string WaterUnitStr { get; set; }

        /// <summary>
        /// Empty when no meter unit is known.
        /// </summary>
        public string GetWaterUnitStr()
        {
            Unit u = waterUnit;
            if (u == null)
                return string.Empty;
            return u.Abbreviation;
        }

        /// <summary>
        /// Parses the text with the current culture and passes it to UnitBL.Convert with waterUnit
        /// first and Liter second. Returns NaN when waterUnit is null or parsing fails, so callers
        /// can tell bad input apart from 0.
        /// </summary>
        internal async Task<double> GetWaterInLiters(string data)
        {
            Unit u = waterUnit;
            if (u == null)
                return double.NaN;
            double quantity = 0;
            if (!Double.TryParse(data, out quantity))
                return double.NaN;

            return UnitBL.Convert(u, await ElreLioUtils.GetUnit(Unit.Units.Liter), quantity);
        }

        public string NextStartTimeStr24 { get; set; }
        /// <summary>
        /// Builds HH:MM:SS from the time of day of the group's next start. For example, 45296 s
        /// gives 12 h with 2096 left, then 34 min with 56 left, so "12:34:56". Unlike
        /// PrepareAllData, it does not discard dates from 2010 or earlier.
        /// </summary>
        private string GetNextStartTimeStr24(IrrigationProgram ip)
        {
            IrrigationGroup ig = ip.IrrigationGroup;
            if (ig == null)
                return string.Empty;
            if (!ig.NextStartTime.HasValue)
                return string.Empty;
            int nextStartTime = (int)ig.NextStartTime.Value.TimeOfDay.TotalSeconds;
            int hour, minute, second;
            hour = nextStartTime / 3600; nextStartTime -= hour * 3600;
            minute = nextStartTime / 60; nextStartTime -= minute * 60;
            second = nextStartTime;
            return $"{hour:00}:{minute:00}:{second:00}";
        }

        public DateTime? NextStartTime_DateTime { get; set; }
        /// <summary>
        /// Seconds since midnight of NextStartTime_DateTime, or 0 when it is unset. Setting it
        /// stores today's date plus the seconds, replacing any previous date.
        /// </summary>
        public int NextStartTime
        {
            get
            {
                if (!NextStartTime_DateTime.HasValue) return 0;
                return (int)NextStartTime_DateTime.Value.TimeOfDay.TotalSeconds;
            }
            set { NextStartTime_DateTime = DateTime.Today.AddSeconds(value); }
        }
        /// <summary>
        /// Empty text when no date is set.
        /// </summary>
        public string NextStartTimeStr
        {
            get {
                if (!NextStartTime_DateTime.HasValue)
                    return string.Empty;
                return Utilities.GetFormattedTime((int)NextStartTime_DateTime.Value.TimeOfDay.TotalSeconds);
            }
        }

        public int StartTime { get; set; }
        public string StartTimeStr
        {
            get { return Utilities.GetFormattedTime(StartTime); }
        }
        /// <summary>
        /// Nullable times are passed unchanged to the formatter.
        /// </summary>
        public int? StopTime { get; set; }
        public string StopTimeStr
        {
            get { return Utilities.GetFormattedTime(StopTime); }
        }
        public int? GroupStopTime { get; set; }
        public string GroupStopTimeStr
        {
            get { return Utilities.GetFormattedTime(GroupStopTime); }
        }
        public double TotalArea { get; set; }
        public int IntervalBetweenCycles { get; set; }
        public string IntervalBetweenCyclesStr { get; set; }

        public string ActualFactor { get; set; }
        /// <summary>
        /// Negative factors give empty text; 0 and above are shown as the raw number.
        /// </summary>
        private string GetActualFactor(IrrigationProgram ip)
        {
            if (ip == null)
                return string.Empty;

            if (ip.ActualFactor < 0)
                return string.Empty;

            return ip.ActualFactor.ToString();
        }

        public string ActualFlowStr { get; private set; }
        /// <summary>
        /// Returns empty text when WaterFlowUnit is null or no meter is passed. Otherwise it passes
        /// ip.ActualFlow with LiterPerHour first and WaterFlowUnit second, and formats the result
        /// with the meter's DecimalPlaces.
        /// </summary>
        public async Task<string> GetActualFlowStr(IrrigationProgram ip, MeterLookupData meter)
        {
                if (WaterFlowUnit == null)
                    return string.Empty;
                double flow = UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.LiterPerHour), WaterFlowUnit, ip.ActualFlow);
                string units = "";
                if (meter != null)
                {
                    units = Utilities.GetFormattedValue(flow, meter.DecimalPlaces) + " " + WaterFlowUnit.Abbreviation;
                }
                else
                    return string.Empty;

                return units;
        }

        public int RemainingDays { get; set; }
        public int MinRemainingDays { get; set; }
        public int DaysInterval { get; set; }
        public int NumberOfCycles { get; set; }
        public byte RemainingCycles { get; set; }
        public byte ProgramRemainingCycles { get; set; }

        /// <summary>
        /// Authority level cached by IsCanEdit or IsCanOperate after their first lookup. It is
        /// never cleared, so later calls on the same model reuse it even if User changes.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate { get; set; }
        public bool CanClearAlarm { get; set; }

        /// <summary>
        /// Checks clear-alarm permission for the program's main line and its first valve's output;
        /// with no valve, output id 0 and type None are passed. The result is not cached, and it is
        /// false for a program without a group.
        /// </summary>
        public bool IsCanClearAlarm(IrrigationProgram ip)
        {
            if (ip == null || ip.IrrigationGroup == null)
                return false;

            int outputId = 0;
            IccEntityType outputType = IccEntityType.None;
            IrrigationProgramValve ipValve = IrrigationProgramBL.GetFirstValve(ip);
            if (ipValve != null)
            {
                outputId = ipValve.OutputId;
                outputType = (IccEntityType)ipValve.OutputType;
            }

            return User.IsUserAuthorizedClearAlarm(ip.FieldUnitId, ip.MainLineId, IccEntityType.MainLine,
                outputType, outputId);
        }

        /// <summary>
        /// Returns the cached level when present. Otherwise it looks up the user's
        /// MainLineDefAccess authority for the main line and the first valve output, caches it, and
        /// requires Operate or higher. A program without a group is denied without caching.
        /// </summary>
        public bool IsCanOperate(IrrigationProgram ip)
        {
            if (authority.HasValue)
            {
                return ((AccessType)authority >= AccessType.Operate);
            }

            if (ip == null || ip.IrrigationGroup == null)
                return false;

            int outputId = 0;
            IccEntityType outputType = IccEntityType.None;
            IrrigationProgramValve ipValve = IrrigationProgramBL.GetFirstValve(ip);
            if (ipValve != null)
            {
                outputId = ipValve.OutputId;
                outputType = (IccEntityType)ipValve.OutputType;
            }
            AccessType at = User.GetUserAuthority(Authorities.MainLineDefAccess, ip.FieldUnitId, ip.MainLineId,
                IccEntityType.MainLine, outputType, outputId);
            authority = (int)at;
            return (at >= AccessType.Operate);
        }
        public bool CanEdit { get; set; }

        /// <summary>
        /// Same lookup and cache as IsCanOperate, but requires EditAll or higher.
        /// </summary>
        private bool IsCanEdit(IrrigationProgram ip)
        {
            if (authority.HasValue)
            {
                return ((AccessType)authority >= AccessType.EditAll);
            }

            if (ip == null || ip.IrrigationGroup == null) return false;

            int outputId = 0;
            IccEntityType outputType = IccEntityType.None;
            IrrigationProgramValve ipValve = IrrigationProgramBL.GetFirstValve(ip);
            if (ipValve != null)
            {
                outputId = ipValve.OutputId;
                outputType = (IccEntityType)ipValve.OutputType;
            }
            AccessType at = User.GetUserAuthority(Authorities.MainLineDefAccess, ip.FieldUnitId, ip.MainLineId,
                IccEntityType.MainLine, outputType, outputId);
            authority = (int)at;
            return (at >= AccessType.EditAll);
        }

        public UserModel User { get; set; }

        public int ValueUnit { get; set; }
        public int ValueDecimalPlaces { get; set; }

        /// <summary>
        /// Time-based programs give a length formatted from seconds by TimeUtils.Sec2Time. Quantity
        /// programs pass RemainingWater with Liter first and the ValueUnit unit second, and format
        /// with ValueDecimalPlaces. PrepareAllData takes both from the meter's volume settings.
        /// Returns empty text when the unit lookup returns null.
        /// </summary>
        internal async Task<string> GetFormattedRemainingWater(IrrigationProgram ip)
        {
            if (ip == null)
                return string.Empty;
            if (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
            {
                return TimeUtils.Sec2Time((int)ip.RemainingWater, TimeUtils.TimeTypes.Length);
            }

            Unit u = await ElreLioUtils.GetUnit(ValueUnit);
            if (u == null)
                return string.Empty;
            return Utilities.GetFormattedValue(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), u, 
                ip.RemainingWater), ValueDecimalPlaces, u.Abbreviation);
        }

        /// <summary>
        /// Empty text when there is no flow value or the unit lookup returns null; the flow is
        /// passed with LiterPerHour first and the chosen unit second.
        /// </summary>
        internal async Task<string> GetFormattedFlow(double? actualFlow, Unit.Units u, int decimalPlaces)
        {
            if (actualFlow == null)
                return string.Empty;
            Unit flow = await ElreLioUtils.GetUnit(u);
            if (flow == null)
                return string.Empty;
            return Utilities.GetFormattedValue(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.LiterPerHour), flow, 
                actualFlow.Value), decimalPlaces, flow.Abbreviation);
        }

        /// <summary>
        /// Same as the entity overload, but the unit and decimals come from the caller, so it works
        /// without a prepared meter.
        /// </summary>
        internal async Task<string> GetFormattedRemainingWater(int irrigationBasis, double remainingWater, Unit.Units u, int decimalPlaces)
        {
            if (irrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
            {
                return TimeUtils.Sec2Time((int)remainingWater, TimeUtils.TimeTypes.Length);
            }

            Unit uu = await ElreLioUtils.GetUnit(u);
            if (uu == null)
                return string.Empty;
            return Utilities.GetFormattedValue(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.Liter), uu,
                remainingWater), decimalPlaces, uu.Abbreviation);
        }

        /// <summary>
        /// Quantity programs reuse WaterDebtQuantity, which PrepareAllData already converted, and
        /// take only the abbreviation from ValueUnit, so this must follow that preparation.
        /// </summary>
        internal async Task<string> GetFormattedDebt(IrrigationProgram ip)
        {
            if (ip == null)
                return string.Empty;
            if (ip.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
            {
                return TimeUtils.Sec2Time((int)ip.WaterDebt, TimeUtils.TimeTypes.Length);
            }

            Unit u = await ElreLioUtils.GetUnit(ValueUnit);
            if (u == null)
                return string.Empty;
            return Utilities.GetFormattedValue(WaterDebtQuantity, ValueDecimalPlaces, u.Abbreviation);
        }

        public string FormattedStatus { get; set; }
        /// <summary>
        /// Watering, alarm and program wait states, and groups that are waiting or waiting for
        /// release, all produce the same pattern: status text, a period, the remaining-water label
        /// and the remaining water. Every other state gives empty text, as does a program without a
        /// group.
        /// </summary>
        public async Task<string> GetFormattedStatus(IrrigationProgram ip, IrrigationProgramFertModel firstFertModel)
        {
            if (ip == null || ip.IrrigationGroup == null)
                return string.Empty;

            IrrigationGroup.GroupStatuses groupStatus = (IrrigationGroup.GroupStatuses)ip.IrrigationGroup.Group_Status;

            ProgramStatuses programStatus = (ProgramStatuses)ip.Program_Status;

            // Watering is checked first with a byte comparison; the alarm and wait cases below
            // produce the same text.
            if (ip.Program_Status == (byte)ProgramStatuses.Watering)//WATERING
            {
                var runTime = SytarexDictionary.IrrigationProgramDef_RemainingWater;
                return $"{GetStatusText(ip)}. {runTime} {await GetFormattedRemainingWater(ip)}";
            }

            switch (programStatus)
            {
                case ProgramStatuses.AlarmHighFlow://131
                case ProgramStatuses.AlarmLowFlow://132
                case ProgramStatuses.AlarmNoFlow://133
                case ProgramStatuses.AlarmNoFertFlow://134
                case ProgramStatuses.WaitACFail://207
                case ProgramStatuses.WaitACOverCurrent://206
                case ProgramStatuses.WaitFertMeterCommFail://203
                case ProgramStatuses.WaitFertOutputCommFail://202
                case ProgramStatuses.WaitMainValveCommFail://204
                case ProgramStatuses.WaitMeterCommFail://201
                case ProgramStatuses.WaitWaterValveCommFail://205
                    var runTime = SytarexDictionary.IrrigationProgramDef_RemainingWater;
                    return $"{GetStatusText(ip)}. {runTime} {await GetFormattedRemainingWater(ip)}";
            }

            switch (groupStatus)
            {
                case IrrigationGroup.GroupStatuses.WaitToRelease://5
                case IrrigationGroup.GroupStatuses.Waiting://3
                    var runTime2 = SytarexDictionary.IrrigationProgramDef_RemainingWater;
                    return $"{GetStatusText(ip)}. {runTime2} {await GetFormattedRemainingWater(ip)}";
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// The standard entry point is not supported: it throws NotSupportedException, so
        /// validation must use the overload below.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Lazily yields one result per violated limit, attached to the named properties. It checks
        /// the entity's RemainingWater and WaterDebt, not this model's converted values, plus this
        /// model's day and cycle counts. FieldUnit must be set for the final check.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext, IrrigationProgram ip, MeterDI meter)
        {
            string[] remainingWaterProperty = { "RemainingWaterQuantity", "RemainWaterTimeStr" };
            string[] debtWaterProperty = { "WaterDebtQuantity", "WaterDebtTimeStr" };
            if (IrrigationBase == (int)IrrigationProgram.IrrigationBasisTypes.Quantity)//Quantity
            {
                // Quantity programs need a meter; without one a single error is reported and the
                // range checks are skipped.
                if (meter == null)
                {
                    yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorMeterNotSelected_RequireForIrrigationProgram,
                        this.Name), remainingWaterProperty);
                }
                else
                {
                    Unit literUnit = CacheData.Cache.GetUnit(41);
                    Unit meterUnit = CacheData.Cache.GetUnit(meter.PulseUnit.GetValueOrDefault());
                    Unit waterQuantityUnit = CacheData.Cache.GetUnit(meter.VolumeUnit);

                    // Remaining water and debt, converted into the meter's pulse unit, must fit 0
                    // to 65535 (UInt16.MaxValue). The message shows that maximum converted back
                    // into the meter's volume unit, with no abbreviation if that unit is null.
                    double valueInPulseUnit = UnitBL.Convert(literUnit, meterUnit, ip.RemainingWater);
                    if (valueInPulseUnit < 0 || valueInPulseUnit > UInt16.MaxValue)
                    {
                        var maxValue = UnitBL.Convert(meterUnit, waterQuantityUnit, UInt16.MaxValue);
                        yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange,
                            0, maxValue.ToString() + " " + ( waterQuantityUnit == null ? string.Empty : waterQuantityUnit.Abbreviation)), remainingWaterProperty);
                    }
                    valueInPulseUnit = UnitBL.Convert(literUnit, meterUnit, ip.WaterDebt);
                    if (valueInPulseUnit < 0 || valueInPulseUnit > UInt16.MaxValue)
                    {
                        var maxValue = UnitBL.Convert(meterUnit, waterQuantityUnit, UInt16.MaxValue);
                        yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange,
                            0, maxValue.ToString() + " " + (waterQuantityUnit == null ? string.Empty : waterQuantityUnit.Abbreviation)), debtWaterProperty);
                    }
                }
            }
            else
            { //The water quantity is in seconds
                double wq = ip.RemainingWater;
                double debtTime = ip.WaterDebt;

                // The limit depends on ActualWaterQuantity. Below 14400, the values must fit 0 to
                // 65535 seconds. Otherwise only the upper bound of 3932100 s is checked, which is
                // 1092 h 15 min (1092 × 3600 + 15 × 60). A null ActualWaterQuantity takes the
                // second branch.
                if (ip.ActualWaterQuantity < 14400)
                {
                    if (wq > UInt16.MaxValue || wq < 0)
                    {
                        yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"), remainingWaterProperty);
                    }
                    if (debtTime > UInt16.MaxValue || debtTime < 0)
                    {
                        yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"), debtWaterProperty);
                    }
                }
                else
                {
                    if (wq > 3932100)
                    {
                        yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange, "00:00:00", "1092:15:00"), remainingWaterProperty);
                    }
                    if (ip.WaterDebt > 3932100)
                    {
                        yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange, "00:00:00", "1092:15:00"), debtWaterProperty);
                    }
                }
            }
            // RemainingDays must lie between MinRemainingDays, which PrepareAllData sets to 0 or
            // 1, and 60.
            if (RemainingDays < MinRemainingDays || RemainingDays > 60)
            {
                yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange,
                    MinRemainingDays, 60 ), new string[] { "RemainingDays" });
            }
            if (RemainingCycles < 0 || RemainingCycles > 99)
            {
                yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange,
                    0, 99), new string[] { "RemainingCycles" });
            }
            // Program cycle limits are checked only on field units with SupportIrriv 3 or higher.
            if (FieldUnit.SupportIrriv >= 3)
            {
                if (ProgramRemainingCycles < 0 || ProgramRemainingCycles > 99)
                {
                    yield return new ValidationResult(string.Format(IccDictionary.Messages_ErrorRange,
                        0, 99), new string[] { "ProgramRemainingCycles" });
                }
            }
        }
        private List<InternalFlagModel> intFlags;
        /// <summary>
        /// Replaces intFlags with one model per dummy flag. IntFlags is null until this runs, and a
        /// null list throws when enumerated.
        /// </summary>
        internal void SetIntFlags(List<DummyFlag> list)
        {
            intFlags = new List<InternalFlagModel>();
            foreach (DummyFlag item in list)
            {
                InternalFlagModel innt = new InternalFlagModel(item, FieldUnit, utcOffset);
                intFlags.Add(innt);
            }
        }
        /// <summary>
        /// Passes GroupProgramIndexForSort along with name, status and location; it is empty unless
        /// PrepareAllData set it.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name
                , Desc, StatusText, StatusImage, IccEntityType.IrrigationProgram, GroupProgramIndexForSort, Latitude, Longitude);
        }

        public List<ElementLinkModel> ActivatesEntity { get; set; }

        public List<InternalFlagModel> IntFlags
        {
            get { return intFlags; }
        }
        public int AccessId { get; set; }

        /// <summary>
        /// Fourteen slots: two weeks of seven days in the culture's day order.
        /// </summary>
        private string[] daysNames = new string[14];
        private bool[] daySet = new bool[14];

        /// <summary>
        /// Builds an image key: "ip", then "_o" when watering or "_c" otherwise, "_a" for a program
        /// or fert alarm, "_wr" when waiting for release or else "_w" for any stop-like state, and
        /// "_p" when the field unit has a major issue. For example, watering with an alarm on a
        /// unit with a major issue gives "ip_o_a_p", and an inactive idle program gives "ip_c_w".
        /// </summary>
        public string StatusCode
        {
            get 
            {
                bool isWatering = IsWatering;
                bool hasAlarm = IsAlarm || HasFertAlarm;
                bool isInStop = IsWait || IsMainLineStop || !IsActive || IsGroupSuspended;
                bool isWaitForRelease = IsWaitForRelease;
                
                // A program with no remaining cycles on units with SupportIrriv 2 or higher is
                // treated as finished. Waiting then no longer counts as a stop and
                // wait-for-release is ignored, while main-line stop, inactive and suspended still
                // count.
                if (FieldUnit.SupportIrriv >= 2
                    && ProgramRemainingCycles == 0)
                {
                    isInStop = IsMainLineStop || !IsActive || IsGroupSuspended;
                    isWaitForRelease = false;
                }

                string statusCode = "ip";
                if (isWatering)
                {
                    statusCode += "_o";
                }
                else
                {
                    statusCode += "_c";
                }
                if (hasAlarm)
                {
                    statusCode += "_a";
                }
                if (isWaitForRelease)
                {
                    statusCode += "_wr";
                }
                else if (isInStop)
                {
                    statusCode += "_w";
                }
                if (FieldUnitBL.HasMajorIssue(FieldUnit))
                {
                    statusCode += "_p";
                }
                return statusCode; 
            }
        }

        public string BaseClass
        {
            get { return "irrigationprogram"; }
        }
        public bool CanSample
        {
            get { return CanOperate; }
        }

        /// <summary>
        /// Set by the constructors unless the source is null; StatusCode, FailureStr, Validate and
        /// GetStatusText all read it.
        /// </summary>
        public FieldUnit FieldUnit { get; internal set; }

        public bool HasMainLineAlarm { get; set; }
        public int FertPumpsAlarms { get; set; }
        /// <summary>
        /// Requires both operate and clear-alarm rights, then any alarm source: the program's own
        /// alarm, the main line's alarm, or at least one fert pump alarm.
        /// </summary>
        public bool CanClearAlarms
        {
            get
            {
                if (!CanOperate)
                    return false;
                if (!CanClearAlarm)
                    return false;
                if (IsAlarm)
                    return true;
                if (HasMainLineAlarm)
                    return true;
                if (FertPumpsAlarms > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Location cannot be set for programs; PrepareAllData takes it from the valves.
        /// </summary>
        public bool CanSetLocation
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Set only from the project in the constructors, and 0 without a project.
        /// </summary>
        public int GroundAreaDecimalPlaces { get; private set; }
        public int GroundAreaUnit { get; private set; }
    }
}
