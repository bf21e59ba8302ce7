/*
 * Checks a WDWaterAssocUser before save: a user and an association must both be chosen, the user
 * must be unique in the owning list when one is attached, and the join date may not lie more than
 * a day past the local clock. Errors are keyed by ValidationProperty names, which
 * GetSpecificPropertyName maps to display names.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates an instance of SYTAREX.Domain.WDWaterAssocUser.
    /// </summary>   
    public class ValidationWDWaterAssocUser: ValidationBase
    {
        #region Parameters and properties

        public enum ValidationProperty
        {
            UserId,
            WDWaterAssocId,
            JoinDate
        }
        #endregion

        #region Constructors
        #endregion

        #region Public methods

        /// <summary>
        /// Checks a new instance of SYTAREX.Domain.WDWaterAssocUser before save
        /// </summary>
        public override async Task CheckValidity()
        {
            // if model has no set, does nothing
            if (!(Model is WDWaterAssocUser assocUser))
            {
                // A null Model or one of another type produces no errors.
                return;
            }

            // check values
            if(assocUser.UserId == 0) { 
                SetErrorValidation(nameof(ValidationProperty.UserId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }

            // A validator used without a list skips the duplicate test; when a list is present,
            // this test runs even if UserId is zero.
            if (ValidationList != null)
            {
                if (!await ValidationList.IsUnique(Model, nameof(assocUser.UserId)))
                {
                    SetErrorValidation(nameof(ValidationProperty.UserId), SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }

            if(assocUser.WDWaterAssocId == 0) { 
                SetErrorValidation(nameof(ValidationProperty.WDWaterAssocId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }

            // DateTime.Now is local time and the margin is one day, so a join date of now plus
            // exactly one day passes, while one a minute later fails.
            if(assocUser.JoinDate > DateTime.Now.AddDays(1)) {
                SetErrorValidation(nameof(ValidationProperty.JoinDate), string.Format(SytarexDictionary.Message_ErrorFutureIsNotValid));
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
            // Unknown keys return an empty string; numeric text such as "2" resolves to JoinDate.
            if (!Enum.TryParse(property, out ValidationProperty validationProperty))
            {
                return string.Empty;
            }

            switch (validationProperty)
            {
                case ValidationProperty.UserId:
                    return SytarexDictionary.WDWaterAssocUserDef_UserId;
                 case ValidationProperty.WDWaterAssocId:
                    return SytarexDictionary.WDWaterAssocUserDef_WDWaterAssocId;
                case ValidationProperty.JoinDate:
                    return SytarexDictionary.WDWaterAssocUserDef_JoinDate;                
                 default:
                    break;
            }
            return string.Empty;
        }

        #endregion
    }
}
