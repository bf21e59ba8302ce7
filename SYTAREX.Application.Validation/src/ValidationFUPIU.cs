/*
 * Checks a PIU model in one pass of CheckValidity: the name, then the address range, then address
 * uniqueness when a list validator is attached, and last the GIS data. Each failure is recorded
 * under a string key through SetErrorValidation. GetSpecificPropertyName turns such a key back
 * into a display label by parsing it as a ValidationProperty member, so the keys and the enum
 * names must match.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;
using IccDict = SYTAREX.Resources.IccDictionary;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates a PIU: name, a 20-bit address and a unique address within the list.
    /// </summary>
    public class ValidationFUPIU : ValidationBase
    {

        #region Constructor

        public ValidationFUPIU()
        {

        }
        #endregion
        public enum ValidationProperty
        {
            Address,
        }
        public override async Task CheckValidity()
        {
            // Model must hold a PIU, because entity is used directly on the next line.
            PIU entity = Model as PIU;

            await CheckName(entity.Name, true);
            
            // Both bounds are inclusive, so an address equal to PIUMinAddr or PIUMaxAddr passes.
            if (entity.Address < SystemConstants.PIUMinAddr || entity.Address > SystemConstants.PIUMaxAddr)
            {
                SetErrorValidation(ValidationProperty.Address.ToString(), string.Format(IccDict.Messages_ErrorRange, SystemConstants.PIUMinAddr, SystemConstants.PIUMaxAddr));
            }
            // Uniqueness is checked only when the unit belongs to a validation list; on its own,
            // just the range is checked.
            if (ValidationList != null)
            {
                if (!await ValidationList.IsUnique(Model, ValidationProperty.Address.ToString()))
                {
                    SetErrorValidation(ValidationProperty.Address.ToString(), IccDict.Messages_ErrorDuplicateValue);
                }
            }

            ValidateGISData(entity.Latitude, entity.Longitude, entity.Zoom);
        }
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            // Any key that is not a ValidationProperty member name gives an empty label.
            if (!Enum.TryParse(property, out prop))
            {
                return string.Empty;
            }
            switch (prop)
            {
                case ValidationProperty.Address:
                    return (IccDict.PiuDef_Address);
                default:
                    return string.Empty;
            }
        }
    }
}
