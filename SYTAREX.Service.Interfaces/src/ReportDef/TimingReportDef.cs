/*
 * Holds when a report runs (a time value plus optional weekly or monthly day lists) and the list
 * of destinations it is sent to. The constructor sets only the two flags, so WeeklyReportDays,
 * MonthlyReportDays and TimingDefList stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContract]
    public class TimingReportDef
    {
        [DataMember]
        public int Time { get; set; }

        [DataMember]
        public bool WeeklyReportDaysFlag { get; set; }

        /// <summary>
        /// Day numbers are held as bytes.
        /// </summary>
        [DataMember]
        public List<byte> WeeklyReportDays { get; set; }

        [DataMember]
        public bool MonthlyReportDaysFlag { get; set; }

        [DataMember]
        public List<byte> MonthlyReportDays { get; set; }

        [DataMember]
        public List<TimingDestDef> TimingDefList {get; set;}

        /// <summary>
        /// The lists are not created here, so code must check for null or create them before adding
        /// items.
        /// </summary>
        public TimingReportDef()
        {
            MonthlyReportDaysFlag = false;
            WeeklyReportDaysFlag = false;
        }
    }
}
