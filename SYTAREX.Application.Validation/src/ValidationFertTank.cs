/*
 * Validates a single fert tank. CheckValidity runs the shared name and access-ID checks and
 * rejects a negative minimum quantity. GetSpecificPropertyName maps the enum-named properties to
 * display labels from the resource dictionary.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
namespace SYTAREX.Application.Validation
{
    public class ValidationFertTank : ValidationBase
    {
        public enum ValidationProperty
        {
            FertPumpId,
            FertTypeId
        }
        public override async Task CheckValidity()
        {
            var model = Model as FertTank;
            await CheckName(model.Name);
            await CheckAccessID(model.AccessId);
            // Zero is allowed. Only values below zero record an error under the MinQuantity key.
            if (model.MinQuantity < 0)
            {
                SetErrorValidation("MinQuantity", IccDictionary.Messages_NegativeValueError);
            }
        }
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty item;
            // Property names that are not members of ValidationProperty, such as Name, give an
            // empty string instead of a label.
            if (!System.Enum.TryParse<ValidationProperty>(property, out item))
            {
                return string.Empty;
            }
            switch (item)
            {
                case ValidationProperty.FertPumpId:
                    return IccDictionary.FertTankDef_FertPumpId;
                case ValidationProperty.FertTypeId:
                    return IccDictionary.FertTankDef_FertTypeId;
                default:
                    return string.Empty;
            }
        }
    }
}
