/*
 * Defines a sensor value report: the element ids to include, time resolution, grouping, and which
 * statistics to show. On top of the base definition, the constructor appends the default element
 * table with columns 1 to 6, leaving out ElementDesc. It then starts an empty element list and
 * sets display defaults.
 */
#region Using Directives

using SYTAREX.Resources;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContractAttribute]
    public class SensorReportDef : BaseReportDef
    {
        #region Enumerations

        public enum Columns {
            ElementName = 1,
            DateTime = 2,
            Value = 3,
            Unit = 4,
            Minimum = 5,
            Maximum = 6,
            ElementDesc = 7,
        }

        #endregion

        #region Public Properties

        [DataMemberAttribute]
        public List<int> Elements { get; set; }
        [DataMemberAttribute]
        public int TimeResolution { get; set; }
        [DataMemberAttribute]
        public int CustomTimeResolution { get; set; }
        [DataMemberAttribute]
        public int ReportGrouping { get; set; }


        /// <summary>
        /// These are typed object although the constructor stores boxed bools, so readers must cast
        /// and allow for other values or null.
        /// </summary>
        [DataMemberAttribute]
        public object ShowAverage { get; set; }
        [DataMemberAttribute]
        public object ShowMinimum { get; set; }
        [DataMemberAttribute]
        public object ShowMaximum { get; set; }
        [DataMemberAttribute]
        public object ShowDetails { get; set; }

        #endregion

        #region Constructor

        public SensorReportDef()
        {
            TablesDef.Add(new TableDef() { TableName = "ElementList", DisplayedColumns = new List<int>() { 
            (int)Columns.ElementName,
            (int)Columns.DateTime,
            (int)Columns.Value,
            (int)Columns.Unit,
            (int)Columns.Minimum,
            (int)Columns.Maximum
            } });

            Elements = new List<int>();
            ReportGrouping = (int)Groups.None;
            // TimeResolution is 1 here against 2 in the meter and valve reports;
            // CustomTimeResolution is 3600.
            TimeResolution = 1;
            CustomTimeResolution = 60 * 60;
            ShowAverage = true;
            ShowMaximum = true;
            ShowMinimum = true;
            ShowDetails = false;

            // Wider than the 1 used by the accumulation reports.
            PageLayout.FixGroupsWidth = 3.5f;

        }

        #endregion
    }
}
