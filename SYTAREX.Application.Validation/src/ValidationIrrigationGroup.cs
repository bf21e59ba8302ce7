/*
 * Validates one irrigation group and records an error per property through SetErrorValidation. It
 * awaits the base access-id check and, for non-blank names, the name check, then range-checks
 * cycles, the cycle interval, irrigation days and start time. It also requires an element wherever
 * a start, wait or stop condition type is chosen. Checks are independent, so one call can set
 * several errors.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;

namespace SYTAREX.Application.Validation
{
    public class ValidationIrrigationGroup : ValidationBase
    {
        public enum ValidationProperty
        {
            NumberOfCycles,

            IntervalBetweenCycles,

            IrrigationDays,

            StartCondition,

            WaitCondition,

            StopCondition,

            StartTime
        }

        public override async Task CheckValidity()
        {
            IrrigationGroup ig = (IrrigationGroup)Model;

            await CheckAccessID(ig.AccessId);

            if (!string.IsNullOrWhiteSpace(ig.Name))
            {
                await CheckName(ig.Name, true);
            }

            // Cycle count must be 1 to 99, e.g. 0 and 100 both fail.
            if (ig.NumberOfCycles <= 0 || ig.NumberOfCycles > 99)
            {
                SetErrorValidation(ValidationProperty.NumberOfCycles.ToString(),
                    String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, 1, 99));
            }

            // Accepts 0 to 99 inclusive; the key is a plain string, not a ValidationProperty
            // member, so it gets no display name.
            if (ig.RemainingCycles < 0 || ig.RemainingCycles > 99)
            {
                SetErrorValidation("Group_RemainingCycles",
                    String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, 1, 99));
            }

            // Only the upper bound of one day is tested here; the message shows the range from
            // zero to one day.
            if (ig.IntervalBetweenCycles > SecondsConstants.ONE_DAY)
            {
                SetErrorValidation(ValidationProperty.IntervalBetweenCycles.ToString(),
                    String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, Common.Utilities.GetFormattedTimeDuration(0), Common.Utilities.GetFormattedTimeDuration(SecondsConstants.ONE_DAY)));
            }

            // The irrigation-days range of 0 to 60 applies only when DayInterval is 1; other
            // values skip this check.
            if (ig.DayInterval == 1)
            {
                if (ig.IrrigationDays > 60 || ig.IrrigationDays < 0)
                {
                    SetErrorValidation(ValidationProperty.IrrigationDays.ToString(),
                          String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, 0, 60));
                }
            }

            // A positive element type means a condition kind was chosen, and an element of zero or
            // less means no element was picked for it. The same rule applies to the wait and stop
            // conditions below.
            if (ig.StartCondElementType > 0 && ig.StartCondElement <= 0)
            {
                SetErrorValidation(ValidationProperty.StartCondition.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            if (ig.WaitCondElementType > 0 && ig.WaitCondElement <= 0)
            {
                SetErrorValidation(ValidationProperty.WaitCondition.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            if (ig.StopCondElementType > 0 && ig.StopCondElement <= 0)
            {
                SetErrorValidation(ValidationProperty.StopCondition.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }

            // Values under one minute fail; the message shows the range from one minute to one
            // minute short of a day.
            if (ig.StartTime < SecondsConstants.ONE_MINUTE)
            {
                SetErrorValidation(ValidationProperty.StartTime.ToString(),
                    string.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, Common.Utilities.GetFormattedTimeDuration(SecondsConstants.ONE_MINUTE), Common.Utilities.GetFormattedTimeDuration(SecondsConstants.ONE_DAY - SecondsConstants.ONE_MINUTE)));
            }
        }

        /// <summary>
        /// Maps every ValidationProperty member to a display name; unparsable keys such as
        /// "Group_RemainingCycles" get an empty string.
        /// </summary>
        protected override String GetSpecificPropertyName(String property)
        {
            ValidationProperty prop;
            if (!(Enum.TryParse(property, out prop)))
            {
                return String.Empty;
            }

            switch (prop)
            {
                case ValidationProperty.IntervalBetweenCycles:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_IntervalBetweenCycles;
                case ValidationProperty.IrrigationDays:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_IrrigationDays;
                case ValidationProperty.NumberOfCycles:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_NumberOfCycles;
                case ValidationProperty.StartCondition:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_StartCond;
                case ValidationProperty.StartTime:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_StartTime;
                case ValidationProperty.StopCondition:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_StopCond;
                case ValidationProperty.WaitCondition:
                    return SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Group_WaitCond;
                default:
                    return String.Empty;
            }
        }
    }
}
