/*
 * Validates one FilterProgram model. It range-checks the flushing counter and timers, requires at
 * least one flushing valve, and hands the name, access-ID and GIS checks to base-class helpers.
 * Each failure is stored under a ValidationProperty name, which GetSpecificPropertyName maps back
 * to a display label. SetPropertiesToMonitor registers the valve collection with the base class's
 * monitoring. Range messages format both bounds: the flush count uses plain numbers, and the time
 * fields pass theirs through Utilities.GetFormattedTimeDuration.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationFilterProgram : ValidationBase
    {
        #region Properties

        /// <summary>
        /// Member names are turned into error keys with ToString. Renaming a member changes the key
        /// its error is stored under and the label lookup in GetSpecificPropertyName.
        /// </summary>
        public enum ValidationProperty
        {
             DPConsecutiveFlushes,
             FlushDuration,
             RemainingFlushingTime,
             IntervalBetweenFlushing,
             RemainingIntervalBetweenFlushes,
             DelayBetweenFilterValves,
             RemainingDelayBetweenFilterValves,
             DelayBeforeStartFlushing,
             RemainingDelayBeforeStartFlushing,
             FlushingValves,
        }

        #endregion

        #region Public Methods

        public override async Task CheckValidity()
        {
            // The cast gives null for any other model type, and the first property read would then
            // throw. Every check below assumes Model is a FilterProgram.
            FilterProgram filterProgram = Model as FilterProgram;

            // Check errors that can not be highlighted in the Controls
            await CheckName(filterProgram.Name, true);
            // Unlike the event-group and event-type validators, this one also runs CheckAccessID.
            // Both helpers are awaited before the range checks run.
            await CheckAccessID(filterProgram.AccessId);

            // DPConsecutiveFlushes must fit 0 to 255, the range of one unsigned byte. For example,
            // 256 or -1 fails, and the message shows the bounds 0 and 255.
            if (filterProgram.DPConsecutiveFlushes > 255 || filterProgram.DPConsecutiveFlushes < 0)
                SetErrorValidation(ValidationProperty.DPConsecutiveFlushes.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, 0, 255));

            // Flush duration and remaining flushing time share the upper bound 1966020. The bounds
            // go through GetFormattedTimeDuration, so the message shows durations instead of raw
            // numbers.
            if (filterProgram.FlushDuration > 1966020 || filterProgram.FlushDuration < 0)
                SetErrorValidation(ValidationProperty.FlushDuration.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(1966020)));

            if (filterProgram.RemainingFlushingTime > 1966020 || filterProgram.RemainingFlushingTime < 0)
                SetErrorValidation(ValidationProperty.RemainingFlushingTime.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(1966020)));

            if (filterProgram.IntervalBetweenFlushing > 32767 || filterProgram.IntervalBetweenFlushing < 0)
                SetErrorValidation(ValidationProperty.IntervalBetweenFlushing.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(1966020)));

            if (filterProgram.RemainingIntervalBetweenFlushes > 32767 || filterProgram.RemainingIntervalBetweenFlushes < 0)
                SetErrorValidation(ValidationProperty.RemainingIntervalBetweenFlushes.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(1966020)));

            // Each of the four delay fields is held to 0 to 32767 (Int16.MaxValue), and its
            // message formats 32767 as the upper bound.
            if (filterProgram.DelayBetweenFilterValves > 32767 || filterProgram.DelayBetweenFilterValves < 0)
                SetErrorValidation(ValidationProperty.DelayBetweenFilterValves.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(32767)));

            if (filterProgram.RemainingDelayBetweenFilterValves > 32767 || filterProgram.RemainingDelayBetweenFilterValves < 0)
                SetErrorValidation(ValidationProperty.RemainingDelayBetweenFilterValves.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(32767)));

            // Each configured delay and its remaining counterpart are checked independently. No
            // rule here ties a remaining value to its configured value.
            if (filterProgram.DelayBeforeStartFlushing > 32767 || filterProgram.DelayBeforeStartFlushing < 0)
                SetErrorValidation(ValidationProperty.DelayBeforeStartFlushing.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(32767)));

            if (filterProgram.RemainingDelayBeforeStartFlushing > 32767 || filterProgram.RemainingDelayBeforeStartFlushing < 0)
                SetErrorValidation(ValidationProperty.RemainingDelayBeforeStartFlushing.ToString(),
                    string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(0), Utilities.GetFormattedTimeDuration(32767)));

            // A null collection and an empty one both fail. The error key is FlushingValves, while
            // the model property is FilterProgramValves.
            if (filterProgram.FilterProgramValves == null || filterProgram.FilterProgramValves.Count == 0)
                SetErrorValidation(ValidationProperty.FlushingValves.ToString(),
                    SytarexDictionary.Messages_NoItemInList);

            // Check GIS Data errors
            ValidateGISData(filterProgram.Latitude, filterProgram.Longitude, filterProgram.Zoom);
        }

        public override void SetPropertiesToMonitor()
        {
            // This string must match the model's property name FilterProgramValves, the same
            // collection CheckValidity requires to be non-empty.
            RegisterPropertiesToMonitor(new string[] 
            { 
                "FilterProgramValves"
            });
        }

        #endregion

        #region Protected Methods

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty propertyEnum;
            // Keys outside ValidationProperty, such as Name, fail TryParse and get an empty label.
            if (!Enum.TryParse(property, out propertyEnum))
                return string.Empty;

            // Each of the ten ValidationProperty members has its own label. The default branch is
            // reached only when the parsed value is not one of them, for example the numeric
            // string "10".
            switch (propertyEnum)
            {
                case ValidationProperty.DelayBeforeStartFlushing:
                    return SytarexDictionary.FilterProgramDef_DelayBeforeStartFlushing;
                case ValidationProperty.DelayBetweenFilterValves:
                    return SytarexDictionary.FilterProgramDef_DelayBetweenFilterValves;
                case ValidationProperty.DPConsecutiveFlushes:
                    return SytarexDictionary.FilterProgramDef_DPConsecutiveFlushes;
                case ValidationProperty.FlushDuration:
                    return SytarexDictionary.FilterProgramDef_FlushDuration;
                case ValidationProperty.FlushingValves:
                    return SytarexDictionary.FilterProgramDef_FlushingValves;
                case ValidationProperty.IntervalBetweenFlushing:
                    return SytarexDictionary.FilterProgramDef_IntervalBetweenFlushing;
                case ValidationProperty.RemainingDelayBeforeStartFlushing:
                    return SytarexDictionary.FilterProgramDef_RemainingDelayBeforeStartFlushing;
                case ValidationProperty.RemainingDelayBetweenFilterValves:
                    return SytarexDictionary.FilterProgramDef_RemainingDelayBetweenFilterValves;
                case ValidationProperty.RemainingFlushingTime:
                    return SytarexDictionary.FilterProgramDef_RemainingFlushingTime;
                case ValidationProperty.RemainingIntervalBetweenFlushes:
                    return SytarexDictionary.FilterProgramDef_RemainingIntervalBetweenFlushes;
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
