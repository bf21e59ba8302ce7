/*
 * Validates one SensorDI model. CheckValidity reads the owning ValidationSensorDIs list for its
 * IgnoreCheckPhysicalConnection flag, its IO lookup data and its list-wide IsUnique checks, then
 * records each failure with SetErrorValidation under a property key. Most keys are
 * ValidationProperty names, which GetSpecificPropertyName turns back into display names.
 * CheckChannelValidation does the duplicate and channel range checks for a physical connection
 * other than Normal, taking modules from the list's IOValidations and module types from the
 * container's ICacheData.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationSensorDI : ValidationBase
    {
        #region [Enums]

        /// <summary>
        /// Enum definition with all properties validated on BusinessEntity.
        /// </summary>
        public enum ValidationProperty
        {
            /// <summary>
            /// Value names double as error keys through nameof and are parsed back by Enum.TryParse
            /// in GetSpecificPropertyName, so renaming one changes both sides.
            /// </summary>
            PhysicalConnection,
            Unit,
            FieldUnitRange,
            ScaledRange,
            NormalRange,
            ValidRange,
            DecimalPlaces,
            Module,
            ChannelIndex,
            DataLogger
        }

        #endregion [Enums]

        #region [Public methods]

        /// <summary>
        /// Check the model validity by analyzing the errors list.
        /// </summary>
        public override async Task CheckValidity()
        {
            // The cast result is used without a null check, so this method expects ValidationList
            // to be a ValidationSensorDIs, and that same object answers the IsUnique calls below.
            var sensorDIList = ValidationList as ValidationSensorDIs;
            bool ignoreCheckPhysicalConnection = sensorDIList.IgnoreCheckPhysicalConnection;

            var sensorDI = Model as SensorDI;

            await CheckName(sensorDI.Name, true);
            await CheckAccessID(sensorDI.AccessId);

            // When the list sets IgnoreCheckPhysicalConnection, or no connection type is set, the
            // module and channel checks are skipped entirely; the report table check below uses
            // the same flag.
            if (!ignoreCheckPhysicalConnection && sensorDI.PhysicalConnectionType != null)
            {
                var electricalConnectionType = (IOPhysicalConnectionType)sensorDI.PhysicalConnectionType;

                switch (electricalConnectionType)
                {
                    case IOPhysicalConnectionType.Normal:
                        break;

                    case IOPhysicalConnectionType.Analogic:
                        break;

                    // Every connection type other than Normal and Analogic needs a nonzero
                    // IOModuleId; an Analogic sensor with module 0 passes here and is judged by
                    // CheckChannelValidation alone.
                    default:
                        if (sensorDI.IOModuleId == 0)
                            SetErrorValidation(nameof(ValidationProperty.PhysicalConnection),
                                               SytarexDictionary.IODef_ModuleNotValid);
                        break;
                }

                // Analogic and every other type that is not Normal reach the duplicate and range
                // checks.
                if (electricalConnectionType != IOPhysicalConnectionType.Normal)
                    await CheckChannelValidation(sensorDI);
            }

            // A ReportTable of zero or null skips the check; otherwise the list compares the
            // FieldUnitId, ReportTable and ReportTableRow key it builds against the other sensors.
            if((!ignoreCheckPhysicalConnection && sensorDI.ReportTable > 0))
            {
                bool isValid = await sensorDIList.IsUnique(this.Model, nameof(SYTAREX.Domain.SensorDI.ReportTable));
                if(!isValid)
                {
                    // This key is the SensorDI property name rather than a ValidationProperty
                    // value, so GetSpecificPropertyName returns an empty display name for it.
                    SetErrorValidation(nameof(SYTAREX.Domain.SensorDI.ReportTable), SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }

            if (sensorDI.Unit == null)
                SetErrorValidation(nameof(ValidationProperty.Unit), SytarexDictionary.Messages_ErrorEmptyValue);

            // Each pair needs min strictly below max: a scaled range of 0 to 0 or 10 to 5 is
            // reported, while 0 to 10 passes.
            if (sensorDI.IOSample.ScaledMinimumRange >= sensorDI.IOSample.ScaledMaximumRange)
                SetErrorValidation(nameof(ValidationProperty.ScaledRange), SytarexDictionary.Messages_ErrorMinMaxRange);
            if (sensorDI.IOSample.NormalMinimumRange >= sensorDI.IOSample.NormalMaximumRange)
                SetErrorValidation(nameof(ValidationProperty.NormalRange), SytarexDictionary.Messages_ErrorMinMaxRange);
            if (sensorDI.IOSample.ValidMinimumRange >= sensorDI.IOSample.ValidMaximumRange)
                SetErrorValidation(nameof(ValidationProperty.ValidRange), SytarexDictionary.Messages_ErrorMinMaxRange);

            // Runs regardless of the outcome of the pair checks above.
            CheckDataLoggerRanges(sensorDI.IOSample.NormalMinimumRange,
                              sensorDI.IOSample.NormalMaximumRange,
                              sensorDI.IOSample.ValidMinimumRange,
                              sensorDI.IOSample.ValidMaximumRange,
                              sensorDI.IOSample.ScaledMinimumRange,
                              sensorDI.IOSample.ScaledMaximumRange);

            // DecimalPlaces is accepted from 0 to 15 inclusive; 16 or -1 yields the range message
            // formatted with those bounds.
            if (sensorDI.IOSample.DecimalPlaces < 0 || sensorDI.IOSample.DecimalPlaces > 15)
                SetErrorValidation(nameof(ValidationProperty.DecimalPlaces),
                                   string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));


            // When Unit is null it falls back to its default here, and the empty Unit error has
            // already been set above.
            if (sensorDI.DataLogger != null)
            {
                if (!IODef.ValidationDatalogger.Validate(sensorDI.DataLogger,
                                                         sensorDI.IOSample,
                                                         sensorDI.Unit.GetValueOrDefault(),
                                                         out var errors))
                {
                    // Each data logger error is recorded twice: once under the general DataLogger
                    // key and once under DataLogger_ followed by that error's own key.
                    foreach (var errorKey in errors.Keys)
                    {
                        var message = errors[errorKey];

                        SetErrorValidation(nameof(ValidationProperty.DataLogger), message);
                        SetErrorValidation($"DataLogger_{errorKey}", message);
                    }
                }
            }

            // GIS checks run last and unconditionally, with Latitude, Longitude and Zoom passed as
            // stored.
            ValidateGISData(sensorDI.Latitude, sensorDI.Longitude, sensorDI.Zoom);
        }

        /// <summary>
        /// THIS MUST BE DONE ALWYS FIRST METHOD EXECUTED IN THES CLASS, To register the names of the properties
        /// to be monitoring on SetValidatedClassProperties.
        /// This method define the list of properties to be monitored expecting receive new property values/state
        /// after a property registered on this list, with a change of value notification. Example, PercentJumpChange
        /// monitoring PropertyChanged event over MinRange or MaxRange registered here. PropertyChanged event over MinRange will be handled
        /// and validated just like the PropertyChanged executed on the validation class base.
        /// <see cref="SetValidatedClassProperties"/>
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
            // Only IOSample is registered, and it carries every range and the decimal places
            // checked in CheckValidity.
            RegisterPropertiesToMonitor(nameof(SensorDI.IOSample));
        }

        #endregion [Public methods]

        #region [Protected methods]

        /// <summary>
        /// Method to get the offical name of the property informed.
        /// </summary>
        /// <param name="property">Property name to be translated to official name.</param>
        /// <returns>Official property name.</returns>
        protected override string GetSpecificPropertyName(string property)
        {
            // A key that is not a ValidationProperty name, such as ReportTable or a DataLogger_
            // key, gets an empty display name.
            if (!Enum.TryParse(property, out ValidationProperty validationProperty))
                return string.Empty;

            switch (validationProperty)
            {
                case ValidationProperty.PhysicalConnection:
                    return SytarexDictionary.TabPhysicalConnection;

                case ValidationProperty.Unit:
                    return SytarexDictionary.Unit;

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

                case ValidationProperty.ChannelIndex:
                    return SytarexDictionary.IODef_DI_Channel;

                case ValidationProperty.Module:
                    return SytarexDictionary.IODef_DI_ModuleId;
            }

            // DataLogger parses but has no case, so it also ends here with an empty name.
            return string.Empty;
        }

        #endregion [Protected methods]

        #region [Private methods]

        /// <summary>
        /// Checks the IO module channel validation for the specified SensorDI.
        /// </summary>
        /// <param name="entity">The SensorDI object to check channel validation for.</param>
        private async Task CheckChannelValidation(SensorDI entity)
        {
            int startIndex;
            int endIndex;
            var sensorDIList = ValidationList as ValidationSensorDIs;

            // Without a ValidationSensorDIs owner there is no uniqueness or IO data, so no error
            // is set.
            if (sensorDIList == null)
                return;

            //check module and channel duplicated
            if (await sensorDIList.IsUnique(this.Model, nameof(SYTAREX.Domain.SensorDI.IOModuleChannel)) == false)
            {
                // The list key combines connection type, module and channel, plus FieldUnitId for
                // Analogic and CANOpenExtension; a duplicate is reported, but the range checks
                // below still run.
                SetErrorValidation(nameof(ValidationProperty.PhysicalConnection), SytarexDictionary.Messages_ErrorDuplicateValue);
            }

            // Validate channel range
            var electricalConnectionType = entity.PhysicalConnectionType == null ? (IOPhysicalConnectionType)0 :
                                                (IOPhysicalConnectionType)entity.PhysicalConnectionType;

            // A null type maps to enum value zero; Normal needs no channel range, and
            // CheckValidity does not call this method for it.
            if (electricalConnectionType == IOPhysicalConnectionType.Normal)
                return;

            // Without IO lookup data no range check is possible, so a missing IOValidations leaves
            // only the duplicate check.
            if (sensorDIList.IOValidations == null)
                return;

            // CANOpenExtension needs no module lookup; its channel must be 1 to 126 inclusive, so
            // 0 or 127 is out of range.
            if(electricalConnectionType == IOPhysicalConnectionType.CANOpenExtension)
            {
                if(entity.IOModuleChannel > 0 && entity.IOModuleChannel <= 126)
                {
                    return;
                }
                else
                {
                    SetErrorValidation(nameof(ValidationProperty.PhysicalConnection), SytarexDictionary.IODef_ChannelOutOfRange);
                    return;
                }
            }
            
            // Every other type needs a module known to IOValidations for this module id and
            // connection type.
            var module = sensorDIList.IOValidations.GetModule(entity.IOModuleId, electricalConnectionType);

            if (module == null)
            {
                SetErrorValidation(nameof(ValidationProperty.PhysicalConnection), SytarexDictionary.IODef_ModuleNotValid);
                return;
            }

            // Virtual modules accept channels 0 to 499 inclusive without a module type lookup.
            if (electricalConnectionType == IOPhysicalConnectionType.Virtual)
            {
                if (entity.IOModuleChannel >= 0 && entity.IOModuleChannel < 500)
                {
                    return;
                }
                else
                {
                    SetErrorValidation(nameof(ValidationProperty.PhysicalConnection), SytarexDictionary.IODef_ChannelOutOfRange);
                    return;
                }
            }

            // The module type is looked up in the container's ICacheData by the module's
            // ModuleTypeId, and a missing type is reported as an invalid module.
            var moduleType = Container.GetExportedValue<ICacheData>().GetModuleType(module.ModuleTypeId);

            if (moduleType == null)
            {
                SetErrorValidation(nameof(ValidationProperty.PhysicalConnection), SytarexDictionary.IODef_ModuleNotValid);
                return;
            }

            startIndex = 1;  // CIO convert channel 0 to 1

            // The upper bound is the module type's DI count, and Base_DI shifts both bounds: DI 16
            // with no Base_DI allows 1 to 16, while Base_DI 8 allows 9 to 24.
            endIndex = moduleType.DI;
            // Universal
            if (moduleType.Base_DI != null)
            {
                startIndex += moduleType.Base_DI.GetValueOrDefault();
                endIndex += moduleType.Base_DI.GetValueOrDefault();
            }

            // For Telemecanique, channels 17 and 18 pass even when they fall outside the computed
            // range.
            if(electricalConnectionType == IOPhysicalConnectionType.Telemecanique)
            {
                if (entity.IOModuleChannel == 17 || entity.IOModuleChannel == 18)
                {
                    return;
                }
            }

            // Both bounds are inclusive and appear in the message.
            if (entity.IOModuleChannel < startIndex || entity.IOModuleChannel > endIndex)
                SetErrorValidation(nameof(ValidationProperty.PhysicalConnection),
                                   string.Format(SytarexDictionary.IODef_ChannelOutOfRangeWithInfo, startIndex, endIndex));
        }

        #endregion [Private methods]
    }
}
