/*
 * Builds two-factor notification mail bodies from per-culture HTML templates stored in folders
 * beside the executing assembly. Each public method names a template, GetHtmlFile resolves and
 * reads it, and FillParameters substitutes its bracketed placeholders. The assembly folder is
 * cached in a static field on first use.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace SYTAREX.Resources
{
    public class ResUtil
    {
        /// <summary>
        /// Set lazily by GetHtmlFile and shared by every later call.
        /// </summary>
        private static string currentFolder = null;

        public static string GetTwoFactorFirstTimeMailMessage(CultureInfo culture, string systemName, string userName, string fromDate, string personalKey)
        {
            return FillParameters(GetHtmlFile(culture, "Two-Factor-First-message.html"), systemName, userName, fromDate, personalKey);
        }

        private static string FillParameters(string file, string systemName, string userName, string fromDate, string personalKey)
        {
            // Replace swaps every occurrence, and a null value removes the placeholder because
            // Replace treats null as empty.
            file = file.Replace("[SYSTEM-NAME]", systemName);
            file = file.Replace("[USER-NAME]", userName);
            file = file.Replace("[FROM-DATE]", fromDate);
            file = file.Replace("[PERSONAL-KEY]", personalKey);

            return file;
        }

        public static string GetTwoFactorPasswordWillChangeIn7DaysMailMessage(CultureInfo culture, string systemName, string userName, string fromDate, string personalKey)
        {
            return FillParameters(GetHtmlFile(culture, "Two-Factor-Password-Change-7-days-message.html"), systemName, userName, fromDate, personalKey);
        }

        private static string GetHtmlFile(CultureInfo culture, string fileName)
        {
            if (string.IsNullOrEmpty(currentFolder))
            {
                currentFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            // A null culture uses en-US. Otherwise culture.Name picks the folder, so fr-FR reads
            // <folder>/fr-FR/<fileName>.
            string language = "en-US";

            if (culture != null)
            {
                language = culture.Name;
            }

            string fileTwoFactorMessage = Path.Combine(currentFolder, language);
            fileTwoFactorMessage = Path.Combine(fileTwoFactorMessage, fileName);

            // If the culture folder lacks the file, the en-US copy is used. If that is missing
            // too, ReadAllText throws.
            if (!File.Exists(fileTwoFactorMessage))
            {
                fileTwoFactorMessage = Path.Combine(currentFolder, "en-US");
                fileTwoFactorMessage = Path.Combine(fileTwoFactorMessage, fileName);
            }

            return File.ReadAllText(fileTwoFactorMessage);
        }
    }
}
