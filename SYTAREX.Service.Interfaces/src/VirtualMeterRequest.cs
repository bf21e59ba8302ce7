/*
 * Defines the wire shape of a VirtualMeter query or update, the largest of these requests. Besides
 * the shared selectors, it adds members such as GetUsedMeters, GetAvailableMeters, JustFree,
 * JustInOutInternalNumbers, SelectByRealMeterId and SelectOwnerType. Every switch is an
 * independent boolean that defaults to false when omitted, so a sender needs to set only the ones
 * it wants.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Runtime.Serialization;
    using SYTAREX.Application;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces.DataEntities;
    using System.Collections.Generic;
    [DataContract]
    [Serializable]
    public class VirtualMeterRequest : RequestBase {
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public Int32 SelectById { get; set; }

        [DataMember]
        public List<VirtualMeter> DataList { get; set; }

        [DataMember]
        public Boolean JustLookup { get; set; }

        [DataMember]
        public Boolean JustInternalNumber { get; set; }

        [DataMember]
        public Boolean JustUsedByList { get; set; }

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
        public Boolean GetAvailableMeters { get; set; }

        [DataMember]
        public Boolean UpdateFromField { get; set; }

        [DataMember]
        public Boolean GetUsedMeters { get; set; }

        /// <summary>
        /// SelectMeterInternalNum and SelectInternalNum are separate Int32 members, and both read 0
        /// when omitted.
        /// </summary>
        [DataMember]
        public Int32 SelectMeterInternalNum { get; set; }

        [DataMember]
        public Boolean JustInOutInternalNumbers { get; set; }

        /// <summary>
        /// SelectByIds and SelectFieldUnitIds sit beside the single-valued SelectById and
        /// SelectFieldUnitId. Nothing here prevents a list and its scalar from both being set in
        /// one request.
        /// </summary>
        [DataMember]
        public List<Int32> SelectByIds { get; set; }

        [DataMember]
        public bool JustMeterInternalNumbers { get; set; }

        [DataMember]
        public Int32 SelectByRealMeterId { get; set; }

        /// <summary>
        /// SelectOwnerType is an IccEntityType enum and holds that enum's value 0 when the sender
        /// omits it.
        /// </summary>
        [DataMember]
        public IccEntityType SelectOwnerType { get; set; }

        [DataMember]
        public Int32 SelectDomainId { get; set; }

        [DataMember]
        public Boolean IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }

        [DataMember]
        public bool JustFree { get; set; }

        [DataMember]
        public List<Int32> SelectFieldUnitIds { get; set; }

        [DataMember]
        public bool GetElementsCount { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public bool SampleWithCOS { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
