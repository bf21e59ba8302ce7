using System;
using System.Net.Mail;

namespace SYTAREX.Common
{
    /// <summary>
    /// E-mail address checks for the user definitions.
    /// </summary>
    public static class EmailHelper
    {
        /// <summary>
        /// True when the text is one plain address (user@host), with no display name or list.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                var address = new MailAddress(email);
                return address.Address == email.Trim() && address.Host.Length > 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
