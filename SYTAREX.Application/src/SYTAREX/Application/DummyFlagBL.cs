/*
 * Collects the column numbers, filter and property enums and the runtime property names used for a
 * dummy flag. An instance only holds the DummyFlag given to its constructor, while the enums and
 * the two name lists are static and need no instance.
 */
using SYTAREX.Domain;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class DummyFlagBL
    {
        /// <summary>
        /// Members without a value count on from the one before: Name is 1, RecordHistory 5, Status
        /// follows FullId as 21, and the map fields take 35 to 37.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name,
            Description,
            AccessId,
            IsBurst,
            RecordHistory,

            FullId = 20,
            Status,
            LastSample,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }

        public enum FilterId
        {
            On = 1,
            Off = 2
        }

        public enum Properties
        {
            Status
        }

        private DummyFlag flag;

        public DummyFlagBL(DummyFlag flag)
        {
            this.flag = flag;
        }

        #region Reports - Preview - Real Time - Log Mgmt.

        /// <summary>
        /// Properties updated by Realtime manager in database.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "Status","LastUpdate","LastSample"
        };

        /// <summary>
        /// Runtime properties of Dummy flag.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "Status","LastUpdate","LastSample"
        };

        #endregion
    }
}
