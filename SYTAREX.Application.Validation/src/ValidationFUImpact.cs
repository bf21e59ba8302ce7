/*
 * Validates a single Impact by checking its name, keeping Address inside the SystemConstants
 * impact range, requiring a positive Router when the owning field unit's OwnerId is 3, and asking
 * the owning ValidationFUImpacts list whether the address is already taken. Both the field unit
 * lookup and the uniqueness check go through ValidationList. When ValidationList is null,
 * fieldUnitType stays 0, so only the name and the address range are checked.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using System.Linq;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUImpact : ValidationBase
    {
        /// <summary>
        /// Member names are the error keys: ToString() feeds SetErrorValidation, and
        /// GetSpecificPropertyName parses them back, so renaming a member changes the key.
        /// </summary>
        public enum ValidationProperty
        {
            Address,
            IOModuleTypeId,
            Router
        }

        public override async Task CheckValidity()
        {
            Impact impact = Model as Impact;
            // Stays 0 unless the list's FieldUnitsDic holds the impact's FieldUnitId, and a 0
            // skips the Router rule below.
            int fieldUnitType = 0;
            if (ValidationList != null && ((ValidationFUImpacts)ValidationList).FieldUnitsDic != null && ((ValidationFUImpacts)ValidationList).FieldUnitsDic.Keys.Contains(impact.FieldUnitId))
            {
                fieldUnitType = ((ValidationFUImpacts)ValidationList).FieldUnitsDic[impact.FieldUnitId].OwnerId;
            }

            await CheckName(impact.Name, true);

            if (impact.Address < SystemConstants.ImpactMinAddr || impact.Address > SystemConstants.ImpactMaxAddr)
            {
                SetErrorValidation(ValidationProperty.Address.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, SystemConstants.ImpactMinAddr, SystemConstants.ImpactMaxAddr));
            }

            if (fieldUnitType == 3)
            {
                if (impact.Router <= 0)
                {
                    SetErrorValidation(ValidationProperty.Router.ToString(), Resources.IccDictionary.Messages_RouterRequired);
                }
            }

            // validate the given address isn't already in use
            if (ValidationList != null)
            {
                // The list compares against the rows that
                // ValidationFUImpacts.SetListValidationData loaded, keyed by row id.
                if (!await ValidationList.IsUnique(impact, "Address"))
                {
                    SetErrorValidation(ValidationProperty.Address.ToString(), Resources.IccDictionary.Messages_ErrorDuplicateValue);
                }
            }
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            // Any string that is not a member name gets an empty label.
            if (!System.Enum.TryParse(property, out validationProperty)) return string.Empty;

            switch (validationProperty)
            {
                case ValidationProperty.Address:
                    return Resources.IccDictionary.ImpactDef_Address;
                case ValidationProperty.IOModuleTypeId:
                    return Resources.IccDictionary.VelvetroDef_ModuleType;
                case ValidationProperty.Router:
                    return Resources.IccDictionary.ImpactDef_RouterId;
                default:
                    return string.Empty;
            }
        }
    }
}
