/*
 * Static helpers for irrigation programs: lists of program property names grouped by how they are
 * refreshed, numeric ids for list columns, filters and statuses, and functions that turn stored
 * values into display text or derived amounts. Formatting reads units through the shared
 * CacheData.Cache and falls back to plain numbers when that cache or a unit is missing. Several
 * status checks compare enum ranges, so they rely on the declared order of ProgramStatuses. A
 * small role class at the end holds its own column ids and an empty property list.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static SYTAREX.Domain.IrrigationProgram;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds no instance state: every field and method is static, and the three property lists
    /// below are shared, writable collections that every caller sees.
    /// </summary>
    public class IrrigationProgramBL
    {
        /// <summary>
        /// Seventeen property names. This is the realtime set without LastSample, LastUpdate,
        /// RemainingCycles, IrrigationClosingDelay and ProgramStatusFlags. The entries are plain
        /// strings, so the compiler does not catch a renamed property.
        /// </summary>
        public static List<string> LastUpdateProperties = new List<string>() {
            "Program_Status",
            "ActualFactor",
            "ActualFlow",
            "RemainingWater",
            "WaterDebt",
            "IrrigationBasis",
            "ExpectedEndOfIrrigation",
            "CalcRecord",
            "LastStartTime",
            "LastFinishTime",
            "StartWaterQuantity",
            "LastWaterQuantity",
            "Selected",
            "PendingRequest",
            "Active",
            "WaterQuantity",
            "ExpectedFlow"};

        /// <summary>
        /// The widest list, with twenty-two names. It holds every name in LastUpdateProperties plus
        /// LastSample, LastUpdate, RemainingCycles, IrrigationClosingDelay and ProgramStatusFlags.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>() {
            "Program_Status",
            "ActualFactor",
            "ActualFlow",
            "RemainingWater",
            "WaterDebt",
            "IrrigationBasis",
            "ExpectedEndOfIrrigation",
            "CalcRecord",
            "LastStartTime",
            "LastFinishTime",
            "StartWaterQuantity",
            "LastWaterQuantity",
            "LastSample",
            "LastUpdate",
            "Selected",
            "PendingRequest",
            "Active",
            "WaterQuantity",
            "ExpectedFlow",
            "RemainingCycles",
            "IrrigationClosingDelay",
            "ProgramStatusFlags"
        };

        /// <summary>
        /// Nineteen names: the RealtimeDatabaseProperties set without IrrigationBasis,
        /// WaterQuantity and ExpectedFlow. Unlike the two lists above, this is an array, so entries
        /// can be replaced but not added.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "Program_Status",
            "ActualFactor",
            "ActualFlow",
            "RemainingWater",
            "WaterDebt",
            "ExpectedEndOfIrrigation",
            "CalcRecord",
            "LastStartTime",
            "LastFinishTime",
            "StartWaterQuantity",
            "LastWaterQuantity",
            "LastSample",
            "LastUpdate",
            "Selected",
            "PendingRequest",
            "Active",
            "RemainingCycles",
            "IrrigationClosingDelay",
            "ProgramStatusFlags"
        };

        /// <summary>
        /// Stored in a byte and numbered from 1, so a zero value, such as that of an unset field,
        /// matches no member.
        /// </summary>
        public enum FieldIrrigationBasis : byte
        {
            MMSS = 1,
            HHMM = 2,
            PULSES = 3
        }

        /// <summary>
        /// Numbered from 1 with no gaps up to HasRemaining at 10.
        /// </summary>
        public enum FilterId
        {
            Alarms = 1,
            Waiting = 2,
            WaitForRelease = 3,
            Watering = 4,
            InProgram = 5,
            Stop = 6,
            Finished = 7,
            NotActive = 8,
            FieldUnitDisabled = 9,
            HasRemaining = 10,
        }

        /// <summary>
        /// Values are implicit except where an expression resets the count. Each following member
        /// counts on from the last explicit value in source order, not numeric order. Worked
        /// through: ProgramFullId is 6, so MainLineId is 10; ExpectedEndOfIrrigation is 47, so
        /// GroundArea is 49; IrrigationProgramDummyFlags is 58, so IrrigationClosingDelay is 91,
        /// NetFertilize 98 and LastWateringTime 96, while FieldUnitName goes back to 59. LastSample
        /// is 62, so Group_StopTime is 70, and Group_WaitClosingDelay is 90, so Fert_FertPumps is
        /// 100. The compiler accepts two names with one value, so check these sums after inserting
        /// a member.
        /// </summary>
        public enum Columns : int
        {
            None,
            Name,
            Description,
            ProgramId,
            ProgramName,
            ProgramStatus,
            ProgramFullId,
            MainLineId = Columns.ProgramFullId + 4,
            IrrigationBasis,
            Water,
            BaseWater,
            ExpectedFlow,
            PostFert,
            Active,
            StopIrrUnopenFert,
            SupportFertFactor,
            ActualFlow,
            RemainingWater,
            ActualFactor,
            ProgramStopTime,
            HighFlowPercent,
            LowFlowPercent,
            WaterLineValves,
            WaterFreeValves,
            WaterDummyFlags,
            IrrProgHeader,
            ProgramIndex,
            GroupProgramIndex,
            Selected,
            WaterDebt,
            ControlType,
            IsBurst,
            WaterVolume,
            WaterDuration,
            WaterDepth,
            BaseWaterVolume,
            BaseWaterDuration,
            BaseWaterDepth,
            RemainWaterVolume,
            RemainWaterDuration,
            RemainWaterDepth,
            DebtWaterVolume,
            DebtWaterDuration,
            DebtWaterDepth,
            ExpectedEndOfIrrigation,
            GroundArea = ExpectedEndOfIrrigation + 2,
            ActualWater,
            UserFactor,
            LastStartTime,
            LastFinishTime,
            LastAvgFlow,
            MainLineName,
            IrrigationProgramMainLineValves,
            IrrigationProgramFreeValves,
            IrrigationProgramDummyFlags,
            IrrigationClosingDelay = Columns.IrrigationProgramDummyFlags + 33,
            NetFertilize = Columns.IrrigationClosingDelay + 7,
            LastWateringTime = Columns.NetFertilize - 2,
            FieldUnitName = Columns.IrrigationProgramDummyFlags + 1,
            OpDomainName,
            CropTypeName,
            LastSample,
            Group_StopTime = Columns.LastSample + 8,
            Group_StartTime,
            Group_StartCond,
            Group_StopCond,
            Group_WaitCond,
            Group_AccessId,
            Group_Name,
            Group_NumberOfCycles,
            Group_IntervalBetweenCycles,
            Group_RemainingDays,
            Group_NextStartTime,
            Group_ReadyStartTime,
            Group_ActionOnCommFail,
            Group_IntervalType,
            Group_GroupSuspend,
            Group_IsBurst,
            Group_IrrigationDaysType,
            Group_IrrigationDays,
            Group_RemainingCycles,
            Group_GroupStatus,
            Group_WaitClosingDelay,
            Fert_FertPumps = Columns.Group_WaitClosingDelay + 10,
            Fert_SelectFertPump,
            Fert_PreFertWater,
            Fert_Basis,
            Fert_Type,
            Fert_Fert,
            Fert_RemainingFert,
            Fert_RemainingPreFert,
            Fert_Flow,
            Fert_SelectCurrentFertPump,
            Fert_SelectAdvFertPump,
            Fert_Volume,
            Fert_WaterFertRatio,
            Fert_FertPerArea,
            Fert_WaterFertRatioCalc,
            Fert_FertPerAreaCalc
        }

        /// <summary>
        /// Explicit values 0 to 4, so Manual is the value of an unset field.
        /// </summary>
        public enum ControlTypes : int
        {
            Manual = 0,
            SemiAutomatic = 1,
            Automatic = 2,
            DailyDepth = 3,
            OutsideDepth = 4
        }

        public enum IrrigationDaysType : int
        {
            WeekDays = 0,
            Interval = 1
        }

        /// <summary>
        /// No explicit values, so GroupSuspended is 0 and None is 8. Inserting a member renumbers
        /// every member after it.
        /// </summary>
        public enum IrrigationProgramPreviewStatus
        {
            GroupSuspended,
            Alarm,
            Watering,
            Wait,
            WaitToRelease,
            InProgram,
            Stop,
            Finish,
            None
        }

        /// <summary>
        /// TimeInMinutes and Time bases below 14400 give MMSS, and 14400 or more give HHMM. For example
        /// 14399 gives MMSS and 14400 gives HHMM. Every other basis gives PULSES.
        /// GetIrrigationBasis below handles Time and unknown bases differently.
        /// </summary>
        public static FieldIrrigationBasis GetFieldIrrigationBasis(IrrigationBasisTypes irrigationBasis, double quantity)
        {
            FieldIrrigationBasis result;
            if (irrigationBasis == IrrigationBasisTypes.TimeInMinutes || irrigationBasis == IrrigationBasisTypes.Time)
                result = (quantity < SecondsConstants.FOUR_HOURS)
                    ? FieldIrrigationBasis.MMSS
                    : FieldIrrigationBasis.HHMM;
            else
                result = FieldIrrigationBasis.PULSES;
            return result;
        }

        /// <summary>
        /// Format basis and quantity
        /// </summary>
        /// <param name="meterUnit">Meter unit</param>
        /// <param name="decimalPlaces">Decimal places</param>
        public static string GetFormattedQuantity(IrrigationBasisTypes irrigationBasis, double quantity, int meterUnit, byte decimalPlaces)
        {
            string result = null;

            // This depends on the order of IrrigationBasisTypes: every basis at or below TimeInMinutes is
            // shown as a time duration. The cast truncates fractions, so 90.9 is formatted as 90.
            if (irrigationBasis <= IrrigationBasisTypes.TimeInMinutes)
            {
                int time = (int)quantity;
                result = Utilities.GetFormattedTimeDuration(time);
            }
            else if (CacheData.Cache != null)
            {
                // The quantity is taken to be in the Liter1 unit and is converted into the unit
                // with id meterUnit. With decimalPlaces 2 the format string becomes {0:N2} {1}, so
                // a converted 1234.5 prints as 1,234.50 followed by the unit abbreviation, under a
                // culture that groups digits with commas.
                Unit unit = CacheData.Cache.GetUnit(meterUnit);
                if (unit != null)
                {
                    var val = UnitBL.Convert(CacheData.Cache.GetUnit((int)Unit.Units.Liter1), unit, quantity);
                    result = string.Format("{0:N" + decimalPlaces + "} {1}", val, unit.Abbreviation);
                }
                else
                {
                    // An unknown meterUnit gives the raw, unconverted quantity with the culture's
                    // default decimal digits and no unit text. The result is the same as when the
                    // cache itself is absent.
                    result = string.Format("{0:F}", quantity);
                }
            }
            else
            {
                result = string.Format("{0:F}", quantity);
            }

            return result;
        }

        /// <summary>
        /// Same shape as GetFormattedQuantity but without the time branch. The flow is taken to be
        /// in liters per hour, converted to the unit with id flowUnit, and printed with
        /// decimalPlaces digits and the unit abbreviation. A missing cache or unit gives the
        /// unconverted number in F format with no unit.
        /// </summary>
        internal static string GetFormattedFlow(double flow, int flowUnit, byte decimalPlaces)
        {
            if (CacheData.Cache != null)
            {
                Unit unit = CacheData.Cache.GetUnit(flowUnit);
                if (unit != null)
                {
                    var val = UnitBL.Convert(CacheData.Cache.GetUnit((int)Unit.Units.LiterPerHour), unit, flow);
                    return string.Format("{0:N" + decimalPlaces + "} {1}", val, unit.Abbreviation);
                }
                return string.Format("{0:F}", flow);
            }
            else
            {
                return string.Format("{0:F}", flow);
            }
        }

        /// <summary>
        /// Format status
        /// </summary>
        /// <param name="programStatus">Status of irrigation program</param>
        /// <param name="groupStatus">Status of irrigation group</param>
        public static string GetProgramStatus(ProgramStatuses programStatus, IrrigationGroup.GroupStatuses groupStatus)
        {
            // Alarm, stop and wait statuses and Watering each get their own text, and every other
            // program status falls through to the group's status. Some dictionary keys differ from
            // the status names: for example, AlarmNoFlow uses the UnOpen text and StopFertNoFlow
            // uses the StopUnopenFert text.
            switch (programStatus)
            {
                case ProgramStatuses.AlarmHighFlow:
                    return SytarexDictionary.IrrigationProgramStatus_HighFlow;
                case ProgramStatuses.AlarmLowFlow:
                    return SytarexDictionary.IrrigationProgramStatus_LowFlow;
                case ProgramStatuses.AlarmNoFlow:
                    return SytarexDictionary.IrrigationProgramStatus_UnOpen;
                case ProgramStatuses.AlarmNoFertFlow:
                    return SytarexDictionary.IrrigationProgramStatus_UnOpenFert;
                case ProgramStatuses.StopACFail:
                    return SytarexDictionary.IrrigationProgramStatus_StopACFail;
                case ProgramStatuses.StopACOverCurrent:
                    return SytarexDictionary.IrrigationProgramStatus_StopACOverCurrent;
                case ProgramStatuses.StopFertMeterCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_StopFertMeterCommFail;
                case ProgramStatuses.StopFertOutputCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_StopFertOutputCommFail;
                case ProgramStatuses.StopFertUncontrol:
                    return SytarexDictionary.IrrigationProgramStatus_StopFertUnControl;
                case ProgramStatuses.StopMainValveCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_StopMainValveCommFail;
                case ProgramStatuses.StopMeterCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_StopMeterCommFail;
                case ProgramStatuses.StopStopCondition:
                    return SytarexDictionary.IrrigationProgramStatus_StopStopCondition;
                case ProgramStatuses.StopStopTime:
                    return SytarexDictionary.IrrigationProgramStatus_StopStopTime;
                case ProgramStatuses.StopFertNoFlow:
                    return SytarexDictionary.IrrigationProgramStatus_StopUnopenFert;
                case ProgramStatuses.StopWaterValveCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_StopWaterValveCommFail;
                case ProgramStatuses.WaitACFail:
                    return SytarexDictionary.IrrigationProgramStatus_WaitACFail;
                case ProgramStatuses.WaitACOverCurrent:
                    return SytarexDictionary.IrrigationProgramStatus_WaitACOverCurrent;
                case ProgramStatuses.WaitFertMeterCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_WaitFertMeterCommFail;
                case ProgramStatuses.WaitFertOutputCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_WaitFertOutputCommFail;
                case ProgramStatuses.WaitMainValveCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_WaitMainValveCommFail;
                case ProgramStatuses.WaitMeterCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_WaitMeterCommFail;
                case ProgramStatuses.WaitWaterValveCommFail:
                    return SytarexDictionary.IrrigationProgramStatus_WaitWaterValveCommFail;
                case ProgramStatuses.Watering:
                    return SytarexDictionary.IrrigationProgramStatus_Watering;

                default:
                    // When GetGroupStatusText finds no match it returns an empty string, so the
                    // result is the group label followed by a single trailing space.
                    return SytarexDictionary.IrrigationGroup + " " + GetGroupStatusText(groupStatus);
            }
        }

        /// <summary>
        /// Get formatted group status string.
        /// </summary>
        /// <param name="groupStatus">The group status.</param>
        /// <returns>A string that containts group's current status.</returns>
        public static string GetGroupStatusText(IrrigationGroup.GroupStatuses groupStatus)
        {
            // Six group statuses have text. Any other value, including one cast from an
            // out-of-range number, returns an empty string instead of throwing.
            switch (groupStatus)
            {
                case IrrigationGroup.GroupStatuses.Watering:
                    return SytarexDictionary.IrrigationGroupStatus_Watering;

                case IrrigationGroup.GroupStatuses.InProgram:
                    return SytarexDictionary.IrrigationGroupStatus_InProgram;

                case IrrigationGroup.GroupStatuses.Waiting:
                    return SytarexDictionary.IrrigationGroupStatus_Waiting;

                case IrrigationGroup.GroupStatuses.Finished:
                    return SytarexDictionary.IrrigationGroupStatus_Finished;

                case IrrigationGroup.GroupStatuses.Stop:
                    return SytarexDictionary.IrrigationGroupStatus_Stopped;

                case IrrigationGroup.GroupStatuses.WaitToRelease:
                    return SytarexDictionary.IrrigationGroupStatus_WaitForRelease;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This range check depends on the declared order of ProgramStatuses. Every value between
        /// StopStopTime and StopACFail counts as a stop status, so reordering that enum changes
        /// the result.
        /// </summary>
        public static bool IsStopStatus(ProgramStatuses program_Status)
        {
            return
                program_Status >= ProgramStatuses.StopStopTime &&
                program_Status <= ProgramStatuses.StopACFail;
        }

        /// <summary>
        /// Takes a raw byte and casts it, so any byte is accepted, but only the four alarm members
        /// return true. Because it lists members one by one, it does not depend on enum order the
        /// way IsStopStatus and IsWaitstatus do.
        /// </summary>
        public static bool IsAlarmStatus(byte status)
        {
            switch ((ProgramStatuses)status)
            {
                case ProgramStatuses.AlarmHighFlow:
                case ProgramStatuses.AlarmLowFlow:
                case ProgramStatuses.AlarmNoFlow:
                case ProgramStatuses.AlarmNoFertFlow:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// This depends on the order of ProgramStatuses in the same way as IsStopStatus, from
        /// WaitMeterCommFail to WaitACFail.
        /// </summary>
        public static bool IsWaitstatus(ProgramStatuses programStatus)
        {
            return
                programStatus >= ProgramStatuses.WaitMeterCommFail &&
                programStatus <= ProgramStatuses.WaitACFail;
        }

        /// <summary>
        /// WaterQuantity is the actual quantity scaled back by the user factor as a percentage:
        /// ActualWaterQuantity 500 and UserFactor 125 give 500 * 100 / 125 = 400. A null item is
        /// ignored and a null actual quantity counts as 0. A factor of zero or below sets 0 instead
        /// of dividing by it.
        /// </summary>
        public static void SetWaterQuantity(IrrigationProgram item)
        {
            if (item != null)
            {
                if (item.UserFactor <= 0)
                    item.WaterQuantity = 0;
                else
                    item.WaterQuantity = (item.ActualWaterQuantity ?? 0) * 100 / item.UserFactor;
            }
        }

        /// <summary>
        /// Returns null for a null program or for a null or empty valve list. Otherwise it prefers
        /// valves whose OutputType is DigitalOutput and takes the one with the lowest
        /// InternalNumber; for example, digital valves numbered 7 and 3 give the one numbered 3. If
        /// no valve qualifies, it returns the first valve in list order, whatever its type.
        /// </summary>
        public static IrrigationProgramValve GetFirstValve(IrrigationProgram ip)
        {
            if (ip == null)
                return null;
            if (ip.IrrigationProgramValves == null || ip.IrrigationProgramValves.Count == 0)
                return null;

            var list = ip.IrrigationProgramValves.Where(v => v.OutputType == (int)IccEntityType.DigitalOutput).OrderBy(v => v.InternalNumber).ToList();
            if (list.Count == 0)
                return ip.IrrigationProgramValves[0];
            return list[0];
        }

        /// <summary>
        /// With netFertilize, the post-fertilization and pre-fertilization amounts are first
        /// removed from the water, and the remainder is floored at 0. The ratio then applies per
        /// 1000 units of water. Example: 10000 water, postFert 1000, preFertWater 2000 and ratio 5
        /// give 7000 * 5 / 1000 = 35, or 50 when netFertilize is false.
        /// </summary>
        public static double CalculateFertFromWaterFertRatio(double waterLiters, double waterFertRatio, bool netFertilize, double postFert, double preFertWater)
        {
            if (netFertilize)
            {
                waterLiters -= postFert;
                waterLiters -= preFertWater;
                if (waterLiters < 0)
                    waterLiters = 0;
            }
            return waterLiters * waterFertRatio / 1000;
        }

        /// <summary>
        /// A NaN area is treated as 0, so the result is 0 instead of NaN. Otherwise the result is a
        /// plain product: for example, 3.5 per unit of area over 20 gives 70.
        /// </summary>
        public static double CalculateFertFromFertPerArea(double literPerDunam, double groundArea)
        {
            if (double.IsNaN(groundArea))
                groundArea = 0;
            return literPerDunam * groundArea;
        }

        /// <summary>
        /// Unlike GetFieldIrrigationBasis, Time here always gives HHMM, and an unknown basis byte
        /// also gives HHMM. Only TimeInMinutes uses the 14400 threshold.
        /// </summary>
        public static FieldIrrigationBasis GetIrrigationBasis(byte irrigationProgramIrrigationBasis, double irrigationProgramQuantity)
        {
            var result = FieldIrrigationBasis.HHMM;
            // The byte is cast without a check, so a value outside IrrigationBasisTypes matches no
            // case and keeps the starting HHMM.
            switch ((IrrigationBasisTypes)irrigationProgramIrrigationBasis)
            {
                case IrrigationBasisTypes.Time:
                    result = FieldIrrigationBasis.HHMM;
                    break;

                case IrrigationBasisTypes.TimeInMinutes:
                    if (irrigationProgramQuantity < SecondsConstants.FOUR_HOURS)
                        result = FieldIrrigationBasis.MMSS;
                    else
                        result = FieldIrrigationBasis.HHMM;
                    break;

                // Quantity is the only basis mapped to PULSES here, whereas
                // GetFieldIrrigationBasis gives PULSES to every basis other than the two time
                // ones.
                case IrrigationBasisTypes.Quantity:
                    result = FieldIrrigationBasis.PULSES;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Business layer manages roles.
    /// </summary>
    public class RoleBL
    {
        /// <summary>
        /// Columns in the list of roles
        /// </summary>
        public enum Columns : int
        {
            /// <summary>
            /// No column
            /// </summary>
            None,
            /// <summary>
            /// After None at 0, Name, Description and AccessId take the values 1 to 3.
            /// </summary>
            Name,
            Description,
            AccessId,

            /// <summary>
            /// Jumps to 31, so this enum leaves 4 to 30 unused. The members after it count on to
            /// FertTankDefAccess at 39.
            /// </summary>
            FieldUnitDefAccess = 31,
            HWDefAccess,
            IODefAccess,
            MainLineDefAccess,
            FilterDefAccess,
            FertPumpDefAccess,
            FertFarmDefAccess,
            IrrProgramDefAccess,
            FertTankDefAccess

        }

        /// <summary>
        /// Contains no entries, so any loop over it does nothing.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
        };
    }
}
