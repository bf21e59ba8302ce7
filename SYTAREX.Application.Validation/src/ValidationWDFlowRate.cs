using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates an instance of SYTAREX.Domain.WDFlowRate.
    /// </summary>   
    public class ValidationWDFlowRate : ValidationBase
    {
        #region Parameters and properties

        /// <summary>
        /// Names passed to SetErrorValidation must match these member names, because
        /// GetSpecificPropertyName parses them back with Enum.TryParse to find the display label.
        /// </summary>
        public enum ValidationProperty
        {
            StartTime,
            EndTime
        }
        #endregion

        #region Constructors
        #endregion

        #region Public methods

        /// <summary>
        /// Checks a new instance of SYTAREX.Domain.WDFlowRate before save
        /// </summary>
        public override async Task CheckValidity()
        {
            // if model has no set, does nothing
            if (!(Model is WDFlowRate flowRate))
            {
                return;
            }

            // Times are seconds from midnight, so 24*3600 = 86400 is the upper bound; 86400 itself
            // is accepted, which lets a period end at midnight.
            if (flowRate.StartTime < 0 || flowRate.StartTime > 24*3600)
            {               
                SetErrorValidation("StartTime", string.Format(SytarexDictionary.Messages_ErrorRange, 0, 24*3600));
            }

            // EndTime may equal StartTime, giving a zero-length period; its lower bound follows
            // StartTime, so the message shows StartTime as the minimum, e.g. "3600 to 86400".
            if (flowRate.EndTime < flowRate.StartTime || flowRate.EndTime > 24 * 3600)
            {
                SetErrorValidation("EndTime", string.Format(SytarexDictionary.Messages_ErrorRange, flowRate.StartTime,24*3600));
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gets specific validator property name
        /// </summary>
        /// <param name="property">enum of validated property in string format</param>
        /// <returns>A string with the property name</returns>
        protected override string GetSpecificPropertyName(string property)
        {
            // A name that is not a member of ValidationProperty yields an empty label instead of
            // throwing.
            if (!System.Enum.TryParse(property, out ValidationProperty validationProperty))
            {
                return string.Empty;
            }

            switch (validationProperty)
            {
                case ValidationProperty.StartTime:
                    return SytarexDictionary.WDFlowRateDef_StartTime;
                case ValidationProperty.EndTime:
                    return SytarexDictionary.WDFlowRateDef_EndTime;
                default:
                    break;
            }
            return string.Empty;
        }

        #endregion
    }
}
