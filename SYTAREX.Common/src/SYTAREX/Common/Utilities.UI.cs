using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// True when the current culture writes clock times with an AM/PM designator.
        /// </summary>
        public static bool HasAMPMTimeFormat
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t"); }
        }

        /// <summary>
        /// Runs an asynchronous action after the given delay without blocking the caller; the
        /// action continues on the caller's context (the UI thread when called from it). A failure
        /// is logged, not thrown.
        /// </summary>
        public static async void AwaitTask(Func<Task> action, int delayMilliseconds)
        {
            try
            {
                await Task.Delay(delayMilliseconds);
                await action();
            }
            catch (Exception ex)
            {
                LogToTempFolder(ex.ToString());
            }
        }

        /// <summary>
        /// Names the current thread for logs and debuggers; a thread that already has a name keeps
        /// it.
        /// </summary>
        public static void SetThreadName(string name)
        {
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = name;
        }
    }
}
