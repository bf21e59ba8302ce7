/*
 * Gives the display text and status kind for a pending task's status bits, and numbers the tasks.
 */
using SYTAREX.Resources;
using static SYTAREX.Common.Utilities;

namespace SYTAREX.Application
{
    public class PendingTaskBL
    {
        #region Tasks
        /// <summary>
        /// Enumerator of available tasks
        /// </summary>
        public enum Tasks
        {
            OpenDigitalOutput = 0x01,
            CloseDigitalOutput = 0x02,
            StopMainLine = 0x03
        }
        #endregion

        /// <summary>
        /// Bit 0x04 is tested before 0x08, so a status of 12 with both bits set reads as comm
        /// failure; bit 0x01 is not examined here.
        /// </summary>
        public static string StatusText(int status)
        {
            string statusText = SytarexDictionary.StatusOK;

            if ((status & 0x04) > 0) //bit 2 dv not reachable
                statusText = SytarexDictionary.CommFail;
            else if ((status & 0x08) > 0) //bit 3 hardware failure
                statusText = SytarexDictionary.HardwareFailure;

            return statusText;
        }

        /// <summary>
        /// Starts from OK and passes the running result through three SetStatusType calls, for
        /// masks 0x04, 0x08 and 0x01 in that order.
        /// </summary>
        public static StatusType GetStatusType(int status)
        {
            StatusType type;
            type = StatusType.OK;
            type = Common.Utilities.SetStatusType(status, 0x04, type, StatusType.CommFail);
            type = Common.Utilities.SetStatusType(status, 0x08, type, StatusType.HardwareFailed);
            type = Common.Utilities.SetStatusType(status, 0x01, type, StatusType.Pending);
            return type;
        }
    }
}
