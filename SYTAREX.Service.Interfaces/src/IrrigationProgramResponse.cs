using System;
using System.Collections.Generic;

using System.Runtime.Serialization;



using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{

    /// <summary>
    /// Response object for IrrigationProgram service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class IrrigationProgramResponse
    {
        /// <summary>
        /// IrrigationPrograms list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.IrrigationProgram> IrrigationPrograms { get; set; }

		/// <summary>
		/// Compressed form of IrrigationPrograms; a byte array is serialized as a single base64
		/// element instead of one element per program, so large lists cost less on the wire. The
		/// list and this array are separate members, and the contract does not tie them together,
		/// so callers should check both.
		/// </summary>
		[DataMember]
        public byte[] IrrigationProgramsZip { get; set; }

   

        /// <summary>
        /// IrrigationProgram ID
        /// </summary>
        [DataMember]
        public int IrrigationProgramId { get; set; }

        /// <summary>
        /// Lookup data list
        /// </summary>
        [DataMember]
        public List<IrrProgLookupData> LookupDataList { get; set; }

        /// <summary>
        /// View Lookup data list
        /// </summary>
        [DataMember]
        public List<IrrProgViewLookupData> ViewLookupDataList { get; set; }
        
        /// <summary>
        /// Flow source info list
        /// </summary>
        [DataMember]
        public List<IrrProgFlowSourceLookupData> FlowSourtceInfo { get; set; }

        /// <summary>
        /// Validation list to check IrrigationProgram parameters in request if they are valid
        /// </summary>
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        /// <summary>
        /// Compressed form of ValidationList. Every *_Zip member in this response pairs with the
        /// list member of the same base name, and the two are serialized independently.
        /// </summary>
        [DataMember]
        public byte[] ValidationList_Zip { get; set; }
        /// <summary>
        /// Compressed form of LookupDataList.
        /// </summary>
        [DataMember]
        public byte[] LookupDataList_Zip { get; set; }
        /// <summary>
        /// Compressed form of ViewLookupDataList.
        /// </summary>
        [DataMember]
        public byte[] ViewLookupDataList_Zip { get; set; }
        /// <summary>
        /// Compressed form of FlowSourtceInfo; the misspelled base name is part of the data member
        /// name on the wire, so renaming it breaks existing clients.
        /// </summary>
        [DataMember]
        public byte[] FlowSourtceInfo_Zip { get; set; }


        /// <summary>
        /// Validation list to define field limits (common for all IccService entity types)
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        /// <summary>
        /// Data change Time mark
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        /// <summary>
        /// Project DataObject
        /// </summary>
        [DataMember]
        public SYTAREX.Domain.Project Project { get; set; }

        /// <summary>
        /// Digital inputs lookup info list
        /// </summary>
        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        /// <summary>
        /// Compressed form of DI_Lookup.
        /// </summary>
        [DataMember]
        public byte[] DI_Lookup_Zip { get; set; }

        /// <summary>
        /// Digital outputs lookup info list
        /// </summary>
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        /// <summary>
        /// Compressed form of DO_Lookup.
        /// </summary>
        [DataMember]
        public byte[] DO_Lookup_Zip { get; set; }

        /// <summary>
        /// Physical Meters lookup info list
        /// </summary>
        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }
        /// <summary>
        /// Compressed form of Meter_Lookup.
        /// </summary>
        [DataMember]
        public byte[] Meter_Lookup_Zip { get; set; }

        /// <summary>
        /// Virtual Meters lookup info list
        /// </summary>
        [DataMember]
        public List<MeterLookupData> VirtualMeter_Lookup { get; set; }
        /// <summary>
        /// Compressed form of VirtualMeter_Lookup, which uses the same MeterLookupData element type
        /// as Meter_Lookup.
        /// </summary>
        [DataMember]
        public byte[] VirtualMeter_Lookup_Zip { get; set; }

        /// <summary>
        /// Dummies lookup info list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> Dummy_Lookup { get; set; }
        /// <summary>
        /// Compressed form of Dummy_Lookup.
        /// </summary>
        [DataMember]
        public byte[] Dummy_Lookup_Zip { get; set; }

        /// <summary>
        /// Externals lookup info list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> External_Lookup { get; set; }
        /// <summary>
        /// Compressed form of External_Lookup.
        /// </summary>
        [DataMember]
        public byte[] External_Lookup_Zip { get; set; }

        /// <summary>
        /// Logicals lookup info list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> Logical_Lookup { get; set; }
        /// <summary>
        /// Compressed form of Logical_Lookup.
        /// </summary>
        [DataMember]
        public byte[] Logical_Lookup_Zip { get; set; }

        /// <summary>
        /// Main Line sensors lookup info list
        /// </summary>
        [DataMember]
        public List<MainLineLookupData> MainLine_Lookup { get; set; }
        /// <summary>
        /// Compressed form of MainLine_Lookup.
        /// </summary>
        [DataMember]
        public byte[] MainLine_Lookup_Zip { get; set; }

        /// <summary>
        /// Fertigation pumps lookup info list
        /// </summary>
        [DataMember]
        public List<FertPumpLookupData> FertPump_Lookup { get; set; }
        /// <summary>
        /// Compressed form of FertPump_Lookup.
        /// </summary>
        [DataMember]
        public byte[] FertPump_Lookup_Zip { get; set; }

        /// <summary>
        /// Fertigation tanks lookup info list
        /// </summary>
        [DataMember]
        public List<FertTankLookupData> FertTank_Lookup { get; set; }
        /// <summary>
        /// Compressed form of FertTank_Lookup.
        /// </summary>
        [DataMember]
        public byte[] FertTank_Lookup_Zip { get; set; }

        /// <summary>
        /// Field units lookup info list
        /// </summary>
        [DataMember]
        public List<FldUnitViewLookupData> FieldUnits_Lookup { get; set; }
        /// <summary>
        /// Compressed form of FieldUnits_Lookup.
        /// </summary>
        [DataMember]
        public byte[] FieldUnits_Lookup_Zip { get; set; }

    
        /// <summary>
        ///  List of WaitForReleaseReason
        /// </summary>
        [DataMember]
        public List<WaitForReleaseReasonInfo> WaitForReleaseReasons { get; set; }

        /// <summary>
        /// Per field unit integer/boolean pairs for units currently in upload or download, as the
        /// FilterProgramResponse member of the same name describes.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.DataClass.IntBoolData> FieldUnits_InUploadDownload { get; set; }

    #region Common fields ...
        /// <summary>
        /// Group list
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Search strings list 
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        /// <summary>
        /// Compressed form of SearchStrings. Unlike the other responses, this one carries a
        /// separate byte array for each list rather than one keyed ZipData dictionary.
        /// </summary>
        [DataMember]
        public byte[] SearchStrings_Zip { get; set; }

        /// <summary>
        /// Total records count
        /// </summary>
        [DataMember]
        public int RecordCount { get; set; }
        #endregion

    }
}
