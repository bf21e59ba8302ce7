/*
 * Validates a main line. It checks name, access id, asset number length, that there is at least
 * one valve, burst and leak ranges, timeout against fill time, that a meter is chosen when a meter
 * type is set, and that central-fert lines are not nested. With lookups from ValidationMainLines
 * it also checks that the main valve is not used in irrigation programs. For quantity-based
 * programs on this line, the meter must exist and the program quantity in pulses must fit in
 * 65535. SetPropertiesToMonitor registers MainLineValves with the base.
 */
using SYTAREX.Domain;
using IccDict = SYTAREX.Resources.IccDictionary;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationMainLine : ValidationBase
    {
        /// <summary>
        /// The member names serve as error keys, and GetSpecificPropertyName parses them back.
        /// </summary>
        public enum ValidationProperty
        {
            Valves,
            BurstControl,
            LeakControl,
            MainValve,
            MeterID,
            UnopenTimeout,
            LineFillTime,
            CentralFertMainLineId,
            IsCentralFert,
            AssetNumber
        }

        public override async Task CheckValidity()
        {
            // A direct cast, so a model that is not a MainLine throws InvalidCastException here.
            MainLine entity = (MainLine)Model;

            await CheckName(entity.Name, true);
            await CheckAccessID(entity.AccessId);

            // A null asset number counts as empty. Anything over 50 characters is flagged.
            if ((entity.AssetNumber ?? string.Empty).Length > 50)
            {
                SetErrorValidation(nameof(MainLine.AssetNumber), IccDict.Messages_ErrorStringLength);
            }

            // MainLineValves must not be null; an empty collection is reported as a missing value.
            if (entity.MainLineValves.Count == 0)
            {
                SetErrorValidation(ValidationProperty.Valves.ToString(), IccDict.Messages_ErrorEmptyValue);
            }

            // BurstControl must fit 0..255 and LeakControl must fit 0..65535, both inclusive.
            if ((entity.BurstControl > 255 || entity.BurstControl < 0))
            {
                SetErrorValidation(ValidationProperty.BurstControl.ToString(), string.Format(IccDict.Messages_ErrorRange, 0, 255));
            }

            if ((entity.LeakControl > 65535 || entity.LeakControl < 0))
            {
                SetErrorValidation(ValidationProperty.LeakControl.ToString(), string.Format(IccDict.Messages_ErrorRange, 0, 65535));
            }

            // An UnopenTimeout of 0 turns this check off. Otherwise the fill time must be strictly
            // smaller: timeout 30 with fill 30 flags both fields.
            if (entity.UnopenTimeout > 0 && entity.LineFillTime >= entity.UnopenTimeout)
            {
                SetErrorValidation(ValidationProperty.UnopenTimeout.ToString(), IccDict.MainLineDef_UnopenTimeoutLessLineFillTimeError);
                SetErrorValidation(ValidationProperty.LineFillTime.ToString(), IccDict.MainLineDef_UnopenTimeoutLessLineFillTimeError);
            }
            
            // A nonzero MeterType means a meter is expected. A MeterID of 0 means none was chosen.
            if (entity.MeterType != 0 && entity.MeterID == 0 )
            {
                SetErrorValidation(ValidationProperty.MeterID.ToString(), IccDict.Messages_ErrorEmptyValue);
            }

            if (entity.MeterType != 0 && entity.MeterID == 0)
            {
                SetErrorValidation(ValidationProperty.MeterID.ToString(), IccDict.Messages_ErrorEmptyValue);
            }

            // A line marked as central fert may not also point to another central-fert main line.
            if (entity.IsCentralFert && entity.CentralFertMainLineId != 0)
            {
                SetErrorValidation(ValidationProperty.IsCentralFert.ToString(), IccDict.Message_ErrorCannotNestesCentralFerts);                
            }


            // ValidationList must be a ValidationMainLines, because vl is used without a null
            // check.
            var vl = ValidationList as ValidationMainLines;

            // ValvesInIrrProg is not part of this guard, yet it is read below whenever MainValve
            // is nonzero.
            if (vl.IrrProgsList != null && vl.MetersList != null && vl.VirtualMetersList != null)
            {
                // Check that the mainValve is not in the irrigation valves list
                if (entity.MainValve != 0 && vl.ValvesInIrrProg.Contains(entity.MainValve))
                {
                    SetErrorValidation(ValidationProperty.MainValve.ToString(), Resources.SytarexDictionary.IrrigationProgramDef_MainValveInIrrigationValvesError);
                }


                // Check that meter is set in case there is an irrigation program based on water quantity on this main line
                foreach (var irriProgram in vl.IrrProgsList)
                {
                    // Only quantity-based programs on this main line need a meter.
                    if (irriProgram.IrrigationBasis == (int)IrrigationProgram.IrrigationBasisTypes.Quantity && irriProgram.MainLineId == entity.Id)
                    {
                        //There is a program based on the meter
                        if (entity.MeterID == 0)
                        {
                            string error = string.Format(IccDict.Messages_ErrorMeterNotSelected_RequireForIrrigationProgram, irriProgram.Name);
                            SetErrorValidation(ValidationProperty.MeterID.ToString(), error);
                            // Each break in this block leaves the program loop, so at most one
                            // meter error comes from the loop.
                            break;
                        }
                        int pulseUnitId = 0, volUnitId = 0, decPlaces = 0;

                        //determine if meter belongs to virtual or standard meters list
                        if (entity.MeterType == (int)IccEntityType.MeterDI)
                        {
                            foreach (MeterLookupData m in vl.MetersList)
                            {
                                if (m.Id == entity.MeterID)
                                {
                                    pulseUnitId = m.PulseUnit;
                                    volUnitId = m.VolumeUnit;
                                    decPlaces = m.VolumeDecimalPlaces;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (MeterLookupData m in vl.VirtualMetersList)
                            {
                                if (m.Id == entity.MeterID)
                                {
                                    pulseUnitId = m.PulseUnit;
                                    volUnitId = m.VolumeUnit;
                                    decPlaces = m.VolumeDecimalPlaces;
                                    break;
                                }
                            }
                        }

                        // The meter was not found. The loop stops here, so no conversion
                        // runs with a pulse unit of 0.
                        if (pulseUnitId == 0)
                        {
                            SetErrorValidation(ValidationProperty.MeterID.ToString(), string.Format(IccDict.Messages_ErrorMeterNotSelected_RequireForIrrigationProgram, irriProgram.Name));
                            break;
                        }

                        // Converts the program quantity from liters into pulses and truncates it.
                        // Above 65535 the message shows 65535 pulses in the volume unit. The
                        // abbreviation stays empty if that unit is not in the cache.
                        int irrQuantityPulse = (int)UnitBL.Convert(CacheData.Cache.GetUnit((int)Unit.Units.Liter), CacheData.Cache.GetUnit(pulseUnitId), irriProgram.IrrQuantity);
                        if (irrQuantityPulse > 65535)
                        {
                            double maxValue = UnitBL.Convert(CacheData.Cache.GetUnit(pulseUnitId),
                           CacheData.Cache.GetUnit(volUnitId), 65535);
                            string abbr = string.Empty;
                            Unit u = CacheData.Cache.GetUnit(volUnitId);
                            if (u != null)
                                abbr = u.Abbreviation;

                            SetErrorValidation(ValidationProperty.MeterID.ToString(), string.Format(IccDict.IrrigationProgramDef_WaterQuantityRangeProblem,
                                irriProgram.Name, maxValue, abbr));
                            break;
                        }
                    }
                }
            }

            ValidateGISData(entity.Latitude, entity.Longitude, entity.Zoom);
        }

        /// <summary>
        /// Registers MainLineValves with the base monitor; the empty-valves check reads this
        /// collection.
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
            RegisterPropertiesToMonitor(nameof(MainLine.MainLineValves));
        }

        /// <summary>
        /// Turns an error key into its label. UnopenTimeout, LineFillTime, CentralFertMainLineId,
        /// IsCentralFert and AssetNumber have no case, and like unparsable keys they give an empty
        /// string.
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
                case ValidationProperty.BurstControl:
                    return (IccDict.MainLineDef_BurstControl);
                case ValidationProperty.LeakControl:
                    return (IccDict.MainLineDef_LeakControl);
                case ValidationProperty.MainValve:
                    return (IccDict.MainLineDef_MainValve);
                case ValidationProperty.MeterID:
                    return (IccDict.MainLineDef_MeterID);
                case ValidationProperty.Valves:
                    return (IccDict.MainLineDef_MainLineValves);
                default:
                    return string.Empty;
            }
        }
    }
}
