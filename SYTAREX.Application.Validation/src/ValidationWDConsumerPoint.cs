/*
 * Checks a WDConsumerPoint before save: the base-class name and access-ID checks run first, then
 * the required references and plot number, the plot number's uniqueness within the owning list,
 * and both allocation hours. Each failed check records an error keyed by a ValidationProperty
 * name, and checking carries on after a failure, so one call can report several fields.
 * GetSpecificPropertyName maps those keys back to display names from the resource dictionary.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validates an instance of SYTAREX.Domain.WDConsumerPoint.
    /// </summary>   
    public class ValidationWDConsumerPoint : ValidationBase
    {
        #region Parameters and properties

        /// <summary>
        /// Member names double as error keys: CheckValidity passes them through nameof and
        /// GetSpecificPropertyName parses them back, so renaming a member changes both the key and
        /// its lookup.
        /// </summary>
        public enum ValidationProperty
        {
            MainLineId,
            PlotNumber,
            RestrictAllocationStartHour,
            RestrictAllocationEndHour,
			WDDistNodeId
        }
        #endregion

        #region Constructors
        #endregion

        #region Public methods

        /// <summary>
        /// Checks a new instance of SYTAREX.Domain.WDConsumerPoint before save
        /// </summary>
        public override async Task CheckValidity()
        {
            // if model has no set, does nothing
            if (!(Model is WDConsumerPoint cp))
            {
                // A null Model or one of another type leaves no error set.
                return;
            }

            // check values
            await CheckName(cp.Name);

            await CheckAccessID(cp.AccessId);
			
			// An id of exactly zero counts as not chosen; the same rule applies to WDDistNodeId
			// below.
			if(cp.MainLineId == 0) { 
                SetErrorValidation(nameof(ValidationProperty.MainLineId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }

			if (cp.WDDistNodeId == 0)
			{
				SetErrorValidation(nameof(ValidationProperty.WDDistNodeId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
			}

			// Null and empty are rejected; a whitespace-only plot number passes this test.
			if (string.IsNullOrEmpty(cp.PlotNumber)) { 
                SetErrorValidation(nameof(ValidationProperty.PlotNumber), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
            }

            // nameof(cp.PlotNumber) yields "PlotNumber", the same text as the enum member, so
            // GetSpecificPropertyName still resolves this key.
            if (!await ValidationList.IsUnique(Model, nameof(cp.PlotNumber))) {
                SetErrorValidation(nameof(cp.PlotNumber), SytarexDictionary.Messages_ErrorDuplicateValue);
            }

            // The bound 86400 equals 24*3600, and both ends are inclusive: 0 and 86400 pass, while
            // -1 and 86401 fail.
            if(cp.RestrictAllocationStartHour <0 || cp.RestrictAllocationStartHour> 86400) { 
                SetErrorValidation(nameof(ValidationProperty.RestrictAllocationStartHour), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 86400));
            }

            if(cp.RestrictAllocationEndHour <0 || cp.RestrictAllocationEndHour> 86400) { 
                SetErrorValidation(nameof(ValidationProperty.RestrictAllocationEndHour), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 86400));
            }

            // This runs apart from the range checks, so an end of 1800 with a start of 3600
            // records an error under RestrictAllocationEndHour even though both values are in
            // range; equal values pass.
            if (cp.RestrictAllocationEndHour < cp.RestrictAllocationStartHour) {
                SetErrorValidation(nameof(ValidationProperty.RestrictAllocationEndHour), SytarexDictionary.Messages_ErrorMinMaxRange);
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
            // Keys that are not ValidationProperty names return an empty string; Enum.TryParse
            // also accepts numeric text, so "1" resolves to PlotNumber.
            if (!Enum.TryParse(property, out ValidationProperty validationProperty))
            {
                return string.Empty;
            }

            switch (validationProperty)
            {
                case ValidationProperty.MainLineId:
                    return SytarexDictionary.WDConsumerPointDef_MainLineId;
                case ValidationProperty.PlotNumber:
                    return SytarexDictionary.WDConsumerPointDef_PlotNumber;
                case ValidationProperty.RestrictAllocationStartHour:
                    return SytarexDictionary.WDConsumerPointDef_RestrictAllocationStartHour;
                case ValidationProperty.RestrictAllocationEndHour:
                    return SytarexDictionary.WDConsumerPointDef_RestrictAllocationEndHour;
                case ValidationProperty.WDDistNodeId:
                    return SytarexDictionary.WDConsumerPointDef_WDDistNodeId;
                default:
                    break;
            }
            return string.Empty;
        }

        #endregion
    }
}
