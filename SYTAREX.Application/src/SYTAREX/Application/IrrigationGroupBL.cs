/*
 * Names the irrigation group properties that are refreshed live: a longer realtime database list
 * and a shorter runtime array drawn from it.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;
using System.Windows;

namespace SYTAREX.Application
{
    public class IrrigationGroupBL
    {
        /// <summary>
        /// Holds seventeen names, and all ten runtime names appear here too. The order differs from
        /// the runtime array: LastSample and LastUpdate come after StopTime here.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "CurrentProgram", "Group_Status", "GroupSuspend", "NextStartTime",
                                                                                "DayInterval", "IntervalBetweenCycles", "IntervalType", "IrrigationDays", "NumberOfCycles",
                                                                                "StartTime", "StopTime", "LastSample", "LastUpdate", "ReadyStartTime", "RemainingCycles", "RemainingDays", "PendingRequest" };

        /// <summary>
        /// Scheduling fields such as DayInterval, StartTime and StopTime are only in the realtime
        /// list, not in the runtime list.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "CurrentProgram", "Group_Status", "GroupSuspend", "NextStartTime", "LastSample",
                                                                    "LastUpdate", "ReadyStartTime", "RemainingCycles", "RemainingDays", "PendingRequest" };
    }
}
