// ===============================================================================
using System;
using System.Windows;
using System.Globalization;
using System.Threading;
// ===============================================================================
namespace SYTAREX.Application
{
    public class GlobalizationUtilities
    {
        /// <summary>
        /// Sets both the UI and formatting culture on the calling thread. With allThreads true it
        /// also sets the process-wide defaults used by threads that have not set their own culture.
        /// A null or unknown cultureName makes the CultureInfo constructor throw; the empty catch
        /// swallows this and leaves every culture unchanged.
        /// </summary>
        public static void SetCulture(string cultureName, bool allThreads=false)
        {
            try
            {
                var culture = new CultureInfo(cultureName);
                Thread.CurrentThread.CurrentUICulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
                if (allThreads)
                {
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                    CultureInfo.DefaultThreadCurrentUICulture = culture;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scans the specific cultures for a matching LCID and sets only the calling thread's
        /// cultures. If nothing matches, nothing changes and no error is raised; unlike the string
        /// overload, it never sets the process defaults.
        /// </summary>
        public static void SetCulture(int lcid)
        {
            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            foreach (var c in cultures)
                if (c.LCID == lcid)
                {
                    Thread.CurrentThread.CurrentCulture = c;
                    Thread.CurrentThread.CurrentUICulture = c;
                    return;
                }
        }

        /// <summary>
        /// Reads CurrentCulture, so the result follows whatever culture was last set on this
        /// thread. For right-to-left cultures the message box is right-aligned with right-to-left
        /// reading.
        /// </summary>
        public static MessageBoxOptions GetMessageBoxOptions()
        {
            if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
                return MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            else
                return MessageBoxOptions.None;
        }

        public static Boolean IsRightToLeft()
        {
            return CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
        }

    }
}
