/*
 * Validates a user's login, e-mail, map position and two numeric ranges, recording errors per
 * property through SetErrorValidation. Login uniqueness is asked of the attached list, when there
 * is one. A login can get several errors in one pass, for example both too long and containing a
 * dot.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Domain;

namespace SYTAREX.Application.Validation
{
    public class ValidationUser : ValidationBase
    {
        public enum ValidationProperty
        {
            Login,

            EMail,

            LabelZoom
        }

        public override async Task CheckValidity()
        {
            // The as-cast yields null for a non-User model, and the next line then throws.
            User user = Model as User;
            string login = user.Login;
            ValidationProperty validationProperty;
            if (string.IsNullOrEmpty(login))
            {
                validationProperty = ValidationProperty.Login;
                SetErrorValidation(validationProperty.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }
            else
            {
                // check size
                const int MaxLoginLength = 50; // this value should be maximum letters in user domain model
                if (login.Length > MaxLoginLength)
                {
                    validationProperty = ValidationProperty.Login;
                    SetErrorValidation(validationProperty.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorStringLength);
                }

                // check . 
                if (login.Any(c => c == '.'))
                {
                    validationProperty = ValidationProperty.Login;
                    SetErrorValidation(validationProperty.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorInvalidString);
                }
            }

            // E-mail is optional; only a non-empty value is checked for format.
            if (!string.IsNullOrEmpty(user.EMail) && !Common.EmailHelper.IsValidEmail(user.EMail))
            {
                validationProperty = ValidationProperty.EMail;
                SetErrorValidation(validationProperty.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorInvalidString);
            }

            // Without a list the duplicate-login check is skipped.
            if (ValidationList != null)
            {
                bool isUnique = await ValidationList.IsUnique(Model, "Login");
                if (!isUnique)
                {
                    validationProperty = ValidationProperty.Login;
                    SetErrorValidation(validationProperty.ToString(), SYTAREX.Resources.SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }

            ValidateGISData(user.Latitude, user.Longitude, user.Zoom);

            // A null LabelZoom makes both lifted comparisons false, so no error is set; otherwise
            // the value must be 0 to 21.
            if (user.LabelZoom != null && user.LabelZoom < 0 || user.LabelZoom > 21)
            {
                validationProperty = ValidationProperty.LabelZoom;
                SetErrorValidation(validationProperty.ToString(),
                    string.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, 0, 21));
            }

            // As with LabelZoom, null passes; otherwise the value must be 0 to
            // SecondsConstants.FOUR_HOURS, shown as 00:00:00 to 04:00:00.
            if(user.MaximumTimeForManualOpen != null && user.MaximumTimeForManualOpen < 0 || user.MaximumTimeForManualOpen > SecondsConstants.FOUR_HOURS)
            {
                SetErrorValidation("MaximumTimeForManualOpen", String.Format(SYTAREX.Resources.SytarexDictionary.Messages_ErrorRange, "00:00:00", "04:00:00"));
            }
        }

        public override void SetPropertiesToMonitor()
        {
        }

        /// <summary>
        /// Only Login and EMail get display names; LabelZoom and unparsable keys return an empty
        /// string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            if (!Enum.TryParse(property, out prop))
            {
                return string.Empty;
            }

            switch (prop)
            {
                case ValidationProperty.Login:
                    return SYTAREX.Resources.SytarexDictionary.UserDef_Login;
                case ValidationProperty.EMail:
                    return SYTAREX.Resources.SytarexDictionary.UserDef_EMail;
                default:
                    return string.Empty;
            }
        }
    }
}
