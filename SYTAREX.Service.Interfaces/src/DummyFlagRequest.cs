/*
 * Defines the wire shape of a DummyFlag query or update. DataContractSerializer writes each
 * [DataMember] property under its own name, in alphabetical order, after any data members of
 * RequestBase. [Serializable] lets field-based formatters write the auto-property backing fields,
 * so renaming a property breaks both forms.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SYTAREX.Application;
    using SYTAREX.Domain;
    [DataContract]
    [Serializable]
    public class DummyFlagRequest : RequestBase {
        /// <summary>
        /// When a sender omits a member, DataContractSerializer leaves it at its default without
        /// running a constructor. Ids then read 0, flags read false, and lists such as DataList
        /// read null.
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public Int32 SelectById { get; set; }

        [DataMember]
        public List<DummyFlag> DataList { get; set; }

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

        /// <summary>
        /// A null list and an empty list travel differently: null goes as nil, and empty goes as an
        /// element with no items. The receiver can therefore tell SelectByIds left unset from
        /// SelectByIds set to no ids.
        /// </summary>
        [DataMember]
        public List<Int32> SelectByIds { get; set; }

        [DataMember]
        public Int32 SelectDomainId { get; set; }

        [DataMember]
        public Boolean IncludeProjectData { get; set; }

        [DataMember]
        public List<Int32> SelectFieldUnitIds { get; set; }

        [DataMember]
        public bool IncludeProgramData { get; set; }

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
