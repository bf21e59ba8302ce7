/*
 * Static metadata for tickets: field numbers, and Status and LastUpdate as the live values.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDTicketBL
    {
       
        /// <summary>
        /// Ticket fields run 1 to 11, then 30–32 for the update and time fields.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            OpenById = 3,
            OpenDate = 4,
            CloseById = 5,
            CloseDate = 6,
            ElementType = 7,
            ElementId = 8,
            Status = 9,
            Ergant = 10,
            TicketNotes = 11,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "Status", "LastUpdate" };
        public static string[] RuntimeProperties = { "Status", "LastUpdate" };
    }

}
