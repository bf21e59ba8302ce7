/*
 * Holds the serializable settings for a digital input report: the element ids, time step,
 * grouping, and flags for switch-on counts, on-time and details, plus one table layout. The
 * constructor sets every member and needs TablesDef and PageLayout to exist already from the base
 * constructor.
 */
using SYTAREX.Application;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContract]
    public class DigitalInputReportDef : BaseReportDef
    {
        [DataMember]
        public List<int> Elements { get; set; }

        [DataMember]
        public int TimeResolution { get; set; }

        [DataMember]
        public int CustomTimeResolution { get; set; }

        [DataMember]
        public int ReportGrouping { get; set; }

        /// <summary>
        /// The flags are declared as object and start as boxed bools, so consumers must convert
        /// them.
        /// </summary>
        [DataMember]
        public object ShowNumberOns { get; set; }

        [DataMember]
        public object ShowOnTime { get; set; }

        [DataMember]
        public object ShowDetails { get; set; }

        /// <summary>
        /// No member has the value 6; ElementDesc is 7 here, unlike the flag reports, where it is
        /// 6. Code that maps numbers to columns must use each class's own enum.
        /// </summary>
        public enum Columns
        {
            ElementName = 1,
            DateTime = 2,
            Status = 3,
            NumberOns = 4,
            OnTime = 5,
            ElementDesc = 7
        }

        public DigitalInputReportDef()
        {
            // Only the name, time and status columns are shown by default. NumberOns and OnTime
            // are reported through the Show flags instead.
            TablesDef.Add(new TableDef() { TableName = "ElementList", DisplayedColumns = new List<int>() { (int)Columns.ElementName, (int)Columns.DateTime, (int)Columns.Status } });
            Elements = new List<int>();
            ReportGrouping = (int)PageDataLocation.None;
            TimeResolution = (int)CustomTimeResolutionUnit.TimeResolutionHours;
            CustomTimeResolution = 3600;  // 1 hour on seconds unit
            ShowNumberOns = true;
            ShowOnTime = true;
            ShowDetails = false;
            PageLayout.FixGroupsWidth = 3.5f;
        }



    }
}
