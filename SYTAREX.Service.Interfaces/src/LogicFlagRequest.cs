/*
 * Defines the wire shape of a LogicFlag query or update. Beside the selectors shared with the flag
 * requests, it adds further lookup and internal-number switches and an entity-type member. Members
 * go out by property name in alphabetical order after those of RequestBase, so renaming one breaks
 * peers built against the old name.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SYTAREX.Domain;
    using SYTAREX.Application;
    using SYTAREX.Resources;
    [DataContract]
    [Serializable]
    public class LogicFlagRequest : RequestBase {
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public Boolean JustValidationList { get; set; }

        [DataMember]
        public Int32 SelectById { get; set; }

        [DataMember]
        public List<LogicFlag> DataList { get; set; }

        [DataMember]
        public Boolean JustLookup { get; set; }

        [DataMember]
        public Boolean JustLookupAllLists { get; set; }

        /// <summary>
        /// The fully qualified name picks LogicFlagElementType from SYTAREX.Application.IODef. When
        /// the sender omits this member, it holds that enum's value 0.
        /// </summary>
        [DataMember]
        public SYTAREX.Application.IODef.LogicFlagElementType JustUsingByEntityType { get; set; }

        /// <summary>
        /// JustInternalNumber, JustInternalNumberForExpression and JustInternalNumberForVariable
        /// are independent booleans. Nothing in this type stops a sender from setting more than one
        /// of them.
        /// </summary>
        [DataMember]
        public Boolean JustInternalNumber { get; set; }

        [DataMember]
        public Boolean JustInternalNumberForExpression { get; set; }

        [DataMember]
        public Boolean JustInternalNumberForVariable { get; set; }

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
        public bool IncludeLookupData { get; set; }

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
