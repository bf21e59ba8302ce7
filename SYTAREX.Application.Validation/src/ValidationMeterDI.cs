/*
 * Validates a meter input definition and records each problem against a property key through
 * SetErrorValidation. CheckValidity reads the model from Model as a MeterDI and the shared
 * settings, program list and uniqueness lookups from ValidationList as a ValidationMeterDIs. It
 * runs checks for name and access ID, physical connection, report table, units, ranges, decimal
 * places, pulse-count limits, data logger and GIS data, in that order. When a physical connection
 * is configured and not ignored, it also calls CheckChannelValidation. GetSpecificPropertyName
 * turns the enum-based error keys back into display labels.
 */
using SYTAREX.Application.Validation.IODef;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationMeterDI : ValidationBase
    {
        /// <summary>
        /// Each name doubles as an error key through ToString() and is parsed back in
        /// GetSpecificPropertyName. DataLogger and FieldUnitRangeType have no case there, so their
        /// label is an empty string.
        /// </summary>
        public enum ValidationProperty
        {
            PhysicalConnection,
            PulseUnit,
            FieldUnitRange,
            ScaledRange,
            NormalRange,
            ValidRange,
            DecimalPlaces,
            VolumeUnit,
            Module,
            ChannelIndex,
            DataLogger,
            FieldUnitRangeType
        }

        /// <inheritdoc />
        public override async Task CheckValidity()
        {
            // The ignore flag, the irrigation program list and the uniqueness checks all come from
            // this shared list object.
            var validations = ValidationList as ValidationMeterDIs;
            var ignorePhysicalConnection = validations.IgnoreCheckPhysicalConnection;
            var model = Model as MeterDI;
            await CheckName(model.Name, true);
            await CheckAccessID(model.AccessId);
            // Connection and channel checks run only when they are not ignored and the connection
            // type is both set and not NotConfigured.
            if (!ignorePhysicalConnection && model.PhysicalConnectionType.HasValue
                && (IOPhysicalConnectionType)model.PhysicalConnectionType != IOPhysicalConnectionType.NotConfigured)
            {
                switch ((IOPhysicalConnectionType)model.PhysicalConnectionType)
                {
                    case IOPhysicalConnectionType.Simulated:
                        break;
                    default:
                        // A simulated connection needs no module. Any other configured type with
                        // IOModuleId 0 is flagged here.
                        if (model.IOModuleId == 0) SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                        break;
                }

                // This runs even after the module error above, so a missing module can also
                // produce a channel error.
                await CheckChannelValidation(model);

            }

            // A ReportTable of zero or less skips the duplicate check.
            if (!ignorePhysicalConnection
                && model.ReportTable > 0
                && !await validations.IsUnique(Model, "ReportTable"))
                SetErrorValidation("ReportTable", SytarexDictionary.Messages_ErrorDuplicateValue);

            // A null pulse unit becomes 0 before the lookup. If the cache finds no unit, the field
            // is reported as empty.
            Unit measurementUnit = CacheData.Cache.GetUnit(model.PulseUnit.GetValueOrDefault());
            if (measurementUnit == null) SetErrorValidation(ValidationProperty.PulseUnit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            var volumeUnit = CacheData.Cache.GetUnit(model.VolumeUnit);
            if (volumeUnit == null) SetErrorValidation(ValidationProperty.VolumeUnit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

            // Equal bounds also fail. For example, min 5 and max 5 gives an error, because the
            // test is >=.
            if (model.IOSample.ScaledMinimumRange >= model.IOSample.ScaledMaximumRange)
                SetErrorValidation(ValidationProperty.ScaledRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);

            if (model.IOSample.NormalMinimumRange >= model.IOSample.NormalMaximumRange)
                SetErrorValidation(ValidationProperty.NormalRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);

            if (model.IOSample.ValidMinimumRange >= model.IOSample.ValidMaximumRange)
                SetErrorValidation(ValidationProperty.ValidRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);

            // Cross-checks the three range pairs, passed as normal, valid and scaled, in that
            // order.
            CheckDataLoggerRanges(model.IOSample.NormalMinimumRange, model.IOSample.NormalMaximumRange, model.IOSample.ValidMinimumRange, model.IOSample.ValidMaximumRange,
                model.IOSample.ScaledMinimumRange, model.IOSample.ScaledMaximumRange);

            // The allowed range is 0 to 15 inclusive. A value of 16 or -1 is rejected.
            if (model.IOSample.DecimalPlaces < 0 || model.IOSample.DecimalPlaces > 15)
                SetErrorValidation(ValidationProperty.DecimalPlaces.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));

            // The pulse-limit checks need both units resolved and a loaded program list. They
            // apply only to meters owned by a main line or a fertilizer pump.
            if (measurementUnit != null && volumeUnit != null && validations.IrrProgsList != null)
                if (model.OwnerType == (int)IccEntityType.MainLine || model.OwnerType == (int)IccEntityType.FertPump)
                {
                    var tankID = 0;
                    var fertpumpID = 0;
                    // Only one ID is set from OwnerID. The other stays 0, so the quantity test
                    // (tankID > 0) is skipped for pump-owned meters.
                    if (model.OwnerType == (int)IccEntityType.MainLine)
                        tankID = model.OwnerID;
                    else
                        fertpumpID = model.OwnerID;

                    // Despite its name, this variable holds the Liter unit, because program
                    // quantities are converted from liters into pulse units.
                    var m3 = CacheData.Cache.GetUnit((int)Unit.Units.Liter);
                    foreach (var prog in validations.IrrProgsList)
                    {
                        if (tankID > 0 && prog.MainLineId == tankID && prog.IrrigationBasis == (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            // The quantity is stored in liters and converted to pulses; more than
                            // 65535 pulses cannot be counted, so only programs at or under that
                            // limit skip the error.
                            if ((int)UnitBL.Convert(m3, measurementUnit, prog.ActualWaterQuantity.GetValueOrDefault()) <= ushort.MaxValue)
                                continue;
                            // max is 65535 pulses expressed in the volume unit, for the message.
                            // For example, if a pulse were 10 liters and the volume unit were
                            // cubic meters, this would be 655.35.
                            double max = UnitBL.Convert(measurementUnit, volumeUnit, ushort.MaxValue);
                            SetErrorValidation(ValidationProperty.PulseUnit.ToString(),
                                string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, prog.Name, max, volumeUnit.Abbreviation));
                            // This break leaves the program loop, so no later program is checked
                            // after a quantity error.
                            break;
                        }
                        // The fertilizer check is reached only for programs that do not take the
                        // quantity branch above, because that branch always continues or breaks.
                        foreach (var fert in prog.IrrigationProgramFerts)
                        {
                            if (fert.FertPumpId == fertpumpID && fert.FertBasis == (int)IrrigationProgramFertBL.FertilizationBases.Liter
                            && (int)UnitBL.Convert(m3, measurementUnit, fert.FertQuantity) > ushort.MaxValue)
                            {
                                double max = UnitBL.Convert(measurementUnit, volumeUnit, ushort.MaxValue);
                                SetErrorValidation(ValidationProperty.PulseUnit.ToString(),
                                    string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, prog.Name, max, volumeUnit.Abbreviation));
                                // This break only leaves the fertilizer loop, so later programs
                                // are still checked and can add their own errors.
                                break;
                            }
                        }
                    }
                }
            if (model.DataLogger != null)
            {
                // Each data logger error is recorded twice: once under the general DataLogger key
                // and once under a per-field "DataLogger_" key.
                if (!ValidationDatalogger.Validate(model.DataLogger, model.IOSample, model.FlowUnit.GetValueOrDefault(),
                    out Dictionary<string, string> dloggerErrors))
                    foreach (var m in dloggerErrors.Keys)
                    {
                        var error = dloggerErrors[m];
                        SetErrorValidation(ValidationProperty.DataLogger.ToString(), error);
                        SetErrorValidation($"DataLogger_{m}", error);
                    }
            }

            //Confirm if Latitude, Longitude and Zoom is filled
            ValidateGISData(model.Latitude, model.Longitude, model.Zoom);
            // Analog meters on any connection other than Modbus, Simulated or Valve must have a
            // nonzero FieldUnitRangeType. Through the nullable casts, a null connection type
            // counts as "other" and is checked too.
            if (model.AnalogInput)
            {
                if ((IOPhysicalConnectionType?)model.PhysicalConnectionType != IOPhysicalConnectionType.Modbus
                    && (IOPhysicalConnectionType?)model.PhysicalConnectionType != IOPhysicalConnectionType.Simulated
                    && (IOPhysicalConnectionType?)model.PhysicalConnectionType != IOPhysicalConnectionType.Valve
                    && (model.IOSample == null || model.IOSample.FieldUnitRangeType == null || (int)model.IOSample?.FieldUnitRangeType == 0))
                    SetErrorValidation(ValidationProperty.FieldUnitRangeType.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }
        }

        /// <summary>
        /// Checks that the channel is unique among digital or analog channels, depending on
        /// AnalogInput. It then checks the channel number against limits set by the connection
        /// type, and for other types by the module type.
        /// </summary>
        private async Task CheckChannelValidation(MeterDI entity)
        {
            var validations = ValidationList as ValidationMeterDIs;
            if (validations == null) return;

            // Digital meters are compared on the DI channel key and analog meters on the AI key.
            // Either duplicate gives the same error.
            bool invalid = !entity.AnalogInput && !await validations.IsUnique(Model, "IOModuleChannelDI");

            if (entity.AnalogInput && !await validations.IsUnique(Model, "IOModuleChannelAI"))
                invalid = true;

            if (invalid) SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);

            // A null connection type is cast from 0. Without IOValidations no module lookup is
            // possible, so the method stops.
            IOPhysicalConnectionType connType = (IOPhysicalConnectionType)(entity.PhysicalConnectionType ?? 0);
            if (connType == IOPhysicalConnectionType.NotConfigured || validations.IOValidations == null) return;

            // Valve channels must be 1 to 126 inclusive, with no module lookup. The ValidationDI
            // key name is also "PhysicalConnection", so the error lands on the same property.
            if (connType == IOPhysicalConnectionType.Valve)
            {
                if (entity.IOModuleChannel <= 0 || entity.IOModuleChannel > 126)
                    SetErrorValidation(ValidationDI.ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ChannelOutOfRange);

                return;
            }

            IOModuleLookupData module = validations.IOValidations.GetModule(entity.IOModuleId, connType);
            if (module == null)
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                return;
            }
            // Modbus uses fixed bands, with analog 500 to 999 and digital 0 to 499, so it needs no
            // module type. For example, an analog channel of 499 fails.
            if (connType == IOPhysicalConnectionType.Modbus)
            {
                if (entity.AnalogInput && (entity.IOModuleChannel < 500 || entity.IOModuleChannel >= 1000) 
                    || !entity.AnalogInput && (entity.IOModuleChannel < 0 || entity.IOModuleChannel >= 500))
                        SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ChannelOutOfRange);
                return;

            }

            // The module type supplies the channel counts and optional base offsets.
            var moduleType = Container.GetExportedValue<ICacheData>().GetModuleType(module.ModuleTypeId);

            if (moduleType == null)
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                return;
            }
            // Channels run from 1 to the count, shifted by the base. For example, DI = 8 and
            // Base_DI = 100 allow 101 to 108. Simulated analog meters use the DI count and base.
            int minChannel = 1,
                maxChanel = moduleType.DI;
            if (entity.AnalogInput && entity.PhysicalConnectionType != (byte)IOPhysicalConnectionType.Simulated)
                maxChanel = moduleType.AI;

            int alternativeBase = moduleType.Base_DI ?? 0;
            if (entity.AnalogInput && entity.PhysicalConnectionType != (byte)IOPhysicalConnectionType.Simulated)
                alternativeBase = moduleType.Base_AI ?? 0;

            minChannel += alternativeBase;
            maxChanel += alternativeBase;

            if (entity.IOModuleChannel < minChannel || entity.IOModuleChannel > maxChanel)
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), string.Format(SytarexDictionary.IODef_ChannelOutOfRangeWithInfo, minChannel, maxChanel));
            }

        }
        public override void SetPropertiesToMonitor()
        {
            RegisterPropertiesToMonitor(new[] { "IOChannelDI" });
        }

        /// <inheritdoc />
        protected override string GetSpecificPropertyName(string property)
        {
            // Names that are not enum members, such as "ReportTable" or the "DataLogger_" keys,
            // get an empty label.
            if (!Enum.TryParse(property, out ValidationProperty prop)) return string.Empty;
            else
            {
                switch (prop)
                {
                    case ValidationProperty.PhysicalConnection:
                        return SytarexDictionary.TabPhysicalConnection;
                    case ValidationProperty.PulseUnit:
                        return SytarexDictionary.PulseUnit;
                    case ValidationProperty.FieldUnitRange:
                        return SytarexDictionary.FieldUnitRange;
                    case ValidationProperty.ScaledRange:
                        return SytarexDictionary.ScaleRange;
                    case ValidationProperty.NormalRange:
                        return SytarexDictionary.NormalRange;
                    case ValidationProperty.ValidRange:
                        return SytarexDictionary.ValidRange;
                    case ValidationProperty.DecimalPlaces:
                        return SytarexDictionary.DecimalPlaces;
                    case ValidationProperty.VolumeUnit:
                        return SytarexDictionary.VolumeUnit;
                    case ValidationProperty.ChannelIndex:
                        return SytarexDictionary.IODef_DI_Channel;
                    case ValidationProperty.Module:
                        return SytarexDictionary.IODef_DI_ModuleId;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
