/*
 * Validates the settings of a single Domain.Project. SMS modem fields are checked when UseModemSMS
 * is on, and SMTP mail fields when mail SMS is on or a server address is given. Week number, label
 * zoom, clock-update hour, map position and zoom, manual-open time and password policy are checked
 * after that. Each failed rule records an error against a key, mostly a ValidationProperty name,
 * and GetSpecificPropertyName turns some of those names into display labels.
 */
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationProject : ValidationBase
    {
        /// <summary>
        /// Members double as error keys; only some of them have a label case in
        /// GetSpecificPropertyName.
        /// </summary>
        public enum ValidationProperty
        {
            SMSModemPort,
            SMSC,
            SMTPServer,
            SMTPServerPort,
            SMTPServerFromMailAddress,
            SMTPServerFromDisplayName,
            SMTPServerLogin,
            SMTPServerPassword,
            WeekNumber,
            UpdateClockHour,
            UseMailSMS,
            DelayBetweenSMS,
            LabelZoom

        };

        public override async Task CheckValidity()
        {
            var project = Model as Domain.Project;

            if (project.UseModemSMS)
            {
                if (string.IsNullOrEmpty(project.SMSModemPort))
                {
                    SetErrorValidation(ValidationProperty.SMSModemPort.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }

                if (string.IsNullOrEmpty(project.SMS_SMSC))
                {
                    SetErrorValidation(ValidationProperty.SMSC.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }

                // Bounds are inclusive: 500 and 60000 pass, 499 fails.
                if (project.DelayBetweenSMS < 500 || project.DelayBetweenSMS > 60000)
                {
                    SetErrorValidation(ValidationProperty.DelayBetweenSMS.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange,"500","60000"));
                }
            }


            // A server address alone is enough to require the port, sender address, display name
            // and, with authentication, the login below.
            var anySMTPServerField = !string.IsNullOrEmpty(project.SMTPServer_ServerAddress);
            // Despite its name, this becomes true when any one required mail field is missing
            // while UseMailSMS is on, and it leads to a single UseMailSMS error.
            bool allSMTPServerFields = false;
            if (project.UseMailSMS)
            {
                if (string.IsNullOrEmpty(project.SMTPServer_ServerAddress))
                    allSMTPServerFields = true;

                // Port 0 counts as missing here; the check below also rejects negative ports.
                if (project.SMTPServer_ServerPort == 0)
                    allSMTPServerFields = true;
                if (string.IsNullOrEmpty(project.SMTPServer_FromMailAddress))
                    allSMTPServerFields = true;
                if (string.IsNullOrEmpty(project.SMTPServer_FromDisplayName))
                    allSMTPServerFields = true;
                if (project.SMTPServer_RequireAuthentication && string.IsNullOrEmpty(project.SMTPServer_Login))
                    allSMTPServerFields = true;

            }

            // With UseMailSMS on and an address present, a missing field gets both this summary
            // error and its own error below.
            if(allSMTPServerFields)
                SetErrorValidation(ValidationProperty.UseMailSMS.ToString(), Resources.SytarexDictionary.ProjectDef_Warning_EMailDefinition);

            if (anySMTPServerField)
            {
                // Example: with an address set and port 0, a SMTPServerPort error is recorded even
                // when UseMailSMS is off.
                if (project.SMTPServer_ServerPort <= 0)
                {
                    SetErrorValidation(ValidationProperty.SMTPServerPort.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }

                if (string.IsNullOrEmpty(project.SMTPServer_FromMailAddress))
                {
                    SetErrorValidation(ValidationProperty.SMTPServerFromMailAddress.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }

                if (string.IsNullOrEmpty(project.SMTPServer_FromDisplayName))
                {
                    SetErrorValidation(ValidationProperty.SMTPServerFromDisplayName.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }
                if (project.SMTPServer_RequireAuthentication && string.IsNullOrEmpty(project.SMTPServer_Login))
                {
                    SetErrorValidation(ValidationProperty.SMTPServerLogin.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }
            }
            // Only 1 and 2 are accepted.
            if (project.WeekNumber > 2 || project.WeekNumber < 1)
            {
                SetErrorValidation(ValidationProperty.WeekNumber.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 1, 2));
            }

            if (project.LabelZoom < 0 || project.LabelZoom > 21)
            {
                SetErrorValidation(ValidationProperty.LabelZoom.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 0, 21));
            }

            // The clock-update hour is checked only when UpdateClockDOW is above 0.
            if (project.UpdateClockDOW > 0)
            {
                // Values from 3600 to 82799 inclusive pass; 82800 and 3599 fail, matching the
                // bounds shown through GetFormattedTime.
                if (project.UpdateClockHour >= 82800 || project.UpdateClockHour < 3600)
                {
                    SetErrorValidation(ValidationProperty.UpdateClockHour.ToString(), string.Format(Resources.SytarexDictionary.Messages_ErrorRange, GetFormattedTime(3600), GetFormattedTime(82799)));
                }
            }
            // Longitude must lie in -180 to 180 and latitude in -90 to 90, bounds included; these
            // keys are literal strings, not ValidationProperty names.
            if (project.Longitude < -180 || project.Longitude > 180)
            {
                SetErrorValidation("Longitude", string.Format(Resources.SytarexDictionary.Messages_ErrorRange, -180, 180));
            }
            if (project.Latitude < -90 || project.Latitude > 90)
            {
                SetErrorValidation("Latitude", string.Format(Resources.SytarexDictionary.Messages_ErrorRange, -90, 90));
            }
            if (project.Zoom < 0 || project.Zoom > 21)
            {
                SetErrorValidation("Zoom", string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 0, 21));
            }
            // 14400 is the upper bound, shown to the user as 04:00:00, with 0 shown as 00:00:00.
            if (project.DefaultTimeForManualOpen < 0 || project.DefaultTimeForManualOpen > 14400)
            {
                SetErrorValidation("DefaultTimeForManualOpen", string.Format(Resources.SytarexDictionary.Messages_ErrorRange, @"00:00:00", @"04:00:00"));
            }
            // The stored policy value is handed to ProjectBL, and an error is recorded when the
            // result reports NotValid; the empty-value message is reused for it.
            if (ProjectBL.GetPasswordPolicy(project.PasswordPolicy).NotValid) {
                SetErrorValidation("PasswordPolicy", Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }
        }
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty enProperty;
            string propertyName;


            // Keys such as "Longitude" or "PasswordPolicy" are not enum names and get an empty
            // label.
            if (!Enum.TryParse(property, out enProperty))
            {
                return string.Empty;
            }

            switch (enProperty)
            {
                case ValidationProperty.SMSC:
                    propertyName = Resources.SytarexDictionary.SMSC;
                    break;
                case ValidationProperty.SMSModemPort:
                    propertyName = Resources.SytarexDictionary.ProjectDef_SMSModemPort;
                    break;
                case ValidationProperty.SMTPServer:
                    propertyName = Resources.SytarexDictionary.SMTPServerServerAddress;
                    break;
                case ValidationProperty.SMTPServerFromDisplayName:
                    propertyName = Resources.SytarexDictionary.SMTPServerDisplayName;
                    break;
                case ValidationProperty.SMTPServerFromMailAddress:
                    propertyName = Resources.SytarexDictionary.SMTPServerMailAddress;
                    break;
                case ValidationProperty.SMTPServerLogin:
                    propertyName = Resources.SytarexDictionary.SMTPServerLogin;
                    break;
                case ValidationProperty.SMTPServerPassword:
                    propertyName = Resources.SytarexDictionary.SMTPServerPassword;
                    break;
                case ValidationProperty.SMTPServerPort:
                    propertyName = Resources.SytarexDictionary.SMTPServerServerPort;
                    break;
                case ValidationProperty.WeekNumber:
                    propertyName = Resources.SytarexDictionary.ProjectDef_WeekNumber;
                    break;
                // UpdateClockHour, UseMailSMS, DelayBetweenSMS and LabelZoom have no case and also
                // get an empty label.
                default:
                    propertyName = string.Empty;
                    break;
            }

                return propertyName;
        }
    }
}
