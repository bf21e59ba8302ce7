/*
 * Static metadata for distribution nodes: status filter ids, field numbers, and LastUpdate as the
 * only live value.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDDistNodeBL
    {
        public enum FilterId
        {
            OK = 1,
            InCommFail = 2,
            InFailure = 3,
            Disabled = 4
        }

        /// <summary>
        /// Field numbers run 1 to 14, with WDConsumerPoints at 14, then jump to 30–32 for the
        /// update and time fields.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            Disable = 4,
            MainLineId = 5,
            PressureSensorId = 6,
            WDWaterSourceId = 7,
            DigitalInputId = 8,
            Latitude = 9,
            Longitude = 10,
            Zoom = 11,
            WDWaterTypeId = 12,
            AnnualCapacity = 13,
            WDConsumerPoints = 14,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };

    }

}
