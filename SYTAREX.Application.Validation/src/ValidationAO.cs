/*
 * Checks one AO model and records an error for each failing property through SetErrorValidation,
 * keyed by a ValidationProperty name. CheckValidity reads the owning ValidationAOs list for its
 * IgnoreCheckPhysicalConnection flag and runs the name and access-id checks. It then runs the
 * physical-connection checks in CheckChannelValidation, followed by the unit, range, decimal-place
 * and GIS checks. CheckChannelValidation uses the list's duplicate-channel data and its
 * IOValidations module lookup; without IOValidations, the module and channel-range checks are
 * skipped. GetSpecificPropertyName turns the recorded property keys back into display labels, and
 * CheckSetValueValidity tests a single value against the scaled range only.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationAO : ValidationBase
    {
        /// <summary>
        /// Member names double as the property keys passed to SetErrorValidation through ToString,
        /// and GetSpecificPropertyName parses them back, so renaming a member changes both the
        /// recorded key and the label lookup.
        /// </summary>
        public enum ValidationProperty
        {
            PhysicalConnection,
            Unit,
            FieldUnitRange,
            ScaledRange,
            NormalRange,
            ValidRange,
            DecimalPlaces,
            Module,
            ChannelIndex
        }

        public override void SetPropertiesToMonitor()
        {
            RegisterPropertiesToMonitor(new[] { "IOChannelAO" });
        }

        /// <summary>
        /// Requires ValidationList to be a ValidationAOs and Model to be an AO, since both casts
        /// are dereferenced without a null check. Checks accumulate rather than stopping at the
        /// first failure, so one pass can flag several properties.
        /// </summary>
        public override async Task CheckValidity()
        {
            var list = ValidationList as ValidationAOs;
            bool ignoreCheckPhysicalConnection = list.IgnoreCheckPhysicalConnection;
            var entity = Model as AO;

            await CheckName(entity.Name, true);
            await CheckAccessID(entity.AccessId);

            // A null PhysicalConnectionType, or the list's ignore flag, skips every connection
            // check, including the duplicate-channel test.
            if (!ignoreCheckPhysicalConnection && entity.PhysicalConnectionType.HasValue)
            {
                var connectionType = (IOPhysicalConnectionType)entity.PhysicalConnectionType.Value;
                if (connectionType != IOPhysicalConnectionType.None)
                {
                    // Any connection other than FieldUnit needs a module, and an IOModuleId of 0
                    // counts as none. CheckChannelValidation still runs afterwards and may add
                    // more errors under the same property key.
                    if (connectionType != IOPhysicalConnectionType.FieldUnit && entity.IOModuleId == 0)
                    {
                        SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                    }
                    await CheckChannelValidation(entity);
                }
            }

            if (!entity.Unit.HasValue)
            {
                SetErrorValidation(ValidationProperty.Unit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }
            // Uses >= so an empty range is rejected too: a minimum and maximum both of 10 is
            // flagged, not only a reversed pair such as 20 to 10.
            if (entity.IOSample.ScaledMinimumRange >= entity.IOSample.ScaledMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ScaledRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }
            if (entity.IOSample.NormalMinimumRange >= entity.IOSample.NormalMaximumRange)
            {
                SetErrorValidation(ValidationProperty.NormalRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }
            if (entity.IOSample.ValidMinimumRange >= entity.IOSample.ValidMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ValidRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }
            CheckDataLoggerRanges(entity.IOSample.NormalMinimumRange, entity.IOSample.NormalMaximumRange, entity.IOSample.ValidMinimumRange, entity.IOSample.ValidMaximumRange, entity.IOSample.ScaledMinimumRange, entity.IOSample.ScaledMaximumRange);
            // Both bounds are inclusive, so 0 and 15 pass while -1 or 16 are flagged, and the
            // message is formatted with those same two limits.
            if (entity.IOSample.DecimalPlaces < 0 || entity.IOSample.DecimalPlaces > 15)
            {
                SetErrorValidation(ValidationProperty.DecimalPlaces.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));
            }
            ValidateGISData(entity.Latitude, entity.Longitude, entity.Zoom);
        }

        /// <summary>
        /// Returns false only when the value lies outside the scaled range, with both ends allowed.
        /// With a scaled range of 0 to 100, 100 is accepted and 100.5 is rejected; the normal and
        /// valid ranges play no part.
        /// </summary>
        public bool CheckSetValueValidity(double setValue)
        {
            var entity = (AO)Model;
            if (setValue > entity.IOSample.ScaledMaximumRange || setValue < entity.IOSample.ScaledMinimumRange)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns quietly when the list isn't a ValidationAOs. The uniqueness test runs first and
        /// compares the "IOModuleChannel" key built by ValidationAOs.GetValidationValueFromModel
        /// against the keys of stored channels.
        /// </summary>
        private async Task CheckChannelValidation(AO entity)
        {
            var list = ValidationList as ValidationAOs;
            if (list == null)
            {
                return;
            }

            if (!await list.IsUnique(Model, "IOModuleChannel"))
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);
            }

            var connectionType = (IOPhysicalConnectionType)entity.PhysicalConnectionType.GetValueOrDefault();
            // Without IOValidations, only the duplicate-channel test above applies.
            if (connectionType == IOPhysicalConnectionType.None || list.IOValidations == null)
            {
                return;
            }

            IOModuleLookupData module = list.IOValidations.GetModule(entity.IOModuleId, connectionType);
            if (module == null)
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                return;
            }

            // Field-unit channels aren't bound to a module type, so any index from 0 to 499
            // passes.
            if (connectionType == IOPhysicalConnectionType.FieldUnit)
            {
                if (entity.IOModuleChannel < 0 || entity.IOModuleChannel >= 500)
                {
                    SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ChannelOutOfRange);
                }
                return;
            }

            IOModuleType moduleType = Container.GetExportedValue<ICacheData>().GetModuleType(module.ModuleTypeId);
            if (moduleType == null)
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                return;
            }

            // Channels are numbered from 1 above the module type's AO base. With Base_AO 8 and AO
            // 4, the valid channels are 9 to 12; a null base counts as 0, which gives 1 to AO.
            int baseChannel = moduleType.Base_AO.GetValueOrDefault();
            int firstChannel = 1 + baseChannel;
            int lastChannel = moduleType.AO + baseChannel;
            if (entity.IOModuleChannel < firstChannel || entity.IOModuleChannel > lastChannel)
            {
                SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), string.Format(SytarexDictionary.IODef_ChannelOutOfRangeWithInfo, firstChannel, lastChannel));
            }
        }

        /// <summary>
        /// Maps a recorded property key to its localized label and returns an empty string for
        /// anything else. Enum.TryParse also accepts numeric strings: "0" maps like
        /// PhysicalConnection, while an undefined number such as "99" parses but falls to the
        /// default branch.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            if (!Enum.TryParse(property, out validationProperty))
            {
                return string.Empty;
            }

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
                    return SytarexDictionary.IODef_AO_Channel;
                case ValidationProperty.Module:
                    return SytarexDictionary.IODef_AO_ModuleId;
                default:
                    return string.Empty;
            }
        }
    }
}
