/*
 * Returns report definitions with lookup data, user assignments, byte arrays keyed by an int and a
 * 64-bit timestamp.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class ReportDefinitionResponse
    {
        [DataMember]
        public List<ReportDefinition> ReportDefintions { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        //Report Users
        [DataMember]
        public List<ReportDefinitionUser> ReportDeinitionUserAssignments { get; set; }

        /// <summary>
        /// Sent by a data contract serializer as key-value pairs, with each array written as base64
        /// in XML.
        /// </summary>
        [DataMember]
        public Dictionary<Int32, Byte[]> ZipData { get; set; }

    }
}
