/*
 * Declares the realtime and runtime property names and the column ids for fertilizer types; the
 * runtime list adds Fertilize to the single realtime name.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class FertTypeBL
    {
        #region Data Access
        public FertTypeBL()
        {

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "PendingRequest" };

        public static string[] RuntimeProperties = { "PendingRequest", "Fertilize" };

        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            LiterInUnit = 4,
            FullId = 10
        }

        #endregion Data Access
    }
}
