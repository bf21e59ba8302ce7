/*
 * Static metadata for water associations: status filter ids, field numbers, and LastUpdate as the
 * only live value.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDWaterAssocBL
    {
        public enum FilterId
        {
            OK = 1,
            InCommFail = 2,
            InFailure = 3,
            Disabled = 4
        }

        /// <summary>
        /// Fields take 1 to 31, covering the request limits, the alert settings, and the user and
        /// water-type collections at 30 and 31.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            UserId = 4,
            Address = 5,
            Email = 6,
            WebSite = 7,
            Phone = 8,
            Fax = 9,
            WaterVolumeUnit = 10,
            FlowUnit = 11,
            AreaUnit = 12,
            MaxReqTime = 13,
            MaxReqQuantity = 14,
            MaxReqDepth = 15,
            MaxReqTimeWeek = 16,
            MaxReqTimeMonth = 17,
            MaxReqCountDay = 18,
            MaxReqCountWeek = 19,
            MaxReqCountMonth = 20,
            OnGoingReqWeeks = 21,
            WaterFlowExceedAction = 22,
            WaterQuotaExceedAction = 23,
            WaterQuotaExceedWarning1 = 24,
            WaterQuotaExceedWarning2 = 25,
            WaterUnopenAlertMin = 26,
            WaterLeakAlertQuantity = 27,
            HighFlowExceedPercent = 28,
            HighFlowWaitTime = 29,
            WDWaterAssocUsers = 30,
            WDWaterTypes = 31,
            /// <summary>
            /// The update and time fields are 40–42 here rather than 30–32, because 30 and 31
            /// already belong to WDWaterAssocUsers and WDWaterTypes.
            /// </summary>
            LastUpdate = 40,
            TimeStamp = 41,
            LastSample = 42,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };
    }

}
