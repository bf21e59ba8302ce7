/*
 * Validates one fertilizer entry of an irrigation program and records errors per property through
 * SetErrorValidation. The async CheckValidity first checks that a basis and a pump are chosen.
 * When the owning list is a ValidationIrrigationFerts, it then pulls the program and fert meters
 * through that list's event and looks up the pump in its dictionary. It passes them to the
 * synchronous CheckValidity overload. That overload checks quantities against the 16-bit pulse
 * range of the meters, and checks the fert amount against the pump's ratio and per-area limits. It
 * also checks the entered ratio and per-area values.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationIrrigationFert : ValidationBase
    {
        /// <summary>
        /// Member names double as the property keys passed to SetErrorValidation, through ToString,
        /// and are parsed back in GetSpecificPropertyName.
        /// </summary>
        public enum ValidationProperty
        {
            FertBasis,

            FertQuantity,

            FertPumpId,

            //Not displayed
            RemainingFert,

            PreFertWater,

            PostFertWater,

            RemainingPreFert,

            FertDebt
        }

        /// <summary>
        /// Zero in FertBasis or FertPumpId means nothing was selected, and each sets an empty-value
        /// error. These two checks run even when no list is attached; everything after them needs
        /// the list.
        /// </summary>
        public override async Task CheckValidity()
        {
            IrrigationProgramFert ipf = (IrrigationProgramFert)Model;

            ValidationIrrigationFerts ivf = ValidationList as ValidationIrrigationFerts;

            if (ipf.FertBasis == 0)
            {
                SetErrorValidation(ValidationProperty.FertBasis.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            if (ipf.FertPumpId == 0)
            {
                SetErrorValidation(ValidationProperty.FertPumpId.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            // Without a ValidationIrrigationFerts list there are no meters, pumps or valves to
            // check against, so only the two selection checks above apply.
            if (ivf == null)
            {
                return;
            }

            MeterLookupData programMeter, fertMeter;
            // Both meters stay null when no handler is subscribed to RetrieveMeters, and the
            // meter-dependent checks in the overload are then skipped.
            ivf.GetMeters(ipf, out programMeter, out fertMeter);

            FertPumpLookupData fertPump = null;
            // A pump id missing from the dictionary, or a null dictionary, leaves fertPump null,
            // which disables the ratio and per-area limits and switches the ratio checks at the
            // end to their defaults.
            if (ivf.FertPumpsDic != null)
            {
                if (ivf.FertPumpsDic.ContainsKey(ipf.FertPumpId))
                {
                    fertPump = ivf.FertPumpsDic[ipf.FertPumpId];
                }
            }

            CheckValidity(ipf, programMeter, fertMeter, fertPump, ivf.ValvesDic);
        }

        /// <summary>
        /// Runs its checks as independent regions, so several errors can be set in one call. The
        /// only state carried between regions is value, value2 and fertMeterVolumeUnit, and the
        /// later regions depend on what the earlier ones left there.
        /// </summary>
        public void CheckValidity(IrrigationProgramFert irrFert, MeterLookupData programMeter, MeterLookupData fertMeter, FertPumpLookupData fertPump, System.Collections.Generic.Dictionary<int, DigitalOutputLookupData> valvesDic)
        {
            Double value;
            Unit fertMeterVolumeUnit = null;

            #region Fert Quantity
            // On liter basis the quantity is converted from liters into the fert meter's pulse
            // unit, and the result must fit 0 to UInt16.MaxValue. With no fert meter the quantity
            // is not range-checked at all.
            if (irrFert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter)
            {
                if (fertMeter != null)
                {
                    Unit unitOne = CacheData.Cache.GetUnit((int)Unit.Units.Liter);
                    Double liter0_1Max = 0.0;
                    String min = String.Empty;
                    String max = String.Empty;

                    Unit fertMeterUnit = CacheData.Cache.GetUnit(fertMeter.PulseUnit);
                    value = UnitBL.Convert(unitOne, fertMeterUnit, irrFert.FertQuantity);

                    fertMeterVolumeUnit = CacheData.Cache.GetUnit(fertMeter.VolumeUnit);

                    // The displayed min and max are the pulse range 0 to 65535 expressed in the
                    // meter's volume unit. If the cache has no such unit, both stay empty and the
                    // message is still shown without bounds.
                    if (fertMeterVolumeUnit != null)
                    {
                        Double min2 = UnitBL.Convert(fertMeterUnit, fertMeterVolumeUnit, 0);
                        liter0_1Max = UnitBL.Convert(fertMeterUnit, fertMeterVolumeUnit, UInt16.MaxValue);
                        min = Common.Utilities.GetFormattedValue(min2, (Int32)fertMeter.VolumeDecimalPlaces, fertMeterVolumeUnit.Abbreviation);
                        max = Common.Utilities.GetFormattedValue(liter0_1Max, (Int32)fertMeter.VolumeDecimalPlaces, fertMeterVolumeUnit.Abbreviation);
                    }

                    if (value > UInt16.MaxValue || value < 0)
                    {
                        SetErrorValidation(ValidationProperty.FertQuantity.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, min, max));
                    }
                }
            }
            else
            {
                // For the other bases, RemainingFert is range-checked only while FertQuantity is
                // below 14400; otherwise it is not checked.
                if (irrFert.FertQuantity < 14400)
                {
                    if (irrFert.RemainingFert > UInt16.MaxValue || irrFert.RemainingFert < 0)
                        SetErrorValidation(ValidationProperty.RemainingFert.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));
                }
            }
            #endregion

            #region "Water"

            if (irrFert.IrrigationProgram != null)
            {
                // Time-based programs, meaning any basis other than Quantity, check the raw water
                // values against 0 to 65535 only while WaterQuantity is below 14400.
                // Quantity-based programs convert them through the program meter instead.
                if (irrFert.IrrigationProgram.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                {

                    if (irrFert.IrrigationProgram.WaterQuantity < 14400)
                    {
                        if (irrFert.PreFertWater > UInt16.MaxValue || irrFert.PreFertWater < 0)
                        {
                            SetErrorValidation(ValidationProperty.PreFertWater.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));
                        }
                        if (irrFert.RemainingPreFert > UInt16.MaxValue || irrFert.RemainingPreFert < 0)
                        {
                            SetErrorValidation(ValidationProperty.RemainingPreFert.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));
                        }

                        // Post-fert water is checked only when the program keeps post-fert water
                        // per pump.
                        if (irrFert.IrrigationProgram.PostFertPerPump)
                        {
                            if (irrFert.PostFertWater > UInt16.MaxValue || irrFert.PostFertWater < 0)
                            {
                                SetErrorValidation(ValidationProperty.PostFertWater.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));
                            }
                        }
                    }
                }
                else
                {
                    value = 0;
                    String min = String.Empty;
                    String max = String.Empty;
                    if (programMeter != null)
                    {
                        Double min2 = 0.0;
                        Unit meterConfigPulseUnit = CacheData.Cache.GetUnit(programMeter.PulseUnit);
                        Unit meterConfigVolumeUnit = CacheData.Cache.GetUnit(programMeter.VolumeUnit);

                        // This overload of Convert takes unit enums rather than the cached Unit
                        // objects; the pre-fert amount in liters is turned into the program
                        // meter's pulse unit before the range test.
                        Double preFertInLiter = UnitBL.Convert(Unit.Units.Liter, (Unit.Units)programMeter.PulseUnit, irrFert.PreFertWater);

                        if (preFertInLiter > UInt16.MaxValue || preFertInLiter < 0)
                        {
                            // An out-of-range value sets an error only when the meter's volume
                            // unit is found in the cache, because the message bounds are built
                            // from it; without the unit the value passes silently.
                            if (meterConfigVolumeUnit != null)
                            {
                                min2 = UnitBL.Convert(meterConfigPulseUnit, meterConfigVolumeUnit, 0);
                                Double liter0_1Max = UnitBL.Convert(meterConfigPulseUnit, meterConfigVolumeUnit, UInt16.MaxValue);
                                min = Common.Utilities.GetFormattedValue(min2, (Int32)programMeter.VolumeDecimalPlaces, meterConfigVolumeUnit.Abbreviation);
                                max = Common.Utilities.GetFormattedValue(liter0_1Max, (Int32)programMeter.VolumeDecimalPlaces, meterConfigVolumeUnit.Abbreviation);
                                SetErrorValidation(ValidationProperty.PreFertWater.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, min, max));
                            }
                        }

                        if (irrFert.IrrigationProgram.PostFertPerPump)
                        {
                            // The variable is reused for the post-fert amount, which goes through
                            // the same liter-to-pulse conversion and range test as pre-fert water.
                            preFertInLiter = UnitBL.Convert(Unit.Units.Liter, (Unit.Units)programMeter.PulseUnit, irrFert.PostFertWater);
                            if (preFertInLiter > UInt16.MaxValue || preFertInLiter < 0)
                            {
                                if (meterConfigVolumeUnit != null)
                                {
                                    min2 = UnitBL.Convert(meterConfigPulseUnit, meterConfigVolumeUnit, 0);
                                    Double liter0_1Max = UnitBL.Convert(meterConfigPulseUnit, meterConfigVolumeUnit, UInt16.MaxValue);
                                    min = Common.Utilities.GetFormattedValue(min2, (Int32)programMeter.VolumeDecimalPlaces, meterConfigVolumeUnit.Abbreviation);
                                    max = Common.Utilities.GetFormattedValue(liter0_1Max, (Int32)programMeter.VolumeDecimalPlaces, meterConfigVolumeUnit.Abbreviation);
                                    SetErrorValidation(ValidationProperty.PostFertWater.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, min, max));
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region FertQuantity Vs Max Fert Ratio
            // value becomes the program's water amount. For time-based programs it is seconds
            // divided by 3600 times ExpectedFlow, e.g. 7200 and 5 give 2 * 5 = 10; for
            // quantity-based programs it is ActualWaterQuantity itself, with null treated as zero.
            value = 0.0;
            IrrigationProgram irrProgram = irrFert.IrrigationProgram;
            if (irrProgram != null)
            {
                if (irrProgram.IrrigationBasis != (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                {
                    value = (irrProgram.ActualWaterQuantity.GetValueOrDefault() / 3600) * irrProgram.ExpectedFlow;
                }
                else
                {
                    value = irrProgram.ActualWaterQuantity.GetValueOrDefault();
                }
            }

            Double value2 = 0.0;

            if (irrFert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter)
            {
                if ((value > 0) && (fertPump != null))
                {
                    if (fertPump.MaxFertRatio > 0)
                    {
                        // The pump ratio is fert per 1000 units of water. With water 10000,
                        // FertQuantity 50 and MaxFertRatio 3, the test gives 50 * 1000 / 10000 =
                        // 5, which exceeds 3. value2 then becomes 10000 / 1000 * 3 = 30, the
                        // largest fert amount allowed.
                        if (((irrFert.FertQuantity * 1000) / value) > fertPump.MaxFertRatio)
                        {
                            // value2 is only computed here; the error for it is raised in the next
                            // region, which needs valves, a program and a pump before it reports
                            // anything.
                            value2 = value / 1000 * fertPump.MaxFertRatio;
                        }
                    }
                }
            }
            #endregion

            #region FertQuantity Vs Max Liters Per Dunam
            if (irrFert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter)
            {
                if (irrProgram != null)
                {
                    if (valvesDic != null)
                    {
                        if (fertPump != null)
                        {
                            // The block is entered when either limit is set, so a ratio-only pump
                            // still reaches the reporting step below even though the area
                            // calculation then adds nothing.
                            if ((fertPump.MaxLiterPerDunam > 0) || (fertPump.MaxFertRatio > 0))
                            {
                                Double irrigationArea = 0;
                                foreach (IrrigationProgramValve iv in irrProgram.IrrigationProgramValves)
                                {
                                    // Only digital-output valves found in valvesDic add their
                                    // GroundArea; other output types and unknown ids contribute
                                    // zero area.
                                    if (iv.OutputType == (int)IccEntityType.DigitalOutput)
                                    {
                                        if (valvesDic.ContainsKey(iv.OutputId))
                                        {
                                            irrigationArea = irrigationArea + valvesDic[iv.OutputId].GroundArea;
                                        }
                                    }
                                }

                                // If the per-area limit applies and the quantity exceeds it,
                                // fertPerArea replaces any value2 from the ratio region, whether
                                // or not it is lower.
                                if ((fertPump.MaxLiterPerDunam > 0) && (irrigationArea > 0))
                                {
                                    //Calculate fert using the fert per area
                                    Double fertPerArea = IrrigationProgramBL.CalculateFertFromFertPerArea(
                                        fertPump.MaxLiterPerDunam, (irrigationArea / 1000));

                                    //Compare the fert
                                    if (irrFert.FertQuantity > fertPerArea)
                                    {
                                        //Set the water/fert to the lower value
                                        value2 = fertPerArea;
                                    }
                                }

                                // A positive value2 means one of the limits was exceeded. It is
                                // converted from liters to the fert meter's volume unit and shown
                                // as the upper bound of the allowed range, with 0 as the lower
                                // bound.
                                if ((value2 > 0) && (fertMeter != null))
                                {
                                    value2 = UnitBL.Convert(Unit.Units.Liter, (Unit.Units)fertMeter.VolumeUnit, value2);
                                    String min = String.Empty;
                                    String max = String.Empty;

                                    // fertMeterVolumeUnit is set in the liter-basis branch above;
                                    // it is still null here when the cache lacks the meter's
                                    // volume unit.
                                    min = Common.Utilities.GetFormattedValue(0, (int)fertMeter.VolumeDecimalPlaces, fertMeterVolumeUnit.Abbreviation);
                                    max = Common.Utilities.GetFormattedValue(value2, (int)fertMeter.VolumeDecimalPlaces, fertMeterVolumeUnit.Abbreviation);
                                    SetErrorValidation(ValidationProperty.FertQuantity.ToString(), String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, min, max));
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region validate Water/Fert Ratio and Fert Per Area values

            // With no pump, the defaults 10000 and 100000 are used. With a pump its own limits
            // replace them, and a limit of zero or less turns that check off.
            Double maxFertRatio = 10000;
            Double maxLiterPerDunam = 100000;
            if (fertPump != null)
            {
                maxFertRatio = fertPump.MaxFertRatio;
                maxLiterPerDunam = fertPump.MaxLiterPerDunam;
            }

            if (maxFertRatio > 0)
            {
                if (irrFert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter)
                {
                    // Zero counts as not set and is accepted; negatives and values above the limit
                    // fail, e.g. limit 3 accepts 0 through 3 and rejects 3.5.
                    if (irrFert.WaterFertRatio < 0 || (irrFert.WaterFertRatio > 0 && maxFertRatio < irrFert.WaterFertRatio))
                    {
                        // This key and "Fert_FertPerArea" below are not members of
                        // ValidationProperty, so GetSpecificPropertyName returns an empty name for
                        // them.
                        SetErrorValidation("Fert_WaterFertRatio", String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, 0, maxFertRatio));
                    }
                }
            }

            if (maxLiterPerDunam > 0)
            {
                if (irrFert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter)
                {
                    if (irrFert.LiterPerDunam < 0 || (irrFert.LiterPerDunam > 0 && maxLiterPerDunam < irrFert.LiterPerDunam))
                    {
                        SetErrorValidation("Fert_FertPerArea", String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, 0, maxLiterPerDunam));
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Only FertBasis, FertPumpId and FertQuantity get a display name; every other key,
        /// including strings that do not parse as a member, yields an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(String property)
        {
            ValidationProperty prop;
            if (!(Enum.TryParse(property, out prop)))
            {
                return String.Empty;
            }

            switch (prop)
            {
                case ValidationProperty.FertBasis:
                    return Resources.SytarexDictionary.IrrigationProgramDef_Fert_Basis;
                case ValidationProperty.FertPumpId:
                    return Resources.SytarexDictionary.FertPump;
                case ValidationProperty.FertQuantity:
                    return Resources.SytarexDictionary.IrrigationProgramDef_Fert_Quantity;
                default:
                    return String.Empty;
             }
        }
    }
}
