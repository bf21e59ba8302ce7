/*
 * Static metadata for water sources, plus GetFlow, which reads one hourly value out of a
 * comma-separated weekly string.
 */
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDWaterSourceBL
    {
        public enum FilterId
        {
            OK = 1,
            InCommFail = 2,
            InFailure = 3,
            Disabled = 4
        }

        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            Disable = 4,
            MainLineId = 5,
            PressureSensorId = 6,
            LevelSensorId = 7,
            DigitalInputId = 8,
            Latitude = 9,
            Longitude = 10,
            Zoom = 11,
            WDWaterTypeId = 12,
            AnnualCapacity = 13,
            WDDistNodes = 14,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };


        /// <summary>
        /// Returns the zero-based field dow*24 + hour - 1 of weekFlows, so hour 1 is a day's first
        /// field. For example, Monday at hour 3 gives field 26.
        /// </summary>
        public static double GetFlow(string weekFlows, DayOfWeek dow, int hour)
        {
            int start = (int)dow * 24 + hour - 1;
            int nStart = 0;
            int nEnd = weekFlows.Length - 1;
            int cnt = 0;
            for (int i = 0; i < weekFlows.Length; i++)
            {
                if (weekFlows[i] == ',')
                {
                    // The comma before the wanted field marks its start. For field 0 there is no
                    // such comma, so nStart stays 0.
                    if (cnt + 1 == start)
                    {
                        nStart = i + 1;
                    }

                    // The comma after the wanted field marks its end. For the last field there is
                    // none, so nEnd stays at the string's end.
                    if (cnt == start)
                    {
                        nEnd = i - 1;
                        break;
                    }

                    cnt++;
                }
            }

            string flowStr = weekFlows.Substring(nStart, nEnd - nStart + 1);
            double flow = 0;
            // Text that does not parse in the current culture gives 0.
            double.TryParse(flowStr, out flow);

            return flow;
        }

    }

}
