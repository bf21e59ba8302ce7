/*
 * Validates one "then" action of a condition. An EntityId of 0 is an error only for the
 * element-acting Types in the switch, and a Type of 0 is always an error. GetSpecificPropertyName
 * maps the ValidationProperty names used as error keys to display labels.
 */
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
   public class ValidationConditionThen:ValidationBase
    {
        public enum ValidationProperty
        {
            EntityId,
            Type
        };

        public override async Task CheckValidity()
        {
            var conditionThen = Model as Domain.ConditionThen;

            // EntityId cannot be empty if the type acts on an element.
            if (conditionThen.EntityId == 0)
            {
                // Only the action types that act on an element need a target entity, so an
                // EntityId of 0 is accepted for sending a message and clearing alarms.
                switch (conditionThen.Type)
                {
                    // Example: a MainLineStatus action with EntityId 0 gets an EntityId error; a
                    // Type not listed here falls through with no error.
                    case (byte)Domain.ConditionThen.Types.DigitalOutputStatus:
                    case (byte)Domain.ConditionThen.Types.AnalogOutputValue:
                    case (byte)Domain.ConditionThen.Types.ExternalFlagStatus:
                    case (byte)Domain.ConditionThen.Types.MainLineStatus:
                    case (byte)Domain.ConditionThen.Types.OperationalDomainStatus:
                    case (byte)Domain.ConditionThen.Types.CropTypeStatus:
                        SetErrorValidation(ValidationProperty.EntityId.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                        break;
                }
            }
            // Type cannot be empty.
            if (conditionThen.Type == 0)
            {
                // This check is separate from the EntityId rule, so an error set above does not
                // stop it.
                SetErrorValidation(ValidationProperty.Type.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }
        }

        public override void SetPropertiesToMonitor()
        {
            return;
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty enProperty;
            string propertyName;

            // Unknown names give an empty label rather than an exception.
            if (!Enum.TryParse(property, out enProperty))
            {
                return string.Empty;
            }

            switch (enProperty)
            {
                case ValidationProperty.EntityId:
                    propertyName = Resources.SytarexDictionary.ConditionProgramDef_EntityId;
                    break;
                case ValidationProperty.Type:
                    // The Type label reuses the same resource text as the "if" validator's Type.
                    propertyName = Resources.SytarexDictionary.ConditionProgramDef_IfType;
                    break;
                default:
                    propertyName = string.Empty;
                    break;
            }

            return propertyName;
        }
    }
}
