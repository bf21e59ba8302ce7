/*
 * Holds the serializable settings for an analog input report: the element ids to include, the time
 * step, page grouping and which statistics to show, plus one table layout. The constructor gives
 * every member a default, so a new instance can be used as is. It relies on the base constructor,
 * which runs first, having created TablesDef and PageLayout.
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
    public class AnalogInputReportDef : BaseReportDef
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
        /// Typed as object, not bool. The constructor stores boxed bool values, so code that reads
        /// these flags must cast or convert them.
        /// </summary>
        [DataMember]
        public object ShowAverage { get; set; }

        [DataMember]
        public object ShowMinimum { get; set; }

        [DataMember]
        public object ShowMaximum { get; set; }

        [DataMember]
        public object ShowDetails { get; set; }

        /// <summary>
        /// DisplayedColumns keeps these members as plain ints, so the number, not the name,
        /// identifies a column.
        /// </summary>
        public enum Columns
        {
            ElementName = 1,
            DateTime = 2,
            Value = 3,
            Unit = 4,
            Minimum = 5,
            Maximum = 6,
            ElementDesc = 7
        }

        public AnalogInputReportDef()
        {
            // The default table shows six of the seven columns. ElementDesc (7) stays hidden until
            // it is added to DisplayedColumns.
            TablesDef.Add(new TableDef()
            {
                TableName = "ElementList",
                DisplayedColumns = new List<int>() { (int)Columns.ElementName, (int)Columns.DateTime, (int)Columns.Value, (int)Columns.Unit, (int)Columns.Minimum, (int)Columns.Maximum }
            });
            Elements = new List<int>();
            // Enum values are stored as ints so that the DataMember fields stay plain numbers.
            ReportGrouping = (int)PageDataLocation.None;
            TimeResolution = (int)CustomTimeResolutionUnit.TimeResolutionHours;
            CustomTimeResolution = 3600;  // 1 hour on seconds unit
            ShowAverage = true;
            ShowMaximum = true;
            ShowMinimum = true;
            ShowDetails = false;
            PageLayout.FixGroupsWidth = 3.5f;
        }
    }
}
