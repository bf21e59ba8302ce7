/*
 * Validates a communication profile model and maps its error keys back to display labels.
 * CheckValidity reads the model as a CommProfile and checks its name. It then tests each numeric
 * setting against a fixed inclusive range, recording an error keyed by the matching
 * ValidationProperty name. Next it scans CommRetries and raises at most one resend-delay error per
 * retry type. GetSpecificPropertyName parses those same keys back into the enum to choose a
 * localized label, so error keys and enum names must stay identical.
 */
namespace SYTAREX.Application.Validation
{
    using System;
    using System.Threading.Tasks;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using Resources = SYTAREX.Resources;

    /// <summary>
    /// Validation class of FU
    /// </summary>
    public class ValidationFUCommProfile : ValidationBase
    {
        #region Enums

        /// <summary>
        ///  Enum of property 
        /// </summary>
        public enum ValidationProperty
        {
            /// <summary>
            /// Name of Center max retries property
            /// </summary>
            CenterMaxRetries,

            /// <summary>
            /// Name of Ping rate property
            /// </summary>
            PingRate,

            /// <summary>
            /// Name of Handshake center property
            /// </summary>
            HandshakeCenter,

            /// <summary>
            /// Name of ScorpioLink wait answer property
            /// </summary>
            ScorpioLinkWaitAnswer,

            /// <summary>
            /// Name of ScorpioLink Retries property
            /// </summary>
            ScorpioLinkRetries,

            /// <summary>
            /// Name of Impact retries level property
            /// </summary>
            ImpactRetriesLevel,

            /// <summary>
            /// Name of Scorpio retries level property
            /// </summary>
            ScorpioRetriesLevel,

            /// <summary>
            /// Name of Event retries level property
            /// </summary>
            EventRetriesLevel,

            /// <summary>
            /// These four values have no model property of their own checked directly.
            /// ImpactMaxOpenTime is range-checked, and the three retry keys are used only for the
            /// aggregated errors from the CommRetries scan.
            /// </summary>
            ImpactMaxOpenTime,
            ImpactRetries,
            VelvetroRetries,
            EventRetries
        }

        #endregion Enums

        /// <summary>
        /// Validates the communication profile
        /// </summary>
        public override async Task CheckValidity()
        {
            // The as cast gives null when Model is not a CommProfile, and the next line would then
            // throw a NullReferenceException, so a CommProfile model is a precondition.
            var model = (this.Model as CommProfile);
            await this.CheckName(model.Name, true);

            // Bounds are inclusive: 0 and 50 pass, while -1 and 51 fail. No check returns early,
            // so every out-of-range setting gets its own SetErrorValidation call in a single pass.
            if (model.CenterMaxRetries > 50 || model.CenterMaxRetries < 0)
            {
                this.SetErrorValidation(ValidationProperty.CenterMaxRetries.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 0, 50));
            }

            if (model.PingRate > 65535 || model.PingRate < 0)
            {
                this.SetErrorValidation(ValidationProperty.PingRate.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 0, 65535));
            }

