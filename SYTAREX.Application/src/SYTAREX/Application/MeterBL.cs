/*
 * Converts meter flow and volume values between a field unit's pulse-based counts and application
 * units, and turns meter status bit masks into text and status categories. Instance methods read
 * PulseUnit, FlowUnit and Accumulator from the MeterDI given to the constructor, look up units in
 * a shared cache and convert through UnitBL.Convert. The static overloads take the pulse unit as
 * an argument instead. Flow sent to or read from a field unit passes through PackFlow and
 * UnpackFlow, which encode pulses per hour as a 16-bit seconds-per-pulse form. Other static
 * helpers derive default display units from a pulse unit, apply a hysteresis to incoming flow, and
 * format flow, accumulations and faults for display or SMS.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Text;

namespace SYTAREX.Application
{
    public class MeterBL
    {
        /// <summary>
        /// Column identifiers carry explicit numeric values that are neither sequential nor in
        /// declaration order: RecordHistory is 5 but is listed after Channel at 9, and values such
        /// as 4 and 24 are not used. The numbers, not the member order, identify a column, so
        /// reordering members is harmless but renumbering is not.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            DataLogger = 6,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            RecordHistory = 5,
            FlowUnit = 10,
            PulseUnit = 11,
            VolumeUnit = 12,
            VolumeDecimalPlaces = 13,
            ScaledMinimumRange = 14,
            ScaledMaximumRange = 15,
            NormalMinimumRange = 16,
            NormalMaximumRange = 17,
            ValidMinimumRange = 18,
            ValidMaximumRange = 19,
            DatabaseLogDeadband = 20,
            FieldUnitRangeType = 21,
            AnalogInput = 22,
            FlowCutOff = 23,
            FlowDecimalPlaces = 25,
            Acc_Quantity = 30,
            AccYear_Quantity = 31,
            AccMonth_Quantity = 32,
            AccWeek_Quantity = 33,
            AccDay_Quantity = 34,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
            FullId = 40,
            Status = 41,
            Faults = 42,
            PhysicalConnectionLookup = 44,
            ValueText = 45,
            PhysicalConnectionPreview = 46,
            LastSample = 47,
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
        /// Meter property names held as strings; this list and RuntimeProperties below contain the
        /// same names in the same order.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>() { "Accumulator", "Flow", "StatusBits", "LastUpdate", "LastSample", "CurrIrrigationProgram", "HWStatus", "OwnerStatus", "PendingRequest", "ProgramStatus", "AccYear", "AccMonth", "AccWeek", "AccDay", "MaxDayAlarmLevel", "MaxDayAlarmLevelReported", "MinDayAlarmLevel", "MinDayAlarmLevelReported", "MaxWeekAlarmLevel", "MaxWeekAlarmLevelReported", "MinWeekAlarmLevel", "MinWeekAlarmLevelReported", "MaxMonthAlarmLevel", "MaxMonthAlarmLevelReported", "MinMonthAlarmLevel", "MinMonthAlarmLevelReported", "MaxYearAlarmLevel", "MaxYearAlarmLevelReported", "MinYearAlarmLevel", "MinYearAlarmLevelReported" };
        /// <summary>
        /// Filter identifiers start at 1 and skip 2; as with Columns, the explicit numbers are what
        /// identify each filter.
        /// </summary>
        public enum FilterId
        {
            OK = 1,
            CommFail = 3,
            HardwareFail = 4,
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
            CheckByQuantity = 16,
        }
        public static string[] RuntimeProperties = new string[] { "Accumulator", "Flow", "StatusBits", "LastUpdate", "LastSample", "CurrIrrigationProgram", "HWStatus", "OwnerStatus", "PendingRequest", "ProgramStatus", "AccYear", "AccMonth", "AccWeek", "AccDay", "MaxDayAlarmLevel", "MaxDayAlarmLevelReported", "MinDayAlarmLevel", "MinDayAlarmLevelReported", "MaxWeekAlarmLevel", "MaxWeekAlarmLevelReported", "MinWeekAlarmLevel", "MinWeekAlarmLevelReported", "MaxMonthAlarmLevel", "MaxMonthAlarmLevelReported", "MinMonthAlarmLevel", "MinMonthAlarmLevelReported", "MaxYearAlarmLevel", "MaxYearAlarmLevelReported", "MinYearAlarmLevel", "MinYearAlarmLevelReported" };

        /// <summary>
        /// Every instance conversion reads PulseUnit, FlowUnit or Accumulator from this meter; most
        /// methods treat a null PulseUnit as Liter1.
        /// </summary>
        private MeterDI meter;
        public MeterBL(MeterDI meter)
        {
            this.meter = meter;
        }

        /// <summary>
        /// Converts to pulses per hour with GetFieldFlow and encodes the result with PackFlow; an
        /// out-of-range flow becomes 0 and therefore packs to 0.
        /// </summary>
        public int GetPackedFieldFlow(double flow)
        {
            return PackFlow(GetFieldFlow(flow));
        }

        /// <summary>
        /// Converts a flow from the Liter1 unit into the meter's pulse unit and truncates it to
        /// int, which gives pulses per hour when the input is per hour. Results below 0 and results
        /// above 10000 are both returned as 0.
        /// </summary>
        public int GetFieldFlow(double flow)
        {
            CacheData cache = IccAppCommon.Cache;
            Unit ucLiterPerHour = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucPulseInHour = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            int outFlow = (int)UnitBL.Convert(ucLiterPerHour, ucPulseInHour, flow);
            // Ensure Valid Flow
            if (outFlow < 0)
            {
                outFlow = 0;
            }
            // Unlike GetFieldFlowFromMeterFlow, which caps the value at 10000, a value above the
            // limit is replaced by 0 here.
            if (outFlow > 10000)
            {
                outFlow = 0;
            }
            return outFlow;
        }

        /// <summary>
        /// Takes a flow in the meter's FlowUnit, converts it to pulses per hour via
        /// GetPulsesInHourFromFlow, clamps it to 0..10000 and packs it. Example: 5000.7 stays in
        /// range, truncates to 5000 and is packed; 12000 is capped at 10000 before packing.
        /// </summary>
        public int GetFieldFlowFromMeterFlow(double flow)
        {
            flow = GetPulsesInHourFromFlow(flow);
            // Ensure Valid Flow
            if (flow < 0)
            {
                flow = 0;
            }
            if (flow > 10000)
            {
                flow = 10000;
            }

            return PackFlow((int)flow);
        }

        /// <summary>
        /// Reverses GetFieldFlow's path: unpacks the field value to pulses per hour, then converts
        /// from the meter's pulse unit back to the Liter1 unit.
        /// </summary>
        public double GetFlowFromPackedFlow(ushort fieldUnitFlow)
        {
            ushort flow = (ushort)UnpackFlow(fieldUnitFlow);
            CacheData cache = IccAppCommon.Cache;
            Unit ucLiterPerHour = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            return UnitBL.Convert(ucUnit, ucLiterPerHour, flow);
        }

        /// <summary>
        /// Same conversion as GetFlowFromPackedFlow, but for a flow that has already been unpacked.
        /// </summary>
        public double GetFlow(ushort flow)
        {
            CacheData cache = IccAppCommon.Cache;
            Unit ucLiterPerHour = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            return UnitBL.Convert(ucUnit, ucLiterPerHour, flow);
        }

        /// <summary>
        /// Static variant for callers that have no MeterBL instance. The pulse unit is passed in
        /// and is not defaulted, and fieldFlowIsPacked selects whether UnpackFlow runs first.
        /// </summary>
        public static double GetFlow(ushort fieldUnitFlow, int meterPulseUnit, bool fieldFlowIsPacked)
        {
            // Some places already unpack so no need to unpack again
            ushort flow = fieldUnitFlow;
            if (fieldFlowIsPacked)
            {
                flow = (ushort)UnpackFlow(fieldUnitFlow);
            }
            CacheData cache = IccAppCommon.Cache;
            Unit ucLiterPerHour = cache.GetUnit((int)Unit.Units.Liter1);
            Unit pulseUC = cache.GetUnit(meterPulseUnit);
            return UnitBL.Convert(pulseUC, ucLiterPerHour, flow);
        }

        /// <summary>
        /// Converts in two steps: from the pulse unit to Liter1, then the result is read as liters
        /// per hour and converted to the meter's FlowUnit. Unlike the other instance methods, a
        /// null PulseUnit or FlowUnit becomes unit id 0 here.
        /// </summary>
        public double GetFlowInMeterFlowUnit(ushort fieldUnitFlow)
        {
            ushort flow = fieldUnitFlow;
            CacheData cache = IccAppCommon.Cache;
            Unit ucLiterPerHour = cache.GetUnit((int)Unit.Units.Liter1);
            double lph = UnitBL.Convert(cache.GetUnit(meter.PulseUnit.GetValueOrDefault()), ucLiterPerHour, flow);
            Unit ucToFlowUnit = cache.GetUnit(meter.FlowUnit.GetValueOrDefault());
            return UnitBL.Convert(cache.GetUnit((int)Unit.Units.LiterPerHour), ucToFlowUnit, lph);
        }

        /// <summary>
        /// Converts a liters-per-hour value into the meter's FlowUnit; a null FlowUnit is read as
        /// unit id 0.
        /// </summary>
        public double GetFlowInMeterUnits(double flowInLiterPerHour)
        {
            CacheData cache = IccAppCommon.Cache;
            Unit.Units flowUnit = (Unit.Units)meter.FlowUnit.GetValueOrDefault();
            Unit ucLH = cache.GetUnit((int)Unit.Units.LiterPerHour);
            Unit ucFlow = cache.GetUnit((int)flowUnit);
            return UnitBL.Convert(ucLH, ucFlow, flowInLiterPerHour);
        }

        /// <summary>
        /// Turns a flow in the meter's FlowUnit into pulses per hour. The first switch makes the
        /// value per hour by multiplying per-minute units by 60 and liters per second by 3600. The
        /// second switch picks the volume unit that matches the flow unit. The value is then
        /// converted from that volume unit to Liter1 and from Liter1 to the pulse unit. Example: 2
        /// cubic meters per minute becomes 120, which is converted as cubic meters into liters and
        /// then into the meter's pulses.
        /// </summary>
        public double GetPulsesInHourFromFlow(double flow)
        {
            switch (meter.FlowUnit.GetValueOrDefault())
            {
                case (int)Unit.Units.LiterPerMinute:
                case (int)Unit.Units.CubicMeterPerMinute:
                case (int)Unit.Units.GallonPerMinute:
                case (int)Unit.Units.KiloGallonPerMinute:
                    {
                        flow *= 60.0;
                        break;
                    }
                case (int)Unit.Units.LiterPerSecond:
                    {
                        flow *= 3600.0;
                        break;
                    }
            }

            // A FlowUnit that matches none of the cases below keeps Liter1 as its volume unit.
            int flowUnit = (int)Unit.Units.Liter1;
            switch (meter.FlowUnit.GetValueOrDefault())
            {
                case (int)Unit.Units.CubicMeterPerHour:
                case (int)Unit.Units.CubicMeterPerMinute:
                    {
                        flowUnit = (int)Unit.Units.CubicMeter1;
                        break;
                    }
                case (int)Unit.Units.GallonPerMinute:
                case (int)Unit.Units.GallonPerHour:
                    {
                        flowUnit = (int)Unit.Units.Gallon1;
                        break;
                    }
                case (int)Unit.Units.KiloGallonPerMinute:
                case (int)Unit.Units.KiloGallonPerHour:
                    {
                        flowUnit = (int)Unit.Units.KiloGallon1;
                        break;
                    }
                case (int)Unit.Units.LiterPerHour:
                case (int)Unit.Units.LiterPerSecond:
                    {
                        flowUnit = (int)Unit.Units.Liter1;
                        break;
                    }
            }

            CacheData cache = IccAppCommon.Cache;
            Unit ucLiterPerHour = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucFlowUnit = cache.GetUnit(flowUnit);
            flow = UnitBL.Convert(ucFlowUnit, ucLiterPerHour, flow);

            Unit ucPulseUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            flow = UnitBL.Convert(ucLiterPerHour, ucPulseUnit, flow);
            return flow;
        }

        /// <summary>
        /// Encodes pulses per hour into 16 bits. Low flows store whole seconds per pulse directly,
        /// and the high byte then stays at 127 or less. Higher flows store in the high byte 0x100
        /// minus a count derived from the flow, which is above 127, and in the low byte the seconds
        /// covered by that count plus one. Example: flow 10 gives pps 0, so 3600/10 = 360 is
        /// stored; flow 3600 gives pps 50, high byte 206 and low byte 51, which packs to 0xCE33.
        /// </summary>
        public static ushort PackFlow(int flow)
        {
            if (flow == 0)
            { //Meaning of pulse every 0 seconds has no sense.
                return 0;
            }
            ushort packFlow = 0;
            // pps is the flow times 100 over 3600, halved, which is flow/72 truncated. Example:
            // 3600 gives 50 and 10000 gives 138.
            int pps = (int)((flow * 100 / 3600.0) / 2.0 /*symmetric expedient*/);
            // A pps of 255 or more, which means a flow of about 18360 or more, cannot be encoded
            // and returns 0.
            if ((byte)((pps + 1) >> 8) != 0) //piccolo pps field is only 8 bits[1 - 255]
            {
                return 0;
            }
            // Keep the stored complement above 127 so it still reads as the fractional form.
            if (pps > 127)
            {
                // Example: flow 10000 has pps 138, which is clamped to 127, so the high byte
                // becomes 0x100 - 127 = 129.
                pps = 127;
            }
            byte fracSeconds = (byte)(pps & 0xFF);
            // A zero pps leaves the high byte at 0, and that later selects the direct
            // seconds-per-pulse form.
            if (fracSeconds != 0)
            {
                packFlow = (ushort)(0x100 - fracSeconds);
            }
            else
            {
                packFlow = 0;
            }
            packFlow <<= 8;
            // pps is reused here to hold the seconds covered by fracSeconds + 1 pulses. For flow
            // 3600 and fracSeconds 50 this is 51 * 3600 / 3600 = 51; for flow 10000 and 127 it is
            // 128 * 3600 / 10000 = 46.
            pps = (int)((fracSeconds + 1) * 3600.0 / flow);
            byte integerSeconds = (byte)(pps & 0xFF);
            // packFlow already holds the high byte shifted up, so it exceeds 127 whenever
            // fracSeconds was nonzero, and the low byte is then added. When the high byte is zero,
            // the whole seconds-per-pulse value is stored instead and may use both bytes, for
            // example 360 for flow 10.
            if (packFlow > 127)
            {
                packFlow += integerSeconds;
            }
            else if (((packFlow >> 8) == 0))
            {
                packFlow = (ushort)pps;
            }
            else
            {
                packFlow = 0;
            }
            return packFlow;
        }

        /// <summary>
        /// Decodes PackFlow's format back to pulses per hour. A high byte above 127 marks the
        /// complement form: the count is recovered as 0x100 minus the high byte plus 1, multiplied
        /// by 3600, divided by the low-byte seconds, and reduced by 1. Otherwise the whole value is
        /// seconds per pulse, and the flow is 3600 divided by it. Examples: 0xCE33 gives 51 * 3600
        /// / 51 - 1 = 3599, and 360 gives 10. Truncation makes the round trip approximate: 10000
        /// packs to 33070 and unpacks to 10016.
        /// </summary>
        public static int UnpackFlow(ushort packFlow)
        {
            if (packFlow == 0)
            {//Meaning of pulse every 0 seconds has no sense.
                return 0;
            }
            int flow = 0;
            byte integerSeconds = (byte)(packFlow >> 8);
            byte fracSeconds = (byte)(packFlow & 0xFF);
            byte compSeconds;
            // A high byte of exactly 1 yields compSeconds 0, but compSeconds is only used in the
            // complement branch, which needs a high byte above 127.
            if (integerSeconds == 0x01)
            {
                compSeconds = (byte)(0);
            }
            else
            {
                compSeconds = (byte)(0x100 - integerSeconds + 1);
            }
            if (integerSeconds > 127)
            {
                flow = (int)(compSeconds * 3600.0 / fracSeconds - 1);
            }
            else
            {
                flow = (int)(3600.0 / packFlow);
            }
            return flow;
        }

        /// <summary>
        /// Converts a quantity in the Liter1 unit into a count of the meter's pulse unit, truncated
        /// to ushort.
        /// </summary>
        public ushort GetFieldPulses(double literQuantity)
        {
            CacheData cache = IccAppCommon.Cache;
            Unit pulseInLiterUnit = cache.GetUnit((int)Unit.Units.Liter1);
            Unit pulseInUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            return (ushort)UnitBL.Convert(pulseInLiterUnit, pulseInUnit, literQuantity);
        }

        /// <summary>
        /// Expresses the meter's Accumulator, which is held in the Liter1 unit, as a pulse count
        /// for the field unit, truncated to uint.
        /// </summary>
        public uint GetFieldAccumulator()
        {
            CacheData cache = IccAppCommon.Cache;
            Unit ucPulse = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucPulseUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            return (uint)(UnitBL.Convert(ucPulse, ucPulseUnit, meter.Accumulator));
        }

        /// <summary>
        /// Static inverse of GetFieldAccumulator for a given pulse unit: converts a field pulse
        /// count back to the Liter1 unit. GetAccumulator below does the same using the meter's own
        /// pulse unit.
        /// </summary>
        public static double GetQuantity(uint fieldAccumulator, int meterPulseUnit)
        {
            CacheData cache = IccAppCommon.Cache;
            Unit ucPulse = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucPulseUnit = cache.GetUnit(meterPulseUnit);
            return UnitBL.Convert(ucPulseUnit, ucPulse, fieldAccumulator);
        }

        public double GetAccumulator(uint fieldAccumulator)
        {
            CacheData cache = IccAppCommon.Cache;
            Unit ucPulse = cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucPulseUnit = cache.GetUnit(meter.PulseUnit ?? (int)Unit.Units.Liter1);
            return (UnitBL.Convert(ucPulseUnit, ucPulse, fieldAccumulator));
        }

        /// <summary>
        /// Chooses one pulse unit for two meters and treats 0 as unset. If only one unit is set it
        /// is returned, and if neither is set 0 is returned. Otherwise pulseUnit1 is returned when
        /// converting 1.0 from it into pulseUnit2 gives at most 1.0, and pulseUnit2 is returned
        /// when the result is larger. Equal units therefore return pulseUnit1.
        /// </summary>
        public static int GetCommomUnit(int pulseUnit1, int pulseUnit2)
        {
            if (pulseUnit1 == 0 && pulseUnit2 == 0)
            {
                return 0;
            }
            if (pulseUnit1 == 0)
            {
                return pulseUnit2;
            }
            if (pulseUnit2 == 0)
            {
                return pulseUnit1;
            }
            Unit ucPulse1 = CacheData.Cache.GetUnit(pulseUnit1);
            Unit ucPulse2 = CacheData.Cache.GetUnit(pulseUnit2);
            if (UnitBL.Convert(ucPulse1, ucPulse2, 1.0) <= 1.0)
                return pulseUnit1;
            else
                return pulseUnit2;
        }

