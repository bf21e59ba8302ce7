using System.Threading.Tasks;
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Checks the upper bounds of parameter profile timings and limits, plus the profile name.
    /// </summary>
    public class ValidationFieldUnitParam : ValidationBase
    {
        public enum ValidationProperty
        {
            UncontrolWaterStabilityTime, 
            UncontrolFertStabilityTime, 
            StillUncontrolledTime, 
            FlowCheckWait,
            ShortPowerFail,
            LoggerAlmostFull,
            MaxOutputsAtOnce,
        }

        public override async Task CheckValidity()
        {
            FUParametersProfile param = Model as FUParametersProfile;

            await CheckName(param.Name, true);


            // Only the upper limit is checked for the time fields; negative values pass.
            if (param.UncontrolWaterStabilityTime > 15300)
            {
                SetErrorValidation(ValidationProperty.UncontrolWaterStabilityTime.ToString(), FormattedTimeRangeError(15300));
            }

            if (param.UncontrolFertStabilityTime > 15300)
            {
                SetErrorValidation(ValidationProperty.UncontrolFertStabilityTime.ToString(), FormattedTimeRangeError(15300));
            }

            if (param.StillUncontrolledTime > 15300)
            {
                SetErrorValidation(ValidationProperty.StillUncontrolledTime.ToString(), FormattedTimeRangeError(15300));
            }

            if (param.FlowCheckWait > 255)
            {
                SetErrorValidation(ValidationProperty.FlowCheckWait.ToString(), FormattedTimeRangeError(255));
            }

            // 24 hours in millisecs
            if (param.ShortPowerFail > 86400000)
            {
                SetErrorValidation(ValidationProperty.ShortPowerFail.ToString(), FormattedTimeRangeError(86400000));
            }

            // LoggerAlmostFull is a value from 0 to 100, bounds included.
            if(param.LoggerAlmostFull > 100 || param.LoggerAlmostFull < 0)
            {
                SetErrorValidation(ValidationProperty.LoggerAlmostFull.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, 0, 100));
            }

            if (param.MaxOutputsAtOnce > 500 || param.MaxOutputsAtOnce < 0)
            {
                SetErrorValidation(ValidationProperty.MaxOutputsAtOnce.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, 0, 500));
            }
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            if (!System.Enum.TryParse(property, out validationProperty)) return string.Empty;

            switch (validationProperty)
            {
                case ValidationProperty.UncontrolWaterStabilityTime:
                    return Resources.IccDictionary.ParametersProfileDef_UncontrolWaterStabilityTime;
                case ValidationProperty.UncontrolFertStabilityTime:
                    return Resources.IccDictionary.ParametersProfileDef_UncontrolFertStabilityTime;
                case ValidationProperty.StillUncontrolledTime:
                    return Resources.IccDictionary.ParametersProfileDef_StillUncontrolledTime;
                case ValidationProperty.ShortPowerFail:
                    return Resources.IccDictionary.ParametersProfileDef_ShortPowerFail;
                case ValidationProperty.MaxOutputsAtOnce:
                    return Resources.IccDictionary.ParametersProfileDef_MaxOutputsAtOnce;
                case ValidationProperty.LoggerAlmostFull:
                    return Resources.IccDictionary.ParametersProfileDef_LoggerAlmostFull;
                case ValidationProperty.FlowCheckWait:
                    return Resources.IccDictionary.ParametersProfileDef_FlowCheckWait;
                default:
                    return string.Empty;
            }
        }
    }
}
