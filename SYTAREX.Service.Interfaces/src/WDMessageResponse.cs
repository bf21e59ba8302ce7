/*
 * Reply for WDMessage queries: the messages, lookup data, field list, a timestamp, the project,
 * search strings and ZipData, all data members.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class WDMessageResponse
    {
        [DataMember]
        public List<WDMessage> WDMessages { get; set; }

        [DataMember]
        public List<WDLookupData> LookupDataList { get; set; }

        /// <summary>
        /// Qualified with SYTAREX.Application because this file has no using for that namespace.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }
        
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
