/*
 * Static metadata for association members: field numbers, and LastUpdate as the only live value.
 */
using System.Collections.Generic;


namespace SYTAREX.Application
{
    public class WDWaterAssocUserBL
    {
        public enum Columns
        {
            None = 0,
            UserId = 1,
            MembershipNum = 2,
            WDWaterAssocId = 3,
            WDWaterAssoc = 4,
            JoinDate = 5,
            UserName = 6,
            /// <summary>
            /// As in WDWaterAssocBL, the update and time fields are numbered 40–42.
            /// </summary>
            LastUpdate = 40,
            TimeStamp = 41,
            LastSample = 42,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };

    }

}
