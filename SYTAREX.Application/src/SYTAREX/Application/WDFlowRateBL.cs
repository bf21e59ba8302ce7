/*
 * Lists the runtime property names and the column ids for flow-rate records; no methods, only
 * static lists and an enumeration.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDFlowRateBL
    {
        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = new[] { "LastUpdate" };

        #region Columns
        public enum Columns
        {
            None = 0,
            OwnerId = 1,
            StartTime = 2,
            EndTime = 3,
            DaysOfWeek = 4,
            MaxFlow = 5,

            /// <summary>
            /// The runtime columns start at 40, apart from the configuration columns.
            /// </summary>
            LastUpdate = 40,
            TimeStamp = 41,
            LastSample = 42,
        }
        #endregion
    }
}
