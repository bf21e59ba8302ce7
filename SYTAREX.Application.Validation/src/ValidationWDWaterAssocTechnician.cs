using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates an instance of SYTAREX.Domain.WDWaterAssocTechnician.
    /// </summary>   
    public class ValidationWDWaterAssocTechnician : ValidationBase
    {
        #region Parameters and properties

        /// <summary>
        /// Member names double as the property keys reported in errors and mapped to labels below.
        /// </summary>
        public enum ValidationProperty
        {
            UserId
        }
        #endregion

        #region Constructors
        #endregion

        #region Public methods

        /// <summary>
        /// Checks a new instance of SYTAREX.Domain.WDWaterAssocTechnician before save
        /// </summary>
        public override async Task CheckValidity()
        {
            // if model has no set, does nothing
            if (!(Model is WDWaterAssocTechnician assoc))
            {
                return;
            }

            // check values
            if(assoc.UserId == 0) { 
                SetErrorValidation(nameof(ValidationProperty.UserId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }

            // The duplicate check runs only when this validator belongs to a list; standalone,
            // only the empty check applies.
            if (ValidationList != null)
            {
                // IsUnique compares this model's UserId with the other rows of the list, so the
                // same technician cannot appear twice.
                if (!await ValidationList.IsUnique(Model, nameof(assoc.UserId)))
                {
                    SetErrorValidation(nameof(ValidationProperty.UserId), SytarexDictionary.Messages_ErrorDuplicateValue);
                }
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
            // Unknown names give an empty label rather than an exception.
            if (!Enum.TryParse(property, out ValidationProperty validationProperty))
            {
                return string.Empty;
            }

            switch (validationProperty)
            {
                case ValidationProperty.UserId:
                    return SytarexDictionary.WDWaterAssocTechnicianDef_UserId;
                default:
                    break;
            }
            return string.Empty;
        }

        #endregion
    }
}
