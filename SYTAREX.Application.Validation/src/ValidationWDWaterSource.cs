/*
 * Validates a water source using only the shared name and access-id checks. It maps the MainLineId
 * property to its display label and overrides SetPropertiesToMonitor with an empty body.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDWaterSource : ValidationBase
    {
        #region Override Methods

        public async override Task CheckValidity()
        {
            WDWaterSource domain = Model as WDWaterSource;
            // There is no type check here, so Model must be a WDWaterSource. Otherwise domain is
            // null and reading Name throws.
            await CheckName(domain.Name, true);
            await CheckAccessID(domain.AccessId);
        }

        #endregion Override Methods

        #region Enums

        public enum ValidationProperty
        {
            MainLineId
        }

        #endregion Enums

        #region Public Methods

        /// <summary>
        /// The empty override means the base implementation never runs for this type.
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A name that doesn't parse returns empty. The only enum member, MainLineId, maps to the
        /// WDWaterSourceDef_MainLineId resource string.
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
