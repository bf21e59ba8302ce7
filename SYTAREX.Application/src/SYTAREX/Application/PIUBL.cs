/*
 * Holds column ids and property-name lists for the PIU entity, and turns its nullable status mask
 * into display text.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class PIUBL
    {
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
        /// <summary>
        /// Bit 0x01 selects the comm-failure text and any other status gives OK. A null status
        /// returns empty, and statusTooltip is always left empty.
        /// </summary>
        public static string GetStatus(int? status, out string statusTooltip)
        {
            string ret = string.Empty;
            statusTooltip = string.Empty;
            if (status == null)
                return string.Empty;
            if ((status & 0x01) > 0)
            {
                ret = SYTAREX.Resources.IccDictionary.PiuDef_Failure_CommFailure;
            }
            else
            {
                ret = SYTAREX.Resources.SytarexDictionary.StatusOK;
            }
            return ret;
        }

        public static List<string> RealtimeDatabaseProperties = new List<string>() { "Address", "LastSample", "LastUpdate", "Status" };
        /// <summary>
        /// Holds the realtime names except Address.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "LastSample", "LastUpdate", "Status" };
    }
}
