/*
 * Checks a data logger's trigger settings and collects localized error messages in a dictionary
 * keyed by property name. Validate reads the sample's scaled range, its decimal places and the
 * cached unit abbreviation, then passes each enabled trigger's change value to ValidateValue.
 * ValidateValue picks an analog, meter or sensor check by the logger's runtime type. The analog
 * check turns the value into a percentage of the scaled span, while the meter and sensor checks
 * convert it through the business-logic classes and test it against 1 to 7200. A failing check
 * converts its limits back into engineering units and puts them in the message.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application.Validation.IODef
{
    public class ValidationDatalogger
    {
        /// <summary>
        /// Returns true when no error was added. The out dictionary is assigned before any other
        /// work, so callers always get an instance. An exception ends validation early; it is
        /// logged at debug level, and the errors gathered before it are kept and decide the result.
        /// </summary>
        public static bool Validate(IDataLogger dl, IOSample ioSample, int unitId, out Dictionary<string, string> errors)
        {
            errors = new Dictionary<string, string>();

            try
            {
                // Time triggers require TimeChange to be between 60 and 3888000 inclusive. A null
                // TimeChange is read as 0 and so fails. Comparing a nullable flag with == true
                // treats null as off.
                if (dl.BurstOnTimeChange == true || dl.LogOnTimeChange == true)
                {
                    int newValue = dl.TimeChange ?? 0;
                    if (newValue < 60 || newValue > 3888000)
                    {
                        errors.Add(nameof(IDataLogger.TimeChange), string.Format(IccDictionary.DataLogger_Validation_TimeChangeRange,
                            Utilities.GetFormattedTimeDuration(60),
                            Utilities.GetFormattedTimeDuration(3888000)));
                    }
                }

                string unitStr = string.Empty;
                double scaledMinimumRange;
                double scaledMaximumRange;
                int decimalPlaces = 0;
                Unit unit = null;

                // When the cache has no unit for this id, unitStr stays the empty string and is
                // passed to formatting as is.
                unit = CacheData.Cache.GetUnit(unitId);

                // The scaled range and decimal places come from the sample, not from the logger,
                // and every check below shares them.
                scaledMinimumRange = ioSample.ScaledMinimumRange;
                scaledMaximumRange = ioSample.ScaledMaximumRange;
                decimalPlaces = ioSample.DecimalPlaces;

                if (null != unit)
                {
                    unitStr = unit.Abbreviation;
                }

                // Value-change triggers validate ValueChange, with null read as 0. ValidateValue
                // does the type dispatch itself, so the result depends only on the logger's
                // runtime type.
                if (dl.LogOnValueChange == true || dl.BurstOnValueChange == true)
                {
                    double changeValue = dl.ValueChange ?? 0;
                    string result = string.Empty;

                    if (dl is AIDataLogger)
                    {
                        result = ValidateValue(dl, scaledMinimumRange, scaledMaximumRange, decimalPlaces, changeValue, unitStr, IccDictionary.DataLogger_Validation_ValueChangeRange);
                        if (!string.IsNullOrEmpty(result))
                            errors.Add(nameof(dl.ValueChange), result);
                    }
                    else
                    {
                        result = ValidateValue(dl, scaledMinimumRange, scaledMaximumRange, decimalPlaces, changeValue, unitStr, IccDictionary.DataLogger_Validation_ValueChangeRange);
                        if (!string.IsNullOrEmpty(result))
                            errors.Add(nameof(dl.ValueChange), result);
                    }
                }

                // Setpoint triggers check the hysteresis of each enabled setpoint on its own,
                // against the same scaled range. Up to four errors can be added, each under a
                // different property name, so Dictionary.Add never sees a duplicate key.
                if (dl.LogOnSetpointChange == true || dl.BurstOnSetpointChange == true)
                {
                    if (dl.EnableSP1 == true)
                    {
                        double changeValue = dl.SP1Hysteresis ?? 0;
                        string result = ValidateValue(dl, scaledMinimumRange, scaledMaximumRange, decimalPlaces, changeValue, unitStr, IccDictionary.DataLogger_Validation_Hysteresis1Range);
                        if (!string.IsNullOrEmpty(result))
                            errors.Add(nameof(AIDataLogger.SP1Hysteresis), result);
                    }
                    if (dl.EnableSP2 == true)
                    {
                        double changeValue = dl.SP2Hysteresis ?? 0;
                        string result = ValidateValue(dl, scaledMinimumRange, scaledMaximumRange, decimalPlaces, changeValue, unitStr, IccDictionary.DataLogger_Validation_Hysteresis2Range);
                        if (!string.IsNullOrEmpty(result))
                            errors.Add(nameof(AIDataLogger.SP2Hysteresis), result);
                    }
                    if (dl.EnableSP3 == true)
                    {
                        double changeValue = dl.SP3Hysteresis ?? 0;
                        string result = ValidateValue(dl, scaledMinimumRange, scaledMaximumRange, decimalPlaces, changeValue, unitStr, IccDictionary.DataLogger_Validation_Hysteresis3Range);
                        if (!string.IsNullOrEmpty(result))
                            errors.Add(nameof(AIDataLogger.SP3Hysteresis), result);
                    }
                    if (dl.EnableSP4 == true)
                    {
                        double changeValue = dl.SP4Hysteresis ?? 0;
                        string result = ValidateValue(dl, scaledMinimumRange, scaledMaximumRange, decimalPlaces, changeValue, unitStr, IccDictionary.DataLogger_Validation_Hysteresis4Range);
                        if (!string.IsNullOrEmpty(result))
                            errors.Add(nameof(AIDataLogger.SP4Hysteresis), result);
                    }
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
            }

            return errors.Count == 0;
        }

        /// <summary>
        /// Accepts a value between 0.1% and 100% of the scaled span. Example: with a range of 0 to
        /// 200, a value of 5 gives 5*100/200 = 2.5% and passes. A value of 0.1 gives 0.05% and
        /// fails, and the reported limits are 0.2 and 200. With a zero span the percentage is 0, so
        /// every value fails and both limits show as 999999. Limits are formatted with at least two
        /// decimals.
        /// </summary>
        private static string ValidateAnalogValue(double scaledMinimumRange, double scaledMaximumRange, int decimalPlaces,
           double value, string unitStr, string errorMessageFormat)
        {
            string errorMessage = string.Empty;
            double percentChanged = GetChangePercent(value, scaledMaximumRange, scaledMinimumRange);

            if (percentChanged < 0.1 || percentChanged > 100)
            {
                double min = GetEngValue(0.1, scaledMaximumRange, scaledMinimumRange);
                double max = GetEngValue(100, scaledMaximumRange, scaledMinimumRange);

                string unit = Utilities.GetFormattedValue(min, Math.Max(decimalPlaces, 2), unitStr);
                string unitMax = Utilities.GetFormattedValue(max, Math.Max(decimalPlaces, 2), unitStr);
                errorMessage = string.Format(errorMessageFormat, unit, unitMax);
            }

            return errorMessage;
        }

        /// <summary>
        /// Converts the flow into pulses per hour through MeterBL and accepts 1 to 7200. The
        /// message limits come from converting 1 and 7200 pulses back into a flow in the meter's
        /// flow unit. They are formatted with the meter's volume decimal places (at least two), not
        /// the sample's.
        /// </summary>
        private static string ValidateMeterValue(MeterDI meter, double scaledMinimumRange, double scaledMaximumRange, int decimalPlaces,
            double value, string unitStr, string errorMessageFormat)
        {
            string errorMessage = string.Empty;
            double pulsesInHour = GetMeterFlowInFieldUnit(value, meter);

            if (pulsesInHour < 1 || pulsesInHour > 7200)
            {
                double min = GetEngValue(1, meter);
                double max = GetEngValue(7200, meter);

                string unit = Utilities.GetFormattedValue(min, Math.Max((int)meter.VolumeDecimalPlaces, 2), unitStr);
                string unitMax = Utilities.GetFormattedValue(max, Math.Max((int)meter.VolumeDecimalPlaces, 2), unitStr);
                errorMessage = string.Format(errorMessageFormat, unit, unitMax);
            }

            return errorMessage;
        }

        /// <summary>
        /// Applies the same rule as the MeterDI overload, with the conversions done by
        /// VirtualMeterBL on the virtual meter.
        /// </summary>
        private static string ValidateMeterValue(VirtualMeter meter, double scaledMinimumRange, double scaledMaximumRange, int decimalPlaces,
            double value, string unitStr, string errorMessageFormat)
        {
            string errorMessage = string.Empty;
            double pulsesInHour = GetMeterFlowInFieldUnit(value, meter);

            if (pulsesInHour < 1 || pulsesInHour > 7200)
            {
                double min = GetEngValue(1, meter);
                double max = GetEngValue(7200, meter);

                string unit = Utilities.GetFormattedValue(min, Math.Max((int)meter.VolumeDecimalPlaces, 2), unitStr);
                string unitMax = Utilities.GetFormattedValue(max, Math.Max((int)meter.VolumeDecimalPlaces, 2), unitStr);
                errorMessage = string.Format(errorMessageFormat, unit, unitMax);
            }

            return errorMessage;
        }

        /// <summary>
        /// Converts the value through SensorBL into a field quantity and accepts 1 to 7200. The
        /// limits are the engineering values for 1 and 7200, formatted with the sample's decimal
        /// places (at least two).
        /// </summary>
        private static string ValidateSensorValue(SensorDI sensor, double scaledMinimumRange, double scaledMaximumRange, int decimalPlaces,
            double value, string unitStr, string errorMessageFormat)
        {
            string errorMessage = string.Empty;
            double flow = GetSensorFlowInFieldUnit(value, sensor);

            if (flow < 1 || flow > 7200)
            {
                double min = GetEngValue(1, sensor);
                double max = GetEngValue(7200, sensor);

                string unit = Utilities.GetFormattedValue(min, Math.Max(decimalPlaces, 2), unitStr);
                string unitMax = Utilities.GetFormattedValue(max, Math.Max(decimalPlaces, 2), unitStr);
                errorMessage = string.Format(errorMessageFormat, unit, unitMax);
            }

            return errorMessage;
        }

        /// <summary>
        /// Tests the runtime type in the order written and returns the first matching check's
        /// message. Three cases fall through to the empty string, which Validate treats as valid: a
        /// meter logger with a null Meter, a sensor logger with a null Sensor, and a virtual meter
        /// logger with a null VirtualMeter. A logger of none of the listed types also returns the
        /// empty string.
        /// </summary>
        private static string ValidateValue(IDataLogger dl, double scaledMinimumRange, double scaledMaximumRange, int decimalPlaces,
            double value, string unitStr, string errorMessageFormat)
        {
            string errorMessage = string.Empty;

            if (dl is AIDataLogger)
            {
                return ValidateAnalogValue(scaledMinimumRange, scaledMaximumRange, decimalPlaces, value, unitStr, errorMessageFormat);
            }
            if (dl is MeterDataLogger)
            {
                MeterDataLogger mdl = dl as MeterDataLogger;
                if (null != mdl && null != mdl.Meter)
                {
                    return ValidateMeterValue(mdl.Meter, scaledMinimumRange, scaledMaximumRange, decimalPlaces, value, unitStr, errorMessageFormat);
                }
            }
            if (dl is SensorDataLogger)
            {
                SensorDataLogger sdl = dl as SensorDataLogger;
                if (null != sdl && null != sdl.Sensor)
                {
                    return ValidateSensorValue(sdl.Sensor, scaledMinimumRange, scaledMaximumRange, decimalPlaces, value, unitStr, errorMessageFormat);
                }
            }
            if (dl is VirtualAIDataLogger)
            {
                return ValidateAnalogValue(scaledMinimumRange, scaledMaximumRange, decimalPlaces, value, unitStr, errorMessageFormat);
            }
            if (dl is VirtualMeterDataLogger)
            {
                VirtualMeterDataLogger vdl = dl as VirtualMeterDataLogger;
                if (null != vdl && null != vdl.VirtualMeter)
                {
                    return ValidateMeterValue(vdl.VirtualMeter, scaledMinimumRange, scaledMaximumRange, decimalPlaces, value, unitStr, errorMessageFormat);
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Turns a percentage into an engineering magnitude as percent/100 times |max - min|, so
        /// the lower bound sets only the span's size, not an offset. A zero span returns 999999.
        /// </summary>
        private static double GetEngValue(double percent, double rangeMax, double rangeMin)
        {
            double dif = Math.Abs(rangeMax - rangeMin);
            if (dif == 0)
            {
                return 999999;
            }

            return (percent / 100) * dif;
        }

        /// <summary>
        /// The inverse of the percent-based GetEngValue: value*100 divided by |max - min|. A zero
        /// span returns 0 rather than dividing, which makes the analog check fail.
        /// </summary>
        private static double GetChangePercent(double value, double rangeMax, double rangeMin)
        {
            double dif = Math.Abs(rangeMax - rangeMin);
            if (dif == 0)
            {
                return 0;
            }

            return (value * 100) / dif;
        }

        private static double GetSensorFlowInFieldUnit(double value, SensorDI sensor)
        {
            SensorBL sbl = new SensorBL(sensor);
            return sbl.GetFieldChangeValue(value);
        }

        /// <summary>
        /// Truncates the flow to int before SensorBL converts it into an engineering change value.
        /// </summary>
        private static double GetEngValue(double flow, SensorDI sensor)
        {
            SensorBL sbl = new SensorBL(sensor);
            return sbl.GetEngChangeValue((int)flow);
        }

        private static double GetMeterFlowInFieldUnit(double flow, MeterDI meter)
        {
            MeterBL mbl = new MeterBL(meter);
            return mbl.GetPulsesInHourFromFlow(flow);
        }

        private static double GetMeterFlowInFieldUnit(double flow, VirtualMeter meter)
        {
            VirtualMeterBL vmbl = new VirtualMeterBL(meter);
            return vmbl.GetPulsesInHourFromFlow(flow);
        }

        /// <summary>
        /// Casts the pulse count to ushort for MeterBL.GetFlow and treats the result as liters per
        /// hour. It then converts that into the meter's flow unit; a null FlowUnit becomes enum
        /// value 0.
        /// </summary>
        private static double GetEngValue(double flow, MeterDI meter)
        {
            MeterBL mbl = new MeterBL(meter);
            double flow1 = mbl.GetFlow((ushort)flow);
            return UnitBL.Convert(Unit.Units.LiterPerHour, (Unit.Units)meter.FlowUnit.GetValueOrDefault(), flow1);
        }

        private static double GetVirtualMeterFlowInFieldUnit(double flow, VirtualMeter meter)
        {
            VirtualMeterBL mbl = new VirtualMeterBL(meter);
            return mbl.GetFieldFlow(flow);
        }

        /// <summary>
        /// Same conversion as the MeterDI overload, using VirtualMeterBL and the virtual meter's
        /// flow unit.
        /// </summary>
        private static double GetEngValue(double flow, VirtualMeter meter)
        {
            VirtualMeterBL vmbl = new VirtualMeterBL(meter);
            double flow1 = vmbl.GetFlow((ushort)flow);
            return UnitBL.Convert(Unit.Units.LiterPerHour, (Unit.Units)meter.FlowUnit.GetValueOrDefault(), flow1);
        }
    }
}
