/*
 * Validates one IrrigationProgram model. CheckValidity runs the shared name check and bounds both
 * flow percentages to 0 to 100. It requires a main-line valve when a main line is set and asks the
 * owning ValidationIrrigationPrograms list for the group-level verdict. It copies in errors
 * already held by fertilizer lines and by the irrigation group, then checks water amounts
 * according to the irrigation basis. The valve lookup and the CheckProgramValidity event both come
 * from that list, which is cast directly, so ValidationList must be a
 * ValidationIrrigationPrograms.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationIrrigationProgram : ValidationBase
    {
        #region Properties

        /// <summary>
        /// Members become error keys through ToString. Fert is mapped to an empty label in
        /// GetSpecificPropertyName.
        /// </summary>
        public enum ValidationProperty
        {
            HighFlowPercent,
            LowFlowPercent,
            MainLineId,
            Fert,
            IrrigationGroup,
            IrrigationBasis,
            Water,
            BaseWater,
            WaterLineValves,
            RemainingWater,
            WaterDebt,
            PostFert
        }

        #endregion

        #region Public Methods

        public override async Task CheckValidity()
        {
            // The cast gives null for any other model type. Every check below assumes an
            // IrrigationProgram and an attached ValidationIrrigationPrograms list.
            IrrigationProgram ip = Model as IrrigationProgram;
            // Check errors that can not be highlighted in the Controls
            await CheckName(ip.Name, true);

            // Each percentage is held to 0 to 100 on its own. Nothing here requires LowFlowPercent
            // to be below HighFlowPercent.
            if (ip.HighFlowPercent > 100 || ip.HighFlowPercent < 0)
                SetErrorValidation(ValidationProperty.HighFlowPercent.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));

            if (ip.LowFlowPercent > 100 || ip.LowFlowPercent < 0)
                SetErrorValidation(ValidationProperty.LowFlowPercent.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));

            // When a main line is set, at least one valve in IrrigationProgramValves must be a
            // digital output that the list's lookup assigns to a main line.
            if (ip.MainLineId != 0)
            {
                bool mainLineFound = false;
                foreach (IrrigationProgramValve valve in ip.IrrigationProgramValves)
                {
                    SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData doValveData;
                    // A valve counts only if its OutputType is DigitalOutput and the list's
                    // DOValvesDic has an entry for its OutputId with OwnerType MainLine. The loop
                    // stops at the first such valve.
                    if (valve.OutputType == (int)IccEntityType.DigitalOutput && ((ValidationIrrigationPrograms)ValidationList).DOValvesDic != null &&
                        ((ValidationIrrigationPrograms)ValidationList).DOValvesDic.TryGetValue(valve.OutputId, out doValveData) && doValveData.OwnerType == IccEntityType.MainLine)
                    {
                        mainLineFound = true;
                        break;
                    }
                }
                // A null DOValvesDic leaves mainLineFound false, so this error is also raised
                // before SetDOValvesDic has been called on the list.
                if (!mainLineFound)
                    SetErrorValidation(ValidationProperty.MainLineId.ToString(), SytarexDictionary.IrrigationProgramDef_NoMainLineValve);
            }

            string message;
            // The group-level rule comes from whatever handler is subscribed to
            // CheckProgramValidity on the list. With no subscriber the program passes. A failure
            // message is stored under IrrigationGroup.
            if (!((ValidationIrrigationPrograms)ValidationList).IsProgramValid(ip, out message))
            {
                SetErrorValidation(ValidationProperty.IrrigationGroup.ToString(), message);
            }

            // Fertilizer lines without a Validation object are skipped. An invalid line's whole
            // error list is copied under the Fert key.
            foreach (IrrigationProgramFert fert in ip.IrrigationProgramFerts)
                if (fert.Validation != null && !fert.Validation.IsValid)
                    SetErrorValidation("Fert", fert.Validation.ErrorValidationList);

            // Show the IG Errors only on the parent program's error tooltip
            if (ip.IrrigationGroup != null && ip.IrrigationGroup.Validation != null &&
                !ip.IrrigationGroup.Validation.IsValid && ip.IndexInGroup == 1)
                SetErrorValidation(ValidationProperty.IrrigationGroup.ToString(), ip.IrrigationGroup.Validation.ErrorValidationList);

            // IrrigationBasis None is an error and Quantity gets the unit-based checks. Any other
            // value is handled by the final else as time-based.
            if (ip.IrrigationBasis == (int)IrrigationProgram.IrrigationBasisTypes.None)
                SetErrorValidation(ValidationProperty.IrrigationBasis.ToString(), SytarexDictionary.IrrigationProgramDef_NoIrrigationBasis);

            else if (ip.IrrigationBasis == (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
            {
                // MeterUnit, WaterQuantityUnit
                if (ip.MeterUnit <= 0)
                {
                    // The conversion checks below still run when this error has been set.
                    SetErrorValidation(ValidationProperty.Water.ToString(), SytarexDictionary.IrrigationProgramDef_NoMeterFound);
                    SetErrorValidation(ValidationProperty.BaseWater.ToString(), SytarexDictionary.IrrigationProgramDef_NoMeterFound);
                }

                // ActualWaterQuantity
                Unit unitM3 = Container.GetExportedValue<ICacheData>().GetUnit(41);
                // unitM3 is read through the container's ICacheData export, while the meter and
                // water-quantity units come from the static CacheData.Cache.
                Unit meterUnit = CacheData.Cache.GetUnit(ip.MeterUnit);
                Unit waterQuantityUnit = CacheData.Cache.GetUnit(ip.WaterQuantityUnit);
                // A null ActualWaterQuantity is treated as 0 before it goes through UnitBL.Convert
                // with unitM3 and the meter unit.
                double convertedToM3 = UnitBL.Convert(unitM3, meterUnit, ip.ActualWaterQuantity.GetValueOrDefault());
                // The converted amount must lie within 0 to 65535 (UInt16.MaxValue). For example,
                // a result of 70000 fails, as does any negative result.
                if (convertedToM3 < 0 || convertedToM3 > UInt16.MaxValue)
                {
                    // The maximum shown to the user is 65535 passed through UnitBL.Convert with
                    // the meter unit and the water-quantity unit. The unit abbreviation is left
                    // blank when WaterQuantityUnit is not positive.
                    double valueMax = UnitBL.Convert(meterUnit, waterQuantityUnit, UInt16.MaxValue);
                    SetErrorValidation(ValidationProperty.Water.ToString(),
                        string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, ip.Name,
                            valueMax, ip.WaterQuantityUnit <= 0 ? string.Empty : waterQuantityUnit.Abbreviation));
                }
                // BaseCoefficient
                convertedToM3 = UnitBL.Convert(unitM3, meterUnit, ip.BaseQuantity.GetValueOrDefault());
                // BaseQuantity gets the same test, with null treated as 0, and its error goes to
                // BaseWater.
                if (convertedToM3 < 0 || convertedToM3 > UInt16.MaxValue)
                {
                    double valueMax = UnitBL.Convert(meterUnit, waterQuantityUnit, UInt16.MaxValue);
                    SetErrorValidation(ValidationProperty.BaseWater.ToString(),
                        string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, ip.Name,
                            valueMax, ip.WaterQuantityUnit <= 0 ? string.Empty : waterQuantityUnit.Abbreviation));
                }

                // Check UInt16 max. value on WaterRemaining and WaterDebt
                convertedToM3 = UnitBL.Convert(unitM3, meterUnit, ip.RemainingWater);
                // RemainingWater repeats the same conversion and range test under its own key.
                if (convertedToM3 < 0 || convertedToM3 > UInt16.MaxValue)
                {
                    double valueMax = UnitBL.Convert(meterUnit, waterQuantityUnit, UInt16.MaxValue);
                    SetErrorValidation(ValidationProperty.RemainingWater.ToString(),
                        string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, ip.Name,
                            valueMax, ip.WaterQuantityUnit <= 0 ? string.Empty : waterQuantityUnit.Abbreviation));
                }
                // WaterDebt repeats the same conversion and range test under its own key.
                convertedToM3 = UnitBL.Convert(unitM3, meterUnit, ip.WaterDebt);
                if (convertedToM3 < 0 || convertedToM3 > UInt16.MaxValue)
                {
                    double valueMax = UnitBL.Convert(meterUnit, waterQuantityUnit, UInt16.MaxValue);
                    SetErrorValidation(ValidationProperty.WaterDebt.ToString(),
                        string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, ip.Name,
                            valueMax, ip.WaterQuantityUnit <= 0 ? string.Empty : waterQuantityUnit.Abbreviation));
                }
            }
            else  // Basis = Time
            {
                // WateringTime
                if (ip.ActualWaterQuantity.GetValueOrDefault() > 3932100)
                    SetErrorValidation(ValidationProperty.Water.ToString(), SytarexDictionary.IrrigationProgramDef_WateringTimeTooLong);

                // Check only when less than 4 hours
                if (ip.WaterQuantity < 14400)
                {
                    // RemainingWater
                    if (ip.RemainingWater > UInt16.MaxValue || ip.RemainingWater < 0)
                        SetErrorValidation(ValidationProperty.RemainingWater.ToString(),
                            string.Format(SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));

                    // WaterDebt
                    if (ip.WaterDebt > UInt16.MaxValue || ip.WaterDebt < 0)
                        SetErrorValidation(ValidationProperty.WaterDebt.ToString(),
                            string.Format(SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));

                    // PostFert (only PostFert Per Program)
                    if (ip.PostFertPerPump == false)
                    {
                        // PostFert is checked only when PostFertPerPump is false. Like
                        // RemainingWater and WaterDebt above it, it is checked only when
                        // WaterQuantity is under 14400, so WaterQuantity 14400 skips all three.
                        // ActualWaterQuantity and BaseQuantity are limited to 3932100 in this
                        // branch whatever WaterQuantity is.
                        if (ip.PostFert > UInt16.MaxValue || ip.PostFert < 0)
                            SetErrorValidation(ValidationProperty.PostFert.ToString(),
                                string.Format(SytarexDictionary.Messages_ErrorRange, "00:00:00", "18:10:00"));
                    }
                }

                // BaseCoefficient 
                if (ip.BaseQuantity.GetValueOrDefault() > 3932100)
                    SetErrorValidation(ValidationProperty.BaseWater.ToString(), SytarexDictionary.IrrigationProgramDef_WateringTimeTooLong);
            }
        }

        public override void SetPropertiesToMonitor()
        {
            // Registers the group reference and the valve and fertilizer collections that
            // CheckValidity reads with the base class's property monitoring.
            RegisterPropertiesToMonitor(new string[]
            {
                "IrrigationGroup",
                "IrrigationProgramValves",
                "IrrigationProgramFerts"
            });
        }

        #endregion

        #region Protected Methods

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty propertyEnum;
            // Keys outside ValidationProperty, such as Name, fail TryParse and get an empty label.
            if (!Enum.TryParse(property, out propertyEnum))
                return string.Empty;

            switch (propertyEnum)
            {
                case ValidationProperty.BaseWater:
                    return SytarexDictionary.IrrigationProgramDef_BaseWater;
                // Fert is mapped to an empty label explicitly. RemainingWater, WaterDebt, PostFert
                // and WaterLineValves fall to the default branch and also get an empty label.
                case ValidationProperty.Fert:
                    return string.Empty;
                case ValidationProperty.HighFlowPercent:
                    return SytarexDictionary.IrrigationProgramDef_HighFlowPercent;
                case ValidationProperty.IrrigationBasis:
                    return SytarexDictionary.IrrigationProgramDef_IrrigationBasis;
                case ValidationProperty.IrrigationGroup:
                    return SytarexDictionary.IrrigationGroup;
                case ValidationProperty.LowFlowPercent:
                    return SytarexDictionary.IrrigationProgramDef_LowFlowPercent;
                case ValidationProperty.MainLineId:
                    return SytarexDictionary.IrrigationProgramDef_MainLineID;
                case ValidationProperty.Water:
                    return SytarexDictionary.IrrigationProgramDef_Water;
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