#region Status

        /// <summary>
        /// Builds a newline-separated list of messages from the bit mask. Bits 0x04 and 0x40000000
        /// are the comm-failure bits, and 0x08 and 0x01000000 are the hardware bits. A separator is
        /// added only once some text exists, so status 0x0C gives two lines and status 0 gives an
        /// empty string.
        /// </summary>
        public static string StatusTooltip(int status)
        {
            string ret = string.Empty;

            if ((status & 0x04) > 0)
            {
                ret += !string.IsNullOrWhiteSpace(ret) ? "\n" : string.Empty;
                ret += Resources.IccDictionary.CommFail;
            }
            if ((status & 0x08) > 0)
            {
                ret += !string.IsNullOrWhiteSpace(ret) ? "\n" : string.Empty;
                ret += Resources.IccDictionary.MeterDef_HWDefective;
            }
            if ((status & 0x40000000) > 0)
            {
                ret += !string.IsNullOrWhiteSpace(ret) ? "\n" : string.Empty;
                ret += Resources.IccDictionary.MeterDef_MeterCommFail;
            }
            if ((status & 0x01000000) > 0)
            {
                ret += !string.IsNullOrWhiteSpace(ret) ? "\n" : string.Empty;
                ret += Resources.IccDictionary.MeterDef_MeterHWFail;
            }
            return ret;
        }

        /// <summary>
        /// Either comm-failure bit counts; a null status is read as 0 and gives false.
        /// </summary>
        public static bool HasCommFail(int? status)
        {
            int value = status ?? 0;
            return ((value & 0x04) > 0
                || (value & 0x40000000) > 0);
        }

        /// <summary>
        /// Masks the status with MeterDI.StatusAlarmBits; a null status is read as 0.
        /// </summary>
        public static bool InAlarm(int? status)
        {
            return ((status ?? 0) & MeterDI.StatusAlarmBits) > 0;
        }

        /// <summary>
        /// Either hardware bit, 0x08 or 0x01000000, counts; a null status gives false.
        /// </summary>
        public static bool HasHWProblems(int? status)
        {
            int value = status ?? 0;
            return (value & 0x08) > 0 ||
                (value & 0x01000000) > 0;
        }

        /// <summary>
        /// Tests bit 0x02 only; a null status gives false.
        /// </summary>
        public static bool IsMomentaryOn(int? status)
        {
            return ((status ?? 0) & 0x02) > 0;
        }

        /// <summary>
        /// Returns a single text, and comm failure takes precedence over hardware failure, so
        /// status 0x0C returns only the comm-failure text.
        /// </summary>
        public static string HWStatusText(int status)
        {
            if ((status & 0x04) > 0 ||
                (status & 0x40000000) > 0)
            {
                return Resources.IccDictionary.CommFail;
            }
            if ((status & 0x08) > 0 ||
                (status & 0x01000000) > 0)
            {
                return Resources.IccDictionary.HWFailure;
            }
            return Resources.SytarexDictionary.StatusOK;
        }

        /// <summary>
        /// Uses the same precedence as HWStatusText: comm failure maps to Error even when hardware
        /// bits are also set, and hardware bits alone map to Warning.
        /// </summary>
        public static Common.Utilities.StatusType GetHWStatusType(int status)
        {
            if (HasCommFail(status))
                return Common.Utilities.StatusType.Error;
            if (HasHWProblems(status))
                return Common.Utilities.StatusType.Warning;
            return Common.Utilities.StatusType.Ok;
        }
