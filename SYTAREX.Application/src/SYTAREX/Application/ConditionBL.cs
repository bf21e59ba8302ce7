/*
 * Wraps a condition and declares the runtime property names for conditions, condition groups, ifs
 * and thens; CommonBL.GetRuntimeProperties picks one of these arrays for each domain type.
 */
using SYTAREX.Resources;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class ConditionBL
    {
        private SYTAREX.Domain.Condition condition;
        public ConditionBL(SYTAREX.Domain.Condition condition)
        {
            this.condition = condition;
        }

        /// <summary>
        /// Ignores the status argument and returns the OK text for every value.
        /// </summary>
        public static string StatusText(int status)
        {
            return SytarexDictionary.StatusOK;
        }

        #region Data Access

        public static List<string> RealtimeDatabaseProperties = new List<string> { "Status", "ExecuteAfterStarted", "ExecuteForStarted" };

        public static string[] RuntimeProperties = { "Status", "ExecuteAfterStarted", "ExecuteForStarted" };
        public static string[] GroupRuntimeProperties = { };
        public static string[] IfsRuntimeProperties = { "Status" };
        public static string[] ThensRuntimeProperties = { };

        #endregion Data Access
    }
}
