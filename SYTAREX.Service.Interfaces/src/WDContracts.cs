/*
 * Declares the serializable request and reply shapes passed to and from the service for
 * WDWaterAssocUser, WDWaterAssoc, WDTicket, WDConsumerPoint, WDDistNode, WDWaterType, WDQuota and
 * WDWaterSource data. Every request class derives from RequestBase and combines selectors
 * (SelectById, SelectByIds, SelectName, Filters, SortFields) and boolean flags with a DataList of
 * entities. Every reply class carries its entity list with a LookupDataList, a ValidationList, a
 * TimeStamp, a Project and two int-keyed dictionaries. The classes hold no logic. They are marked
 * for the data contract serializer, which sends only [DataMember] properties, and for
 * [Serializable] runtime serialization. No member sets Name, Order or IsRequired, so property
 * names are the wire names, and any member missing from an incoming message keeps its default
 * value.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Has the same member names as WDWaterAssocResponse apart from the entity list, but its
    /// LookupDataList holds plain LookupData rather than DataEntities.WDWaterAssocLookupData, so
    /// the two replies cannot be read with one shared type.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDWaterAssocUserResponse
    {
        [DataMember]
        public List<WDWaterAssocUser> WDWaterAssocUsers { get; set; }

        [DataMember]  public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<int> IdsList { get; set; }

        /// <summary>
        /// Maps one int id to a list of int ids. A dictionary cannot hold the same key twice, so a
        /// sender needing two lists under one id has to merge them first.
        /// </summary>
        [DataMember]
        public Dictionary<int, List<int>> IdsListById { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<DataEntities.NameAccessValidationList> ValidationList { get; set; }

        /// <summary>
        /// A long defaults to 0, so a reply that never sets TimeStamp arrives with 0 rather than
        /// with a missing marker.
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        /// <summary>
        /// The keys are plain ints, and nothing in this class limits which keys may appear, so
        /// sender and receiver must agree on what each key means.
        /// </summary>
        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// The byte[] values travel as opaque binary (base64 in XML), so the serializer never
        /// checks their content; unpacking them is left entirely to the receiver.
        /// </summary>
        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// SubscriberId is an unsigned 64-bit value while every other id here is a signed 32-bit int,
    /// so the two cannot be assigned to each other without an explicit conversion.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDWaterAssocRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// An unsent int arrives as 0, so a receiver cannot tell "not set" from an explicit id of
        /// 0; the same holds for AccessId and every other int selector in this file.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// The enum is non-nullable, so when it is absent it takes IccEntityType's zero value
        /// instead of null.
        /// </summary>
        [DataMember] public IccEntityType JustUsingByEntityType { get; set; }

        /// <summary>
        /// A reference-typed member, so it arrives as null, not as an empty list, when the sender
        /// leaves it unset; the same applies to SelectByIds, Filters and SortFields.
        /// </summary>
        [DataMember]
        public List<WDWaterAssoc> DataList { get; set; }

        /// <summary>
        /// Boolean flags default to false when absent, so a peer that never sends one is read as
        /// having it switched off.
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// Among the requests declared here, only this one carries a User.
        /// </summary>
        [DataMember]
        public User User { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        /// <summary>
        /// This list and SelectById are independent members, and nothing in the contract stops a
        /// sender from setting both.
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        /// <summary>
        /// The serializer keeps list order, so Filters and SortFields reach the receiver in the
        /// order the sender built them.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Its LookupDataList type, DataEntities.WDWaterAssocLookupData, is the same type that
    /// WDConsumerPointResponse and WDDistNodeResponse return under WDWaterAssocLookupData.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDWaterAssocResponse
    {
        [DataMember]
        public List<WDWaterAssoc> WDWaterAssocs { get; set; }

        [DataMember]  public List<DataEntities.WDWaterAssocLookupData> LookupDataList { get; set; }

        [DataMember]
        public List<int> IdsList { get; set; }

        [DataMember]
        public Dictionary<int, List<int>> IdsListById { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<DataEntities.NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// Has the same selectors and flags as WDWaterAssocRequest, minus User and
    /// JustUsingByEntityType.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDTicketRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public List<WDTicket> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Unlike the two water-association replies, it has no IdsList or IdsListById.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDTicketResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum eZipDataIndexes
        {
            /// <summary>
            /// The members take the implicit values 0 to 3 in declaration order, so (int)WDTickets
            /// is key 0 and (int)FieldList is key 3. Inserting or reordering members shifts these
            /// keys and breaks any peer built against the old order.
            /// </summary>
            WDTickets,
            LookupDataList,
            ValidationList,
            FieldList,
        }

        [DataMember]
        public List<WDTicket> WDTickets { get; set; }

        [DataMember]  public List<LookupData> LookupDataList { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<DataEntities.NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Keys match int casts of eZipDataIndexes: for example,
        /// (int)eZipDataIndexes.ValidationList is 2. Reading an absent key through the indexer
        /// throws KeyNotFoundException, so TryGetValue is the way to probe for an entry that may be
        /// missing.
        /// </summary>
        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// Adds the most single-id selectors of these requests: DistNode, WaterSource, WaterAssoc,
    /// User, DigitalOutput and Valve ids, plus a list of MainLine ids.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDConsumerPointRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]  public int SelectById { get; set; }

        [DataMember]
        public bool IncludeExtraLookups { get; set; }

        [DataMember]
        public int SelectByDistNodeId { get; set; }

        [DataMember]
        public int SelectByWaterSourceId { get; set; }

        [DataMember]
        public int SelectByWaterAssocId { get; set; }

        [DataMember]
        public int SelectByUserId { get; set; }

        [DataMember]
        public int SelectByDigitalOutputId { get; set; }

        /// <summary>
        /// A bool, so it is false whenever the sender omits it.
        /// </summary>
        [DataMember]
        public bool AllRequests { get; set; }

        [DataMember] public IccEntityType JustUsingByEntityType { get; set; }

        [DataMember]
        public List<WDConsumerPoint> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

        [DataMember]
        public int SelectByValveId { get; set; }

        [DataMember]
        public bool FromField { get; set; }

        /// <summary>
        /// Unlike the single-int selectors beside it, this is a list, and it is null when unset.
        /// </summary>
        [DataMember]
        public List<int> SelectByMainLineIds { get; set; }
    }

    /// <summary>
    /// Its ValidationList uses NameNumberAccessValidationList, while every other reply here uses
    /// NameAccessValidationList, so its validation data cannot be handled through the same list
    /// type.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDConsumerPointResponse
    {
        [DataMember]
        public List<WDConsumerPoint> WDConsumerPoints { get; set; }

        [DataMember]  public List<DataEntities.WDConsumerPointLookupData> LookupDataList { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]  public List<DataEntities.MainLineLookupData> MainLineLookupDataList { get; set; }

        [DataMember] public List<WDRequest> RequestDataList { get; set; }

        /// <summary>
        /// Typed as DigitalOutputLookupData, the same word the request uses in
        /// SelectByDigitalOutputId.
        /// </summary>
        [DataMember]  public List<DataEntities.DigitalOutputLookupData> DigitalValveLookupDataList { get; set; }

        [DataMember]  public List<DataEntities.WDWaterAssocLookupData> WDWaterAssocLookupData { get; set; }

        /// <summary>
        /// WDWaterSourceLookupData and WDDistNodeLookupData share the WDLookupData type, so a
        /// receiver can tell them apart only by the property they arrive in.
        /// </summary>
        [DataMember]  public List<DataEntities.WDLookupData> WDWaterSourceLookupData { get; set; }

        [DataMember]  public List<DataEntities.WDLookupData> WDDistNodeLookupData { get; set; }

        [DataMember]
        public List<DataEntities.NameNumberAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// Shares the consumer-point request's common fields and IncludeExtraLookups, but its extra
    /// selectors are only the WaterSource and WaterAssoc ids.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDDistNodeRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]  public int SelectById { get; set; }

        [DataMember]
        public bool IncludeExtraLookups { get; set; }

        [DataMember]
        public int SelectByWaterSourceId { get; set; }

        [DataMember]
        public int SelectByWaterAssocId { get; set; }

        [DataMember]
        public List<WDDistNode> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember] public IccEntityType JustUsingByEntityType { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    [DataContract]
    [Serializable]
    public class WDDistNodeResponse
    {
        [DataMember]
        public List<WDDistNode> WDDistNodes { get; set; }

        /// <summary>
        /// Uses WDLookupData, the same type as WDWaterSourceLookupData in this class.
        /// </summary>
        [DataMember]  public List<DataEntities.WDLookupData> LookupDataList { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]  public List<DataEntities.MainLineLookupData> MainLineLookupDataList { get; set; }

        [DataMember]  public List<DataEntities.WDWaterAssocLookupData> WDWaterAssocLookupData { get; set; }

        [DataMember]  public List<DataEntities.WDLookupData> WDWaterSourceLookupData { get; set; }

        [DataMember]  public List<DataEntities.DigitalInputLookupData> DigitalInputLookupDataList { get; set; }

        /// <summary>
        /// SensorLookupDataList and AILookupDataList share the SensorLookupData type, so only the
        /// property name separates the two sets.
        /// </summary>
        [DataMember]  public List<DataEntities.SensorLookupData> SensorLookupDataList { get; set; }

        [DataMember]  public List<DataEntities.SensorLookupData> AILookupDataList { get; set; }

        [DataMember]
        public List<DataEntities.NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// The same shape as WDTicketResponse apart from the entity list, except that its ZipData keys
    /// also include SearchStrings.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDWaterTypeResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum eZipDataIndexes
        {
            /// <summary>
            /// The values run from 0 to 4, with SearchStrings as key 4. Nothing in the class stops
            /// SearchStrings from travelling both as its own member and as a ZipData entry.
            /// </summary>
            WDWaterTypes,
            LookupDataList,
            ValidationList,
            FieldList,
            SearchStrings,
        }

        [DataMember]
        public List<WDWaterType> WDWaterTypes { get; set; }

        [DataMember]  public List<LookupData> LookupDataList { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<DataEntities.NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// Declared after its reply; declaration order within a namespace has no effect in C#.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDWaterTypeRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public int SelectByWaterAssocId { get; set; }

        [DataMember]
        public List<WDWaterType> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        /// <summary>
        /// Only this request carries IncludeCurrentPrice, and it is false when omitted.
        /// </summary>
        [DataMember]
        public bool IncludeCurrentPrice { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }


    /// <summary>
    /// SelectById is declared before SubscriberId here. Without Order settings the data contract
    /// serializer writes members alphabetically, so this source order does not affect the wire
    /// layout.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDQuotaRequest : RequestBase
    {
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]
        public int SelectByConsumerPointId { get; set; }

        /// <summary>
        /// Despite sitting among the SelectBy ids, this is a bool, not an id, and it defaults to
        /// false.
        /// </summary>
        [DataMember]
        public bool SelectCropTypesByConsumerPointId { get; set; }

        [DataMember]
        public int SelectByCropTypeId { get; set; }

        [DataMember]
        public List<WDQuota> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// An int that arrives as 0 when unset, which the receiver cannot tell apart from an
        /// explicit year value of 0.
        /// </summary>
        [DataMember]
        public int SelectYear { get; set; }
    }

    /// <summary>
    /// Matches WDTicketResponse member for member apart from the entity list, but it declares no
    /// eZipDataIndexes, so its ZipData keys are not fixed by this file.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDQuotaResponse
    {
        [DataMember]
        public List<WDQuota> WDQuotas { get; set; }

        [DataMember]  public List<LookupData> LookupDataList { get; set; }

        [DataMember] public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<DataEntities.NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember] public Project Project { get; set; }

        [DataMember] public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember] public Dictionary<int, byte[]> ZipData { get; set; }
    }


    /// <summary>
    /// Like the WDConsumerPoint and WDDistNode requests, it has IncludeExtraLookups, and its only
    /// extra single-id selector is SelectByWaterAssocId.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WDWaterSourceRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public int SelectByWaterAssocId { get; set; }

        /// <summary>
        /// When absent, this takes IccEntityType's zero value, as it does in the other requests
        /// that declare it.
        /// </summary>
        [DataMember] public IccEntityType JustUsingByEntityType { get; set; }

        [DataMember]
        public List<WDWaterSource> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool IncludeExtraLookups { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeLookupElements { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