#endregion
        /// <summary>
        /// Overwrites FlowUnit, VolumeUnit and both decimal-place settings with defaults chosen by
        /// the pulse unit, replacing any earlier choice. meter.IOSample must be non-null because
        /// its DecimalPlaces is written. A pulse unit that matches no case, such as a null
        /// PulseUnit read as 0 when 0 is not a listed unit, gets cubic meters per hour with one
        /// decimal place.
        /// </summary>
        public static void UpdateParametersFromPulseUnit(MeterDI meter)
        {
            if (meter == null)
                return;
            switch (meter.PulseUnit.GetValueOrDefault())
            {
                case (int)Unit.Units.CubicMeter1:
                case (int)Unit.Units.CubicMeter10:
                    {
                        meter.FlowUnit = (int)Unit.Units.CubicMeterPerHour;
                        meter.IOSample.DecimalPlaces = 0;
                        meter.VolumeUnit = (int)Unit.Units.CubicMeter;
                        meter.VolumeDecimalPlaces = 0;
                        break;
                    }
                case (int)Unit.Units.Liter100:
                    {
                        meter.FlowUnit = (int)Unit.Units.CubicMeterPerHour;
                        meter.IOSample.DecimalPlaces = 1;
                        meter.VolumeUnit = (int)Unit.Units.CubicMeter;
                        meter.VolumeDecimalPlaces = 1;
                        break;
                    }
                case (int)Unit.Units.Liter10:
                    {
                        meter.FlowUnit = (int)Unit.Units.CubicMeterPerHour;
                        meter.IOSample.DecimalPlaces = 2;
                        meter.VolumeUnit = (int)Unit.Units.CubicMeter;
                        meter.VolumeDecimalPlaces = 2;
                        break;
                    }
                case (int)Unit.Units.Gallon0_1:
                case (int)Unit.Units.Gallon0_25:
                case (int)Unit.Units.Gallon0_5:
                    {
                        meter.FlowUnit = (int)Unit.Units.GallonPerMinute;
                        meter.IOSample.DecimalPlaces = 3;
                        meter.VolumeUnit = (int)Unit.Units.Gallon;
                        meter.VolumeDecimalPlaces = 3;
                        break;
                    }
                case (int)Unit.Units.Gallon1:
                    {
                        meter.FlowUnit = (int)Unit.Units.GallonPerMinute;
                        meter.IOSample.DecimalPlaces = 1;
                        meter.VolumeUnit = (int)Unit.Units.Gallon;
                        meter.VolumeDecimalPlaces = 1;
                        break;
                    }
                // Gallon10 and Gallon100 show flow with one decimal place but volume with none.
                case (int)Unit.Units.Gallon10:
                case (int)Unit.Units.Gallon100:
                    {
                        meter.FlowUnit = (int)Unit.Units.GallonPerMinute;
                        meter.IOSample.DecimalPlaces = 1;
                        meter.VolumeUnit = (int)Unit.Units.Gallon;
                        meter.VolumeDecimalPlaces = 0;
                        break;
                    }
                case (int)Unit.Units.KiloGallon1:
                case (int)Unit.Units.KiloGallon10:
                    {
                        meter.FlowUnit = (int)Unit.Units.KiloGallonPerMinute;
                        meter.IOSample.DecimalPlaces = 1;
                        meter.VolumeUnit = (int)Unit.Units.KiloGallon;
                        meter.VolumeDecimalPlaces = 0;
                        break;
                    }
                case (int)Unit.Units.Liter0_5:
                case (int)Unit.Units.Liter0_1:
                case (int)Unit.Units.Liter0_25:
                    {
                        meter.FlowUnit = (int)Unit.Units.LiterPerHour;
                        meter.IOSample.DecimalPlaces = 1;
                        meter.VolumeUnit = (int)Unit.Units.Liter;
                        meter.VolumeDecimalPlaces = 1;
                        break;
                    }
                case (int)Unit.Units.Liter1:
                    {
                        meter.FlowUnit = (int)Unit.Units.LiterPerHour;
                        meter.IOSample.DecimalPlaces = 0;
                        meter.VolumeUnit = (int)Unit.Units.Liter;
                        meter.VolumeDecimalPlaces = 0;
                        break;
                    }
                default:
                    {
                        meter.FlowUnit = (int)Unit.Units.CubicMeterPerHour;
                        meter.IOSample.DecimalPlaces = 1;
                        meter.VolumeUnit = (int)Unit.Units.CubicMeter;
                        meter.VolumeDecimalPlaces = 1;
                        break;
                    }
            }
        }

        /// <summary>
        /// Filled on the first call. Later calls return this same list instance, so a change made
        /// by one caller is seen by all, and the resource texts are read only at that first call.
        /// </summary>
        static List<LookupData> srcDecMeterTypes = null;
        public static List<LookupData> GetSrcDecMeterTypes()
        {
            if (srcDecMeterTypes != null)
            {
                return srcDecMeterTypes;
            }
            var array = new List<LookupData>()
            {
                new LookupData(0, Resources.SytarexDictionary.SrcDecNormalMeter, Resources.SytarexDictionary.SrcDecNormalMeterDescription),
                new LookupData(1, Resources.SytarexDictionary.SrcDecFastMeter, Resources.SytarexDictionary.SrcDecFastMeterDescription)
            };
            srcDecMeterTypes = array;
            return array;
        }
        /// <summary>
        /// Fills the SMS resource template with the meter's name and description, its flow
        /// converted from liters per hour to FlowUnit, and its accumulator converted from the
        /// Liter1 unit to VolumeUnit. It also adds the status text, or OK when no bit produces
        /// text, and the last sample time. Units that are missing or not found fall back to cubic
        /// meters per hour and cubic meters. IOSample must be non-null because it supplies the flow
        /// precision.
        /// </summary>
        public static string GetMeterSMSStatus(MeterDI m)
        {
            string meterStatus = StatusTooltip(m.StatusBits ?? 0);
            if (string.IsNullOrWhiteSpace(meterStatus))
                meterStatus = Resources.SytarexDictionary.StatusOK;

            Unit ucAppFlow = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
            Unit ucLiterPerHour = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerHour);

            Unit ucFlowUnit = CacheData.Cache.GetUnit(m.FlowUnit ?? 0);
            if (ucFlowUnit == null)
                ucFlowUnit = CacheData.Cache.GetUnit((int)Unit.Units.CubicMeterPerHour);

            double flow = UnitBL.Convert(ucLiterPerHour, ucFlowUnit, m.Flow);
            // Builds a format string such as {0:F2} from the decimal places, so 12.3456 with 2
            // places prints as 12.35, followed by a space and the unit abbreviation.
            string flowText = string.Format("{0:F" + m.IOSample.DecimalPlaces.ToString() + "}", flow) + " " + ucFlowUnit.Abbreviation;

            // From here on the same variable holds the volume unit, not the flow unit.
            ucFlowUnit = CacheData.Cache.GetUnit(m.VolumeUnit);
            if (ucFlowUnit == null)
                ucFlowUnit = CacheData.Cache.GetUnit((int)Unit.Units.CubicMeter);

            double acc = UnitBL.Convert(ucAppFlow, ucFlowUnit, m.Accumulator);

            string accText = string.Format("{0:F" + m.VolumeDecimalPlaces.ToString() + "}", acc) + " " + ucFlowUnit.Abbreviation;

            return string.Format(Resources.SytarexDictionary.SMS_Meter_StatusMessage,
                    m.Name, m.Description, flowText, accText, meterStatus, Common.Utilities.GetFormattedDateTime(m.LastSample));
        }
        /// <summary>
        /// Collects one line for each active fault of a meter that belongs to an owner entity.
        /// Owner checks come first: program status for programs and main lines, the upper bits of
        /// ownerStatus for main lines, and the abort flags for fert pumps. The status bits follow,
        /// then a hardware text chosen by the physical connection type pct. For station, standalone
        /// satellite and SE box connections, the comm-failure line is written only when their
        /// hardware text is empty, so comm failure appears at most once.
        /// </summary>
        public static string GetFaultsText(int status, byte ownerType, int hwStatus, byte pct, int programStatus, int ownerStatus)
        {
            StringBuilder sb = new StringBuilder();
            if (ownerType == (int)IccEntityType.IrrigationProgram || ownerType == (int)IccEntityType.MainLine)
            {
                // IRRIGATION PROGRAM CHECK
                if (IrrigationProgramBL.IsAlarmStatus((byte)programStatus))
                    SYTAREX.Common.Utilities.AppendToLine(sb, IrrigationProgramBL.GetProgramStatus((IrrigationProgram.ProgramStatuses)(byte)programStatus, IrrigationGroup.GroupStatuses.Stop));
            }

            if (ownerType == (int)IccEntityType.MainLine)
            {
                // The main-line code is taken from bit 16 upward of ownerStatus, and 0 means no
                // code. Example: 0x00030000 gives code 3.
                int code = ownerStatus >> 16;
                if (code != 0)
                {
                    SYTAREX.Common.Utilities.AppendToLine(sb, MainLineBL.GetMainLineStatus(0, code));
                }
            }

            if (ownerType == (int)IccEntityType.FertPump)
            {
                if ((ownerStatus & FertilizerOperation.MAX_PUMPOPERATION_EXCEEDED) != 0 ||   // MAX_PUMPOPERATION_EXCEEDED
                    (ownerStatus & FertilizerOperation.CHECKSPEED_ABORT) != 0 ||  // CHECKSPEED_ABORT
                    (ownerStatus & FertilizerOperation.CHECKFLOW_ABORT) != 0)  // CHECKFLOW_ABORT
                {
                    SYTAREX.Common.Utilities.AppendToLine(sb, FertPumpBL.GetStatus(ownerStatus));
                }
            }

            // Connection types other than the three listed report comm failure and bit 0x10 here;
            // the three listed handle comm failure after the hardware text instead.
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_STATION:
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_STANDALONE_SATELLITE:
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_SE_BOX:
                    break;
                default:
                    {
                        if ((status & 0x04) > 0 ||
                            (status & 0x40000000) > 0)
                        {
                            SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.CommFail);
                        }
                        if ((status & 0x10) > 0)
                        {
                            SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.DigitalOutputHWStatus_RTUFailure);
                        }
                        break;
                    }
            }

            if ((status & 0x08) > 0 ||
                (status & 0x01000000) > 0)
            {
                SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.HWFailure);
            }
            if ((status & 0x02000000) > 0)
            {
                SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.IrrigationProgramStatus_HighFlow);
            }
            if ((status & 0x00800000) > 0)
            {
                SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.IrrigationProgramStatus_LowFlow);
            }
            // Bits 0x00400000 and 0x00200000 produce text only for fert-pump and main-line owners;
            // for any other owner they add nothing.
            if ((status & 0x00400000) > 0)
            {
                if (ownerType == (int)IccEntityType.FertPump)
                    SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledFert);
                else if (ownerType == (int)IccEntityType.MainLine)
                    SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledWater);
            }
            if ((status & 0x00200000) > 0)
            {
                if (ownerType == (int)IccEntityType.FertPump)
                    SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.FertPump_UnOpenPump);
                else if (ownerType == (int)IccEntityType.MainLine)
                    SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.IrrigationProgramStatus_UnOpen);
            }

            string hwStatusText = string.Empty;
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_STATION:
                    hwStatusText = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_SE_BOX:
                    hwStatusText = PiccoloBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_STANDALONE_SATELLITE:
                    hwStatusText = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_LOCAL_IO:
                    // Local I/O keeps its alarm code in bits 16 to 23, so for example 0x002A0000
                    // becomes 0x2A before it is passed on.
                    hwStatus = (hwStatus >> 16) & 0xff;
                    hwStatusText = LocalModuleBL.GetAlarmStatusText(hwStatus, false);
                    break;
                case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_SOURCE_DECODER:
                    hwStatusText = SrcDecBL.GetHardwareFailure(hwStatus);
                    break;
            }

            if (!string.IsNullOrEmpty(hwStatusText))
            {
                SYTAREX.Common.Utilities.AppendToLine(sb, hwStatusText);
            }
            else
            {
                switch ((IOPhysicalConnectionType)pct)
                {
                    case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_STATION:
                    case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_STANDALONE_SATELLITE:
                    case IOPhysicalConnectionType.CTA_PHYSICAL_CONNECTION_SE_BOX:
                        if ((status & 0x04) > 0 ||
                            (status & 0x40000000) > 0)
                        {
                            SYTAREX.Common.Utilities.AppendToLine(sb, SYTAREX.Resources.IccDictionary.CommFail);
                        }
                        break;
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Formats the meter's Flow, held in liters per hour, in its FlowUnit. A FlowUnit that is
        /// null, 0 or not in the cache leaves the value and abbreviation in liters per hour.
        /// Decimal places come from IOSample, or default to 2 when there is no IOSample.
        /// </summary>
        public static string GetValueText(MeterDI entity)
        {
            Unit ucPulseUnit = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerHour);
            double value = entity.Flow;
            int flowUnit = entity.FlowUnit ?? 0;

            string abbreviation = ucPulseUnit.Abbreviation;
            if (flowUnit != 0)
            {
                Unit ucFlowUnit = CacheData.Cache.GetUnit(flowUnit);
                if (ucFlowUnit != null)
                {
                    abbreviation = ucFlowUnit.Abbreviation;
                    value = UnitBL.Convert(ucPulseUnit, ucFlowUnit, value);
                }
            }
            int decimalPlaces = 2;
            if (entity.IOSample != null)
            {
                decimalPlaces = entity.IOSample.DecimalPlaces;
            }
            return Common.Utilities.GetFormattedValue(value, decimalPlaces, abbreviation);
        }

        /// <summary>
        /// Variant for lookup data. A supplied value replaces the converted flow unchanged, so it
        /// must already be in the FlowUnit whose abbreviation is shown. Decimal places always come
        /// from meter.DecimalPlaces.
        /// </summary>
        public static string GetValueText(MeterLookupData meter, double? value = null)
        {
            Unit ucPulseUnit = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerHour);
            double flowValue = meter.Flow;
            int flowUnit = meter.FlowUnit;

            string abbreviation = ucPulseUnit.Abbreviation;
            if (flowUnit != 0)
            {
                Unit ucFlowUnit = CacheData.Cache.GetUnit(flowUnit);
                if (ucFlowUnit != null)
                {
                    abbreviation = ucFlowUnit.Abbreviation;
                    flowValue = UnitBL.Convert(ucPulseUnit, ucFlowUnit, flowValue);
                }
            }
            if (value.HasValue)
            {
                flowValue = value.Value;
            }
            int decimalPlaces = 2;

            decimalPlaces = meter.DecimalPlaces;

            return Common.Utilities.GetFormattedValue(flowValue, decimalPlaces, abbreviation);
        }

        public enum MeterType
        {
            Water,
            Fert
        }
        /// <summary>
        /// Selects which amount GetAccText formats; Flow has no case there and yields 0.
        /// </summary>
        public enum Properties
        {
            Flow,
            Accumulation,
            DailyAcc,
            WeeklyAcc,
            MonthlyAcc,
            YearlyAcc
        }
        /// <summary>
        /// Picks the accumulation named by type, converts it from liters into the meter's
        /// VolumeUnit and formats it with VolumeDecimalPlaces. Properties.Flow and any other
        /// unmatched value start from 0. A supplied value replaces the converted amount and is
        /// shown with the volume unit's abbreviation.
        /// </summary>
        public static string GetAccText(MeterLookupData meter, Properties type, double? value = null)
        {

            double val = 0;
            switch (type)
            {
                case Properties.Accumulation:
                    val = meter.Accumulator;
                    break;
                case Properties.DailyAcc:
                    val = meter.AccDay;
                    break;
                case Properties.WeeklyAcc:
                    val = meter.AccWeek;
                    break;
                case Properties.MonthlyAcc:
                    val = meter.AccMonth;
                    break;
                case Properties.YearlyAcc:
                    val = meter.AccYear;
                    break;
                default:
                    break;
            }
            Unit ucVolumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter);
            int volumeUnit = meter.VolumeUnit;

            string abbreviation = ucVolumeUnit.Abbreviation;
            if (volumeUnit != 0)
            {
                Unit ucNewVolumeUnit = CacheData.Cache.GetUnit(volumeUnit);
                if (ucNewVolumeUnit != null)
                {
                    abbreviation = ucNewVolumeUnit.Abbreviation;
                    val = UnitBL.Convert(ucVolumeUnit, ucNewVolumeUnit, val);
                }
            }
            if (value.HasValue)
            {
                val = value.Value;
            }
            int decimalPlaces = 2;

            decimalPlaces = meter.VolumeDecimalPlaces;
            return Common.Utilities.GetFormattedValue(val, decimalPlaces, abbreviation);
        }

        /// <summary>
        /// Applies a new flow reading with a hysteresis deadband: the stored Flow changes only when
        /// it differs from the reading by at least IOSample.Hysteresis. Example: a stored 100 with
        /// hysteresis 5 ignores 103 and takes 106. A NaN reading is stored as 0, and without an
        /// IOSample every reading is stored.
        /// </summary>
        public static void Update(MeterDI m, double flow)
        {
            if (m == null)
                return;
            if (double.IsNaN(flow)) flow = 0.0;
            if (m.IOSample == null)
            {
                m.Flow = flow;
                return;
            }
            if (Math.Abs(m.Flow - flow) >= m.IOSample.Hysteresis)
            {
                m.Flow = flow;
            }
        }
    }
}
