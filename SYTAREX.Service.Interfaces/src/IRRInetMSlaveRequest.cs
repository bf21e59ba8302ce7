using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request for IRRInetMSlave modules. It has more Just* modes than the other requests, each
    /// narrowing what is returned.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class IRRInetMSlaveRequest : RequestBase
    {
        [DataMember()]
        public ulong SubscriberId { get; set; }

        [DataMember()]
        public int SelectById { get; set; }

        [DataMember()]
        public List<IRRInetMSlave> DataList { get; set; }

        [DataMember()]
        public bool JustLookup { get; set; }

        [DataMember()]
        public bool JustInternalNumber { get; set; }

        [DataMember()]
        public int SelectFieldUnitId { get; set; }

        [DataMember()]
        public string SelectName { get; set; }

        /// <summary>
        /// This property should only be used by the client when saving data, because it's the field the validation list uses for
        /// business rule validations...
        /// </summary>
        [DataMember()]
        public int SelectInternalNum { get; set; }

        [DataMember()]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// This property has the purpose to centralize all editions in the database from the data that the file have...
        /// That means that the data of the parameter "DataList" are ignored...
        /// So, if this property is true, there's no need of send the whole data list, because it will be mapped directly from the field...
        /// </summary>
        [DataMember()]
        public bool UpdateFromField { get; set; }

        [DataMember()]
        public List<int> SelectByIds { get; set; }

        /// <summary>
        /// A separate internal number query from JustInternalNumber; the two flags are independent
        /// members.
        /// </summary>
        [DataMember()]
        public bool JustMdlcInternalNumber { get; set; }

        [DataMember()]
        public bool JustRouters { get; set; }

        /// <summary>
        /// "Using" here differs from "UsedBy" in SampleProfileRequest; keep the spelling, because
        /// it is the wire name.
        /// </summary>
        [DataMember()]
        public bool JustUsingBy { get; set; }

        [DataMember()]
        public bool IncludeProjectData { get; set; }

        [DataMember()]
        public int SelectDomainId { get; set; }

        [DataMember()]
        public bool IncludeElementsLookups { get; set; }
        

        [DataMember()]
        public bool GetElementsCount { get; set; }

        [DataMember()]
        public List<int> Filters { get; set; }

        [DataMember()]
        public List<int> SortFields { get; set; }

    }
}
