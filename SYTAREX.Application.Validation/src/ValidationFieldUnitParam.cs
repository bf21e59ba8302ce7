/*
 * Validates one field unit parameter profile. CheckValidity requires Model to be a
 * FUParametersProfile; otherwise param is null and reading Name throws. It checks the name, then
 * tests each timing against its maximum in FUParametersConstants and two counts against closed
 * ranges. Each failure is recorded through SetErrorValidation, keyed by a ValidationProperty
 * member name. GetSpecificPropertyName turns those keys back into localized display names.
 */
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
        /// <summary>
        /// Each member's ToString is the error key, and GetSpecificPropertyName parses the key
        /// back, so renaming a member changes both the key and its display lookup.
        /// </summary>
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

        /// <summary>
        /// No check returns early, so one call can record several errors, one for each failing
        /// property.
        /// </summary>
        public override async Task CheckValidity()
        {
            FUParametersProfile param = Model as FUParametersProfile;

            await CheckName(param.Name, true);


            // Only the upper limit is checked for the time fields; negative values pass.
            if (param.UncontrolWaterStabilityTime > FUParametersConstants.WaterMaxStabilityTime)
            {
                // Each check uses a strict greater-than, so a value equal to the maximum passes.
                SetErrorValidation(ValidationProperty.UncontrolWaterStabilityTime.ToString(), FormattedTimeRangeError(FUParametersConstants.WaterMaxStabilityTime));
            }

            if (param.UncontrolFertStabilityTime > FUParametersConstants.FertMaxStabilityTime)
            {
                SetErrorValidation(ValidationProperty.UncontrolFertStabilityTime.ToString(), FormattedTimeRangeError(FUParametersConstants.FertMaxStabilityTime));
            }

            if (param.StillUncontrolledTime > FUParametersConstants.StillUnconstrolledMaxTime)
            {
                SetErrorValidation(ValidationProperty.StillUncontrolledTime.ToString(), FormattedTimeRangeError(FUParametersConstants.StillUnconstrolledMaxTime));
            }

            if (param.FlowCheckWait > FUParametersConstants.FlowCheckWaitMaxTime)
            {
                SetErrorValidation(ValidationProperty.FlowCheckWait.ToString(), FormattedTimeRangeError(FUParametersConstants.FlowCheckWaitMaxTime));
            }

            // 24 hours in millisecs
            if (param.ShortPowerFail > FUParametersConstants.ShortPowerFileMaxTime)
            {
                SetErrorValidation(ValidationProperty.ShortPowerFail.ToString(), FormattedTimeRangeError(FUParametersConstants.ShortPowerFileMaxTime));
            }

            // LoggerAlmostFull is a value from 0 to 100, bounds included.
            if(param.LoggerAlmostFull > 100 || param.LoggerAlmostFull < 0)
            {
                SetErrorValidation(ValidationProperty.LoggerAlmostFull.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, 0, 100));
            }

            // The range is 0 to MaxOutputsAtOnceMaxValue, inclusive at both ends, and the error
            // message shows those same two bounds.
            if (param.MaxOutputsAtOnce > FUParametersConstants.MaxOutputsAtOnceMaxValue || param.MaxOutputsAtOnce < 0)
            {
                SetErrorValidation(ValidationProperty.MaxOutputsAtOnce.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, 0, FUParametersConstants.MaxOutputsAtOnceMaxValue));
            }
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            // Enum.TryParse also accepts numeric strings. For example, "3" parses to
            // FlowCheckWait, and "99" parses to an undefined value that falls to the default and
            // gives an empty string.
            if (!System.Enum.TryParse(property, out validationProperty)) return string.Empty;

            switch (validationProperty)
            {
                // The cases are not in enum order, but each of the seven members has its own
                // display name.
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