            if (model.HandshakeCenter > 48 || model.HandshakeCenter < 0)
            {
                this.SetErrorValidation(ValidationProperty.HandshakeCenter.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 0, 48));
            }

            // The lower bound here is 1, not 0, so a value of 0 is rejected; the last four range
            // checks also start at 1 or above.
            if (model.ScorpioLinkWaitAnswer > 32767 || model.ScorpioLinkWaitAnswer < 1)
            {
                this.SetErrorValidation(ValidationProperty.ScorpioLinkWaitAnswer.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 1, 32767));
            }

            if (model.ScorpioLinkRetries > 10 || model.ScorpioLinkRetries < 1)
            {
                this.SetErrorValidation(ValidationProperty.ScorpioLinkRetries.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 1, 10));
            }

            if (model.ImpactRetriesLevel > 20 || model.ImpactRetriesLevel < 1)
            {
                this.SetErrorValidation(ValidationProperty.ImpactRetriesLevel.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 1, 20));
            }

            if (model.ScorpioRetriesLevel > 20 || model.ScorpioRetriesLevel < 1)
            {
                this.SetErrorValidation(ValidationProperty.ScorpioRetriesLevel.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 1, 20));
            }

            if (model.EventRetriesLevel > 20 || model.EventRetriesLevel < 1)
            {
                this.SetErrorValidation(ValidationProperty.EventRetriesLevel.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 1, 20));
            }

            // The range is 3600 to 32767. Both bounds go through
            // Utilities.GetFormattedTimeDuration before formatting, so the message shows durations
            // rather than the raw numbers used in the comparison.
            if (model.ImpactMaxOpenTime > 32767 || model.ImpactMaxOpenTime < 3600)
            {
                this.SetErrorValidation(ValidationProperty.ImpactMaxOpenTime.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(3600), Utilities.GetFormattedTimeDuration(32767)));
            }

            // There is one flag per retry type. Each flag turns true at the first invalid entry of
            // that type and never resets, so many bad entries of one type still produce only one
            // error.
            bool bImpact = false;
            bool bScorpio = false;
            bool bEvent = false;

            // This scan uses the model's level values even when the range checks above have just
            // rejected them. For example, with ImpactRetriesLevel 3 and Impact entries indexed 1
            // to 5, only indexes 1 to 3 are tested, and a ResendDelay of 0 at index 4 is ignored.
            foreach (var commRetry in model.CommRetries)
            {
                // Type is cast to CommRetryTypes. Any value that matches none of the three cases
                // falls out of the switch with no effect.
                switch ((CommProfile.CommRetryTypes)commRetry.Type)
                {
                    case CommProfile.CommRetryTypes.Impact:
                        // The !bImpact test skips the delay check once this type is already
                        // flagged. Entries with an index at or below the level, including zero or
                        // negative indexes, are tested against 1 to 32767.
                        if (commRetry.Index <= model.ImpactRetriesLevel && !bImpact)
                        {
                            if (commRetry.ResendDelay < 1 || commRetry.ResendDelay > 32767)
                            {
                                bImpact = true;
                            }
                        }

                        break;
                    // Scorpio entries are compared with ScorpioRetriesLevel and reported under
                    // VelvetroRetries.
                    case CommProfile.CommRetryTypes.Scorpio:
                        if (commRetry.Index <= model.ScorpioRetriesLevel && !bScorpio)
                        {
                            if (commRetry.ResendDelay < 1 || commRetry.ResendDelay > 32767)
                            {
                                bScorpio = true;
                            }
                        }

                        break;
                    case CommProfile.CommRetryTypes.Events:
                        if (commRetry.Index <= model.EventRetriesLevel && !bEvent)
                        {
                            if (commRetry.ResendDelay < 1 || commRetry.ResendDelay > 32767)
                            {
                                bEvent = true;
                            }
                        }

                        break;
                }
            }

            // The retry-delay errors are issued after the whole list has been scanned. Each uses
            // the range 1 to 32767 formatted as durations, under the key for its retry type.
            if (bImpact)
            {
                this.SetErrorValidation(ValidationProperty.ImpactRetries.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(1), Utilities.GetFormattedTimeDuration(32767)));
            }

            if (bScorpio)
            {
                this.SetErrorValidation(ValidationProperty.VelvetroRetries.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(1), Utilities.GetFormattedTimeDuration(32767)));
            }

            if (bEvent)
            {
                this.SetErrorValidation(ValidationProperty.EventRetries.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(1), Utilities.GetFormattedTimeDuration(32767)));
            }
        }

        /// <summary>
        /// Registers the CommRetries property name with the base class. That list is the one
        /// CheckValidity walks for resend delays.
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
            this.RegisterPropertiesToMonitor("CommRetries");
        }

        /// <summary>
        /// Turns an error key back into its localized label. Enum.TryParse is case-sensitive here,
        /// so a key that differs from an enum name in case or spelling returns an empty string. It
        /// also accepts numeric strings, so "1" parses to PingRate.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            if (!Enum.TryParse(property, out ValidationProperty propertyEnumValue))
            {
                return string.Empty;
            }

            switch (propertyEnumValue)
            {
                case ValidationProperty.CenterMaxRetries:
                    return Resources.SytarexDictionary.CommProfileDef_CenterMaxRetries;
                case ValidationProperty.EventRetries:
                    return Resources.SytarexDictionary.CommProfileDef_EventRetries;
                case ValidationProperty.EventRetriesLevel:
                    return Resources.SytarexDictionary.CommProfileDef_EventRetriesLevel;
                case ValidationProperty.HandshakeCenter:
                    return Resources.SytarexDictionary.CommProfileDef_HandshakeCenter;
                case ValidationProperty.ImpactMaxOpenTime:
                    return Resources.SytarexDictionary.CommProfileDef_ImpactMaxOpenTime;
                case ValidationProperty.ImpactRetries:
                    return Resources.SytarexDictionary.CommProfileDef_ImpactRetries;
                case ValidationProperty.ImpactRetriesLevel:
                    return Resources.SytarexDictionary.CommProfileDef_ImpactRetriesLevel;
                // VelvetroRetries is shown with the Scorpio retries label, matching the Scorpio
                // entries it covers.
                case ValidationProperty.VelvetroRetries:
                    return Resources.SytarexDictionary.CommProfileDef_ScorpioRetries;
                case ValidationProperty.PingRate:
                    return Resources.SytarexDictionary.CommProfileDef_PingRate;
                case ValidationProperty.ScorpioLinkRetries:
                    return Resources.SytarexDictionary.CommProfileDef_ScorpioLinkRetries;
                case ValidationProperty.ScorpioLinkWaitAnswer:
                    return Resources.SytarexDictionary.CommProfileDef_ScorpioLinkWaitAnswer;
                case ValidationProperty.ScorpioRetriesLevel:
                    return Resources.SytarexDictionary.CommProfileDef_ScorpioRetriesLevel;
                // Every enum member has a case above, so this branch is reached only for numeric
                // strings that parse to an undefined value, such as "99".
                default:
                    return string.Empty;
            }
        }
    }
}
