/*
 * Validates one EventGroup model. CheckValidity flags an IccId below 1 under the SytarexId key.
 * Then, only when a ValidationList is attached, it runs the shared name check and asks the list
 * whether the value is unique. GetSpecificPropertyName turns a key back into a display label.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationEventGroup : ValidationBase
    {
        #region Properties

        public enum ValidationProperty 
        {
             SytarexId, 
        }

        #endregion

        #region Public Methods

        public async override Task CheckValidity()
        {
            EventGroup eventGroup = Model as EventGroup;

            // An IccId of 0 or any negative value counts as empty. The error is stored under the
            // key SytarexId even though the model property is IccId.
            if (eventGroup.IccId < 1)
                SetErrorValidation(ValidationProperty.SytarexId.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

            // Check Unique Validation
            if (ValidationList != null)
            {
                // Check errors that can not be highlighted in the Controls
                await CheckName(eventGroup.Name, true);

                // The SytarexId key must match the one registered in
                // ValidationEventGroups.GetListValidations, whose values come from IccId.
                if (!(await ValidationList.IsUnique(Model, ValidationProperty.SytarexId.ToString())))
                    SetErrorValidation(ValidationProperty.SytarexId.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);
            }
        }

        public override void SetPropertiesToMonitor()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Only SytarexId has a label. Other keys return an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty propertyEnum;
            // Keys that are not ValidationProperty names, such as Name, fail TryParse and get no
            // label. A numeric string like "0" parses to SytarexId.
            if (!Enum.TryParse(property, out propertyEnum))
                return string.Empty;

            switch (propertyEnum)
            {
                case ValidationProperty.SytarexId:
                    return SytarexDictionary.EventGroupDef_SytarexId;
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
