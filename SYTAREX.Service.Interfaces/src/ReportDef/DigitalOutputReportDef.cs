/*
 * Holds the serializable settings for a digital output report: the element ids, time step,
 * grouping, display flags and one default table. The constructor sets all members, on the
 * condition that the base constructor has already created TablesDef and PageLayout.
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
    public class DigitalOutputReportDef : BaseReportDef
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
        /// These are object-typed and hold boxed bools after construction, so a cast is needed
        /// before use.
        /// </summary>
        [DataMember]
        public object ShowNumberOns { get; set; }

        [DataMember]
        public object ShowOnTime { get; set; }

        [DataMember]
        public object ShowDetails { get; set; }

        /// <summary>
        /// This enum alone among the element reports adds CropType (7) and places ElementDesc at 6.
        /// The numbers are what DisplayedColumns stores.
        /// </summary>
        public enum Columns
        {
            ElementName = 1,
            DateTime = 2,
            Status = 3,
            NumberOns = 4,
            OnTime = 5,
            ElementDesc = 6,
            CropType = 7
        }

        public DigitalOutputReportDef()
        {
            // The default table holds three columns: name, time and status. Description and crop
            // type are left off.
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
