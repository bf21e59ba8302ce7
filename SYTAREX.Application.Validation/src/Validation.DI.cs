/*
 * Validates one digital-input model. CheckValidity reads the owning ValidationDIs list for its
 * flag and its list-wide uniqueness data. It checks the name and access id, the two stability
 * times and the physical connection and channel, the report table and the map position.
 * CheckChannelValidation holds the channel rules for each connection type. Errors are recorded
 * under ValidationProperty names, or a plain "ReportTable" string, and GetSpecificPropertyName
 * turns those keys back into display labels.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application.Validation
{
    public class ValidationDI : ValidationBase
    {
        /// <summary>
        /// Does nothing unless ValidationList is a ValidationDIs. Each failed check only records an
        /// error and the later checks still run, so one call can report several problems.
        /// </summary>
        public override async Task CheckValidity()
        {
            var entity = this.ValidationList as ValidationDIs;
            if (entity != null)
            {
                var ignorePhysicalConnection = entity.IgnoreCheckPhysicalConnection;

                var di = this.Model as DI;

                await this.CheckName(di.Name, true);
                await this.CheckAccessID(di.AccessId);

                // Both stability times must fit in 0–65535. The same bounds are formatted as
                // durations for the message.
                if (di.StabilityTimeOn > 65535 || di.StabilityTimeOn < 0)
                {
                    this.SetErrorValidation(ValidationProperty.StabilityTimeOn.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange,
                            Utilities.GetFormattedTimeDuration(0),
                            Utilities.GetFormattedTimeDuration(65535)));
                }

                // StabilityTimeOff is nullable and is only range-checked when it holds a value, so
                // null passes.
                if (di.StabilityTimeOff != null && (di.StabilityTimeOff > 65535 || di.StabilityTimeOff < 0))
                {
                    this.SetErrorValidation(ValidationProperty.StabilityTimeOff.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange,
                            Utilities.GetFormattedTimeDuration(0),
                            Utilities.GetFormattedTimeDuration(65535)));
                }

                // When the owning list sets IgnoreCheckPhysicalConnection, both the connection
                // checks and the report-table check are skipped.
                if (ignorePhysicalConnection == false && di.PhysicalConnectionType != null)
                {
                    var physicalConnection = (IOPhysicalConnectionType)di.PhysicalConnectionType;

                    switch (physicalConnection)
                    {
                        case IOPhysicalConnectionType.Virtual:
                            break;

                        case IOPhysicalConnectionType.DigitalLocalHART:
                            break;

                        // Any connection type other than Virtual and DigitalLocalHART needs a
                        // non-zero IOModuleId. DigitalLocalHART skips this test here, but
                        // CheckChannelValidation still needs GetModule to find its module whenever
                        // IOValidations is set.
                        default:
                            if (di.IOModuleId == default(int))
                            {
                                this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(),
                                    SytarexDictionary.IODef_ModuleNotValid);
                            }
                            break;
                    }

                    if (physicalConnection != IOPhysicalConnectionType.Virtual)
                        await this.CheckChannelValidation(di);
                }

                // A ReportTable of zero or less counts as unassigned and is not checked for
                // duplicates. The error key is a plain string rather than an enum member, so
                // GetSpecificPropertyName gives it an empty label.
                if (ignorePhysicalConnection == false && di.ReportTable > 0 && await entity.IsUnique(this.Model, "ReportTable") == false)
                    this.SetErrorValidation("ReportTable", SytarexDictionary.Messages_ErrorDuplicateValue);

                this.ValidateGISData(di.Latitude, di.Longitude, di.Zoom);
            }
        }

        /// <summary>
        /// Checks that the composite module/channel key is unique, then checks that the channel
        /// index is in range for the connection type. If IOValidations is null, only the uniqueness
        /// test runs.
        /// </summary>
        private async Task CheckChannelValidation(DI entity)
        {
            var entities = this.ValidationList as ValidationDIs;
            if (entities != null)
            {
                if (await entities.IsUnique(this.Model, "IOModuleChannel") == false)
                    this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);

                var physicalConnection = (IOPhysicalConnectionType)entity.PhysicalConnectionType.GetValueOrDefault();

                if (physicalConnection != IOPhysicalConnectionType.Virtual && entities.IOValidations != null)
                {
                    // DigitalStatus channels must be 1–126. It returns before the module lookup,
                    // so no module is required for this type.
                    if (physicalConnection == IOPhysicalConnectionType.DigitalStatus)
                    {
                        if (entity.IOModuleChannel <= 0 || entity.IOModuleChannel > 126)
                        {
                            this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ChannelOutOfRange);
                        }
                        return;
                    }

                    var module = entities.IOValidations.GetModule(entity.IOModuleId, physicalConnection);

                    if (module == null)
                    {
                        this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                        return;
                    }

                    // DigitalLocalHART channels are 0–499 and need no module-type data. The module
                    // itself must still exist, because the null check above runs first.
                    if (physicalConnection == IOPhysicalConnectionType.DigitalLocalHART)
                    {
                        if (entity.IOModuleChannel < 0 || entity.IOModuleChannel >= 500)
                        {
                            this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ChannelOutOfRange);
                        }
                        return;
                    }

                    var moduleType = Container.GetExportedValue<ICacheData>().GetModuleType(module.ModuleTypeId);
                    if (moduleType == null)
                    {
                        this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), SytarexDictionary.IODef_ModuleNotValid);
                        return;
                    }

                    // The valid range starts one past the module type's DI base and spans its DI
                    // count. For example, DI = 16 with Base_DI null gives 1–16, and Base_DI = 16
                    // gives 17–32.
                    var minChannel = 1;
                    var maxChannel = moduleType.DI;
                    var baseChannel = moduleType.Base_DI.GetValueOrDefault();
                    minChannel += baseChannel;
                    maxChannel += baseChannel;

                    if (entity.IOModuleChannel < minChannel || entity.IOModuleChannel > maxChannel)
                    {
                        this.SetErrorValidation(ValidationProperty.PhysicalConnection.ToString(), string.Format(SytarexDictionary.IODef_ChannelOutOfRangeWithInfo, minChannel, maxChannel));
                    }
                }
            }
        }

        public override void SetPropertiesToMonitor()
        {
            this.RegisterPropertiesToMonitor("IOChannelDI");
        }

        /// <summary>
        /// Maps an error key back to a localized label. Any key that does not parse as a
        /// ValidationProperty, such as "ReportTable", returns an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validation;

            if (Enum.TryParse(property, out validation) == false)
                return string.Empty;

            switch (validation)
            {
                case ValidationProperty.PhysicalConnection:
                    return SytarexDictionary.TabPhysicalConnection;

                case ValidationProperty.StabilityTimeOn:
                    return SytarexDictionary.StabilityTimeOn;

                case ValidationProperty.StabilityTimeOff:
                    return SytarexDictionary.StabilityTimeOff;

                case ValidationProperty.ChannelIndex:
                    return SytarexDictionary.IODef_DI_Channel;

                case ValidationProperty.Module:
                    return SytarexDictionary.IODef_DI_ModuleId;

                default:
                    return string.Empty;
            }
        }

        #region ENUMS

        /// <summary>
        /// Member names are used as error keys through ToString and are parsed back in
        /// GetSpecificPropertyName, so renaming a member changes both.
        /// </summary>
        public enum ValidationProperty
        {
            PhysicalConnection,
            StabilityTimeOn,
            StabilityTimeOff,
            Module,
            ChannelIndex,
        }

        #endregion ENUMS
    }
}
