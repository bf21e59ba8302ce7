using SYTAREX.Resources;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// Display severity of an element's status bits; a higher value is more severe. Names that
        /// the element classes use for the same level share its value.
        /// </summary>
        public enum StatusType
        {
            // No status known.
            None = -1,
            NONE = -1,
            NotUpdated = -1,
            Normal = 0,
            Ok = 0,
            OK = 0,
            NORMAL = 0,
            Enabled = 0,
            Good = 0,
            Information = 1,
            Indication = 1,
            Disabled = 1,
            Pending = 1,
            Notify = 2,
            DIF = 2,
            Warning = 3,
            WARNING = 3,
            ErrorWarning = 3,
            UnCertain = 3,
            Limited = 3,
            Alarm = 4,
            Failure = 5,
            Failed = 5,
            Error = 5,
            HardwareFailure = 5,
            HWFAILURE = 5,
            HWFail = 5,
            HardwareFailed = 5,
            Fail = 5,
            Fault = 5,
            Malfunction = 5,
            Bad = 5,
            HasIssues = 5,
            CRITICAL = 5,
            CommunicationFailure = 6,
            CommFail = 6,
            CommLost = 6
        }

        /// <summary>
        /// Folds one status bit into a running status type: when the bit is set in status and
        /// type is more severe than current, type is returned, otherwise current.
        /// </summary>
        public static StatusType SetStatusType(long status, long bit, StatusType current, StatusType type)
        {
            if ((status & bit) != 0 && type > current)
                return type;
            return current;
        }

        /// <summary>
        /// Folds one status bit into a running status text: when the bit is set, the first fault
        /// (current empty or the OK text) gives text, and any later one gives multipleText.
        /// </summary>
        public static string SetStatusText(long status, long bit, string current, string text, string multipleText)
        {
            if ((status & bit) == 0)
                return current;
            if (string.IsNullOrEmpty(current) || current == SytarexDictionary.StatusOK)
                return text;
            return multipleText;
        }
    }
}
