/*
 * Holds the numbers the operational domain screens use for columns, filters, preview types,
 * property choices and run states. It also turns an authority level or a numeric state into
 * localized text. Every member besides the constructor is static.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class OperationalDomainBL
    {
        public OperationalDomainBL(SensorDI sensor)
        {
        }

        /// <summary>
        /// Enumerator of all columns.
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// Columns are grouped in blocks (base factor from 11, user items from 21, main lines
            /// from 30, stations from 40), and each sub-column is numbered just after its block's
            /// head.
            /// </summary>
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            OperationalDomainUsersList = 4,
            WSImpact = 5,
            WeatherStation = 6,
            WSType = 7,
            WeatherStationPreview = 8,
            FactorPreview = 9,

            // Base factor
            Factor = 11,
            FactorImpact = 12,
            FactorType = 13,
            FactorMin = 14,
            FactorMax = 15,

            // User items
            ItemsSummary = 21,
            ItemsSummary_EntityTypeName = 22,
            ItemsSummary_EntityName = 23,
            ItemsSummary_EntityDescription = 24,

            //Main Lines
            OperationalDomainMainLines = 30,
            OperationalDomainMainLines_EntityName = 31,
            OperationalDomainMainLines_EntityDescription = 32,
            OperationalDomainMainLines_AssociatedTypeName = 33,

            //Stations
            OperationalDomainStations = 40,
            OperationalDomainStations_EntityName = 41,
            OperationalDomainStations_EntityDescription = 42,
            OperationalDomainStations_AssociatedTypeName = 43
        }

        /// <summary>
        /// Enumerator of factor preview types.
        /// </summary>
        public enum FactorType
        {
            /// <summary>
            /// Local and Linked share the values 0 and 1 with WeatherStationType, but the two enums
            /// are separate types and do not convert implicitly.
            /// </summary>
            Local = 0,
            Linked = 1
        }

        /// <summary>
        /// Enumerator of all available filters.
        /// </summary>
        public enum FilterId
        {
            All = 0
        }

        /// <summary>
        /// Enumerator of weather station property preview values.
        /// </summary>
        public enum Properties
        {
            Value = 0,
            Accumulator = 1
        }

        /// <summary>
        /// Enumerator of OD states.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// GetStatusName compares a raw int against these values, so changing one changes which
            /// number maps to which text.
            /// </summary>
            Run = 0,
            Pause = 1,
            Stopped = 2
        }

        public enum UserAuthority
        {
            View = 0,
            Operate = 1
        }

        /// <summary>
        /// Enumerator of weather station preview types.
        /// </summary>
        public enum WeatherStationType
        {
            Local = 0,
            Linked = 1
        }

        /// <summary>
        /// Operate alone maps to the operate text; View and any undefined value give view-only.
        /// </summary>
        public static string GetUserAuthorization(UserAuthority authority)
        {
            switch (authority)
            {
                case UserAuthority.Operate:
                    return SytarexDictionary.Operate;
                case UserAuthority.View:
                default:
                    return SytarexDictionary.ViewOnly;
            }
        }

        /// <summary>
        /// Takes a raw int, not States: 1 gives the pause text, 2 the stop text, and 0 or any other
        /// number, such as 7 or -1, the running text.
        /// </summary>
        public static string GetStatusName(int state)
        {
            switch (state)
            {
                case (int)States.Pause:
                    return SytarexDictionary.OperationalDomain_PauseState;

                case (int)States.Stopped:
                    return SytarexDictionary.OperationalDomain_StopState;

                case (int)States.Run:
                default:
                    return SytarexDictionary.OperationalDomain_RunningState;
            }
        }

        /// <summary>
        /// Both collections hold Status, Factor and ResumeTime in the same order.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "Status", "Factor", "ResumeTime" };

        public static string[] RuntimeProperties = new string[] { "Status", "Factor", "ResumeTime" };
    }
}
