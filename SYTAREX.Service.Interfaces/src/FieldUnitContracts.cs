/*
 * Defines the request and response data contracts for field units. The request holds selection
 * ids, an access id, field units to save and flags; the response returns field units with lookup,
 * view-lookup and validation rows, a string-to-integer link map, a nullable address, profile and
 * domain lookups, one lookup list per hardware module kind, group headers, search strings and byte
 * blobs. Every member is a DataMember auto-property with no explicit name or order, so property
 * names are the wire names and anything left unset arrives at its default.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query, save and command request for field units; the Just*, Select* and Include* members
    /// choose what the reply carries.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FieldUnitRequest : RequestBase
    {
        /// <summary>
        /// A single id and an id list travel separately; an unset id is 0 and an unset list is
        /// null.
        /// </summary>
        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public int SelectCommProfileId { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        /// <summary>
        /// Every unit in this list is serialized into the request, so its size grows with each unit
        /// sent.
        /// </summary>
        [DataMember]
        public List<FieldUnit> FieldUnits { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustViewLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool JustUserTableModulesLookup { get; set; }

        [DataMember]
        public IccEntityType JustUsingByEntityType { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }

        [DataMember]
        public bool IncludeHWLookups { get; set; }

        [DataMember]
        public bool IncludeOperationalDomainsLookupData { get; set; }

        [DataMember]
        public bool DontClearIrrigationProgramStatus { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Reply for field units with the lookups of their hardware and profiles; large lists may
    /// arrive in ZipData, keyed by FieldUnitDataType.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FieldUnitResponse
    {
        /// <summary>
        /// The response has no base class and no constructor, so every list the sender leaves unset
        /// arrives as null, not empty.
        /// </summary>
        [DataMember]
        public List<FieldUnit> FieldUnits { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<FldUnitViewLookupData> ViewLookupDataList { get; set; }

        [DataMember]
        public List<FieldUnitValidationList> ValidationList { get; set; }

        /// <summary>
        /// Dictionary keys are unique, so each string maps to exactly one integer.
        /// </summary>
        [DataMember]
        public Dictionary<string, int> Links { get; set; }

        /// <summary>
        /// Nullable so that an absent address arrives as null and can be told apart from an address
        /// of 0.
        /// </summary>
        [DataMember]
        public int? IFIScorpioSystemAddress { get; set; }

        [DataMember]
        public List<LookupData> CommProfile_Lookup { get; set; }

        [DataMember]
        public List<LookupData> ParametersProfile_Lookup { get; set; }

        [DataMember]
        public List<LookupData> SampleProfile_Lookup { get; set; }

        [DataMember]
        public List<LookupData> OperationalDomain_Lookup { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Scorpio_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Piccolo_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Impact_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> LocalModule_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> PIU_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> SCComm_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Slave_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> SrcDec_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> SrcDecAdapter_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> UserTable_Lookup { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// The byte arrays are sent as they are; this class neither compresses nor expands them.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
