/*
 * Reads adapter status and address values for display: GetStatus turns a nullable status into a
 * text, HasCommFailure tests the same 0x01 bit, and GetIpAddress formats a packed 32-bit address
 * as four dotted decimal parts.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class SrcDecAdapterBL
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
            Address = 4,
            StatusText = 8,
            LastUpdate = 9,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
        }
        #endregion

        public enum LinkType
        {
            RS232 = 1,
            IP = 2,
        }

        /// <summary>
        /// A null status gives an empty text. statusTooltip is set to an empty string on every
        /// path.
        /// </summary>
        public static string GetStatus(int? status, out string statusTooltip)
        {
            string alarmText = string.Empty;

            statusTooltip = string.Empty;
            if (!status.HasValue)
            {
                return string.Empty;
            }

            status = status ?? 0;

            if ((status & 0x01) > 0)
            {
                alarmText = Resources.SytarexDictionary.SrcDecAdapterCommFailure;
            }

            // The 0x40 check runs after the 0x01 check and overwrites it, so 0x41 gives the
            // two-wire failure text; only when neither bit is set is the OK text used.
            if ((status & 0x40) > 0)
            {
                alarmText = Resources.SytarexDictionary.TwoWire_Failure;
            }
            else if (string.IsNullOrEmpty(alarmText))
            {
                alarmText = Resources.SytarexDictionary.StatusOK;
            }

            return alarmText;
        }

        public static string GetIpAddress(uint address)
        {
            return string.Format("{0}.{1}.{2}.{3}", address >> 24, (address & 0x00FF0000) >> 16, (address & 0x0000FF00) >> 8, (address & 0x000000FF));
        }

        /// <summary>
        /// Tests the same bit that GetStatus reports as an adapter communication failure.
        /// </summary>
        public static bool HasCommFailure(int status)
        {
            if ((status & 0x01) > 0)
            {
                return true;
            }

            return false;
        }
    }
}
