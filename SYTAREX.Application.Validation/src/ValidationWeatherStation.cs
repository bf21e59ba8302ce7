/*
 * Validates a weather station after the shared name and access-id checks. It requires driver
 * details whenever a driver is chosen and checks the two ET-max deviation ranges.
 * GetSpecificPropertyName turns the DriverParameters key into its display label.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWeatherStation : ValidationBase
    {
        #region Enums

        public enum ValidationProperty
        {
            DriverParameters, ETMax
        }

        #endregion Enums

        #region Public Methods

        public async override Task CheckValidity()
        {
            WeatherStation ws = Model as WeatherStation;
            // A model that isn't a WeatherStation is skipped and gets no errors.
            if (null == ws) return;

            await CheckName(ws.Name, true);
            await CheckAccessID(ws.AccessId);

            // Any non-empty driver Guid needs non-empty DriverDetails. The error is keyed by the
            // enum name "DriverParameters", the same string that GetSpecificPropertyName parses to
            // find the label.
            if (ws.Driver != Guid.Empty && string.IsNullOrEmpty(ws.DriverDetails))
            {
                SetErrorValidation(ValidationProperty.DriverParameters.ToString(), string.Format(IccDictionary.Messages_ErrorEmptyValue));
            }

            // The down deviation is allowed from 0 to 100, and the up deviation below from 0 to
            // 999.9, both inclusive.
            if (ws.ETMaxDownDev < 0 || ws.ETMaxDownDev > 100)
            {
                SetErrorValidation("ETMaxDownDev", string.Format(IccDictionary.Messages_ErrorRange, 0, 100));
            }

            if (ws.ETMaxUpDev < 0 || ws.ETMaxUpDev > 999.9)
            {
                SetErrorValidation("ETMaxUpDev", string.Format(IccDictionary.Messages_ErrorRange, 0, 999.9));
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A name that doesn't parse returns empty. Only DriverParameters gets a label; ETMax
        /// parses but returns empty.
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
                case ValidationProperty.DriverParameters:
                    return SytarexDictionary.WeatherStationDef_DriverParameters;

                default:
                    break;
            }
            return string.Empty;
        }

        #endregion Protected Methods
    }
}
