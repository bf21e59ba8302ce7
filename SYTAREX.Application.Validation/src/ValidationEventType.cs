/*
 * Validates one EventType model. Name must be non-empty and at most 200 characters. When a
 * ValidationList is attached, Name and SytarexId must each be unique in that list. Errors go under
 * the keys "Name" and "SytarexId", and only the latter maps to a label in GetSpecificPropertyName.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;
using System;

namespace SYTAREX.Application.Validation
{
    public class ValidationEventType : ValidationBase
    {
        public enum ValidationProperty 
        {
             SytarexId,
        }

        public override async Task CheckValidity()
        {
            // The cast gives null for any other model type, and the Name read below would then
            // throw. A 200-character name passes; 201 characters gets the string-length error.
            EventType eventType = Model as EventType;

            // Name
            if (string.IsNullOrEmpty(eventType.Name))
                SetErrorValidation("Name", SytarexDictionary.Messages_ErrorEmptyValue);
            else
                if (eventType.Name.Length > 200)   // Local Controller Text Property Length = 200
                    SetErrorValidation("Name", SytarexDictionary.Messages_ErrorStringLength);

            // Check Unique Validation
            if (ValidationList != null)
            {
                // The uniqueness checks run regardless of any empty or length error recorded
                // above.
                if (!(await ValidationList.IsUnique(Model, "Name")))
                    SetErrorValidation("Name", SytarexDictionary.Messages_ErrorDuplicateValue);
                // This key must match the SytarexId key registered in
                // ValidationEventTypes.GetListValidations, which is filled from IccId.
                if (!(await ValidationList.IsUnique(Model, ValidationProperty.SytarexId.ToString())))
                    SetErrorValidation(ValidationProperty.SytarexId.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);
            }

        }

        public override void SetPropertiesToMonitor()
        {
        }

        /// <summary>
        /// Only SytarexId has a label. Any other key, including Name, returns an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty propertyEnum;
            // Name and any other key outside ValidationProperty fail TryParse and return an empty
            // label.
            if (!Enum.TryParse(property, out propertyEnum))
                return string.Empty;

            switch (propertyEnum)
            {
                case ValidationProperty.SytarexId:
                    return SytarexDictionary.EventTypeDef_SytarexId;
                default:
                    return string.Empty;
            }
        }
    }
}
