/*
 * Validates a single analog input model. CheckValidity reads the AI from Model and its owning
 * ValidationAIs list. It runs the name and access-id checks, the physical-connection and channel
 * checks, the range, precision and sampling limits, and the data logger and GIS checks. Each
 * failure is recorded through SetErrorValidation under a ValidationProperty name.
 * CheckChannelValidation relies on the list's uniqueness data and its IOValidations module lookup,
 * and GetSpecificPropertyName turns recorded property names into localized labels.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationAI : ValidationBase
    {

        /// <summary>
        /// Names used as error keys in SetErrorValidation; GetSpecificPropertyName maps every
        /// member except DataLogger to a label.
        /// </summary>
        public enum ValidationProperty
        {
            PhysicalConnection, Unit, FieldUnitRange, ScaledRange, NormalRange, ValidRange, DecimalPlaces,
            SamplesDelay, SampleNumber, Module, Channel, DataLogger
        }

        public override async Task CheckValidity()
        {
            var validList = this.ValidationList as ValidationAIs;
            // When the owning list sets IgnoreCheckPhysicalConnection, the whole
            // physical-connection block below is skipped, including the duplicate-channel check.
            var ignoreCheckPhysicalConnection = validList.IgnoreCheckPhysicalConnection;
            var aiEntity = this.Model as AI;
            await this.CheckName(aiEntity.Name, true);
            await this.CheckAccessID(aiEntity.AccessId);

            // Only AIs whose connection type is set and is not _None are checked here; a missing
            // type is treated like _None. Every type other than OwnPLC also needs a nonzero
            // IOModuleId.
            if (!ignoreCheckPhysicalConnection && aiEntity.PhysicalConnectionType.HasValue &&
                (IOPhysicalConnectionType)aiEntity.PhysicalConnectionType.Value != IOPhysicalConnectionType._None)
            {
                if ((IOPhysicalConnectionType)aiEntity.PhysicalConnectionType.Value != IOPhysicalConnectionType.OwnPLC && aiEntity.IOModuleId == 0)
                {
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                }
                await CheckChannelValidation(aiEntity);
            }

            if (!aiEntity.Unit.HasValue)
            {
                SetErrorValidation(ValidationProperty.Unit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }
            // Each range needs its minimum strictly below its maximum, so equal bounds such as 0
            // and 0 are reported as well as reversed ones.
            if (aiEntity.IOSample.ScaledMinimumRange >= aiEntity.IOSample.ScaledMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ScaledRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }
            if (aiEntity.IOSample.NormalMinimumRange >= aiEntity.IOSample.NormalMaximumRange)
            {
                SetErrorValidation(ValidationProperty.NormalRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }
            if (aiEntity.IOSample.ValidMinimumRange >= aiEntity.IOSample.ValidMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ValidRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            // All three ranges are passed on even when one of them was just reported invalid.
            this.CheckDataLoggerRanges(aiEntity.IOSample.NormalMinimumRange, aiEntity.IOSample.NormalMaximumRange,
                aiEntity.IOSample.ValidMinimumRange, aiEntity.IOSample.ValidMaximumRange, aiEntity.IOSample.ScaledMinimumRange, aiEntity.IOSample.ScaledMaximumRange);

            // Bounds are inclusive: 0 through 15 decimal places pass, while -1 or 16 fail.
            if (aiEntity.IOSample.DecimalPlaces < 0 || aiEntity.IOSample.DecimalPlaces > 15)
            {
                SetErrorValidation(ValidationProperty.DecimalPlaces.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));
            }
            // SamplesDelay must lie in 1..65535, the ushort range; the message shows both limits
            // as formatted durations rather than raw numbers.
            if (aiEntity.SamplesDelay < 1 || aiEntity.SamplesDelay > ushort.MaxValue)
            {
                SetErrorValidation(ValidationProperty.SamplesDelay.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(1),
                                                                                Utilities.GetFormattedTimeDuration(ushort.MaxValue)));
            }
            // SampleNumber must fit the byte range 0..255.
            if (aiEntity.SampleNumber < 0 || aiEntity.SampleNumber > byte.MaxValue)
            {
                SetErrorValidation(ValidationProperty.SampleNumber.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, byte.MaxValue));
            }

            // datalogger
            if (aiEntity.DataLogger != null)
            {
                Dictionary<string, string> errors;
                // An unset Unit is passed as its default value; that case has already been
                // reported under Unit above. Each datalogger error is recorded twice, once under
                // the shared DataLogger key and once under DataLogger_ plus the validator's key,
                // so a key X becomes DataLogger_X.
                if (!IODef.ValidationDatalogger.Validate(aiEntity.DataLogger, aiEntity.IOSample, aiEntity.Unit.GetValueOrDefault(), out errors))
                {
                    foreach (var k in errors.Keys)
                    {
                        string message = errors[k];
                        SetErrorValidation(ValidationProperty.DataLogger.ToString(), message);
                        SetErrorValidation("DataLogger_" + k, message);
                    }
                }
            }

            //GIS
            ValidateGISData(aiEntity.Latitude, aiEntity.Longitude, aiEntity.Zoom);
        }

        /// <summary>
        /// Checks that the connection slot is not used elsewhere and that the channel fits the
        /// chosen module. Nothing is recorded when the list is not a ValidationAIs.
        /// </summary>
        private async Task CheckChannelValidation(AI entity)
        {
            var validList = this.ValidationList as ValidationAIs;
            if (validList != null)
            {
                // The IOModuleChannel value is built by ValidationAIs from connection type, module
                // and channel, so a duplicate means another entry uses the same slot.
                var isUnique = await validList.IsUnique(this.Model, "IOModuleChannel");
                if (!isUnique)
                {
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);
                }

                var connectionType = (IOPhysicalConnectionType)entity.PhysicalConnectionType.GetValueOrDefault();
                // Without IOValidations only the duplicate check above runs.
                if (connectionType == IOPhysicalConnectionType._None || validList.IOValidations == null)
                {
                    return;
                }
                var module = validList.IOValidations.GetModule(entity.IOModuleId, connectionType);
                if (module == null)
                {
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                    return;
                }
                // OwnPLC channels are only checked against the fixed range 0..499, not against a
                // module type.
                if (connectionType == IOPhysicalConnectionType.OwnPLC)
                {
                    if (entity.IOModuleChannel < 0 || entity.IOModuleChannel >= 500)
                    {
                        SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ChannelOutOfRange);
                    }
                    return;
                }
                var moduleTypeData = this.Container.GetExportedValue<ICacheData>().GetModuleType(module.ModuleTypeId);
                if (moduleTypeData == null)
                {
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                    return;
                }
                // Channels are numbered from 1 past the module type's base. With AI = 8 and
                // Base_AI = 16 the valid range is 17..24. Rack connections use the DI count and
                // Base_DI instead, and a missing base counts as 0.
                int localMin = 1, localMax = moduleTypeData.AI;
                int baseChannel = moduleTypeData.Base_AI.GetValueOrDefault();
                if (entity.PhysicalConnectionType == (byte)IOPhysicalConnectionType.Rack)
                {
                    localMax = moduleTypeData.DI;
                    baseChannel = moduleTypeData.Base_DI.GetValueOrDefault();
                }
                localMin += baseChannel;
                localMax += baseChannel;
                if (entity.IOModuleChannel < localMin || entity.IOModuleChannel > localMax)
                {
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), string.Format(SytarexDictionary.IODef_ChannelOutOfRangeWithInfo, localMin, localMax));
                }
            }
        }

        /// <summary>
        /// Returns the localized label for a recorded property name. Names that are not
        /// ValidationProperty members, such as the DataLogger_ keys, yield an empty string, as does
        /// DataLogger itself.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty eProperty;
            if (!Enum.TryParse<ValidationProperty>(property, out eProperty))
            {
                return string.Empty;
            }
            switch (eProperty)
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
                case ValidationProperty.SamplesDelay:
                    return SytarexDictionary.IODef_VirtualAI_SampleDelay;
                case ValidationProperty.SampleNumber:
                    return SytarexDictionary.IODef_AI_SampleNumber;
                case ValidationProperty.Channel:
                    return SytarexDictionary.IODef_AI_Channel;
                case ValidationProperty.Module:
                    return SytarexDictionary.IODef_AI_ModuleId;
            }

            return string.Empty;
        }

        public override void SetPropertiesToMonitor()
        {
            this.RegisterPropertiesToMonitor(new[]{
                "IOChannelAI"
            });
        }

    }
}
