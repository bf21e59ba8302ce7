/*
 * Checks a NetProtect definition. The name and access id are checked first, and an inactive
 * definition stops there. An active one has its two timing fields held to one minute through one
 * day. It must also have at least one item and a check count of 1 to 99. Each enabled positive or
 * negative flow or quantity check needs an absolute deviation that is not negative and a percent
 * from 0 to 100. Errors are filed under ValidationProperty keys, and the time bounds in messages
 * are formatted by Utilities.GetFormattedTimeDuration.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Application.Validation
{
    public class ValidationNetProtect : ValidationBase
    {
        #region Public Methods

        public async override Task CheckValidity()
        {
            var np = ValidationList as ValidationNetProtects;
            NetProtect netProtect = Model as NetProtect;

            await CheckName(netProtect.Name, true);

            await CheckAccessID(netProtect.AccessId);

            // An inactive definition gets only the name and access id checks, and every rule below
            // is skipped.
            if (!netProtect.Active)
                return;

            // The bounds read as seconds: 60, and 86400 as 24 × 3600. Both ends pass, so 59 and
            // 86401 fail. The message shows the bounds formatted as durations rather than as raw
            // numbers.
            if (netProtect.CheckEvery < 60 || netProtect.CheckEvery > 86400)
            {
                SetErrorValidation(ValidationProperty.CheckEvery.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange,
                    Utilities.GetFormattedTimeDuration(60),
                    Utilities.GetFormattedTimeDuration(86400)));
            }

            // Uses the same bounds and message as CheckEvery.
            if (netProtect.WaitForSampleTime < 60 || netProtect.WaitForSampleTime > 86400)
            {
                SetErrorValidation(ValidationProperty.WaitForSampleTime.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange,
                    Utilities.GetFormattedTimeDuration(60),
                    Utilities.GetFormattedTimeDuration(86400)));
            }

            // The negative flow deviation rules apply only while that check is enabled.
            if (netProtect.NegativeFlowCheck)
            {
                if (netProtect.NegativeFlowDeviation < 0)
                {
                    // There is only a lower bound, so the range message gets 0 and an empty string
                    // as its upper value.
                    SetErrorValidation(ValidationProperty.NegativeFlowDeviation.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, string.Empty));
                }

                // The percent runs from 0 to 100 inclusive, so 100 passes and 101 fails.
                if (netProtect.NegativeFlowDeviationPercent < 0 || netProtect.NegativeFlowDeviationPercent > 100)
                {
                    SetErrorValidation(ValidationProperty.NegativeFlowDeviationPercent.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
                }
            }

            // Negative quantity follows the same pair of rules as negative flow.
            if (netProtect.NegativeQuantityCheck)
            {
                if (netProtect.NegativeQuantityDeviation < 0)
                {
                    SetErrorValidation(ValidationProperty.NegativeQuantityDeviation.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, string.Empty));
                }

                if (netProtect.NegativeQuantityDeviationPercent < 0 || netProtect.NegativeQuantityDeviationPercent > 100)
                {
                    SetErrorValidation(ValidationProperty.NegativeQuantityDeviationPercent.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
                }
            }

            // An empty item list is reported under the InOutletMeters key.
            if (netProtect.NetProtectItems.Count == 0)
            {
                SetErrorValidation(ValidationProperty.InOutletMeters.ToString(),
                        SytarexDictionary.Messages_NoItemInList);
            }

            // The range is 1 to 99 inclusive, so 0 and 100 both fail.
            if (netProtect.NumberOfChecks < 1 || netProtect.NumberOfChecks > 99)
            {
                SetErrorValidation(ValidationProperty.NumberOfChecks.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, 1, 99));
            }

            // The positive flow rules repeat the negative ones and apply only while this check is
            // enabled.
            if (netProtect.PositiveFlowCheck)
            {
                //PositiveFlowDeviation
                if (netProtect.PositiveFlowDeviation < 0)
                {
                    SetErrorValidation(ValidationProperty.PositiveFlowDeviation.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, string.Empty));
                }

                //PositiveFlowDeviationPercent   
                if (netProtect.PositiveFlowDeviationPercent < 0 || netProtect.PositiveFlowDeviationPercent > 100)
                {
                    SetErrorValidation(ValidationProperty.PositiveFlowDeviationPercent.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
                }
            }
            // Positive quantity follows the same pattern, gated by its own flag.
            if (netProtect.PositiveQuantityCheck)
            {
                //PositiveQuantityDeviation
                if (netProtect.PositiveQuantityDeviation < 0)
                {
                    SetErrorValidation(ValidationProperty.PositiveQuantityDeviation.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, string.Empty));
                }

                //PositiveQuantityDeviationPercent
                if (netProtect.PositiveQuantityDeviationPercent < 0 || netProtect.PositiveQuantityDeviationPercent > 100)
                {
                    SetErrorValidation(ValidationProperty.PositiveQuantityDeviationPercent.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
                }
            }
        }

        #endregion

        /// <summary>
        /// The member names, turned into strings with ToString, are the keys that errors are filed
        /// under.
        /// </summary>
        public enum ValidationProperty
        {
            CheckEvery,
            NumberOfChecks,
            PositiveQuantityDeviation,
            PositiveQuantityDeviationPercent,
            PositiveFlowDeviation,
            PositiveFlowDeviationPercent,
            NegativeQuantityDeviation,
            NegativeQuantityDeviationPercent,
            NegativeFlowDeviation,
            NegativeFlowDeviationPercent,
            InOutletMeters,
            NetProtectUsersList,
            WaitForSampleTime
        }

    }
}
