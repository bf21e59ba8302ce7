/*
 * Converts readings of a virtual analog input between field-unit and scaled values using the
 * ranges in its IOSample, formats values with their unit abbreviation, and stores new values
 * subject to the hysteresis. The conversion methods act on the VirtualAI given to the constructor
 * and read its IOSample on every call, so that sample must be set before they are used. The static
 * members, including the report enums and runtime property lists, need no instance.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class VirtualAnalogInputBL
    {
        public enum Columns
        {
            None = 0,
            Name,
            Description,
            AccessId,
            RecordHistory =5,
            DataLogger = 8,
            Unit = 10,
            SamplesDelay,
            AddAnalogInputs = 13,
            SubtractAnalogInputs,
            FieldUnitRangeType,
            FieldUnitMinimumRange,
            FieldUnitMaximumRange,
            ScaledMinimumRange = 20,
            ScaledMaximumRange,
            NormalMinimumRange,
            NormalMaximumRange,
            ValidMinimumRange,
            ValidMaximumRange,
            DatabaseLogDeadband = 28,
            DecimalPlaces,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
            FullId = 40,
            Status = 41,
            ValueText = 45,
            LastSample = 46
        }

        public enum FilterId
        {
            OK = 1
        }

        public enum Properties
        {
            CurrentValue
        }

        #region Reports - Preview - Real Time - Log Mgmt.

        /// <summary>
        /// Properties updated by Realtime manager in database.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "Value","StatusBits","LastUpdate","LastSample"
        };

        /// <summary>
        /// Runtime properties of Virtual Analog input.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "Value","StatusBits","LastUpdate","LastSample"
        };

        #endregion

        private VirtualAI virtualAI = null;

        public VirtualAnalogInputBL(VirtualAI virtualAI)
        {
            this.virtualAI = virtualAI;
        }

        /// <summary>
        /// Scales a difference rather than a point, so no offset is involved: with field range 0 to
        /// 1000 and scaled range 0 to 10, a change of 2 gives 200. A zero scaled range returns 0.
        /// </summary>
        public float GetFieldChangeValue(float engChangeValue)
        {
            if (this.virtualAI.IOSample.ScaledMaximumRange == this.virtualAI.IOSample.ScaledMinimumRange)
            {
                return 0;
            }
            else
            {
                double engRangeChange = (this.virtualAI.IOSample.ScaledMaximumRange - this.virtualAI.IOSample.ScaledMinimumRange);
                double factor = (this.virtualAI.IOSample.FieldUnitMaximumRange - this.virtualAI.IOSample.FieldUnitMinimumRange) / engRangeChange;
                return (float)(engChangeValue * factor);
            }
        }

        /// <summary>
        /// This is the inverse of GetFieldChangeValue: with the same ranges a change of 200 gives
        /// 2, and a zero field range returns 0.
        /// </summary>
        public float GetEngChangeValue(float fieldChangeValue)
        {
            if (this.virtualAI.IOSample.FieldUnitMaximumRange == this.virtualAI.IOSample.FieldUnitMinimumRange)
            {
                return 0;
            }
            else
            {
                double changeEng = (this.virtualAI.IOSample.ScaledMaximumRange - this.virtualAI.IOSample.ScaledMinimumRange);
                double changeFieldUnit = (this.virtualAI.IOSample.FieldUnitMaximumRange - this.virtualAI.IOSample.FieldUnitMinimumRange);
                double factor = changeEng / changeFieldUnit;
                return (float)(fieldChangeValue * factor);
            }
        }

        /// <summary>
        /// Maps a scaled value back to a field value by undoing the line used in GetEngValue. With
        /// field range 4 to 20 and scaled range 0 to 100, the factor is 6.25 and the offset -25, so
        /// 50 gives (50 + 25) / 6.25 = 12.
        /// </summary>
        public float GetFieldValue(float engValue)
        {
            double factor = 1;

            if (this.virtualAI.IOSample.FieldUnitMaximumRange != this.virtualAI.IOSample.FieldUnitMinimumRange)
            {
                factor = (this.virtualAI.IOSample.ScaledMaximumRange - this.virtualAI.IOSample.ScaledMinimumRange) /
                    (this.virtualAI.IOSample.FieldUnitMaximumRange - this.virtualAI.IOSample.FieldUnitMinimumRange);
            }

            // A zero factor, from an empty scaled range, is replaced by 1 so the division below
            // cannot divide by zero; an empty field range also leaves the factor at 1.
            if (factor == 0)
            {
                factor = 1;
            }

            double deltaValue = this.virtualAI.IOSample.ScaledMinimumRange - this.virtualAI.IOSample.FieldUnitMinimumRange * factor;

            return (float)((engValue - deltaValue) / factor);
        }

        public float GetEngValue(float fieldValue)
        {
            double factor = 1;

            if (this.virtualAI.IOSample.FieldUnitMaximumRange != this.virtualAI.IOSample.FieldUnitMinimumRange)
            {
                // Both differences are negated, so this is the same ratio as in GetFieldValue;
                // with the example ranges, a field value of 12 gives 12 * 6.25 - 25 = 50.
                factor = (this.virtualAI.IOSample.ScaledMinimumRange - this.virtualAI.IOSample.ScaledMaximumRange) /
                    (this.virtualAI.IOSample.FieldUnitMinimumRange - this.virtualAI.IOSample.FieldUnitMaximumRange);
            }

            if (factor == 0)
            {
                factor = 1;
            }

            double deltaValue = this.virtualAI.IOSample.ScaledMinimumRange - this.virtualAI.IOSample.FieldUnitMinimumRange * factor;

            return (float)((double)fieldValue * factor + deltaValue);
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="ai">The analog input.</param>
        /// <returns>The value text.</returns>
        public static string GetValueText(VirtualAI ai)
        {
            if (ai == null)
            {
                return string.Empty;
            }
            else
            {
                string abbreviation = string.Empty;
                // The abbreviation stays empty when Unit is null or 0 or the cache has no such
                // unit, and the decimals default to 2 only when IOSample is missing.
                if (ai.Unit != null && ai.Unit != 0)
                {
                    Unit unit = CacheData.Cache.GetUnit((int)ai.Unit);
                    if (unit != null)
                    {
                        abbreviation = unit.Abbreviation;
                    }
                }
                int decimalPlaces = 2;
                if (ai.IOSample != null)
                {
                    decimalPlaces = ai.IOSample.DecimalPlaces;
                }
                return Utilities.GetFormattedValue(ai.Value, decimalPlaces, abbreviation);
            }
        }
        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="ai">The sensor lookup data.</param>
        /// <returns>The value text.</returns>
        public static string GetValueText(SensorLookupData ai)
        {
            if (ai == null)
            {
                return string.Empty;
            }
            else
            {
                string abbreviation = string.Empty;
                if (ai.Unit != 0)
                {
                    Unit unit = CacheData.Cache.GetUnit(ai.Unit);
                    if (unit != null)
                    {
                        abbreviation = unit.Abbreviation;
                    }
                }
                int decimalPlaces = 2;
                // Unlike the VirtualAI overload, the decimals always come from the lookup data, so
                // the default of 2 is overwritten.
                decimalPlaces = ai.DecimalPlaces;
                return Utilities.GetFormattedValue(ai.Value, decimalPlaces, abbreviation);
            }
        }
        /// <summary>
        /// Updates the specified analog input and its value.
        /// </summary>
        /// <param name="a">The analog input to update.</param>
        /// <param name="value">The value.</param>
        public static void Update(VirtualAI a, double value)
        {            
            if (a == null)
                return;

            // NaN is stored as 0, so a NaN reading never reaches Value or the hysteresis test.
            if (double.IsNaN(value))
                value = 0;

            // Without an IOSample there is no hysteresis and every value is stored.
            if (a.IOSample == null)
            {
                a.Value = value;
                return;
            }

            // A value is kept only if it moved at least Hysteresis from the stored one: with Value
            // 10 and Hysteresis 0.5, 10.3 is ignored and 10.6 is stored. A hysteresis of 0 stores
            // every value.
            if (Math.Abs(a.Value - value) >= a.IOSample.Hysteresis)
            {
                a.Value = value;
            }
        }
    }
}
