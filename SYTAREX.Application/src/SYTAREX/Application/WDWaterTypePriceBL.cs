/*
 * Static metadata for water-type prices: field numbers, including the price tiers and start time,
 * and LastUpdate as the only live value.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDWaterTypePriceBL
    {
        /// <summary>
        /// Fields run 1 to 7, then 30–32 for the update and time fields.
        /// </summary>
        public enum Columns
        {
            None = 0,
            WDWaterTypeId = 1,
            WDWaterType = 2,
            Price = 3,
            PriceLow = 4,
            PriceNormal = 5,
            PriceHigh = 6,
            StartDateTime = 7,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };

    }

}
