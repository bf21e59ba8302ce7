using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class AnalogInputBL
    {
        /// <summary>
        /// Implicit members count on from the previous explicit one (Description = 2, IOType = 7,
        /// Channel = 9, Unit = 10 ... ValidMaximumRange = 19), so inserting or moving a member
        /// renumbers everything after it up to the next explicit value.
        /// </summary>
        public enum Columns
        {
            None = 0, Name = 1, Description, AccessId, DataLogger = 6, RecordHistory = 5, IOType = 7, ModuleId, Channel,
            Unit, FieldUnitRangeType, FieldUnitMinimumRange, FieldUnitMaximumRange, ScaledMinimumRange, ScaledMaximumRange,
            NormalMinimumRange, NormalMaximumRange, ValidMinimumRange, ValidMaximumRange, DatabaseLogDeadband = 20,
            DecimalPlaces = 25, SamplesDelay = 30, SampleNumber = 31, Latitude = 35, Longitude = 36, Zoom = 37,
            FullId = 40, Status = 41, Faults = 42, RemainStabilityTime = 43, PhysicalConnectionLookup = 44, ValueText = 45,
            PhysicalConnectionPreview = 46, LastSample = 47
        }

        public enum FilterId
        {
            OK = 1,
            CommFail = 3,
            HardwareFail = 4,
        }

        public enum Properties
        {
            CurrentValue,
        }

        /// <summary>
        /// The same five runtime property names are kept twice, as a list and as an array, so an
        /// edit to one has to be made to the other as well.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>() 
                                                { "RemainingSampleDelay", "Value", "StatusBits", 
                                                  "LastUpdate", "LastSample" };

        public static string[] RuntimeProperties = { "RemainingSampleDelay", "Value", "StatusBits", 
                                                "LastUpdate", "LastSample" };

        /// <summary>
        /// These lookup lists are built on first use and then reused, so every caller gets the same
        /// list instance and any change a caller makes to it is seen by all later callers.
        /// </summary>
        private static List<LookupData> sensorTypes = null;
        private static List<LookupData> currentInputTypes = null;
        private static List<LookupData> voltInputTypes = null;
        private static List<LookupData> flowSensorTypes = null;

        private AI ai;
        public AnalogInputBL(AI ai)
        {
            this.ai = ai;
        }

        /// <summary>
        /// engineering units is a scaled value
        /// for example, field unit range is 4..20 mA and the eng unit is 0..100 
        /// if the current value is 12mA => eng unit is 50
        /// </summary>
        /// <param name="engChangeValue"></param>
        /// <returns></returns>
        public float GetFieldChangeValue(float engChangeValue)
        {
            // A zero scaled span would divide by zero, so the result is 0 instead.
            if (ai.IOSample.ScaledMaximumRange == ai.IOSample.ScaledMinimumRange)
            {
                return 0;
            }

            double scaledRange = ai.IOSample.ScaledMaximumRange - ai.IOSample.ScaledMinimumRange;
            double fieldValuePerEng = (ai.IOSample.FieldUnitMaximumRange - ai.IOSample.FieldUnitMinimumRange) / scaledRange;
            return (float)(engChangeValue * fieldValuePerEng);
        }

        public float GetEngChangeValue(float fieldChangeValue)
        {
            if (ai.IOSample.FieldUnitMaximumRange == ai.IOSample.FieldUnitMinimumRange)
            {
                return 0;
            }

            double scaleRange = ai.IOSample.ScaledMaximumRange - ai.IOSample.ScaledMinimumRange;
            double fieldRange = ai.IOSample.FieldUnitMaximumRange - ai.IOSample.FieldUnitMinimumRange;
            double engPerFieldRange = scaleRange / fieldRange;
            return (float)(fieldChangeValue * engPerFieldRange);
        }

        /// <summary>
        /// calculate PARTIALLY the field unit value. The full field unit value will be = partial field unit + lidDate from IO module.
        /// 
        /// For example: the field range 34 => 70 (mbar) and scaled range is 0 -> 100 (eng)
        /// 
        /// when the current value is = 42 (eng) => partial field value = 10.000mv => full field value = 10.000 + 34.000 = 44 (mbar).
        /// </summary>
        /// <param name="engValue"></param>
        /// <returns></returns>
        public float GetFieldValue(float engValue)
        {
            // Eng per field unit; stays 1 when the field span is zero, and a zero scaled span is
            // also forced back to 1 so the division below never fails.
            double srcPerFU = 1;
            if (ai.IOSample.FieldUnitMaximumRange != ai.IOSample.FieldUnitMinimumRange) // this for pressure calibration.
            {
                srcPerFU = (ai.IOSample.ScaledMaximumRange - ai.IOSample.ScaledMinimumRange) / (ai.IOSample.FieldUnitMaximumRange - ai.IOSample.FieldUnitMinimumRange);
            }

            if (srcPerFU == 0)
            {
                srcPerFU = 1;
            }

            // Eng value at field 0. With 4..20 mA over 0..100: slope 6.25, base = 0 - 4 * 6.25 =
            // -25, and 50 eng gives (50 + 25) / 6.25 = 12 mA.
            double baseSCR = ai.IOSample.ScaledMinimumRange - ai.IOSample.FieldUnitMinimumRange * srcPerFU;
            return (float)((engValue - baseSCR) / srcPerFU);
        }

        /// <summary>
        /// Get scaled value from lid data and field value. Note that, the lid data value does not include field unit minimum.
        /// 
        /// Development:
        /// -------------
        /// For instance the field custom calibration value is: 0 .. 50 (volt). While the min SCR is -5 and max SCR is 50.
        /// 
        /// Hence, the UUT value (FCR) is always (0 .. 50) when calibrate. The SCR value is always (-5..50). The SCR can configured by user.
        /// 
        /// When we need to reuse the current SCR range (-5..50) then "SCR per FCR => 1".
        /// 
        /// What happens if we don't change the FCR range i.e 0..50? So FCR at this case = FCR at "Run Time"
        /// 
        /// For example: FCR range is -5..50, FCR runtime = 20 (mBar). "SCR per FCR => 1" => SRC = -5 + 25 (= 20) = 20. Correct.
        /// 
        /// If we change the FCR range then when calculate SCR from FCR we need to calculate it as following (there are two cases):
        /// 
        /// + Case 1: the UUT range is type 0 .. x.
        /// 
        /// For example: FCR (calibration) = 0..50, SCR seting parameters => -5..50 and FCR runtime = 20 => SCR(runtime) = 25 which is INCORRECT.
        /// 
        /// We need to recalculate "SCR per FCR" as following:
        /// 
        /// SCR per FCR = (SCR_MAX - SCR_MIN) / (FCR_MAX - FCR_MIN) = [50 - (-5)] / (50-0) = 1.1
        /// 
        /// SCR = SCR.MIN + FCR * SCR_per_FCR = -5 + 20 * 1.1 = 17 which is correct.
        /// 
        /// + Case 2: the UUT range is type x .. y
        /// 
        /// For example: FCR (calibration) = -5..50, SCR seting parameters => -5..50 and FCR runtime = 20 => SCR(runtime) = -5 + 20 = 15 which is INCORRECT.
        /// 
        /// We need to recalculate "SCR per FCR" as following:
        /// 
        /// SCR per FCR = (50 - (-5)) / [50 - (-5)] = 1. 
        /// 
        /// SCR = SCR.MIN + [FCR - FCR.min] * SCR_per_FCR = -5 + [20 - (-5)] * 1 = 20 which is correct.
        /// 
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public float GetEngValue(float fieldValue)
        {
            // Numerator and denominator are both negated compared with GetFieldValue, so the slope
            // is the same and this stays its exact inverse.
            double srcPerFU = 1;
            if (ai.IOSample.FieldUnitMaximumRange != ai.IOSample.FieldUnitMinimumRange) // this for pressure calibration.
            {
                srcPerFU = (ai.IOSample.ScaledMinimumRange - ai.IOSample.ScaledMaximumRange) / (ai.IOSample.FieldUnitMinimumRange - ai.IOSample.FieldUnitMaximumRange);
            }

            if (srcPerFU == 0)
            {
                srcPerFU = 1;
            }

            // With 4..20 mA over 0..100: base -25, and 12 mA gives 12 * 6.25 - 25 = 50 eng.
            double baseSCR = ai.IOSample.ScaledMinimumRange - ai.IOSample.FieldUnitMinimumRange * srcPerFU;
            return (float)(fieldValue * srcPerFU + baseSCR);
        }
        
        public static string StatusText(int status)
        {
            string faultNames = SytarexDictionary.StatusOK;
            // Bit 1 (comm fail) is tested first and returns at once, so when both bits are set
            // only the comm fail text is shown.
            if ((status & 1) >0)
            {
                return SytarexDictionary.CommFail;
            }

            if ((status & 2) > 0)
            {
                return SytarexDictionary.HardwareFailure;
            }

            return faultNames;
        }

        public static Utilities.StatusType GetStatusType(int status)
        {
            Utilities.StatusType statusType = Utilities.StatusType.Good;
            // Bit 1 is mapped to Bad and bit 2 to UnCertain, each applied to the result of the
            // call before.
            statusType = Utilities.SetStatusType(status, 1, statusType, Utilities.StatusType.Bad);
            statusType = Utilities.SetStatusType(status, 2, statusType, Utilities.StatusType.UnCertain);
            
            return statusType;
        }

        public static bool HasCommFail(int status)
        {
            if ((status & 1) > 0)
            {
                return true;
            }

            return false;
        }

        public static bool HasHWProblems(int status)
        {
            if ((status & 2) > 0)
            {
                return true;
            }

            return false;
        }

        public static string HWStatusText(int status)
        {
            string faultNames = SytarexDictionary.StatusOK;
            if ((status & 1) > 0)
            {
                return SytarexDictionary.CommFail;
            }

            if ((status & 2) > 0)
            {
                return SytarexDictionary.HWFailure;
            }

            return faultNames;
        }

        public static Utilities.StatusType GetHWStatusType(int status)
        {
            // Comm fail is checked before hardware problems, so Bad takes precedence over
            // UnCertain when both bits are set.
            if (HasCommFail(status))
                return Utilities.StatusType.Bad;

            if (HasHWProblems(status))
                return Utilities.StatusType.UnCertain;

            return Utilities.StatusType.Good;
        }

        public static List<LookupData> GetSensorTypes()
        {
            if (sensorTypes != null)
            {
                return sensorTypes;
            }

            // The ids are not contiguous (0..4, then pairs and groups in each ten), so callers
            // must look items up by id, not by list index.
            List<LookupData> data = new List<LookupData>
            {
                new LookupData(0, SytarexDictionary.SensorType_0),
                new LookupData(1, SytarexDictionary.SensorType_1),
                new LookupData(2, SytarexDictionary.SensorType_2),
                new LookupData(3, SytarexDictionary.SensorType_3),
                new LookupData(4, SytarexDictionary.SensorType_4),
                new LookupData(11, SytarexDictionary.SensorType_11),
                new LookupData(12, SytarexDictionary.SensorType_12),
                new LookupData(21, SytarexDictionary.SensorType_21),
                new LookupData(22, SytarexDictionary.SensorType_22),
                new LookupData(31, SytarexDictionary.SensorType_31),
                new LookupData(32, SytarexDictionary.SensorType_32),
                new LookupData(41, SytarexDictionary.SensorType_41),
                new LookupData(42, SytarexDictionary.SensorType_42),
                new LookupData(51, SytarexDictionary.SensorType_51),
                new LookupData(52, SytarexDictionary.SensorType_52),
                new LookupData(61, SytarexDictionary.SensorType_61),
                new LookupData(62, SytarexDictionary.SensorType_62),
                new LookupData(63, SytarexDictionary.SensorType_63),
                new LookupData(64, SytarexDictionary.SensorType_64),
                new LookupData(71, SytarexDictionary.SensorType_71),
                new LookupData(72, SytarexDictionary.SensorType_72),
                new LookupData(73, SytarexDictionary.SensorType_73),
            };

            sensorTypes = data;

            return data;
        }

        public static List<LookupData> GetCurrentInputTypes()
        {
            if (currentInputTypes != null)
            {
                return currentInputTypes;
            }

            List<LookupData> data = new List<LookupData>
            {
                new LookupData(13, "13. 4-20mA internal", "4...20mA internal sourcing power, cont. power"),
                new LookupData(14, "14. 4-20mA pulse int.", "4...20mA internal sourcing power, power 1 sec/min"),
                new LookupData(15, "15. 4-20mA external", "4...20mA input, External sourcing power"),
            };

            currentInputTypes = data;
            return data;
        }

        public static List<LookupData> GetVoltInputTypes()
        {
            if (voltInputTypes != null)
            {
                return voltInputTypes;
            }

            List<LookupData> data = new List<LookupData>
            {
                new LookupData(16, "16. 0-10V internal", "0...10V internal sourcing power, cont. power"),
                new LookupData(17, "17. 0-10V pulse int.", "0...10V internal sourcing power, power 1 sec/min"),
                new LookupData(18, "18. 0-10V external", "0...10V External sourcing power"),
            };

            voltInputTypes = data;
            return data;
        }

        public static List<LookupData> GetFlowSensorTypes()
        {
            if (flowSensorTypes != null)
            {
                return flowSensorTypes;
            }

            List<LookupData> data = new List<LookupData>
            {
                new LookupData(11, "11. Flow Sensor, 0 to 200Hz"),
            };

            flowSensorTypes = data;
            return data;
        }

        /// <summary>
        /// Maps the stored range type code to its display text; a code outside 0..8 gives an empty
        /// string.
        /// </summary>
        public static string GetRangeType(int fieldUnitRangeType)
        {
            switch (fieldUnitRangeType)
            {
                case 0:
                    return SytarexDictionary.IODef_FieldUnitRange_Custom;

                case 1:
                    return SytarexDictionary.IODef_FieldUnitRange_4to20mA;

                case 2:
                    return SytarexDictionary.IODef_FieldUnitRange_0to10V;

                case 3:
                    return SytarexDictionary.IODef_FieldUnitRange_1to5V;

                case 4:
                    return SytarexDictionary.IODef_FieldUnitRange_m10to10V;

                case 5:
                    return SytarexDictionary.IODef_FieldUnitRange_m5to5V;

                case 6:
                    return SytarexDictionary.IODef_FieldUnitRange_0to5V;

                case 7:
                    return SytarexDictionary.IODef_FieldUnitRange_0to20mA;

                case 8:
                    return SytarexDictionary.IODef_FieldUnitRange_m20to20mA;

                default:

                    return string.Empty;
            }
        }

        /// <summary>
        /// Get full fault description. Merge faults in the HWStatus and communication fail
        /// </summary>
        /// <param name="pct">Type of device</param>
        /// <param name="status">Status bits belong to Analog Input</param>
        /// <param name="hwStatus">Hardware status bits, which is stored with the "status bits of the module +  hardware fault bits" 
        /// of the RT Database</param>
        /// <returns>full fault description</returns>
        public static string GetFaults(IOPhysicalConnectionType pct, int status, int hwStatus)
        {
            StringBuilder faultsStrBuilder = new StringBuilder();

            // Analog input status bits come first, each on its own line, followed by the module's
            // hardware fault text.
            if ((status & 1) > 0)
            {
                Utilities.AppendToLine(faultsStrBuilder, SytarexDictionary.CommFail);
            }

            if ((status & 2) > 0)
            {
                Utilities.AppendToLine(faultsStrBuilder, SytarexDictionary.HWFailure);
            }

            // hardware faults
            string faults = string.Empty;
            // The full word is kept because SourDec slaves decode all bits, while the other
            // connection types only get bits 16..23; for example 0x00050000 becomes 5.
            int fullHwStatus = hwStatus;
            hwStatus = (hwStatus >> 16) & 0xff;

            // A connection type not listed here adds no hardware fault text.
            switch (pct)
            {
                case IOPhysicalConnectionType.ModbusTCP_Slave:
                    faults = ScorpioBL.GetAlarmStatusText(hwStatus, false, false);
                    break;

                case IOPhysicalConnectionType.ScorpioTCP_Slave:
                    faults = ScorpioBL.GetAlarmStatusText(hwStatus, false, false);
                    break;

                case IOPhysicalConnectionType.ICS_Master:
                    
                    faults = ScorpioBL.GetAlarmStatusText(hwStatus, false, false);
                    break;

                case IOPhysicalConnectionType.Local:
                    faults = LocalModuleBL.GetAlarmStatusText(hwStatus, false);
                    break;
                case IOPhysicalConnectionType.SourDec_Slave:
                    faults = SrcDecBL.GetHardwareFailure(fullHwStatus);
                    break;
            }

            if (string.IsNullOrEmpty(faults) == false)
            {
                Utilities.AppendToLine(faultsStrBuilder, faults);
            }

            return faultsStrBuilder.ToString();
        }

        /// <summary>
        /// Return the displayed AI value to text
        /// </summary>
        /// <param name="ai">target AI</param>
        /// <param name="value">Value will be displayed if the parameter is null</param>
        /// <returns></returns>
        public static string GetValueText(AI ai, double? value = null)
        {
            if (ai == null)
                return string.Empty;

            // A unit id of 0, or one not found in the cache, is shown with no unit suffix.
            int unitId = ai.Unit.GetValueOrDefault();

            string unit = string.Empty;

            if (unitId != 0)
            {
                Unit u = CacheData.Cache.GetUnit(unitId);
                if(u != null)
                {
                    unit = u.Abbreviation;
                }
            }
            // Two decimals are used when the AI has no IOSample.
            int decimalPlaces = 2;
            if(ai.IOSample != null)
                decimalPlaces = ai.IOSample.DecimalPlaces;

            // An explicit value is formatted in place of the AI's own value, so a caller can
            // preview a value without storing it.
            if (value.HasValue == false)
                value = ai.Value;

            return Utilities.GetFormattedValue(value.GetValueOrDefault(), decimalPlaces, unit);
        }

        /// <summary>
        /// Return the displayed AI value to text
        /// </summary>
        /// <param name="ai">target AI</param>
        /// <param name="value">Value will be displayed if the parameter is null</param>
        /// <returns></returns>
        public static string GetValueText(SYTAREX.Service.Interfaces.DataEntities.SensorLookupData ai, double? value = null)
        {
            if (ai == null)
                return string.Empty;

            int unitId = ai.Unit;

            string unit = string.Empty;

            if (unitId != 0)
            {
                Unit u = CacheData.Cache.GetUnit(unitId);
                if (u != null)
                {
                    unit = u.Abbreviation;
                }
            }
            // Same as the AI overload, except that the decimal places always come from the lookup
            // data.
            int decimalPlaces = 2;
                decimalPlaces = ai.DecimalPlaces;

            if (value.HasValue == false)
                value = ai.Value;

            return Utilities.GetFormattedValue(value.GetValueOrDefault(), decimalPlaces, unit);
        }

        public static void Update(AI ai, double value)
        {
            if (ai == null)
                return;

            // NaN is stored as 0 so that the hysteresis comparison below and later formatting
            // always get a number.
            if (Double.IsNaN(value))
            {
                value = 0;
            }

            // Without an IOSample there is no hysteresis, so every update is written.
            if (ai.IOSample == null)
            {
                ai.Value = value;
                return;
            }

            // Changes smaller than the hysteresis are dropped: with value 10 and hysteresis 0.5,
            // an update to 10.3 keeps 10, while an update to 10.5 is written.
            if (Math.Abs(ai.Value - value) >= ai.IOSample.Hysteresis)
            {
                ai.Value = value;
            }
        }
    }
}
