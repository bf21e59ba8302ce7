/*
 * Holds the serializable settings for an external flag report: the element ids, time step,
 * grouping, display flags and a default three-column table. The constructor gives every member a
 * value and needs the base constructor to have already created TablesDef and PageLayout.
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
    public class ExternalFlagReportDef : BaseReportDef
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
        /// Declared as object. The constructor assigns boxed bools, so readers must convert them.
        /// </summary>
        [DataMember]
        public object ShowNumberOns { get; set; }

        [DataMember]
        public object ShowOnTime { get; set; }

        [DataMember]
        public object ShowDetails { get; set; }

        /// <summary>
        /// ElementDesc is 6 here but 7 in the analog and digital input enums, so a column number
        /// means something only alongside its own report class.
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

        public ExternalFlagReportDef()
        {
            // The default table lists name, time and status only.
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
