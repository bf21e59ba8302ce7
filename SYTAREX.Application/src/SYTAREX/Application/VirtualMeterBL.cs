/*
 * Converts a virtual meter's stored values, kept in liters and liters per second, to and from the
 * counts a field unit uses in the meter's pulse unit. It also turns them into flow, accumulator
 * and SMS text. Instance methods work on the VirtualMeter given to the constructor and look units
 * up in IccAppCommon.Cache, mostly treating a null PulseUnit as Liter; the static formatters use
 * CacheData.Cache. UpdatePulseRatio rewrites the meter's PulseUnit, which each pulse conversion
 * reads, so conversions made after it use the derived unit. UpdateParametersFromPulseUnit derives
 * flow and volume units and decimals from PulseUnit, and Update applies new flow readings with
 * hysteresis.
 */
using System.Collections.Generic;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    public class VirtualMeterBL
    {
        /// <summary>
        /// Column ids with gaps (4, 6, 7, 9, 12, 17–19, 26 and 27 are unused); Latitude, Longitude
        /// and Zoom reuse 35–37 as in PiccoloBL.Columns.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,        //Tag
            Description = 2, //Name

            AccessId = 3,

            RecordHistory = 5,

            DataLogger = 8,

            FlowUnit = 10,
            PulseUnit = 11,
            InletMeters = 13,
            OutletMeters = 14,

            VolumeUnit = 15,
            VolumeDecimalPlaces = 16,

            ScaledMinimumRange = 20,
            ScaledMaximumRange = 21,

            NormalMinimumRange = 22,
            NormalMaximumRange = 23,

            ValidMinimumRange = 24,
            ValidMaximumRange = 25,

            DatabaseLogDeadband = 28,

            FlowDecimalPlaces = 29,

            Acc_Quantity = 30,
            AccYear_Quantity = 31,
            AccMonth_Quantity = 32,
            AccWeek_Quantity = 33,
            AccDay_Quantity = 34,

            //CommonPropertyData.PropertyId
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,

            //LookUp
            FullId = 40,
            Status = 41,
            Faults = 42,

            ValueText = 45,
            LastSample = 46,

            // Realtime 
            IncludeInSum = 50,

            MaxDayAlarmLevel = 51,
            MaxWeekAlarmLevel = 52,
            MaxMonthAlarmLevel = 53,
            MaxYearAlarmLevel = 54,

            MinDayAlarmLevel = 55,
            MinWeekAlarmLevel = 56,
            MinMonthAlarmLevel = 57,
            MinYearAlarmLevel = 58,
        }

        /// <summary>
        /// Same names in the same order as RuntimeProperties, held as a List.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties =
            new List<string>(new [] {"Accumulator", "Flow", "StatusBits", "LastUpdate", "LastSample",
             "AccYear", "AccMonth", "AccWeek", "AccDay",
             "MaxDayAlarmLevel", "MaxDayAlarmLevelReported","MinDayAlarmLevel", "MinDayAlarmLevelReported", 
             "MaxWeekAlarmLevel", "MaxWeekAlarmLevelReported", "MinWeekAlarmLevel", "MinWeekAlarmLevelReported", 
             "MaxMonthAlarmLevel", "MaxMonthAlarmLevelReported","MinMonthAlarmLevel", "MinMonthAlarmLevelReported", 
             "MaxYearAlarmLevel", "MaxYearAlarmLevelReported", "MinYearAlarmLevel","MinYearAlarmLevelReported"
            });

        public static string[] RuntimeProperties = new[]  //Must be ordered as in the change tables
        {
            "Accumulator",
            "Flow",
            "StatusBits",
            "LastUpdate",
            "LastSample",

            "AccYear",
            "AccMonth",
            "AccWeek",
            "AccDay",

            "MaxDayAlarmLevel",
            "MaxDayAlarmLevelReported",
            "MinDayAlarmLevel",
            "MinDayAlarmLevelReported",
            "MaxWeekAlarmLevel",
            "MaxWeekAlarmLevelReported",
            "MinWeekAlarmLevel",
            "MinWeekAlarmLevelReported",
            "MaxMonthAlarmLevel",
            "MaxMonthAlarmLevelReported",
            "MinMonthAlarmLevel",
            "MinMonthAlarmLevelReported",
            "MaxYearAlarmLevel",
            "MaxYearAlarmLevelReported",
            "MinYearAlarmLevel",
            "MinYearAlarmLevelReported"
        };

        #region Additional Types

        /// <summary>
        ///  This corresponds to the Virtual Mater status bits (uint)
        /// </summary>
        public enum StatusBits : uint
        {
            /// <summary>
            /// Flags are not contiguous: bits 0–3, 21–25 and 30. All lie below bit 31, so the (int)
            /// casts in InAlarm keep them positive.
            /// </summary>
            StableStatus = 1 << 0,
            MomentaryStatus = 1 << 1,
            CommFail = 1 << 2,
            HWFail = 1 << 3,
            MeterCommFail = 1 << 30,
            HighFlow = 1 << 25,
            MeterHWFail = 1 << 24,
            LowFlow = 1 << 23,
            Uncontrol = 1 << 22,
            Unopen = 1 << 21
        }

        public enum Properties
        {
            /// <summary>
            /// Selects which accumulator GetAccText reads; Flow has no case there, so it yields 0
            /// unless a value is passed in.
            /// </summary>
            Flow = 0,
            Accumulator = 1,
            DailyAcc = 2,
            WeeklyAcc = 3,
            MonthlyAcc = 4,
            YearlyAcc = 5,
        }

        /// <summary>
        /// This enumeration is base on the lookup table Filter (TableId = 91)
        /// </summary>
        public enum FilterId
        {
            OK = 1,
            LowDayAcc = 5,
            LowWeekAcc = 6,
            LowMonthAcc = 7,
            LowYearAcc = 8,
            HighDayAcc = 9,
            HighWeekAcc = 10,
            HighMonthAcc = 11,
            HighYearAcc = 12,
            FreeMeter = 13,
            WaterMeter = 14,
            FertMeter = 15,
            CheckByQuantity = 16
        }

        #endregion Additional Types

        /// <summary>
        /// The meter every instance method reads. The constructor stores it without a null check,
        /// and UpdatePulseRatio writes its PulseUnit.
        /// </summary>
        private VirtualMeter meter;

        public VirtualMeterBL(VirtualMeter meter)
        {
            this.meter = meter;
        }

        #region GetFlow

        /// <summary>
        /// Converts liters to pulse units through GetFieldFlow, then packs the whole number with
        /// MeterBL.PackFlow.
        /// </summary>
        public uint GetPackedFieldFlow(double flow)
        {
            return MeterBL.PackFlow(GetFieldFlow(flow));
        }

        /// <summary>
        /// Converts from the Liter unit to the meter's pulse unit (Liter when PulseUnit is null);
        /// the int cast truncates toward zero, so a conversion result of 2.7 becomes 2.
        /// </summary>
        public int GetFieldFlow(double flow)
        {
            var cache = IccAppCommon.Cache;
            var LiterPerSecond = cache.GetUnit((int)Unit.Units.Liter);
            var FlowUnitPerSecond = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            return (int)UnitBL.Convert(LiterPerSecond, FlowUnitPerSecond, flow);
        }

        /// <summary>
        /// Reverses GetPackedFieldFlow: unpacks with MeterBL.UnpackFlow, keeps the low 16 bits
        /// through the ushort cast, then converts from the pulse unit to liters. Fractions dropped
        /// when packing are not recovered.
        /// </summary>
        public double GetFlowForPackedFlow(ushort fieldUnitFlow)
        {
            ushort fieldFlow = (ushort)MeterBL.UnpackFlow(fieldUnitFlow);

            var cache = IccAppCommon.Cache;
            var LiterPerSecond = cache.GetUnit((int)Unit.Units.Liter);
            var FlowUnitPerSecond = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            return UnitBL.Convert(FlowUnitPerSecond, LiterPerSecond, (double)fieldFlow);
        }

        /// <summary>
        /// Same conversion as GetFlowForPackedFlow, for a value that is already unpacked.
        /// </summary>
        public double GetFlow(ushort flow)
        {
            var cache = IccAppCommon.Cache;
            var LiterPerSecond = cache.GetUnit((int)Unit.Units.Liter);
            var FlowUnitPerSecond = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            return UnitBL.Convert(FlowUnitPerSecond, LiterPerSecond, (double)flow);
        }

        /// <summary>
        /// Expresses meter.Accumulator, held in liters, as a count of pulse units; the uint cast
        /// drops the fraction.
        /// </summary>
        public uint GetFieldAccumulator()
        {
            var cache = IccAppCommon.Cache;
            var Liter = cache.GetUnit((int)Unit.Units.Liter);
            var AccUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            return (uint)UnitBL.Convert(Liter, AccUnit, meter.Accumulator);
        }

        /// <summary>
        /// Converts a field count of pulse units back to liters; the uint cast truncates before the
        /// value is widened to double, so the result has no fraction.
        /// </summary>
        public double GetAccumulator(uint fieldAccumulator)
        {
            var cache = IccAppCommon.Cache;
            var Liter = cache.GetUnit((int)Unit.Units.Liter);
            var AccUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            return (uint)UnitBL.Convert(AccUnit, Liter, fieldAccumulator);
        }
        #endregion

        /// <summary>
        /// Derives an integer pulse ratio for each inlet/outlet meter relative to the finest pulse
        /// unit among them, then makes that unit the virtual meter's PulseUnit. Each entry's Meter
        /// must be a key in realMetersIndex, or the indexer throws KeyNotFoundException. Example:
        /// real meters of 1 L and 10 L per pulse give minSlope 1 and ratios 1 and 10. With no
        /// entries, minSlope stays double.MaxValue, no ratio is set and PulseUnit becomes 0.
        /// </summary>
        public void UpdatePulseRatio(Dictionary<int, MeterDI> realMetersIndex)
        {
            var cache = IccAppCommon.Cache;
            var Liter = cache.GetUnit((int)Unit.Units.Liter);
            int secondaryStatusUnitId = 0;
            double minSlope = double.MaxValue;

            foreach (var virtualMeterInletOutletMeter in meter.VirtualMeterInletOutletMeters)
            {
                var realMeter = realMetersIndex[virtualMeterInletOutletMeter.Meter];
                var accUnit = cache.GetUnit(realMeter.PulseUnit ?? (int)Unit.Units.Liter);
                // Size of one pulse unit in liters. The smallest wins, and on a tie the first
                // meter's unit is kept because the comparison is strict.
                var inModuleSlopeInLiter = UnitBL.Convert(accUnit, Liter, 1);
                if (minSlope > inModuleSlopeInLiter)
                {
                    minSlope = inModuleSlopeInLiter;
                    secondaryStatusUnitId = accUnit.Id;
                }

            }
            // A second pass is needed because each ratio divides by the final minimum, known only
            // after the first loop.
            foreach (var virtualMeterInletOutletMeter in meter.VirtualMeterInletOutletMeters)
            {
                var realMeter = realMetersIndex[virtualMeterInletOutletMeter.Meter];
                var accUnit = cache.GetUnit(realMeter.PulseUnit ?? (int)Unit.Units.Liter);
                var inModuleSlopeInLiter = UnitBL.Convert(accUnit, Liter, 1);
                var defaultRatio = inModuleSlopeInLiter / minSlope;
                // Math.Round uses banker's rounding by default, so a ratio of 2.5 becomes 2 and
                // 3.5 becomes 4.
                virtualMeterInletOutletMeter.PulseRatio = (int)System.Math.Round(defaultRatio);
            }

            meter.PulseUnit = secondaryStatusUnitId;
        }

        #region GetValueText

        /// <summary>
        /// Formats Flow, taken as liters per second, in the entity's FlowUnit with that unit's
        /// abbreviation. If FlowUnit is null, 0 or not cached, the value stays in L/s. Decimal
        /// places come from IOSample, or 2 when it is null.
        /// </summary>
        public static string GetValueText(VirtualMeter entity)
        {
            var LiterPerSecond = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerSecond);
            double value = entity.Flow;
            var flowUnitId = entity.FlowUnit.GetValueOrDefault();
            string unitAbb = LiterPerSecond.Abbreviation;

            if (flowUnitId != 0)
            {
                var flowSecondUnit = CacheData.Cache.GetUnit(flowUnitId);
                if (flowSecondUnit != null)
                {
                    unitAbb = flowSecondUnit.Abbreviation;
                    value = UnitBL.Convert(LiterPerSecond, flowSecondUnit, value);

                }
            }
            int decimalPlaces = 2;
            if (entity.IOSample != null)
                decimalPlaces = entity.IOSample.DecimalPlaces;
            return Utilities.GetFormattedValue(value, decimalPlaces, unitAbb);
        }

        /// <summary>
        /// Same conversion for lookup data, with decimal places from meter.DecimalPlaces. A
        /// supplied value replaces the converted flow as is, without conversion, but still gets the
        /// flow unit's abbreviation.
        /// </summary>
        public static string GetValueText(MeterLookupData meter, double? value = null)
        {
            var LiterPerSecond = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerSecond);
            double doubleValue = meter.Flow;
            var flowUnitId = meter.FlowUnit;
            string unitAbb = LiterPerSecond.Abbreviation;

            if (flowUnitId != 0)
            {
                var flowSecondUnit = CacheData.Cache.GetUnit(flowUnitId);
                if (flowSecondUnit != null)
                {
                    unitAbb = flowSecondUnit.Abbreviation;
                    doubleValue = UnitBL.Convert(LiterPerSecond, flowSecondUnit, doubleValue);

                }
            }

            if (value != null)
                doubleValue = (double)value;
            int decimalPlaces = 2;
            decimalPlaces = meter.DecimalPlaces;
            return Utilities.GetFormattedValue(doubleValue, decimalPlaces, unitAbb);
        }
        /// <summary>
        /// Picks the accumulator chosen by type and converts it from liters to VolumeUnit when that
        /// id is non-zero and cached. It formats the result with VolumeDecimalPlaces.
        /// Properties.Flow and unlisted values leave 0. A supplied value overrides the reading and
        /// is not converted.
        /// </summary>
        public static string GetAccText(MeterLookupData meter, Properties type, double? value = null)
        {
            double doubleValue = 0;
            switch (type)
            {
                case Properties.Accumulator:
                    doubleValue = meter.Accumulator;
                    break;
                case Properties.DailyAcc:
                    doubleValue = meter.AccDay;
                    break;
                case Properties.WeeklyAcc:
                    doubleValue = meter.AccWeek;
                    break;
                case Properties.MonthlyAcc:
                    doubleValue = meter.AccMonth;
                    break;
                case Properties.YearlyAcc:
                    doubleValue = meter.AccYear;
                    break;
            }
            var Liter = CacheData.Cache.GetUnit((int)Unit.Units.Liter);
            var accUnit = meter.VolumeUnit;
            string unitAbb = Liter.Abbreviation;

            if (accUnit != 0)
            {
                var volumeUnit = CacheData.Cache.GetUnit(accUnit);
                if (volumeUnit != null)
                {
                    unitAbb = volumeUnit.Abbreviation;
                    doubleValue = UnitBL.Convert(Liter, volumeUnit, doubleValue);

                }
            }

            if (value != null)
                doubleValue = (double)value;
            int decimalPlaces = 2;
            decimalPlaces = meter.VolumeDecimalPlaces;
            return Utilities.GetFormattedValue(doubleValue, decimalPlaces, unitAbb);
        }
        #endregion
        /// <summary>
        /// Converts a liter quantity to pulse units; the ushort cast keeps only the whole part.
        /// </summary>
        public ushort GetFieldPulses(double literQuantity)
        {
            var cache = IccAppCommon.Cache;
            var Liter = cache.GetUnit((int)Unit.Units.Liter);
            var AccUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            return (ushort)UnitBL.Convert(Liter, AccUnit, literQuantity);
        }

        /// <summary>
        /// True when any of LowFlow, HighFlow, Uncontrol or Unopen is set; comm and hardware
        /// failure bits alone return false. Example: (1 &lt;&lt; 25) | (1 &lt;&lt; 2) is true
        /// because of HighFlow.
        /// </summary>
        public static bool InAlarm(int status)
        {
            if ((status & (int)StatusBits.LowFlow) > 0)
                return true;
            if ((status & (int)StatusBits.HighFlow) > 0)
                return true;
            if ((status & (int)StatusBits.Uncontrol) > 0)
                return true;
            if ((status & (int)StatusBits.Unopen) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Turns a flow in the meter's FlowUnit into pulse units in two steps. First it applies a
        /// scale chosen from FlowUnit, then it converts through liters into the pulse unit (Liter
        /// when PulseUnit is null).
        /// </summary>
        public double GetPulsesInHourFromFlow(double flow)
        {
            // Multiplies by 60 for the four listed per-minute and per-hour units and by 3600 for
            // cf3PerHour. Other units, and a null FlowUnit read as 0, are not scaled.
            if ((Unit.Units)(meter.FlowUnit ?? 0) == Unit.Units.LiterPerMinute ||
               (Unit.Units)(meter.FlowUnit ?? 0) == Unit.Units.MLiterPerMinute ||
               (Unit.Units)(meter.FlowUnit ?? 0) == Unit.Units.MLiterPerHour ||
               (Unit.Units)(meter.FlowUnit ?? 0) == Unit.Units.LiterPerHour)
                flow = (double)flow * 60.0;
            else if ((Unit.Units)(meter.FlowUnit ?? 0) == Unit.Units.cf3PerHour)
                flow = (double)flow * 3600.0;

            var cache = IccAppCommon.Cache;
            var hour = (Unit.Units.Liter);
            // The chosen value only serves as a conversion factor: flow is treated as a quantity
            // in that unit and converted to liters below. Units without a case, including
            // LiterPerSecond and cf3PerHour, keep Liter as the source unit.
            switch (((Unit.Units)meter.FlowUnit.GetValueOrDefault()))
            {
                case Unit.Units.cf3PerMinute:
                case Unit.Units.MLiterPerMinute:
                    hour = (Unit.Units.Gallon100);
                    break;
                case Unit.Units.MLiterPerHour:
                case Unit.Units.GallonPerHour:
                    hour = (Unit.Units.CubicMeterPerMinute);
                    break;
                case Unit.Units.LiterPerHour:
                case Unit.Units.cf3PerSecond:
                    hour = (Unit.Units.TenKiloliter);
                    break;
                case Unit.Units.LiterPerSecond:
                    break;
                case Unit.Units.cf3PerHour:
                    break;
            }

            // The variable named LiterPerSecond holds the Liter unit, so both conversions below
            // are between volume units.
            var LiterPerSecond = cache.GetUnit((int)Unit.Units.Liter);
            var newUnit = cache.GetUnit((int)hour);
            flow = UnitBL.Convert(newUnit, LiterPerSecond, flow);
            var fieldUnitPulseUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter);
            flow = UnitBL.Convert(LiterPerSecond, fieldUnitPulseUnit, flow);

            return flow;
        }

        /// <summary>
        /// Converts the argument, taken in the LiterPerSecond unit, to the meter's FlowUnit, with
        /// no scaling beyond UnitBL.Convert.
        /// </summary>
        public double GetFlowInMeterUnits(double flowInLiterPerHour)
        {
            var flowUnit = (Unit.Units)meter.FlowUnit.GetValueOrDefault();

            var cache = IccAppCommon.Cache;
            var literPerSecondUnit = cache.GetUnit((int)Unit.Units.LiterPerSecond);
            var meterFlowUnit = cache.GetUnit((int)flowUnit);
            return UnitBL.Convert(literPerSecondUnit, meterFlowUnit, flowInLiterPerHour);
        }

        /// <summary>
        /// Sets FlowUnit, VolumeUnit and both decimal-place settings from the pulse unit. A null
        /// PulseUnit reads as 0 and takes the default branch, like any unlisted unit. IOSample is
        /// written without a check, so it must be non-null whenever meter is.
        /// </summary>
        public static void UpdateParametersFromPulseUnit(VirtualMeter meter)
        {
            if (meter == null)
                return;

            switch ((Unit.Units)meter.PulseUnit.GetValueOrDefault())
            {
                case Unit.Units.Gallon100:
                case Unit.Units.KiloGallon1:
                    meter.FlowUnit = (int)Unit.Units.cf3PerMinute;
                    meter.IOSample.DecimalPlaces = 0;
                    meter.VolumeUnit = (int)Unit.Units.cf3;
                    meter.VolumeDecimalPlaces = (byte)0;
                    break;
                case Unit.Units.Gallon1:
                    meter.FlowUnit = (int)Unit.Units.cf3PerMinute;
                    meter.IOSample.DecimalPlaces = 1;
                    meter.VolumeUnit = (int)Unit.Units.cf3;
                    meter.VolumeDecimalPlaces = (byte)1;
                    break;
                case Unit.Units.GallonPerMinute:
                    meter.FlowUnit = (int)Unit.Units.cf3PerMinute;
                    meter.IOSample.DecimalPlaces = 2;
                    meter.VolumeUnit = (int)Unit.Units.cf3;
                    meter.VolumeDecimalPlaces = (byte)2;
                    break;
                case Unit.Units.Liter10:
                case Unit.Units.Liter100:
                case Unit.Units.CubicMeter1:
                    meter.FlowUnit = (int)Unit.Units.MLiterPerHour;
                    meter.IOSample.DecimalPlaces = 3;
                    meter.VolumeUnit = (int)Unit.Units.MLiter;
                    meter.VolumeDecimalPlaces = (byte)3;
                    break;
                case Unit.Units.CubicMeterPerMinute:
                    meter.FlowUnit = (int)Unit.Units.MLiterPerHour;
                    meter.IOSample.DecimalPlaces = 1;
                    meter.VolumeUnit = (int)Unit.Units.MLiter;
                    meter.VolumeDecimalPlaces = (byte)1;
                    break;
                case Unit.Units.CubicMeter10:
                case Unit.Units.CubicMeter100:
                    meter.FlowUnit = (int)Unit.Units.MLiterPerHour;
                    meter.IOSample.DecimalPlaces = 1;
                    meter.VolumeUnit = (int)Unit.Units.MLiter;
                    meter.VolumeDecimalPlaces = (byte)0;
                    break;
                case Unit.Units.TenKiloliter:
                case Unit.Units.HundredKiloliter:
                    meter.FlowUnit = (int)Unit.Units.LiterPerHour;
                    meter.IOSample.DecimalPlaces = 1;
                    meter.VolumeUnit = (int)Unit.Units.CubicMeter;
                    meter.VolumeDecimalPlaces = (byte)0;
                    break;
                case Unit.Units.Liter0_1:
                case Unit.Units.YDSgal:
                case Unit.Units.YDSgalPerMinute:
                    meter.FlowUnit = (int)Unit.Units.LiterPerSecond;
                    meter.IOSample.DecimalPlaces = 1;
                    meter.VolumeUnit = (int)Unit.Units.Liter;
                    meter.VolumeDecimalPlaces = (byte)1;
                    break;
                case Unit.Units.Liter:
                    meter.FlowUnit = (int)Unit.Units.LiterPerSecond;
                    meter.IOSample.DecimalPlaces = 0;
                    meter.VolumeUnit = (int)Unit.Units.Liter;
                    meter.VolumeDecimalPlaces = (byte)0;
                    break;
                default:
                    meter.FlowUnit = (int)Unit.Units.cf3PerMinute;
                    meter.IOSample.DecimalPlaces = 1;
                    meter.VolumeUnit = (int)Unit.Units.cf3;
                    meter.VolumeDecimalPlaces = (byte)1;
                    break;
            }
        }

        /// <summary>
        /// Converts a field flow count from pulse units to liters, reads the result as liters per
        /// second and expresses it in FlowUnit. Unlike the other instance conversions, a null
        /// PulseUnit becomes id 0 here rather than Liter.
        /// </summary>
        public double GetFlowInMeterFlowUnit(ushort fieldUnitFlow)
        {
            //real Unit is Liter x Second: Sampling Rate
            ushort pulsesInOneUnitOfSampling = fieldUnitFlow;

            var cache = IccAppCommon.Cache;
            var literUnit = cache.GetUnit((int)Unit.Units.Liter);
            var fieldUnitPulseUnit = cache.GetUnit(meter.PulseUnit.GetValueOrDefault());
            var fieldFlowInLiterPerSecond = UnitBL.Convert(fieldUnitPulseUnit, literUnit, (double)pulsesInOneUnitOfSampling);
                        var literPerSecondUnit = cache.GetUnit((int)Unit.Units.LiterPerSecond);
            var meterFlowUnit = cache.GetUnit(meter.FlowUnit.GetValueOrDefault());
            return UnitBL.Convert(literPerSecondUnit, meterFlowUnit, fieldFlowInLiterPerSecond);
        }

        /// <summary>
        /// Clamps the pulse value to 0..10000 before truncating and packing. Example: 12345.7
        /// becomes 10000, -3 becomes 0 and 42.9 packs as 42.
        /// </summary>
        public int GetFieldFlowFromMeterFlow(double flow)
        {
            flow = GetPulsesInHourFromFlow(flow);

            if (flow < 0)
                flow = 0;
            if (flow > 10000)
                flow = 10000;
            return MeterBL.PackFlow((int)flow);
        }

        /// <summary>
        /// Fills the SMS format resource with flow in FlowUnit using IOSample.DecimalPlaces and the
        /// accumulator in VolumeUnit using VolumeDecimalPlaces. When a unit lookup returns null, it
        /// falls back to cf3PerMinute or cf3. Placeholder 4 always receives an empty string.
        /// IOSample must be non-null.
        /// </summary>
        public static string GetMeterSMSStatus(VirtualMeter m)
        {
            string valueAlarms = string.Empty;

            var literUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter);
            var literPerSecondUnit = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerSecond);
            var flowUnit = CacheData.Cache.GetUnit(m.FlowUnit.GetValueOrDefault()) ??
                           CacheData.Cache.GetUnit((int)Unit.Units.cf3PerMinute);
            var value = UnitBL.Convert(literPerSecondUnit, flowUnit, m.Flow);

            // Builds a format such as "{0:F2}"; with 2 decimals, 3.14159 prints as "3.14" followed
            // by the unit abbreviation.
            string meterData = string.Format("{0:F" + m.IOSample.DecimalPlaces + "}", value) +
                               " " + flowUnit.Abbreviation;

            var accUnit = CacheData.Cache.GetUnit(m.VolumeUnit) ?? CacheData.Cache.GetUnit((int)Unit.Units.cf3);
            var accData = UnitBL.Convert(literUnit, accUnit, m.Accumulator);
            string accMeterData = string.Format("{0:F" + m.VolumeDecimalPlaces + "}", accData) +
                                  " " + accUnit.Abbreviation;

            string message = string.Format(
                SytarexDictionary.SMS_VirtualMeter_StatusMessage,
                m.Name, // 0
                m.Description, // 1
                meterData, // 2
                accMeterData, // 3
                valueAlarms, // 4
                Utilities.GetFormattedDateTime(m.LastSample)); // 5

            return message;
        }
        /// <summary>
        /// Stores a new flow reading, treating NaN as 0. Without IOSample every reading is stored;
        /// otherwise only a change of at least Hysteresis from the stored Flow is kept.
        /// </summary>
        public static void Update(VirtualMeter m, double flow)
        {
            if (m == null)
                return;

            if (double.IsNaN(flow))
                flow = 0;

            if (m.IOSample == null)
            {
                m.Flow = flow;
            }
            else
            {
                // Example: stored 10, hysteresis 0.5: 10.3 is ignored and 10.6 is stored. Because
                // the comparison is with the stored value, a slow drift is applied once its total
                // reaches the hysteresis.
                if (System.Math.Abs(m.Flow - flow) >= m.IOSample.Hysteresis)
                    m.Flow = flow;
            }
        }
    }
}
