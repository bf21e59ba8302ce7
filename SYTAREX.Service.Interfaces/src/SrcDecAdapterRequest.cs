/*
 * Request for SrcDecAdapter data, on top of any RequestBase members. Select fields pick rows by
 * id, id list, field unit, name, internal number, address or domain; boolean flags shape what the
 * reply carries; DataList carries SrcDecAdapter objects from the client; Filters and SortFields
 * carry integer codes. Every property is a data member.
 */
using SYTAREX.Domain;
using static SYTAREX.Domain.SrcDecAdapter;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain.DataClass;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SrcDecAdapterRequest : RequestBase
    {
        /// <summary>
        /// Unsigned 64-bit, so no negative subscriber value can be sent.
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<SrcDecAdapter> DataList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public bool JustInternalNumber { get; set; }
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        /// <summary>
        /// SelectName is a string and defaults to null, while the int and uint selectors default to
        /// 0.
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public int SelectInternalNum { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        /// <summary>
        /// uint, the same type as Address in SrcDecAdapterEventRequest, so an address read from an
        /// event can be used here without conversion.
        /// </summary>
        [DataMember]
        public uint SelectAddress { get; set; }
        [DataMember]
        public bool UpdateFromField { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public bool IncludeProjectData { get; set; }
        [DataMember]
        public int SelectDomainId { get; set; }
        [DataMember]
        public bool IncludeElementsLookups { get; set; }
        [DataMember]
        public bool IncludeSrcDecs { get; set; }
        /// <summary>
        /// Lists stay null unless the sender fills them.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
