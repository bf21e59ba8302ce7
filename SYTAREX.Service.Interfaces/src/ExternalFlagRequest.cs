/*
 * Defines the wire shape of an ExternalFlag query or update. It has the same member names and
 * types as DummyFlagRequest, except that DataList holds ExternalFlag items and IncludeProgramData
 * and SampleWithCOS are absent.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SYTAREX.Domain;
    using SYTAREX.Application;
    /// <summary>
    /// Any data members of RequestBase are written before the ones declared here.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ExternalFlagRequest : RequestBase {
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public Int32 SelectById { get; set; }

        [DataMember]
        public List<ExternalFlag> DataList { get; set; }

        [DataMember]
        public Boolean JustLookup { get; set; }

        [DataMember]
        public Boolean JustInternalNumber { get; set; }

        [DataMember]
        public Boolean JustValidationList { get; set; }

        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public Int32 SelectInternalNum { get; set; }

        [DataMember]
        public Boolean UpdateFromField { get; set; }

        [DataMember]
        public List<Int32> SelectByIds { get; set; }

        [DataMember]
        public Int32 SelectDomainId { get; set; }

        [DataMember]
        public Boolean IncludeProjectData { get; set; }

        [DataMember]
        public List<Int32> SelectFieldUnitIds { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        /// <summary>
        /// Filters and SortFields are plain integer lists, and their item order and any duplicates
        /// survive serialization unchanged. Each therefore arrives in whatever order the sender
        /// built it.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
