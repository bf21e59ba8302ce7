/*
 * Reply for WDRequest queries: the requests, lookups, field and validation lists, a timestamp, the
 * project, search strings, ZipData, request limits, related element lookups, consumption figures,
 * a duplicate count and problems per request key.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class WDRequestResponse
    {

        [DataMember]
        public List<WDRequest> WDRequests { get; set; }

        [DataMember]
        public List<WDLookupData> LookupDataList { get; set; }

        /// <summary>
        /// Qualified with SYTAREX.Application because this file does not import that namespace.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameNumberAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        [DataMember]
        public List<RequestLimitations> RequestLimits { get; set; }

        [DataMember]
        public List<WDWaterAssocLookupData> WaterAssoc { get; set; }
        [DataMember]
        public List<WDConsumerPointLookupData> ConsumerPoints { get; set; }
        /// <summary>
        /// Valves are listed as DigitalOutputLookupData, the same item type as DO_Lookup in the
        /// SCComm and SrcDecAdapter replies.
        /// </summary>
        [DataMember]
        public List<DigitalOutputLookupData> Valves { get; set; }
        [DataMember]
        public List<WDLookupData> DistributionNodes { get; set; }
        [DataMember]
        public List<WDLookupData> WaterSources { get; set; }
        /// <summary>
        /// A single object, not a list, so the reply carries one set of quota and consumption
        /// figures.
        /// </summary>
        [DataMember]
        public ConsumptionDetails ConsumptionDetail { get; set; }
        [DataMember]
        public int MaxDuplicate { get; set; }
        /// <summary>
        /// Each int key maps to a list, so one key can carry several problems, and a key's list may
        /// be empty.
        /// </summary>
        [DataMember]
        public Dictionary<int, List<WDRequestProblem>> RequestProblems { get; set; }
    }
}
