/*
 * Validates one DO valve. CheckValidity checks the name and access ID, the efficiency range, the
 * optional physical I/O connection, the unit selections and the GIS data, and records each failure
 * with SetErrorValidation under a property key. The owning ValidationDOValves list supplies shared
 * state: the flag that skips connection checks, the module lookup, and the data used to decide
 * whether a module/channel combination is unique. CheckChannelValidation first asks the list for
 * that uniqueness result. It then checks the channel index against a range that depends on the
 * connection type and, for module-based types, on the module type's DO count and base offset.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationDOValve : ValidationBase
    {
        /// <summary>
        /// Keys under which errors are recorded. They are passed as strings through ToString, and
        /// GetSpecificPropertyName parses them back.
        /// </summary>
        public enum ValidationProperty
        {
            PhysicalConnection,
            Module,
            ChannelIndex,
            GroundAreaQuantityUnit,
            NominalFlowQuantityUnit
        }

        /// <summary>
        /// sets all the properties to monitor for changes in model
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
            // Only changes to the IOChannelDO property are registered for monitoring.
            base.RegisterPropertiesToMonitor(new[] { "IOChannelDO" });
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            // A key that does not parse as a ValidationProperty name gets an empty caption instead
            // of an exception.
            if (!Enum.TryParse(property, out validationProperty))
                return string.Empty;

            switch (validationProperty)
            {
                case ValidationProperty.PhysicalConnection:
                    return SytarexDictionary.TabPhysicalConnection;
                case ValidationProperty.ChannelIndex:
                    return SytarexDictionary.IODef_DO_Channel;
                case ValidationProperty.Module:
                    return SytarexDictionary.IODef_DO_ModuleId;
                // GroundAreaQuantityUnit and NominalFlowQuantityUnit have no caption and land
                // here.
                default:
                    return string.Empty;
            }
        }

        public override async Task CheckValidity()
        {
            // This is a direct cast, so a ValidationList of another type throws
            // InvalidCastException. CheckChannelValidation uses 'as' instead and skips its checks
            // when that cast fails.
            var validationList = (ValidationDOValves)this.ValidationList;
            var ignoreCheckPhysicalConnection = validationList.IgnoreCheckPhysicalConnection;
            var validationItem = (DOValve)this.Model;
            await CheckName(validationItem.Name, true);
            await CheckAccessID(validationItem.AccessId);

            // Accepted efficiency is 0.1 to 9.99 inclusive; for example, 0.05 and 10 both record
            // an error under "Efficiency".
            if (validationItem.Efficiency < .1 || validationItem.Efficiency > 9.99)
                SetErrorValidation("Efficiency",
                    String.Format(SytarexDictionary.Messages_ErrorRange, 0.1, 9.9));
            // PhysicalConnection Type Validation
            if (!ignoreCheckPhysicalConnection && validationItem.PhysicalConnectionType.HasValue)
                switch ((IOPhysicalConnectionType)validationItem.PhysicalConnectionType.Value)
                {
                    // An undefined connection type gets no connection checks.
                    case IOPhysicalConnectionType.Undefined:
                        break;
                    // Modbus skips the module-ID check here, but the module is still looked up in
                    // CheckChannelValidation.
                    case IOPhysicalConnectionType.Modbus:
                        await CheckChannelValidation(validationItem);
                        break;
                    default:
                        // All other types need a nonzero module ID. The channel checks still run
                        // after this error.
                        if (validationItem.IOModuleId == 0)
                            SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(),
                                SytarexDictionary.IODef_ModuleNotValid);
                        await CheckChannelValidation(validationItem);
                        break;
                }

            // A unit is required only once a positive value exists: ground area 5 with unit 0 is
            // an error, while ground area 0 needs no unit.
            if (validationItem.GroundArea > 0 && validationItem.GroundAreaUnit <= 0)
                SetErrorValidation(ValidationProperty.GroundAreaQuantityUnit.ToString(),
                    SytarexDictionary.Messages_ErrorEmptyValue);

            // The same rule applies to nominal flow and its flow unit.
            if (validationItem.NominalFlow > 0 && validationItem.FlowUnit <= 0)
                SetErrorValidation(ValidationProperty.NominalFlowQuantityUnit.ToString(),
                    SytarexDictionary.Messages_ErrorEmptyValue);

            // GIS data is checked in every case, after all the other checks.
            ValidateGISData(validationItem.Latitude, validationItem.Longitude, validationItem.Zoom);
        }

        /// <summary>
        /// Called only from CheckValidity when the connection type has a value and is not
        /// Undefined. It reads the list's uniqueness data and IOValidations, and records errors
        /// under the PhysicalConnection key.
        /// </summary>
        private async Task CheckChannelValidation(DOValve entity)
        {
            var validationList = ValidationList as ValidationDOValves;
            if (validationList != null)
            {
                // Uniqueness uses the IOModuleChannel list key. ValidationDOValves builds that key
                // from connection type, module and channel, and also from the field unit for
                // Modbus and FieldBusHart.
                var isUnique = await validationList.IsUnique(Model, "IOModuleChannel");
                if (!isUnique)
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(),
                        SytarexDictionary.Messages_ErrorDuplicateValue);

                // A null connection type is read as its default value 0.
                var physicalConnectionType = (IOPhysicalConnectionType)entity.PhysicalConnectionType.GetValueOrDefault();
                if (physicalConnectionType != IOPhysicalConnectionType.Undefined)
                    if (validationList.IOValidations != null)
                    {
                        // FieldBusHart channels are checked against a fixed range of 1 to 63 with
                        // no module lookup; for example, 0 and 64 both fail.
                        if (physicalConnectionType == IOPhysicalConnectionType.FieldBusHart)
                        {
                            if (!(entity.IOModuleChannel > 0 && entity.IOModuleChannel <= 63))
                                SetErrorValidation(ValidationDI.ValidationProperty.PhysicalConnection.ToString(),
                                    SytarexDictionary.IODef_ChannelOutOfRange);
                        }
                        else
                        {
                            // The module is looked up by ID and connection type. A null result
                            // records an invalid-module error and skips the range checks.
                            var module = validationList.IOValidations.GetModule(entity.IOModuleId, physicalConnectionType);
                            if (module == null)
                                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(),
                                    SytarexDictionary.IODef_ModuleNotValid);
                            else
                            if (physicalConnectionType == IOPhysicalConnectionType.Modbus)
                            {
                                // Modbus channels are accepted from 0 to 499.
                                if (!(entity.IOModuleChannel >= 0 && entity.IOModuleChannel < 500))
                                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(),
                                        SytarexDictionary.IODef_ChannelOutOfRange);
                            }
                            else if (physicalConnectionType == IOPhysicalConnectionType.SpecialFunction)
                            {
                            }
                            else
                            {
                                // The module type comes from the ICacheData export of the
                                // composition container.
                                var moduleType = Container.GetExportedValue<ICacheData>().GetModuleType(module.ModuleTypeId);
                                if (moduleType == null)
                                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(),
                                        SytarexDictionary.IODef_ModuleNotValid);
                                else
                                {
                                    // The valid range is 1 to DO, shifted by Base_DO, with a null
                                    // Base_DO counted as 0. For example, DO 8 with Base_DO 16
                                    // gives 17 to 24, and the error message reports those bounds.
                                    var minChannelIndex = 1;
                                    var maxChannelIndex = moduleType.DO;

                                    var base_do = moduleType.Base_DO.GetValueOrDefault();
                                    minChannelIndex += base_do;
                                    maxChannelIndex += base_do;

                                    if (entity.IOModuleChannel < minChannelIndex ||
                                        entity.IOModuleChannel > maxChannelIndex)
                                        SetErrorValidation(
                                            ValidationProperty.PhysicalConnection.ToString(),
                                            String.Format(SytarexDictionary.IODef_ChannelOutOfRangeWithInfo,
                                                minChannelIndex, maxChannelIndex));
                                }
                            }
                        }
                    }
            }
        }
    }
}
