/*
 * Holds the serializable settings for a logic flag report: the element ids, time step, grouping,
 * display flags and one default table. The constructor sets all members and assumes the base
 * constructor has already created TablesDef and PageLayout.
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
    public class LogicFlagReportDef : BaseReportDef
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
        /// Object-typed flags that start as boxed bools, so consumers must convert them before
        /// testing.
        /// </summary>
        [DataMember]
        public object ShowNumberOns { get; set; }

        [DataMember]
        public object ShowOnTime { get; set; }

        [DataMember]
        public object ShowDetails { get; set; }

        /// <summary>
        /// Column numbers as stored in DisplayedColumns. ElementDesc is 6 here, unlike the analog
        /// enums.
        /// </summary>
        public enum Columns
        {
            ElementName = 1,
            DateTime = 2,
            Status = 3,
            NumberOns = 4,
            OnTime = 5,
            ElementDesc = 6
        }

        public LogicFlagReportDef()
        {
            // The default table shows three columns: name, time and status.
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
