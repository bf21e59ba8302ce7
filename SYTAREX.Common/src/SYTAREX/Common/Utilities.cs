using System;
using System.IO;

namespace SYTAREX.Common
{
    /// <summary>
    /// Helpers shared by the SYTAREX parts. Partial: each part's helpers are added where its
    /// callers need them.
    /// </summary>
    public static partial class Utilities
    {
        /// <summary>
        /// Appends a dated line to SytarexLogFile.log in the temp folder, the same file the
        /// application logger falls back to. Never throws, so a logging failure cannot hide the
        /// error being logged.
        /// </summary>
        public static void LogToTempFolder(string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "SytarexLogFile.log"), DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " " + message + "\r\n");
            }
            catch (Exception)
            {
            }
        }
    }
}
