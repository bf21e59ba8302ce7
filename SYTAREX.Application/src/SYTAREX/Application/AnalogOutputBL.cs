/*
 * Converts an analog output's values between field units and scaled engineering units with a
 * straight-line map built from the ranges in its IOSample, and offers static helpers that work
 * without an instance. The status helpers read bit 0 (value 1) as a communication failure and bit
 * 1 (value 2) as a hardware fault, and the communication failure wins when a single result is
 * needed. Other helpers format a value with its decimal places and a unit abbreviation from the
 * unit cache, and apply a new reading subject to hysteresis. The rest lists the property names and
 * column ids used for this entity type.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Text;

namespace SYTAREX.Application
{
    public class AnalogOutputBL
    {
        /// <summary>
        /// The output whose IOSample ranges drive both conversions; it is dereferenced without a
        /// null check, so it must have an IOSample before either conversion is called.
        /// </summary>
        private SYTAREX.Domain.AO ao;
        public AnalogOutputBL(SYTAREX.Domain.AO ao)
        {
            this.ao = ao;
        }

        /// <summary>
        /// Inverts the engineering map. The slope is the scaled span over the field span, the
        /// intercept is the scaled value at field zero, and the result is (engValue - intercept) /
        /// slope. With field 4..20 and scaled 0..160, the slope is 10 and the intercept is -40, so
        /// engValue 60 gives 10.
        /// </summary>
        public float GetFieldValue(float engValue)
        {
            double slope = 1;
            // An empty field range would divide by zero here, so in that case the slope stays 1.
            if (ao.IOSample.FieldUnitMaximumRange != ao.IOSample.FieldUnitMinimumRange)
                slope = (ao.IOSample.ScaledMaximumRange - ao.IOSample.ScaledMinimumRange) / (ao.IOSample.FieldUnitMaximumRange - ao.IOSample.FieldUnitMinimumRange);
            // A zero slope, from equal scaled limits, would make the division in the return
            // statement divide by zero, so it is forced back to 1.
            if (slope == 0)
                slope = 1;

            double intercept = ao.IOSample.ScaledMinimumRange - ao.IOSample.FieldUnitMinimumRange * slope;

            return (float)((engValue - intercept) / slope);
        }

        /// <summary>
        /// Forward map, field * slope + intercept. The slope is the same ratio as in GetFieldValue
        /// with both differences negated, so the two methods invert each other. With the same 4..20
        /// to 0..160 ranges, field 10 gives 10 * 10 - 40 = 60.
        /// </summary>
        public float GetEngValue(float fieldValue)
        {
            double slope = 1;
            if (ao.IOSample.FieldUnitMaximumRange != ao.IOSample.FieldUnitMinimumRange)
                slope = (ao.IOSample.ScaledMinimumRange - ao.IOSample.ScaledMaximumRange) / (ao.IOSample.FieldUnitMinimumRange - ao.IOSample.FieldUnitMaximumRange);
            // Same fallback as in GetFieldValue, so both directions use the identical slope and
            // stay inverse to each other.
            if (slope == 0)
                slope = 1;

            double intercept = ao.IOSample.ScaledMinimumRange - ao.IOSample.FieldUnitMinimumRange * slope;

            return (float)(fieldValue * slope + intercept);
        }

        #region Helper methods

        /// <summary>
        /// Maps a status word to a message. With status 3 both bits are set, and only the
        /// communication failure text is returned.
        /// </summary>
        public static string StatusText(int status)
        {
            if ((status & 1) > 0)
                return SytarexDictionary.CommFail;
            if ((status & 2) > 0)
                return SytarexDictionary.HardwareFailure;

            return SytarexDictionary.StatusOK;
        }

        /// <summary>
        /// Same precedence as StatusText: a communication failure comes before a hardware fault.
        /// </summary>
        public static Common.Utilities.StatusType GetStatusType(int status)
        {
            Common.Utilities.StatusType statusType = Common.Utilities.StatusType.Normal;
            if (HasCommFail(status))
                statusType = Common.Utilities.StatusType.HasIssues;
            else if (HasHWProblems(status))
                statusType = Common.Utilities.StatusType.Limited;

            return statusType;
        }

        public static bool HasCommFail(int status)
        {
            if ((status & 1) > 0)
                return true;

            return false;
        }

        public static bool HasHWProblems(int status)
        {
            if ((status & 2) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same precedence as StatusText, but bit 1 returns the HWFailure dictionary entry rather
        /// than HardwareFailure.
        /// </summary>
        public static string HWStatusText(int status)
        {
            if (HasCommFail(status))
                return SytarexDictionary.CommFail;
            if (HasHWProblems(status))
                return SytarexDictionary.HWFailure;

            return SytarexDictionary.StatusOK;
        }

        public static Common.Utilities.StatusType GetHWStatusType(int status)
        {
            if (HasCommFail(status))
                return Common.Utilities.StatusType.HasIssues;
            if (HasHWProblems(status))
                return Common.Utilities.StatusType.Limited;

            return Common.Utilities.StatusType.Normal;
        }

        /// <summary>
        /// Unlike the single-result helpers, lists every fault: one line per set status bit, then a
        /// line of alarm text decoded from the hardware status according to the physical connection
        /// type passed as pct.
        /// </summary>
        public static string GetFaultsText(int status, int hwStatus, int pct)
        {
            StringBuilder sb = new StringBuilder();
            if ((status & 1) > 0)
                SYTAREX.Common.Utilities.AppendToLine(sb, SytarexDictionary.CommFail);
            if ((status & 2) > 0)
                SYTAREX.Common.Utilities.AppendToLine(sb, SytarexDictionary.HWFailure);

            string line = string.Empty;
            // The shift binds tighter than the mask, so this keeps bits 16 to 23 of the hardware
            // status; for example, 0x00050000 becomes 5.
            hwStatus = hwStatus >> 16 & 0xFF;
            // Impact, Scorpio_MPLU and Piccolo share the ScorpioBL alarm decoding, and IrriMaxSP
            // uses LocalModuleBL; any other connection type adds no alarm line.
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.Impact:
                    line = ScorpioBL.GetAlarmStatusText(hwStatus, false, false);
                    break;
                case IOPhysicalConnectionType.Scorpio_MPLU:
                    line = ScorpioBL.GetAlarmStatusText(hwStatus, false, false);
                    break;
                case IOPhysicalConnectionType.Piccolo:
                    line = ScorpioBL.GetAlarmStatusText(hwStatus, false, false);
                    break;
                case IOPhysicalConnectionType.IrriMaxSP:
                    line = LocalModuleBL.GetAlarmStatusText(hwStatus, false);
                    break;
            }
            if (!string.IsNullOrEmpty(line))
                SYTAREX.Common.Utilities.AppendToLine(sb, line);

            return sb.ToString();
        }

        /// <summary>
        /// Formats the given value, or the output's current Value when none is passed, with the
        /// sample's decimal places (2 when there is no IOSample) and the unit abbreviation. A null
        /// or zero Unit, or a unit missing from the cache, gives no abbreviation.
        /// </summary>
        public static string GetValueText(SYTAREX.Domain.AO ao, double? value = null)
        {
            if (ao == null)
                return string.Empty;

            int unit = ao.Unit ?? 0;
            string abbr = string.Empty;
            if (unit != 0)
            {
                SYTAREX.Domain.Unit u = CacheData.Cache.GetUnit(unit);
                if (u != null)
                    abbr = u.Abbreviation;
            }

            int dp = 2;
            if (ao.IOSample != null)
                dp = ao.IOSample.DecimalPlaces;

            if (!value.HasValue)
                value = ao.Value;

            return SYTAREX.Common.Utilities.GetFormattedValue(value.Value, dp, abbr);
        }

        /// <summary>
        /// Same formatting for lookup data, which carries its own decimal places and a non-nullable
        /// unit id, so no fallback for decimals is needed.
        /// </summary>
        public static string GetValueText(SYTAREX.Service.Interfaces.DataEntities.SensorLookupData ao, double? value = null)
        {
            if (ao == null)
                return string.Empty;

            int unit = ao.Unit;
            string abbr = string.Empty;
            if (unit != 0)
            {
                SYTAREX.Domain.Unit u = CacheData.Cache.GetUnit(unit);
                if (u != null)
                    abbr = u.Abbreviation;
            }

            int df = ao.DecimalPlaces;

            if (!value.HasValue)
                value = ao.Value;

            return SYTAREX.Common.Utilities.GetFormattedValue(value.Value, df, abbr);
        }

        /// <summary>
        /// Applies a new reading. NaN is stored as 0, and an output without IOSample always takes
        /// the value. Otherwise the value changes only when it differs from the current one by at
        /// least Hysteresis: with Value 10 and Hysteresis 0.5, a reading of 10.3 is ignored and
        /// 10.5 is stored.
        /// </summary>
        public static void Update(SYTAREX.Domain.AO a, double value)
        {
            if (a == null)
            {
                return;
            }
            if (Double.IsNaN(value))
            {
                value = 0;
            }

            if (a.IOSample == null)
            {
                a.Value = value;
            }
            else
            {
                if (Math.Abs(a.Value - value) >= a.IOSample.Hysteresis)
                {
                    a.Value = value;
                }
            }
        }
        #endregion Helper methods

        #region Data Access
        /// <summary>
        /// Names written to the realtime database; unlike RuntimeProperties, this list also
        /// includes OwnerStatus.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "RemainingSampleDelay", "Value", "StatusBits", "LastUpdate", "LastSample", "OwnerStatus" };

        /// <summary>
        /// CommonBL.GetRuntimeProperties picks this array for the AO type, and these names are then
        /// left out of the AO preset data properties.
        /// </summary>
        public static string[] RuntimeProperties = { "RemainingSampleDelay", "Value", "StatusBits", "LastUpdate", "LastSample" };

        /// <summary>
        /// Ids are explicit and have gaps, so the number, not the position, identifies each column;
        /// renumbering one changes what that id refers to.
        /// </summary>
        public enum Columns 
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            RecordHistory = 5,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            Unit = 10,
            FieldUnitRangeType = 11,
            FieldUnitMinimumRange = 12,
            FieldUnitMaximumRange = 13,
            ScaledMinimumRange = 14,
            ScaledMaximumRange = 15,
            NormalMinimumRange = 16,
            NormalMaximumRange = 17,
            ValidMinimumRange = 18,
            ValidMaximumRange = 19,
            DatabaseLogDeadband = 20,
            DecimalPlaces = 25,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
            FullId = 40,
            Status = 41,
            Faults = 42,
            PhysicalConnectionLookup = 44,
            ValueText = 45,
            PhysicalConnectionPreview = 46,
            LastSample = 47
        }

        public enum FilterId
        {
            OK = 1,
            CommFail = 3,
            HardwareFail = 4
        }

        public enum Properties
        {
            CurrentValue = 0,
        }

        #endregion Data Access
    }
}
