/*
 * Interprets status words for source decoders. Two bits matter: bit 1 for a communication failure
 * and bit 2048 for an adapter failure. The HW-status methods first shift their input right by 16,
 * so they read bits 16 and 27 of the raw word, while the alarm, tooltip and Has* methods test the
 * same masks on the unshifted value. Two further methods map a module type id to channel counts in
 * the first module.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using System.Collections.Generic;
using System.Text;

namespace SYTAREX.Application
{
    public class SrcDecBL
    {
        /// <summary>
        /// RuntimeProperties holds the same names minus Address.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "Address", "LastSample", "LastUpdate", "Status" };
        public static string[] RuntimeProperties = new[] { "LastSample", "LastUpdate", "Status" };

        #region Columns
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            ModuleType = 3,
            Address = 4,
            AdapterId = 5,
            StatusText = 8,
            LastUpdate = 9,
            LastSample = 10,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
        }
        #endregion

        /// <summary>
        /// With 0x08010000, shifting gives 0x0801, so both properties are set on epvd: the decoder
        /// with its failure text and the adapter with its communication-failure text.
        /// </summary>
        public static void FillHardwareStatus(ElementPropertiesViewData epvd, int hwStatus)
        {
            hwStatus >>= 16;

            bool comFail = (hwStatus & 1) != 0;
            bool extFail = (hwStatus & 2048) != 0;
            if (comFail)
            {
                epvd.SetProperty(Resources.SytarexDictionary.SrcDec, Resources.SytarexDictionary.VelvetroDef_Failure_CommFailure);
            }
            if (extFail)
            {
                epvd.SetProperty(Resources.SytarexDictionary.SrcDecAdapter, Resources.SytarexDictionary.SrcDecAdapterCommFailure);
            }
        }

        /// <summary>
        /// Builds the adapter part first and the decoder part second, each followed by a separator,
        /// so extFail alone yields "&lt;adapter&gt; &lt;comm fail&gt;, " with the trailing comma
        /// and space kept. No failure gives an empty string.
        /// </summary>
        public static string GetHardwareFailure(int hwStatus)
        {
            hwStatus >>= 16;

            bool comFail = (hwStatus & 1) != 0;
            bool extFail = (hwStatus & 2048) != 0;

            StringBuilder sb = new StringBuilder();
            if (extFail)
            {
                sb.Append(Resources.SytarexDictionary.SrcDecAdapter);
                sb.Append(" ");
                sb.Append(Resources.SytarexDictionary.CommFail);
                sb.Append(", ");
            }

            if (comFail)
            {
                sb.Append(Resources.SytarexDictionary.SrcDec);
                sb.Append(" ");
                if (comFail)
                {
                    sb.Append(Resources.SytarexDictionary.CommFail);
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only bit 1 is passed to Common.Utilities; the OK text is used only when that step leaves
        /// the text empty and returnOK is true.
        /// </summary>
        public static string GetAlarmStatusText(int status, bool returnOK)
        {
            string alarmText = string.Empty;

            alarmText = Common.Utilities.SetStatusText(status, 1, alarmText, Resources.SytarexDictionary.CommFail, Resources.SytarexDictionary.CommFail);

            if (string.IsNullOrEmpty(alarmText))
            {
                if (returnOK)
                {
                    alarmText = Resources.SytarexDictionary.StatusOK;
                }
            }

            return alarmText;
        }
        /// <summary>
        /// Both bits 1 and 2048 are paired with Alarm, so either one is enough to raise it.
        /// </summary>
        public static Common.Utilities.StatusType GetAlarmStatusType(int status)
        {
            var statusType = Common.Utilities.StatusType.Ok;
            statusType = Common.Utilities.SetStatusType(status, 1, statusType, Common.Utilities.StatusType.Alarm);
            statusType = Common.Utilities.SetStatusType(status, 2048, statusType, Common.Utilities.StatusType.Alarm);

            return statusType;
        }
        /// <summary>
        /// A null Status counts as 0. When both bits are set, the two texts are joined with a
        /// newline, communication failure first.
        /// </summary>
        public static string GetToolTip(SrcDec srcDec)
        {
            int status = srcDec.Status ?? 0;
            var alarmText = string.Empty;

            if ((status & 1) > 0)
            {
                alarmText += (!string.IsNullOrWhiteSpace(alarmText) ? "\n" : string.Empty) + Resources.SytarexDictionary.CommFail;
            }

            if ((status & 2048) > 0)
            {
                alarmText += (!string.IsNullOrWhiteSpace(alarmText) ? "\n" : string.Empty) + Resources.SytarexDictionary.SrcDecAdapterCommFailure;
            }

            return alarmText;
        }

        /// <summary>
        /// Only module type 6001 has one digital input; every other id gives 0.
        /// </summary>
        public static int GetDigitalInChannelsInFirstModule(int moduleTypeId)
        {
            if (moduleTypeId == 6001)
                return 1;

            return 0;
        }

        /// <summary>
        /// Ids 6002 to 6005 give 1, 2, 4 and 6 outputs; any other id gives 0.
        /// </summary>
        public static int GetDigitalOutChannelsInFirstModule(int moduleTypeId)
        {
            switch (moduleTypeId)
            {
                case 6002: return 1;
                case 6003: return 2;
                case 6004: return 4;
                case 6005: return 6;
            }

            return 0;
        }
        public static bool HasCommFailure(int status)
        {
            if ((status & 0x01) > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Tests bit 0x800, the same bit as 2048 in the other methods.
        /// </summary>
        public static bool HasHWFailure(int status)
        {
            if ((status & 0x800) > 0)
            {
                return true;
            }

            return false;
        }
    }
}
