using SYTAREX.Common;
using SYTAREX.Resources;
using System;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application
{
    public class SmsBL
    {
        /// <summary>
        /// Translate an equipment error message.
        /// </summary>
        /// <param name="modemResponse">Modem response.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="errorDetails">Error details.</param>
        public static void TranslateEquipmentErrorMessage(string modemResponse, out string errorMessage, out string errorDetails)
        {
            errorMessage = string.Empty;
            errorDetails = string.Empty;

            if (string.IsNullOrEmpty(modemResponse))
                return;

            // Normalize the string
            modemResponse = modemResponse.Trim();

            const string cmeError = "+CME ERROR:";

            // Check its a ME related error message
            if (!modemResponse.StartsWith(cmeError)) return;

            // Get the error code
            int errCode;
            // int.TryParse allows the space after the colon, so " 10" parses.
            if (!int.TryParse(modemResponse.Substring(cmeError.Length), out errCode))
                return;

            string messageId = string.Format("SMS_CME_ERROR_{0}", errCode);
            string messageDetailsId = string.Format("SMS_CME_ERROR_{0}_Details", errCode);

            // GetString returns null for a code with no resource, so the outputs can be null even
            // though they start empty.
            errorMessage = SytarexDictionary.ResourceManager.GetString(messageId);
            errorDetails = SytarexDictionary.ResourceManager.GetString(messageDetailsId);
        }

        /// <summary>
        /// Translate a message service error message.
        /// </summary>
        /// <param name="modemResponse">Modem response.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="errorDetails">Error details.</param>
        public static void TranslateMessageServiceErrorMessage(string modemResponse, out string errorMessage, out string errorDetails)
        {
            errorMessage = string.Empty;
            errorDetails = string.Empty;

            if (string.IsNullOrEmpty(modemResponse))
                return;

            // Normalize the string
            modemResponse = modemResponse.Trim();

            const string cmsError = "+CMS ERROR:";

            // Check its a message service related error message
            if (!modemResponse.StartsWith(cmsError)) return;

            // Get the error code
            int errCode;
            if (!int.TryParse(modemResponse.Substring(cmsError.Length), out errCode))
                return;

            string messageId = string.Format("SMS_CMS_ERROR_{0}", errCode);
            string messageDetailsId = string.Format("SMS_CMS_ERROR_{0}_Details", errCode);

            errorMessage = SytarexDictionary.ResourceManager.GetString(messageId);
            errorDetails = SytarexDictionary.ResourceManager.GetString(messageDetailsId);
        }
    }
}
