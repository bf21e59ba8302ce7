/*
 * Declares fixed identifiers for domain records: numbered grid columns, a single filter value and
 * two matching lists of property names. There is no logic here, so these values mean something
 * only through their numbers and strings.
 */
using System.Collections.Generic;

using Resources = SYTAREX.Resources.SytarexDictionary;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application
{
    /// <summary>
    /// Columns 11 to 34 count items of each entity type in the domain; 51 to 58 are alarm levels.
    /// </summary>
    public class DomainBL
    {
        /// <summary>
        /// Values fall into separate blocks with unused gaps between them: 0 to 3 for basic fields,
        /// 4 to 7 for the items summary, 11 to 28 for counts and 51 to 58 for alarm levels. Every
        /// value is distinct, so a new column needs a number that is not already taken.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,

            ItemsSummary = 4,
            ItemsSummary_Type = 5,
            ItemsSummary_EntityName = 6,
            ItemsSummary_EntityDescription = 7,

            FieldUnits = 11,
            MainLines = 12,
            Valves = 13,
            DIs = 14,
            DOs = 15,
            AIs = 16,
            AOs = 17,

            DummyFlags = 18,
            LogicalFlags = 19,
            ExternalFlags = 20,
            Meters = 21,
            Sensors = 22,
            VirtualMeters = 23,
            VirtualAIs = 24,

            FertPumps = 25,
            FertFarms = 26,
            FilterPrograms = 27,
            FertTanks = 28,

            /// <summary>
            /// Max levels take 51 to 54 from day to year and Min levels take 55 to 58, whereas the
            /// property lists interleave them as Min then Max for each period.
            /// </summary>
            MaxDayAlarmLevel = 51,
            MaxWeekAlarmLevel = 52,
            MaxMonthAlarmLevel = 53,
            MaxYearAlarmLevel = 54,
            MinDayAlarmLevel = 55,
            MinWeekAlarmLevel = 56,
            MinMonthAlarmLevel = 57,
            MinYearAlarmLevel = 58
        }

        /// <summary>
        /// All, with value 0, is the only filter defined.
        /// </summary>
        public enum FilterId
        {
            All = 0
        }

        /// <summary>
        /// The alarm-level properties here match the Min and Max columns; both lists hold the same
        /// names and must be changed together.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "HasCommFail", "HasHardwareFail", "HasMainLineAlarm",
                                                                                        "HasManualOpenValve", "HasProgramAlarm", "HasProgramOpenValve", "HasStopLine",
                                                                                        "MinDayAlarmLevel", "MaxDayAlarmLevel", "MinWeekAlarmLevel", "MaxWeekAlarmLevel",
                                                                                        "MinMonthAlarmLevel", "MaxMonthAlarmLevel", "MinYearAlarmLevel", "MaxYearAlarmLevel" };
        /// <summary>
        /// This is a separate array built from its own initializer, so changing the list at runtime
        /// leaves it untouched.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "HasCommFail", "HasHardwareFail", "HasMainLineAlarm",
                                                                        "HasManualOpenValve", "HasProgramAlarm", "HasProgramOpenValve", "HasStopLine",
                                                                        "MinDayAlarmLevel", "MaxDayAlarmLevel", "MinWeekAlarmLevel", "MaxWeekAlarmLevel",
                                                                        "MinMonthAlarmLevel", "MaxMonthAlarmLevel", "MinYearAlarmLevel", "MaxYearAlarmLevel" };
    }
}
