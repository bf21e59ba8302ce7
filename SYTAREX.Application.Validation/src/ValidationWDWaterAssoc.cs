/*
 * Checks a WDWaterAssoc before save: after the base-class name and access-ID checks, it tests
 * required selections, the email and postal address, and a series of numeric limits, each against
 * its own range. Every failed check records an error keyed by a ValidationProperty name and
 * checking carries on, so one call can report many fields. GetSpecificPropertyName maps those keys
 * to display names from the resource dictionary.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
	/// <summary>
	/// Validates an instance of SYTAREX.Domain.WDWaterAssoc.
	/// </summary>   
	public class ValidationWDWaterAssoc : ValidationBase
	{
		#region Parameters and properties

		/// <summary>
		/// Member names are the error keys passed through nameof in CheckValidity and parsed back
		/// in GetSpecificPropertyName, so they must stay in step with both methods.
		/// </summary>
		public enum ValidationProperty
		{
			AreaUnit,
			FlowUnit,
			Email,
			Address,
			HighFlowExceedPercent,
			HighFlowWaitTime,
			MaxReqCountDay,
			MaxReqCountMonth,
			MaxReqCountWeek,
			MaxReqDepth,
			MaxReqQuantity,
			MaxReqTime,
			MaxReqPeriod,
			WaterFlowExceedAction,
			WaterLeakAlertQuantity,
			WaterQuotaExceedAction,
			WaterQuotaExceedWarning1,
			WaterQuotaExceedWarning2,
			WaterUnopenAlertMin,
			WaterVolumeUnit,
			UserId,
			OngoingWeekMax,
			OngoingWeekDefault
		}
		#endregion

		#region Constructors
		#endregion

		#region Public methods

		/// <summary>
		/// Checks a new instance of SYTAREX.Domain.WDWaterAssoc before save
		/// </summary>
		public override async Task CheckValidity()
		{
			// if model has no set, does nothing
			if (!(Model is WDWaterAssoc assoc))
			{
				// A null Model or one of another type yields no errors.
				return;
			}

			// check values
			await CheckName(assoc.Name);

			await CheckAccessID(assoc.AccessId);

			// Zero marks a missing selection here, and the same test is used for AreaUnit,
			// FlowUnit and the action and unit fields below.
			if (assoc.UserId == 0) {
				SetErrorValidation(nameof(ValidationProperty.UserId), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
			}

			if (assoc.AreaUnit == 0)
			{
				SetErrorValidation(nameof(ValidationProperty.AreaUnit), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
			}

			// The format is checked only when a value is present, so an empty email gets only the
			// empty-value error from this block, never both.
			if (string.IsNullOrEmpty(assoc.Email))
			{
				SetErrorValidation(nameof(ValidationProperty.Email), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
			} else if(!(new EmailAddressAttribute().IsValid(assoc.Email))) {
				SetErrorValidation(nameof(ValidationProperty.Email), string.Format(SytarexDictionary.Messages_ErrorEmailNotValid));
			}

			if (string.IsNullOrEmpty(assoc.Address))
			{
				SetErrorValidation(nameof(ValidationProperty.Address), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
			}

			if (assoc.FlowUnit == 0)
			{
				SetErrorValidation(nameof(ValidationProperty.FlowUnit), string.Format(SytarexDictionary.Messages_ErrorEmptyValue));
			}

			// Ranges in these checks are inclusive at both ends: 0 and 200 pass, while -1 and 201
			// fail.
			if (assoc.HighFlowExceedPercent < 0 || assoc.HighFlowExceedPercent > 200)
			{
				SetErrorValidation(nameof(ValidationProperty.HighFlowExceedPercent), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 200));
			}

			if (assoc.HighFlowWaitTime < 0 || assoc.HighFlowWaitTime > 3600)
			{
				SetErrorValidation(nameof(ValidationProperty.HighFlowWaitTime), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 3600));
			}

			// The day, week and month caps are separate checks with bounds 20, 140 and 600 (7*20
			// and 30*20); the three values are not compared with one another.
			if (assoc.MaxReqCountDay< 0 || assoc.MaxReqCountDay > 20)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqCountDay), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 20));
			}

			if (assoc.MaxReqCountMonth < 0 || assoc.MaxReqCountMonth > 600)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqCountMonth), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 600));
			}

			if (assoc.MaxReqCountWeek < 0 || assoc.MaxReqCountWeek > 140)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqCountWeek), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 140));
			}

			if (assoc.MaxReqDepth < 0 || assoc.MaxReqDepth > 100)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqDepth), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
			}

			// Only negative values fail this check; the 9999999 passed to the message appears only
			// in the text.
			if (assoc.MaxReqQuantity < 0)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqQuantity), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 9999999));
			}

			// 259200 equals 3*86400.
			if (assoc.MaxReqTime < 0 || assoc.MaxReqTime > 259200)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqTime), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 259200));
			}

			if (assoc.MaxReqPeriod < 0 || assoc.MaxReqPeriod > 200)
			{
				SetErrorValidation(nameof(ValidationProperty.MaxReqPeriod), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 200));
			}

			if (assoc.WaterFlowExceedAction == 0) {
				SetErrorValidation(nameof(ValidationProperty.WaterFlowExceedAction), SytarexDictionary.Messages_ErrorEmptyValue);
			}

			// As with MaxReqQuantity, only negatives fail, and 9999999 is used only in the
			// message.
			if (assoc.WaterLeakAlertQuantity < 0)
			{
				SetErrorValidation(nameof(ValidationProperty.WaterLeakAlertQuantity), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 9999999));
			}

			if (assoc.WaterQuotaExceedAction == 0)
			{
				SetErrorValidation(nameof(ValidationProperty.WaterQuotaExceedAction), SytarexDictionary.Messages_ErrorEmptyValue);
			}

			// Each warning is checked on its own within 0 to 100; the two warnings are not
			// compared with each other.
			if (assoc.WaterQuotaExceedWarning1 > 100 || assoc.WaterQuotaExceedWarning1 < 0)
			{
				SetErrorValidation(nameof(ValidationProperty.WaterQuotaExceedWarning1), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
			}

			if (assoc.WaterQuotaExceedWarning2 > 100 || assoc.WaterQuotaExceedWarning2 < 0)
			{
				SetErrorValidation(nameof(ValidationProperty.WaterQuotaExceedWarning2), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 100));
			}

			// The message shows the range as the texts "00:00:00" and "02:00:00" rather than
			// numbers; the numeric bound 7200 equals 2*3600.
			if (assoc.WaterUnopenAlertMin < 0 || assoc.WaterUnopenAlertMin > 7200)
			{
				SetErrorValidation(nameof(ValidationProperty.WaterUnopenAlertMin), string.Format(SytarexDictionary.Messages_ErrorRange, "00:00:00", "02:00:00"));
			}

			if (assoc.WaterVolumeUnit == 0)
			{
				SetErrorValidation(nameof(ValidationProperty.WaterVolumeUnit), SytarexDictionary.Messages_ErrorEmptyValue);
			}

			// Only the relation to OngoingWeekMax is tested: default 5 with max 4 fails, default 4
			// with max 4 passes; the 0 in the message is not checked here.
			if (assoc.OngoingWeekDefault > assoc.OngoingWeekMax)
            {
				SetErrorValidation(nameof(ValidationProperty.OngoingWeekDefault), string.Format(SytarexDictionary.Messages_ErrorRange, 0, assoc.OngoingWeekMax));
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
			// Numeric text also parses, so "0" resolves to AreaUnit; any other unknown key returns
			// an empty string.
			if (!Enum.TryParse(property, out ValidationProperty validationProperty))
			{
				return string.Empty;
			}

			switch (validationProperty)
			{
				case ValidationProperty.UserId:
					return SytarexDictionary.WDWaterAssocDef_UserId;
				case ValidationProperty.AreaUnit:
					return SytarexDictionary.WDWaterAssocDef_AreaUnit;
				case ValidationProperty.FlowUnit:
					return SytarexDictionary.WDWaterAssocDef_FlowUnit;
				case ValidationProperty.Email:
					return SytarexDictionary.WDWaterAssocDef_Email;
				case ValidationProperty.Address:
					return SytarexDictionary.WDWaterAssocDef_Address;
				case ValidationProperty.HighFlowExceedPercent:
					return SytarexDictionary.WDWaterAssocDef_HighFlowExceedPercent;
				case ValidationProperty.HighFlowWaitTime:
					return SytarexDictionary.WDWaterAssocDef_HighFlowWaitTime;
				case ValidationProperty.MaxReqCountDay:
					return SytarexDictionary.WDWaterAssocDef_MaxReqCountDay;
				case ValidationProperty.MaxReqCountMonth:
					return SytarexDictionary.WDWaterAssocDef_MaxReqCountMonth;
				case ValidationProperty.MaxReqCountWeek:
					return SytarexDictionary.WDWaterAssocDef_MaxReqCountWeek;
				case ValidationProperty.MaxReqDepth:
					return SytarexDictionary.WDWaterAssocDef_MaxReqDepth;
				case ValidationProperty.MaxReqQuantity:
					return SytarexDictionary.WDWaterAssocDef_MaxReqQuantity;
				case ValidationProperty.MaxReqTime:
					return SytarexDictionary.WDWaterAssocDef_MaxReqTime;
				case ValidationProperty.MaxReqPeriod:
					return SytarexDictionary.WDWaterAssocDef_MaxReqPeriod;
				case ValidationProperty.WaterFlowExceedAction:
					return SytarexDictionary.WDWaterAssocDef_WaterFlowExceedAction;
				case ValidationProperty.WaterLeakAlertQuantity:
					return SytarexDictionary.WDWaterAssocDef_WaterLeakAlertQuantity;
				case ValidationProperty.WaterQuotaExceedAction:
					return SytarexDictionary.WDWaterAssocDef_WaterQuotaExceedAction;
				case ValidationProperty.WaterQuotaExceedWarning1:
					return SytarexDictionary.WDWaterAssocDef_WaterQuotaExceedWarning1;
				case ValidationProperty.WaterQuotaExceedWarning2:
					return SytarexDictionary.WDWaterAssocDef_WaterQuotaExceedWarning2;
				case ValidationProperty.WaterUnopenAlertMin:
					return SytarexDictionary.WDWaterAssocDef_WaterUnopenAlertMin;
				case ValidationProperty.WaterVolumeUnit:
					return SytarexDictionary.WDWaterAssocDef_WaterVolumeUnit;
				case ValidationProperty.OngoingWeekMax:
					return SytarexDictionary.WDWaterAssocDef_OngoingWeekMax;
				default:
					break;
			}
			return string.Empty;
		}

		#endregion
	}
}
