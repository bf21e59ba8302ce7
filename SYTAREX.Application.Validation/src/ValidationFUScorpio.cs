/*
 * Validates a single Scorpio: name, address range, a chosen module type, a Router when the owning
 * field unit's OwnerId is 3, address uniqueness, and GIS data through ValidateGISData. The OwnerId
 * comes from the FieldUnitsDic of the attached ValidationFUScorpios list. Energy source and
 * install date become mandatory only when three flags agree: the current user is a technician, the
 * Scorpio itself sets ForceEnterInstallationData, and the project sets it too.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUScorpio : ValidationBase
    {
        public enum ValidationProperty
        {
            Address,
            IOModuleTypeId,
            Router,
            EnergySource,
            InstallDate,
        }

        public override async Task CheckValidity()
        {
            Scorpio scorpio = Model as Scorpio;
            int fieldUnitType = 0;
            if (ValidationList != null && ((ValidationFUScorpios)ValidationList).FieldUnitsDic != null && ((ValidationFUScorpios)ValidationList).FieldUnitsDic.Keys.Contains(scorpio.FieldUnitId))
            {
                fieldUnitType = ((ValidationFUScorpios)ValidationList).FieldUnitsDic[scorpio.FieldUnitId].OwnerId;
            }

            await CheckName(scorpio.Name, true);

            if (scorpio.Address < SystemConstants.ScorpioMinAddr || scorpio.Address > SystemConstants.ScorpioMaxAddr)
            {
                SetErrorValidation(ValidationProperty.Address.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, SystemConstants.ScorpioMinAddr, SystemConstants.ScorpioMaxAddr));
            }

            // An IOModuleTypeId of 0 counts as no module chosen.
            if (scorpio.IOModuleTypeId == 0)
            {
                SetErrorValidation(ValidationProperty.IOModuleTypeId.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
            }

            if (fieldUnitType == 3)
            {
                // A null Router reads as 0 and is therefore reported as missing.
                if (scorpio.Router.GetValueOrDefault() <= 0)
                {
                    SetErrorValidation(ValidationProperty.Router.ToString(), Resources.IccDictionary.Messages_RouterRequired);
                }
            }

            // validate the given address isn't already in use
            if (ValidationList != null)
            {
                // The Address compared here comes from
                // ValidationFUScorpios.GetValidationValueFromModel, which combines it with the
                // field unit's ProgramStatus.
                if (!await ValidationList.IsUnique(scorpio, "Address"))
                {
                    SetErrorValidation(ValidationProperty.Address.ToString(), Resources.IccDictionary.Messages_ErrorDuplicateValue);
                }
            }

            ValidateGISData(scorpio.Latitude, scorpio.Longitude, scorpio.Zoom);
            
            // The && chain short-circuits left to right, so the project is fetched only for
            // technicians whose Scorpio sets ForceEnterInstallationData.
            if (isTechnician && scorpio.ForceEnterInstallationData && forceFillInstallationDate)
            {
                if (scorpio.EnergySource <= 0)
                {
                    SetErrorValidation(ValidationProperty.EnergySource.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
                }

                // A missing date, or one whose year is before 1990 (for example 1985), is treated
                // as not entered.
                if (!scorpio.InstallDate.HasValue || scorpio.InstallDate.Value.Year < 1990)
                {
                    SetErrorValidation(ValidationProperty.InstallDate.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
                }
            }
        }

        private bool forceFillInstallationDate
        {
            get
            {
                // Fetched on every access; a null project turns the requirement off.
                Project programPreferences = ProjectBL.GetProject();
                if (programPreferences == null) return false;
                return programPreferences.ForceEnterInstallationData;
            }
        }

        private bool isTechnician
        {
            get
            {
                // Without a current user the result is false.
                if (UserBL.CurrUser != null && UserBL.CurrUser.Technician)
                {
                    return true;
                }
                return false;
            }
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            if (!System.Enum.TryParse(property, out validationProperty)) return string.Empty;

            switch (validationProperty)
            {
                case ValidationProperty.Address:
                    return Resources.IccDictionary.VelvetroDef_Address;
                case ValidationProperty.IOModuleTypeId:
                    return Resources.IccDictionary.VelvetroDef_ModuleType;
                case ValidationProperty.Router:
                    return Resources.IccDictionary.VelvetroDef_RouterId;
                // EnergySource, InstallDate and unknown names land here and get an empty label.
                default:
                    return string.Empty;
            }
        }
    }
}
