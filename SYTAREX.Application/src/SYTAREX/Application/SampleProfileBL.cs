/*
 * Holds the column codes and predefined-profile codes for sample profiles, and turns a profile
 * into its display name. GetName(SampleProfile) returns an empty string for null and otherwise
 * calls GetName(string, int). That method keeps the stored name for id 0 or for any id other than
 * the two predefined codes, and returns localized resource text for those two.
 */
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class SampleProfileBL
    {        
        public enum Columns
        {
            None = 0,
            Name,
            Description,
            DigitalInput,
            DigitalOutput,
            AnalogInput,
            AnalogOutput,
            Counters,
            VirtualAI,
            Dummy,
            LogicCondition,
            /// <summary>
            /// Explicit values restart the count, so FertPump is 21, FilterProgram 22, TATI 31 and
            /// ReportMeter 32.
            /// </summary>
            Irrigation = 20,
            FertPump,
            FilterProgram,
            RemoteUnit = 23,
            Accumulation = 30,
            TATI,
            ReportMeter
        }
        public enum DefaultSampleCode
        {
            Municipal = 1,
            Agriculture = 2
        }
        /// <summary>
        /// Properties to be updated on realtime database
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>();
        public static string[] RuntimeProperties = new string[0];

        public static string GetName(SampleProfile s)
        {
            if (s == null) return string.Empty;
            return GetName(s.Name, s.PredefinedId);
        }

        public static string GetName(string name, int predefineId)
        {
            if (predefineId == 0) return name;

            switch ((DefaultSampleCode)predefineId)
            {
                case DefaultSampleCode.Municipal: return SytarexDictionary.SampleProfileDef_Municipal;
                case DefaultSampleCode.Agriculture: return SytarexDictionary.SampleProfileDef_Agriculture;
                default: return name;
            }
        }
    }
}
