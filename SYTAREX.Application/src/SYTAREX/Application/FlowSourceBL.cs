using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class FlowSourceBL
    {
        /// <summary>
        /// Filters the view is an alert or errored
        /// </summary>
        public enum StatusBits { FlowAlert = 1, FlowError = 2 };

        //Column Constants Used To Generate Links to Specific pages with - used together with gridview column names
        public enum Columns
        {
            None,
            Id,
            Name,
            Description,
            MaxFlow,
            FlowUnit
        }

        public enum UserAuthority { View, Operate}

        /// <summary>
        /// Filter database on Medium using group constants
        /// </summary>
        public enum FilterId { NoDeviation = 1, LowDev = 2, HighDev = 3 };

        /// <summary>
        /// Only Operate maps to the operate text. Any other value, including an out-of-range cast,
        /// falls back to view-only.
        /// </summary>
        public static string GetUserAuthorization(UserAuthority authority)
        {
            if (authority == UserAuthority.Operate)
                return SytarexDictionary.Operate;
            return SytarexDictionary.ViewOnly;
        }
    }
}
