/*
 * Validator for WDRequest that files no errors. Its property name lookup returns an empty string
 * for every input, because the enum has no members.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDRequest : ValidationBase
    {
        public async override Task CheckValidity()
        {
            WDRequest request = Model as WDRequest;
        }

        public enum ValidationProperty
        { 
        }
        /// <summary>
        /// A numeric string can still parse into the empty enum, but the switch has only a default,
        /// so the result is empty either way.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationWDRequest.ValidationProperty vp;
            if (!Enum.TryParse(property, out vp))
                return string.Empty;

            switch (vp)
            {
                default:
                    return string.Empty;
            }
        }
    }
}
