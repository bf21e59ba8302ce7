/*
 * Validates one fertilizer pump: name, access id, a required output, and numeric ranges. When the
 * owning ValidationFertPumps has irrigation programs and meters loaded, any program that doses
 * this pump by liters must have a meter whose pulse count for that dose fits in 16 bits. GIS data
 * is checked last.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using IccDict = SYTAREX.Resources.IccDictionary;

namespace SYTAREX.Application.Validation
{
    public class ValidationFertPump : ValidationBase
    {

        #region Constructor

        public ValidationFertPump()
        {
        }

        #endregion

        public enum ValidationProperty
        {
            OutputID,
            LeakControl,
            MeterID,
            AnalogOutputId,            
        }

        public override async Task CheckValidity()
        {
            FertPump entity = Model as FertPump;

            await CheckName(entity.Name, true);
            await CheckAccessID(entity.AccessId);
            // An OutputID of zero or less means no pump output was chosen.
            if (entity.OutputID <= 0)
            {
                SetErrorValidation(ValidationProperty.OutputID.ToString(), IccDict.FertPumpDef_MustSelectPumpOutput);
            }

            // LeakControl is limited to 0..65535, the UInt16 range shown in the message.
            if ((entity.LeakControl < 0 || entity.LeakControl > 65535))
            {
                SetErrorValidation(ValidationProperty.LeakControl.ToString(), string.Format(IccDict.Messages_ErrorRange, 0, System.UInt16.MaxValue));
            }

            // Both ratio and per-area limits use the inclusive range 0..10000.
            if ((entity.MaxFertWaterRatio < 0 || entity.MaxFertWaterRatio > 10000))
            {
                SetErrorValidation(nameof(FertPump.MaxFertWaterRatio), string.Format(IccDict.Messages_ErrorRange, 0, 10000));
            }

            if ((entity.MaxLiterPerDunam < 0 || entity.MaxLiterPerDunam > 10000))
            {
                SetErrorValidation(nameof(FertPump.MaxLiterPerDunam), string.Format(IccDict.Messages_ErrorRange, 0, 10000));
            }

            // ValidationList must be a ValidationFertPumps, because vl is dereferenced without a
            // null check. If either lookup list is null, the meter checks are skipped.
            var vl = ValidationList as ValidationFertPumps;
            if (vl.IrrProgsList != null && vl.MetersList != null)
            {
                foreach (var irriProgram in vl.IrrProgsList)
                {
                    foreach (var fert in irriProgram.IrrigationProgramFerts)
                    {
                        // Only liter-based fertilizer lines that use this pump need a meter.
                        if (fert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter && fert.FertPumpId == entity.Id)
                        {
                            //There is a program based on the meter
                            if (entity.MeterID == 0)
                            {
                                SetErrorValidation(ValidationProperty.MeterID.ToString(), IccDict.Messages_ErrorEmptyValue);
                                // This break leaves only the fertilizer loop. The outer program
                                // loop goes on, so a later program can set the same error again.
                                break;
                            }
                            else
                            {
                                //Find the pulse and volume unit of the meter
                                int pulseUnitId = 0, volUnitId = 0;
                                // A meter id missing from MetersList leaves pulseUnitId at 0,
                                // which is reported just below.
                                foreach (MeterLookupData m in vl.MetersList)
                                {
                                    if (m.Id == entity.MeterID)
                                    {
                                        pulseUnitId = m.PulseUnit;
                                        volUnitId = m.VolumeUnit;
                                        break;
                                    }
                                }
                                if (pulseUnitId == 0)
                                {
                                    SetErrorValidation(ValidationProperty.MeterID.ToString(), Resources.SytarexDictionary.IrrigationProgramDef_NoMeterFound);
                                    break;
                                }
                                else
                                {
                                    // Converts the dose from liters into the meter's pulse unit
                                    // and truncates it to int. If this gives 70000 pulses, that
                                    // exceeds 65535 and is an error. The message shows 65535
                                    // pulses converted back into the meter's volume unit, with its
                                    // abbreviation.
                                    int fqPulse = (int)UnitBL.Convert(CacheData.Cache.GetUnit((int)Unit.Units.Liter), CacheData.Cache.GetUnit(pulseUnitId), fert.FertQuantity);
                                    if (fqPulse > 65535)
                                    {
                                        double maxValue = UnitBL.Convert(CacheData.Cache.GetUnit(pulseUnitId),
                                       CacheData.Cache.GetUnit(volUnitId), 65535);
                                        SetErrorValidation(ValidationProperty.MeterID.ToString(), string.Format(Resources.SytarexDictionary.IrrigationProgramDef_FertQuantityRangeProblem,
                                            maxValue, CacheData.Cache.GetUnit(volUnitId).Abbreviation));
                                        break;
                                    }
                                }

                            }


                        }
                    }
                }

            }

            ValidateGISData(entity.Latitude, entity.Longitude, entity.Zoom);
        }

        /// <summary>
        /// Turns an error key into its label. Unparsable keys, and keys not listed here, give an
        /// empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            if (!Enum.TryParse(property, out prop))
            {
                return string.Empty;
            }

            switch (prop)
            {
                case ValidationProperty.LeakControl:
                    return (IccDict.FertPumpDef_LeakControl);
                case ValidationProperty.MeterID:
                    return (IccDict.FertPumpDef_MeterID);
                case ValidationProperty.OutputID:
                    return (IccDict.FertPumpDef_OutputID);
                case ValidationProperty.AnalogOutputId:
                    return (IccDict.FertPumpDef_AnalogOutputId);                    
                default:
                    return string.Empty;
            }
        }
    }
}
