/*
 * Request contract for a water balance report, deriving from RequestBase. It carries valve ids, a
 * time window, a report type from WaterBalanceSheetReportDef, a balance factor id, a
 * valve-efficiency flag, and int lists for filters and sort fields.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.ReportDef;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class WaterBalanceRequest : RequestBase
    {
        [DataMember]
        public List<int> ValvesIds { get; set; }
        /// <summary>
        /// Nothing in this class checks that FirstTime comes before LastTime.
        /// </summary>
        [DataMember]
        public DateTime FirstTime { get; set; }
        [DataMember]
        public DateTime LastTime { get; set; }
        [DataMember]
        public WaterBalanceSheetReportDef.ReportTypes ReportType { get; set; }
        [DataMember]
        public int UserBalanceFactorId { get; set; }
        [DataMember]
        public bool UseValveEfficiency { get; set; }
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
