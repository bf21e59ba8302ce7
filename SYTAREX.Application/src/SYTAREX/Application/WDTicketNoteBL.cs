/*
 * Static metadata for ticket notes: field numbers 1 to 5 plus 30–32, and Status and LastUpdate as
 * the live values.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDTicketNoteBL
    {
        public enum Columns
        {
            None = 0,
            UserId = 1,
            WriteTime = 2,
            Status = 3,
            Note = 4,
            WDTicketId = 5,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "Status", "LastUpdate" };
        public static string[] RuntimeProperties = { "Status", "LastUpdate" };
    }

}
