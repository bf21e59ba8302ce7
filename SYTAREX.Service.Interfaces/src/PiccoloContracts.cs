/*
 * Request and reply contracts for Piccolo units, carried over WCF by DataContractSerializer.
 * PiccoloRequest extends RequestBase, so it also carries GroupBy, and a grouped reply returns its
 * headers in GroupsHeaders. The request holds selectors, a DataList to save, Just and Include
 * flags, and filter and sort id lists. The reply holds the units plus lookup lists for their
 * outputs, inputs, meters and sensors. PiccoloResponse has the same shape as
 * IRRInetMSlaveResponse, except that PIU_Lookup replaces Routers_Lookup and TotalIRRInetMs
 * replaces TotalPiccolos.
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
    /// Query and save request for Piccolo units.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PiccoloRequest : RequestBase
    {
        /// <summary>
        /// Both a single id and a list of ids can be sent. When unset, the int arrives as 0 and the
        /// list as null.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// Units sent to be saved. When left unset, it arrives as null.
        /// </summary>
        [DataMember]
        public List<Piccolo> DataList { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }

        /// <summary>
        /// All these bools default to false, and nothing in the contract stops more than one of
        /// them from being set at once.
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustInternalNumber { get; set; }

        [DataMember]
        public bool JustSecondaryInternalNumber { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool JustUsingBy { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }

        [DataMember]
        public bool GetElementsCount { get; set; }

        /// <summary>
        /// Filters and sort order travel as lists of int ids, not as field names. When unset, each
        /// arrives as null.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Reply for Piccolo units with the lookups of their I/O; large lists may arrive in ZipData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PiccoloResponse
    {
        [DataMember]
        public List<Piccolo> Piccolos { get; set; }

        [DataMember]
        public List<FUSlaveValidationList> ValidationList { get; set; }

        [DataMember]
        public List<IOModuleLookupData> PIU_Lookup { get; set; }

        /// <summary>
        /// Counts of the other unit kinds. The Piccolos themselves are not counted here; they are
        /// listed in Piccolos.
        /// </summary>
        [DataMember]
        public int TotalScorpios { get; set; }

        [DataMember]
        public int TotalIRRInetMs { get; set; }

        [DataMember]
        public List<IOModuleLookupData> LookupDataList { get; set; }

        [DataMember]
        public List<LookupData> IOLookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// A long rather than a DateTime, as in IRRInetMSlaveResponse.
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }

        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }

        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Keyed by int, with each value a byte array.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
