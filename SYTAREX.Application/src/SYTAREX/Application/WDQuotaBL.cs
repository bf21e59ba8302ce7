/*
 * Lists the runtime property names and the column ids for quota records; the runtime columns start
 * at 30, after the configuration columns 1 to 11.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDQuotaBL
    {
        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = new[] { "LastUpdate" };

        #region Columns
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            TimeType = 3,
            Quota = 4,
            QuotaUnit = 5,
            StartTime = 6,
            EndTime = 7,
            IsQuotaFactor = 8,
            QuotaFactor = 9,
            CropTypeId = 10,
            ConsumerPointId = 11,

            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,
        }
        #endregion
    }
}
