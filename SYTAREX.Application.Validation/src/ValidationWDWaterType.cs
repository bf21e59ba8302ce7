using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates an instance of SYTAREX.Domain.WDWaterType.
    /// </summary>   
    public class ValidationWDWaterType : ValidationBase
    {
        #region Parameters and properties

        /// <summary>
        /// Only UnitId needs a label here; name and access-id labels come from the base class.
        /// </summary>
        public enum ValidationProperty
        {
            UnitId
        }
        #endregion

        #region Constructors
        #endregion

        #region Public methods

        /// <summary>
        /// Checks a new instance of SYTAREX.Domain.WDWaterType before save
        /// </summary>
        public override async Task CheckValidity()
        {
            // if model has no set, does nothing
            if (!(Model is WDWaterType waterType))
            {
                return;
            }

            // check values
            await CheckName(waterType.Name);

            await CheckAccessID(waterType.AccessId);
          
            // Zero means no unit was chosen.
            if(waterType.UnitId == 0) { 
                SetErrorValidation(nameof(ValidationProperty.UnitId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }

        }
        #endregion

        #region Private methods
        /// <summary>
        /// Gets specific validator property name
        /// </summary>
        /// <param name="property">enum of validated property in string format</param>
        /// <returns>A string with the property name</returns>
        protected override string GetSpecificPropertyName(string property)
        {
            // Unknown names map to an empty label.
            if (!Enum.TryParse(property, out ValidationProperty validationProperty))
            {
                return string.Empty;
            }

            switch (validationProperty)
            {
                case ValidationProperty.UnitId:
                    return SytarexDictionary.WDWaterTypeDef_UnitId;
                default:
                    break;
            }
            return string.Empty;
        }

        #endregion
    }
}
