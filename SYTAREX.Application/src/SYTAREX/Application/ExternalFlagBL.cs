/*
 * Collects the column numbers, open and close filter ids, property enum and runtime property names
 * for an external flag. The constructor only keeps the ExternalFlag it is given, and the enums and
 * name lists are static.
 */
using SYTAREX.Domain;
using System.Collections.Generic;



namespace SYTAREX.Application
{
    public class ExternalFlagBL
    {
        /// <summary>
        /// RecordHistory is pinned to 5, so no column takes 4; Status and LastSample follow FullId
        /// as 21 and 22.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name,
            Description,
            AccessId,
            RecordHistory = 5,
            FullId = 20,
            Status,
            LastSample,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }

        public enum FilterId
        {
            Open = 1,
            Close = 2
        }

        public enum Properties
        {
            Status
        }

        ExternalFlag flag;
        public ExternalFlagBL(ExternalFlag flag)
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
        /// Runtime properties of External flag.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "Status","LastUpdate","LastSample"
        };


        #endregion
    }
}
