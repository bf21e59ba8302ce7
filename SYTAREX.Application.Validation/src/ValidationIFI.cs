/*
 * Checks an IFI record. It checks the name, a comm port when serial comms are on, and a password
 * that is present and no longer than 20 characters. It holds two address fields to fixed ranges.
 * When a list validator exists, it also checks that no other record uses the same comm port.
 * Errors are filed under ValidationProperty keys, which GetSpecificPropertyName maps to display
 * labels.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationIFI : ValidationBase
    {
        #region Public Methods

        public async override System.Threading.Tasks.Task CheckValidity()
        {
            IFI ifi = Model as IFI;

            await CheckName(ifi.Name, true);

            ValidationProperty p;

            // A comm port is required only while serial comms are active. A port of only
            // whitespace, such as " ", counts as empty.
            if ((ifi.SerialCommActive) && (string.IsNullOrWhiteSpace(ifi.CommPort)))
            {
                p = ValidationProperty.CommPort;
                SetErrorValidation(p.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }

            if (string.IsNullOrWhiteSpace(ifi.Password))
            {
                // A null, empty or whitespace-only password files the empty-value error, and the
                // else branch then skips the length test.
                p = ValidationProperty.Password;
                SetErrorValidation(p.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }
            else if (ifi.Password.Length > 20)
            {
                // Only lengths over 20 fail, so 20 characters pass and 21 do not.
                p = ValidationProperty.Password;
                SetErrorValidation(p.ToString(), SytarexDictionary.Messages_ErrorStringLength);
            }

            // Both bounds are inclusive: 0 and 65287 pass, while 65288 and -1 fail.
            if (ifi.SystemAddress < 0 || ifi.SystemAddress > 65287)
            {
                p = ValidationProperty.SystemAddress;
                SetErrorValidation(p.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 65287));
            }

            // The range is 0 to 8000 inclusive, so 8001 fails.
            if (ifi.ScorpioSystemAddress < 0 || ifi.ScorpioSystemAddress > 8000)
            {
                p = ValidationProperty.ScorpioSystemAddress;
                SetErrorValidation(p.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 8000));
            }


            if (ValidationList != null)
            {
                // The && skips the awaited duplicate lookup unless serial comms are active. An
                // empty port can then get a second CommPort error next to the empty-value one.
                if ((ifi.SerialCommActive) && (!await ValidationList.IsUnique(Model, "CommPort")))
                {
                    p = ValidationProperty.CommPort;
                    SetErrorValidation(p.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);
                }

            }

        }

        #endregion

        public enum ValidationProperty
        {
            CommPort,
            Password,
            SystemAddress,
            ScorpioSystemAddress
        }

        /// <summary>
        /// Text that fails to parse, or a parsed value with no case below, returns an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationIFI.ValidationProperty vp;
            if (!Enum.TryParse(property, out vp))
                return string.Empty;

            switch (vp)
            {
                case ValidationIFI.ValidationProperty.CommPort:
                    return SytarexDictionary.IFIDef_CommPort;
                case ValidationIFI.ValidationProperty.Password:
                    return SytarexDictionary.IFIDef_Password;
                case ValidationIFI.ValidationProperty.ScorpioSystemAddress:
                    return SytarexDictionary.IFIDef_ScorpioSystemAddress;
                case ValidationIFI.ValidationProperty.SystemAddress:
                    return SytarexDictionary.IFIDef_SystemAddress;
                default:
                    return string.Empty;
            }

        }


    }
}
