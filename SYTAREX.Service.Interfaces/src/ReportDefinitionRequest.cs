/*
 * Describes a report definition request. It selects by one id, by a list of ids or by report type,
 * and it carries definitions and user-to-report assignments.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class ReportDefinitionRequest
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// SelectById is a single int and SelectByIds is a list; both travel in every request, and
        /// nothing here says which one wins when both are set.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public List<ReportDefinition> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public ReportDefinition.ReportTypes ReportType { get; set; }

        //Report users
        [DataMember]
        public List<ReportDefinitionUser> UserReportAssignments { get; set; }

        [DataMember]
        public bool GetUserReportDefinitionAssignment { get; set; }

        [DataMember]
        public bool FromField { get; set; }
    }
}
