/*
 * Validates one SrcDec adapter. The shared name check always runs, and address uniqueness is
 * checked only for IP-linked adapters when a validation list is attached. GIS data is validated
 * last, and GetSpecificPropertyName labels the Address property.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;
namespace SYTAREX.Application.Validation
{
    public class ValidationSrcDecAdapter : ValidationBase
    {
        #region Enum
        public enum ValidationProperty
        {
            Address
        }
        #endregion Enum
        #region ValidationBase
        public override async Task CheckValidity()
        {
            var adapter = Model as SrcDecAdapter;
            await CheckName(adapter.Name);
            // Adapters with any other link type skip the duplicate-address check, so two such
            // adapters may share an address without an error.
            if (this.ValidationList != null
                && adapter.LinkType == (int)SrcDecAdapterBL.LinkType.IP)
            {
                if (!await ValidationList.IsUnique(this.Model, "Address"))
                {
                    SetErrorValidation(ValidationProperty.Address.ToString(), IccDictionary.Messages_ErrorDuplicateValue);
                }
            }
            ValidateGISData(adapter.Latitude, adapter.Longitude, adapter.Zoom);
        }
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty item;
            // Names outside the enum, such as Name, give an empty string.
            if (!System.Enum.TryParse<ValidationProperty>(property, out item))
            {
                return string.Empty;
            }
            switch (item)
            {
                case ValidationProperty.Address:
                    {
                        return IccDictionary.PiuDef_Address;
                    }
                default:
                    return string.Empty;
            }
        }
        #endregion ValidationBase
    }
}
