/*
 * Lists the runtime property name and the column ids for water-association technician records; no
 * methods, only static lists and an enumeration.
 */
using SYTAREX.Common;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDWaterAssocTechnicianBL
    {
        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = new[] { "LastUpdate" };

        #region Columns
        public enum Columns
        {
            None = 0,
            UserId = 1,
            WDWaterAssocId = 3,
            WDWaterAssoc = 4,
            UserName = 6,
            LastUpdate = 40,

            TimeStamp = 41,
            LastSample = 42,
        }
        #endregion
    }
}
