/*
 * Holds the column codes and predefined-schedule codes for sample programs, and turns a schedule
 * into its display name. A null schedule gives an empty string, and PredefinedId 0 keeps the
 * schedule's own Name. Each of the seven predefined codes maps to a localized resource string, and
 * any other id falls back to the stored name.
 */
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class SampleProgramBL
    {
        public enum Columns
        {
            None = 0,
            Name,
            Description
        }
        public enum DefaultSampleCode
        {
            Every15Min = 1,
            Every30Min = 2,
            Every1Hour = 3,
            Every2Hour = 4,
            Every4Hour = 5,
            Every6Hour = 6,
            /// <summary>
            /// At2130 is 10, so ids 7 to 9 have no predefined text and keep the stored name.
            /// </summary>
            At2130 = 10
        }
        /// <summary>
        /// Properties to be updated on realtime database
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>();
        /// <summary>
        /// Both property lists start empty and are public static fields, so anything one caller
        /// adds or assigns is seen by all others.
        /// </summary>
        public static string[] RuntimeProperties = new string[0];

        public static string GetName(Schedule s)
        {
            if (s == null) return string.Empty;
            return GetName(s.Name, s.PredefinedId);
        }

        public static string GetName(string name, int predefinedId)
        {
            if (predefinedId == 0) return name;

            // predefined name will be written here
            switch ((DefaultSampleCode)predefinedId)
            {
                case DefaultSampleCode.Every15Min: return SytarexDictionary.SampleProgramDef_Every15Min;
                case DefaultSampleCode.Every30Min: return SytarexDictionary.SampleProgramDef_Every30Min;
                case DefaultSampleCode.Every1Hour: return SytarexDictionary.SampleProgramDef_Every1Hour;
                case DefaultSampleCode.Every2Hour: return SytarexDictionary.SampleProgramDef_Every2Hour;
                case DefaultSampleCode.Every4Hour: return SytarexDictionary.SampleProgramDef_Every4Hour;
                case DefaultSampleCode.Every6Hour: return SytarexDictionary.SampleProgramDef_Every6Hour;
                case DefaultSampleCode.At2130: return SytarexDictionary.SampleProgramDef_At2130;
                default: return name;
            }
        }
    }
}
