/*
 * Defines the request and response data contracts for digital-output valves. The request combines
 * selection criteria, an access id, valves and diagnostic data to save, dates and a series of
 * flags; the response returns valves, validation lists, lookup lists per module, meter, main line
 * and fertigation kind, irrigation programs, a connection preview and byte blobs. All members are
 * plain auto-properties, so an unset member arrives at its default: null for lists, strings and
 * objects, zero for numbers, false for flags.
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
    /// Query, save and command request for digital-output valves.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DOValveRequest : RequestBase
    {
        /// <summary>
        /// The single id and the id list are separate members; an unset list arrives as null, which
        /// differs from an empty list sent on purpose.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public int SelectModuleId { get; set; }

        [DataMember]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// Byte members hold only 0 to 255; a larger code would need a wider type and a contract
        /// change on both sides.
        /// </summary>
        [DataMember]
        public byte SelectPhysicalConnectionType { get; set; }

        [DataMember]
        public byte SelectOwnerType { get; set; }

        [DataMember]
        public List<int> SelectFlowSourceIds { get; set; }

        [DataMember]
        public int SelectedCropType { get; set; }

        [DataMember]
        public int SelectOperationalDomain { get; set; }

        [DataMember]
        public bool SelectJustFreeValves { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<DOValve> DataList { get; set; }

        [DataMember]
        public SrcDecOutputDiag DiagData { get; set; }

        /// <summary>
        /// An unset DateTime arrives as DateTime.MinValue; its Kind travels with the serialized
        /// value.
        /// </summary>
        [DataMember]
        public DateTime OperationEndTime { get; set; }

        [DataMember]
        public DateTime UpdateDate { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }

        [DataMember]
        public bool SampleWithCOS { get; set; }

        [DataMember]
        public bool NotUsedInProgram { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool JustUserTableCount { get; set; }

        [DataMember]
        public IccEntityType JustUsingByEntityType { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        /// <summary>
        /// These property names, as spelled, are the wire names, so both sides must keep the exact
        /// spelling.
        /// </summary>
        [DataMember]
        public bool IncludeLooupElements { get; set; }

        [DataMember]
        public bool IncludeMetersLookup { get; set; }

        [DataMember]
        public bool IncludeCropTypesLoopup { get; set; }

        [DataMember]
        public bool IncludeOperationalDomainsLoopup { get; set; }

        [DataMember]
        public bool IncludeIOPreview { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Reply for digital-output valves with their lookups; large lists may arrive in ZipData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DOValveResponse
    {
        /// <summary>
        /// The response has no base class and no constructor, so a consumer must handle null for
        /// every list the sender left unset.
        /// </summary>
        [DataMember]
        public List<DOValve> DOValves { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> LookupDataList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<IOChannelValidationList> IOChannelValidationList { get; set; }

        [DataMember]
        public List<IrrigationProgram> IrrigationPrograms { get; set; }

        [DataMember]
        public string PhysicalConnectionPreview { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Scorpios_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Piccolos_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> IRRInetMSlaves_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> SrcDecs_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> LocalModules_Lookup { get; set; }

        [DataMember]
        public List<IOModuleLookupData> ImpactModules_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> Meters_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> VirtualMeters_Lookup { get; set; }

        [DataMember]
        public List<MainLineLookupData> MainLines_Lookup { get; set; }

        [DataMember]
        public List<FertPumpLookupData> FertPumps_Lookup { get; set; }

        [DataMember]
        public List<FertTankLookupData> FertTanks_Lookup { get; set; }

        [DataMember]
        public List<LookupData> FertTypes_Lookup { get; set; }

        [DataMember]
        public List<LookupData> CropTypes_Lookup { get; set; }

        [DataMember]
        public List<LookupData> OperationalDomains_Lookup { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// A Dictionary member serializes as a list of key and value pairs, and its keys are
        /// unique.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Maps an integer key to a byte array; nothing in this class compresses or reads the
        /// bytes.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// Number of user-table I/Os the licence allows.
        /// </summary>
        [DataMember]
        public int UserTableIOLicense { get; set; }
    }
}
