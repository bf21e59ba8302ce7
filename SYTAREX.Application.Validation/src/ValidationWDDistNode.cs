/*
 * Validates a distribution node using only the shared name and access-id checks. It also maps
 * validation property names to display labels through GetSpecificPropertyName.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDDistNode : ValidationBase
    {
        #region Enums

        public enum ValidationProperty
        {
            MainLineId, DriverParameters, ETMax
        }

        #endregion Enums

        #region Public Methods

        public async override Task CheckValidity()
        {
            WDDistNode distnode = Model as WDDistNode;
            // A model that isn't a WDDistNode is skipped and gets no errors.
            if (null == distnode) return;

            await CheckName(distnode.Name, true);
            await CheckAccessID(distnode.AccessId);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A name that doesn't parse as a ValidationProperty returns empty. Only MainLineId gets a
        /// label, the WDWaterSourceDef_MainLineId resource string. DriverParameters and ETMax parse
        /// successfully but still return empty.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            if (!Enum.TryParse<ValidationProperty>(property, out validationProperty))
            {
                return string.Empty;
            }
            switch (validationProperty)
            {
                case ValidationProperty.MainLineId:
                    return SytarexDictionary.WDWaterSourceDef_MainLineId;

                default:
                    break;
            }
            return string.Empty;
        }

        #endregion Protected Methods
    }
}
