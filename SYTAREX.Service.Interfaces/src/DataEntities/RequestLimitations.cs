/*
 * Data-contract record of the limits that apply to one valve at CheckDate: maximum quantity,
 * duration and depth, a list of time blocks, how many requests may still be added, a blocking
 * reason code and remaining quotas per year, month, week and day. With no constructor, BlocksTime
 * stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class RequestLimitations
    {
        [DataMember]
        public int ValveId { get; set; }

        [DataMember]
        public DateTime CheckDate { get; set; }

        [DataMember]
        public double MaxQuantity { get; set; }

        [DataMember]
        public int MaxDuration { get; set; }
        [DataMember]
        public int MaxDepth { get; set; }

        [DataMember]
        public List<bool> BlocksTime { get; set; }
        [DataMember]
        public int MaxRequestsToAdd { get; set; }

        [DataMember]
        public int BlockRequestReason { get; set; }

        [DataMember]
        public double YearRemainQuota { get; set; }

        [DataMember]
        public double MonthRemainQuota { get; set; }

        [DataMember]
        public double WeekRemainQuota { get; set; }

        [DataMember]
        public double DayRemainQuota { get; set; }

    }
}
