/*
 * Converts between a sensor's raw field readings and scaled engineering values, using the linear
 * ranges of its IOSample, and turns sensor status bits into text, tooltips, fault lists and a
 * severity. Instance methods work on the SensorDI passed to the constructor. GetFlowFromValue and
 * GetValue are inverse linear maps, and the packed path goes through GetFieldFlow, which clamps to
 * 0 to 10000, and MeterBL's pack and unpack. The static helpers treat 0x04 or 0x40000000 as a
 * communication failure and 0x08 or 0x1000000 as a hardware failure, applied the same way across
 * HasCommFail, HasHWProblems, HWStatusText and GetFaultsText. Update writes new values subject to
 * hysteresis.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class SensorBL
    {
        /// <summary>
        /// Values are explicit and 2 is unused.
        /// </summary>
        public enum FilterId
        {
            OK = 1,
            CommFail = 3,
            HardwareFail = 4
        }

        public enum Properties
        {
            Value,
            Accumulator
        }

        /// <summary>
        /// Numbers are explicit and not in declaration order (DataLogger is 6), so the number, not
        /// the position, identifies each column.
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
            DataLogger = 6,
            Unit = 10,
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

        /// <summary>
        /// Names of the sensor's live properties, held as strings, in the same order as
        /// RuntimeProperties.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "Accumulator",
            "Value",
            "StatusBits",
            "LastUpdate",
            "LastSample"
        };

        public static string[] RuntimeProperties = new string[]
        {
            "Accumulator",
            "Value",
            "StatusBits",
            "LastUpdate",
            "LastSample"
        };

        /// <summary>
        /// The instance conversion methods read sensor.IOSample with no null check, so they need a
        /// sensor whose IOSample is set.
        /// </summary>
        private SYTAREX.Domain.SensorDI sensor;

        public SensorBL(SYTAREX.Domain.SensorDI sensor)
        {
            this.sensor = sensor;
        }

        /// <summary>
        /// The clamped field flow is packed by MeterBL.PackFlow; GetValue reverses this path
        /// through MeterBL.UnpackFlow.
        /// </summary>
        public int GetPackedFieldFlow(double value)
        {
            return MeterBL.PackFlow(GetFieldFlow(value));
        }
        /// <summary>
        /// Scales an engineering change into field units by the ratio of field span to scaled span.
        /// Example: field 0 to 1000 and scaled 0 to 100 give ratio 10, so 5 becomes 50. The cast
        /// truncates toward zero.
        /// </summary>
        public int GetFieldChangeValue(double engChangeValue)
        {
            // Equal scaled limits would make the division below zero by zero, so such a range
            // returns 0.
            if (sensor.IOSample.ScaledMaximumRange == sensor.IOSample.ScaledMinimumRange)
                return 0;
            double deltaEng = (sensor.IOSample.ScaledMaximumRange - sensor.IOSample.ScaledMinimumRange);
            double ratio = (sensor.IOSample.FieldUnitMaximumRange - sensor.IOSample.FieldUnitMinimumRange) / deltaEng;
            return (int)(engChangeValue * ratio);
        }
        /// <summary>
        /// The inverse of GetFieldChangeValue for a difference, with no offset: with the same
        /// ranges, 50 becomes 5. An empty field range returns 0.
        /// </summary>
        public float GetEngChangeValue(int fieldChangeValue)
        {
            if (sensor.IOSample.FieldUnitMaximumRange == sensor.IOSample.FieldUnitMinimumRange)
                return 0;
            double deltaEng = (sensor.IOSample.ScaledMaximumRange - sensor.IOSample.ScaledMinimumRange);
            double deltaFld = (sensor.IOSample.FieldUnitMaximumRange - sensor.IOSample.FieldUnitMinimumRange);
            double scale = deltaEng / deltaFld;
            return (float)(fieldChangeValue * scale);
        }
        /// <summary>
        /// Maps an absolute field value linearly: (field - fieldMin) * scale + scaledMin. Example:
        /// field 200 to 1000, scaled 0 to 100, and field 600 give 400 * 0.125 = 50.
        /// </summary>
        public float GetEngValue(int fieldValue)
        {
            if (sensor.IOSample.FieldUnitMaximumRange == sensor.IOSample.FieldUnitMinimumRange)
                return 0;
            double deltaEng = (sensor.IOSample.ScaledMaximumRange - sensor.IOSample.ScaledMinimumRange);
            double deltaFld = (sensor.IOSample.FieldUnitMaximumRange - sensor.IOSample.FieldUnitMinimumRange);
            double scale = deltaEng / deltaFld;
            return (float)((fieldValue - sensor.IOSample.FieldUnitMinimumRange) * scale + sensor.IOSample.ScaledMinimumRange);
        }
        /// <summary>
        /// Clamps the result of GetFlowFromValue to 0 to 10000, so a value outside the range packs
        /// as an end point.
        /// </summary>
        public int GetFieldFlow(double value)
        {
            int flow = GetFlowFromValue(value);
            if (flow < 0)
                flow = 0;
            if (flow > 10000)
                flow = 10000;
            return flow;

        }
        /// <summary>
        /// Uses the same line as GetEngValue but on an unpacked flow. The intercept is scaledMin -
        /// fieldMin * ratio; with field 200 to 1000 and scaled 0 to 100 that is 0 - 200 * 0.125 =
        /// -25, so flow 600 gives 75 - 25 = 50.
        /// </summary>
        public double GetValue(ushort fieldPackFlow)
        {
            int fieldFlow = MeterBL.UnpackFlow(fieldPackFlow);
            double ratio = 1;
            if (sensor.IOSample.FieldUnitMaximumRange != sensor.IOSample.FieldUnitMinimumRange)
            {
              ratio = ((sensor.IOSample.ScaledMaximumRange - sensor.IOSample.ScaledMinimumRange)/(sensor.IOSample.FieldUnitMaximumRange - sensor.IOSample.FieldUnitMinimumRange));
            }
            // A ratio of 0 (equal scaled limits) becomes 1, which keeps the result defined and
            // lets GetFlowFromValue divide by it.
            if (ratio == 0)
                ratio = 1;
            double minimum = sensor.IOSample.ScaledMinimumRange - sensor.IOSample.FieldUnitMinimumRange * ratio; // fieldFlow minimum
            return (ratio * fieldFlow + minimum);
        }
        /// <summary>
        /// Reverses GetValue by solving the same line for the flow. Equal field limits leave the
        /// ratio at 1, so the map becomes a plain offset.
        /// </summary>
        public int GetFlowFromValue(double value)
        {
            double ratio = 1;
            if (sensor.IOSample.FieldUnitMaximumRange != sensor.IOSample.FieldUnitMinimumRange)
            {

                ratio = ((sensor.IOSample.ScaledMaximumRange - sensor.IOSample.ScaledMinimumRange) / (sensor.IOSample.FieldUnitMaximumRange - sensor.IOSample.FieldUnitMinimumRange));
            }
                if (ratio == 0)
                    ratio = 1;
                double minimum = sensor.IOSample.ScaledMinimumRange - sensor.IOSample.FieldUnitMinimumRange * ratio; // fieldFlow minimum
                // With the example ranges, value 50 gives (50 + 25) / 0.125 = 600. The cast to int
                // truncates toward zero.
                return (int)((value - minimum) / ratio);
        }

        /// <summary>
        /// Builds a multi-line fault list. For connection types other than Scorpio, RTU and
        /// Piccolo, the communication failure and bit 0x10 (RTU failure text) come first. The
        /// hardware failure bits follow, then the device decode of hwStatus. An unknown pct falls
        /// into the default branches.
        /// </summary>
        public static string GetFaultsText(int status, int hwStatus, byte pct)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.Scorpio:
                case IOPhysicalConnectionType.RTU:
                case IOPhysicalConnectionType.Piccolo:
                    break;
                default:
                    if ((status & 0x04) > 0 || (status & 0x40000000) > 0)
                    {
                        str.AppendToLine(SYTAREX.Resources.IccDictionary.CommFail);
                    }
                    // Bit 0x10 is reported as an RTU failure only for the non-Scorpio, non-RTU,
                    // non-Piccolo types.
                    if ((status & 0x10) > 0)
                    {
                        str.AppendToLine(SYTAREX.Resources.IccDictionary.DigitalOutputHWStatus_RTUFailure);
                    }
                    break;
            }

            // Hardware failure bits are reported for every connection type.
            if ((status & 0x08) > 0 || (status & 0x1000000) > 0)
            {
                str.AppendToLine(SYTAREX.Resources.IccDictionary.HWFailure);
            }
            string hardwareFailure = string.Empty;
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.Scorpio:
                    hardwareFailure = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.Piccolo:
                    hardwareFailure = PiccoloBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.RTU:
                    hardwareFailure = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.LocalModule:
                    // A local module uses bits 16 to 23 of hwStatus; for example 0x00050000
                    // becomes 5.
                    hwStatus = (hwStatus >> 0x10) & 255;
                    hardwareFailure = LocalModuleBL.GetAlarmStatusText(hwStatus, false);
                    break;
                case IOPhysicalConnectionType.SRC:
                    hardwareFailure = SrcDecBL.GetHardwareFailure(hwStatus);
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(hardwareFailure))
            {
                str.AppendToLine(hardwareFailure);
            }
            else
            {
                // For Scorpio, Piccolo and RTU the CommFail line appears only when the device
                // decode gave no text.
                switch ((IOPhysicalConnectionType)pct)
                {
                    case IOPhysicalConnectionType.Scorpio:
                    case IOPhysicalConnectionType.Piccolo:
                    case IOPhysicalConnectionType.RTU:
                        if ((status & 0x04) > 0 || (status & 0x40000000) > 0)
                        {
                            str.AppendToLine(SYTAREX.Resources.IccDictionary.CommFail);
                        }
                        break;
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// The field accumulator is returned as a double with no scaling.
        /// </summary>
        public double GetAccumulator(uint fieldAccumulator)
        {
            return (double)fieldAccumulator;
        }

        /// <summary>
        /// Reads the accumulator straight from the sensor entity given to the constructor.
        /// </summary>
        public uint GetFieldAccumulator()
        {
            return (uint)sensor.Accumulator;
        }

        /// <summary>
        /// A communication failure is checked first, so a status with both fault kinds gives
        /// ErrorWarning, not Error.
        /// </summary>
        public static SYTAREX.Common.Utilities.StatusType GetHWStatusType(int status)
        {
            if (SYTAREX.Application.SensorBL.HasCommFail(status))
                return SYTAREX.Common.Utilities.StatusType.ErrorWarning;
            if (SYTAREX.Application.SensorBL.HasHWProblems(status))
                return SYTAREX.Common.Utilities.StatusType.Error;
            else
                return SYTAREX.Common.Utilities.StatusType.OK;
        }

        /// <summary>
        /// Adds one line per set bit, joined with "\n", in the order 0x4, 0x8, 0x40000000,
        /// 0x1000000. Each bit has its own text, so 0x4 and 0x40000000 give different lines. The
        /// result is empty when none is set.
        /// </summary>
        public static string StatusTooltip(int status)
        {
            string text = string.Empty;

            if ((status & 0x4) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += SYTAREX.Resources.IccDictionary.CommFail;
            }
            if ((status & 0x8) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += SYTAREX.Resources.IccDictionary.SensorDef_HWDefective;
            }
            if ((status & 0x40000000) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += SYTAREX.Resources.IccDictionary.SensorDef_MeterCommFail;
            }
            if ((status & 0x1000000) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += SYTAREX.Resources.IccDictionary.SensorDef_MeterHWFail;
            }
            return text;
        }

        /// <summary>
        /// Either mask counts; null counts as 0 and gives false.
        /// </summary>
        public static bool HasCommFail(int? status)
        {
            int val = status.GetValueOrDefault();
            if ((val & 0x04) > 0 || (val & 0x40000000) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Either mask counts; null counts as 0 and gives false.
        /// </summary>
        public static bool HasHWProblems(int? status)
        {
            int val = status.GetValueOrDefault();
            if ((val & 0x08) > 0 || (val & 0x1000000) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Tests bit 0x2 only; null gives false.
        /// </summary>
        public static bool IsMomentaryOn(int? status)
        {
            if ((status.GetValueOrDefault() & 0x2) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Only the first match is returned, so a communication failure hides a hardware failure;
        /// with neither set the result is the OK text.
        /// </summary>
        public static string HWStatusText(int status)
        {
            if ((status & 0x04) > 0 || (status & 0x40000000) > 0)
            {
                return SYTAREX.Resources.IccDictionary.CommFail;
            }
            if ((status & 0x08) > 0 || (status & 0x1000000) > 0)
            {
                return SYTAREX.Resources.IccDictionary.HWFailure;
            }
            return SYTAREX.Resources.SytarexDictionary.StatusOK;
        }
        /// <summary>
        /// An empty tooltip means no fault bit is set, which is reported as OK. An unknown unit
        /// falls back to unit 700. The value is formatted with the sample's DecimalPlaces, or 2
        /// decimal places without IOSample.
        /// </summary>
        public static string GetSensorSMSStatus(SYTAREX.Domain.SensorDI s)
        {
            string status = SYTAREX.Application.SensorBL.StatusTooltip(s.StatusBits.GetValueOrDefault());
            if (string.IsNullOrWhiteSpace(status))
                status = SYTAREX.Resources.SytarexDictionary.StatusOK;

            SYTAREX.Domain.Unit u = SYTAREX.Application.CacheData.Cache.GetUnit(s.Unit.GetValueOrDefault());
            if (u == null)
                u = SYTAREX.Application.CacheData.Cache.GetUnit((int)SYTAREX.Domain.Unit.Units.Percent);
            string val = string.Format("{0:F" + (s.IOSample != null ? s.IOSample.DecimalPlaces : 2) + "}", s.Value) + " " + u.Abbreviation; ;

            return string.Format(SYTAREX.Resources.SytarexDictionary.SMS_Sensor_StatusMessage, 
                s.Name, s.Description, val, status, SYTAREX.Common.Utilities.GetFormattedDateTime(s.LastSample));
        }

        /// <summary>
        /// Unit 0, or a unit missing from the cache, gives no abbreviation. Without IOSample the
        /// value shows 2 decimal places.
        /// </summary>
        public static string GetValueText(SYTAREX.Domain.SensorDI entity)
        {
            int unitId = entity.Unit.GetValueOrDefault();
            string unitAbbreviation = string.Empty;
            if (unitId != 0)
            {
                var u = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);
                if (u != null)
                    unitAbbreviation = u.Abbreviation;
            }
            int decimalPlaces = 2;
            if (entity.IOSample != null)
                decimalPlaces = entity.IOSample.DecimalPlaces;
            return SYTAREX.Common.Utilities.GetFormattedValue(entity.Value, decimalPlaces, unitAbbreviation);
        }
        /// <summary>
        /// A supplied value replaces s.Value, so a caller can format another reading with this
        /// sensor's unit and decimals. The decimal places always come from s.DecimalPlaces.
        /// </summary>
        public static string GetValueText(SensorLookupData s, double? value = null)
        {
            int unitId = s.Unit;
            string unitAbbreviation = string.Empty;
            if (unitId != 0)
            {
                var u = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);
                if (u != null)
                    unitAbbreviation = u.Abbreviation;
            }
            int decimalPlaces = 2;
            decimalPlaces = s.DecimalPlaces;
            if (!value.HasValue)
                value = s.Value;
            return SYTAREX.Common.Utilities.GetFormattedValue(value.GetValueOrDefault(), decimalPlaces, unitAbbreviation);
        }

        /// <summary>
        /// A null sensor is ignored.
        /// </summary>
        public static void Update(SYTAREX.Domain.SensorDI s, double value)
        {
            if (s == null)
                return;

            // NaN is stored as 0 so that the hysteresis comparison below works on a number.
            if (double.IsNaN(value))
                value = 0;

            // Without IOSample there is no hysteresis, so every value is written.
            if (s.IOSample == null)
            {
                s.Value = value;
                return;
            }

            // A change is written only when it is at least Hysteresis. Example: with current value
            // 10 and hysteresis 0.5, 10.3 is dropped and 10.6 is stored. A hysteresis of 0 accepts
            // every value.
            if (Math.Abs(s.Value - value) >= s.IOSample.Hysteresis)
                s.Value = value;
        }

    }
}
