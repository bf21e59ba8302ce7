/*
 * Checks an operational domain. It checks the name and access id, then the factor bounds and the
 * factor, and finally that a weather station is chosen when weather impact is on. FactorMin must
 * be below FactorMax, both must lie within 0 to 9999, and Factor must lie between them. Failures
 * are filed under ValidationProperty keys.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationOperationalDomain : ValidationBase
    {
        #region Public Methods

        public async override Task CheckValidity()
        {
            OperationalDomain operationalDomain = (OperationalDomain)Model;

            await CheckName(operationalDomain.Name, true);

            await CheckAccessID(operationalDomain.AccessId);

            //validation for factors
            OperationalDomain od = this.Model as OperationalDomain;

            if (od == null)
                return;

            //check that fomain factors are well configured
            if (od.FactorMin >= od.FactorMax)
            {
                // Equal bounds fail, for example 5 and 5. Both values are passed to the message as
                // format arguments.
                SetErrorValidation(ValidationProperty.FactorRange.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorMinMaxRange, od.FactorMin, od.FactorMax));
            }

            //check factor min.
            if (od.FactorMin < 0 || od.FactorMin > 9999)
            {
                // The range is 0 to 9999 inclusive, so -1 and 10000 fail.
                SetErrorValidation(ValidationProperty.FactorMinRange.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, 0, 9999));
            }

            //check factor max.
            if (od.FactorMax < 0 || od.FactorMax > 9999)
            {
                SetErrorValidation(ValidationProperty.FactorMaxRange.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, 0, 9999));
            }

            //check that factor is in the range
            if (od.Factor < od.FactorMin || od.Factor > od.FactorMax)
            {
                // Factor may equal either bound. With bounds 1 and 3, a factor of 3 passes and 4
                // fails. This error shares the FactorRange key with the min/max test above, so
                // both can be filed together.
                SetErrorValidation(ValidationProperty.FactorRange.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, od.FactorMin.ToString(), od.FactorMax.ToString()));
            }

            //check that data is filled if impacted by WS
            if ((od.WSImpact) && (od.WSType == 0) && (od.WS == 0))
            {
                // Filed only when impact is on and both the station type and the station are zero.
                // Setting either one is enough to pass.
                SetErrorValidation(ValidationProperty.WeatherStation.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }
        }

        #endregion

        /// <summary>
        /// The explicit values start at 1.
        /// </summary>
        public enum ValidationProperty
        {
            FactorRange = 1,
            WeatherStation = 2,
            FactorMinRange = 3,
            FactorMaxRange = 4,
        }

    }
}
