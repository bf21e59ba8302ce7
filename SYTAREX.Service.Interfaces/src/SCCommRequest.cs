/*
 * Query and payload a client sends for SCComm data, on top of any RequestBase members. It holds
 * selection keys, flags that choose extra content, integer filter and sort codes, and a list of
 * IOModuleLocal items. Every property is a data member, so all of it is serialized.
 */
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SCCommRequest : RequestBase
    {
        /// <summary>
        /// Unsigned 64-bit, so it cannot carry a negative value.
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        [DataMember]
        public int SelectDomainId { get; set; }
        [DataMember]
        public bool IncludeProjectData { get; set; }
        [DataMember]
        public bool FilterEmptyModuleType { get; set; }
        [DataMember]
        public bool IncludeElementsLookups { get; set; }
        /// <summary>
        /// Filters, SortFields and SelectByIds are reference-typed lists, so they are null unless
        /// the sender fills them; the int selectors default to 0 and the flags to false.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public List<IOModuleLocal> DataList { get; set; }
    }
}
