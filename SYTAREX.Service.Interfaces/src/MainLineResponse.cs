/*
 * Response contract for main line reads that pairs most lists with a byte array of the same name
 * plus _Zip, so a payload can travel either as a typed list or as bytes. Beyond the main lines, it
 * carries lookups for digital inputs and outputs, meters, virtual meters, filter programs, fert
 * pumps, fert farms, irrigation programs, field units and operational domains. It also holds
 * validation data, the project, group headers, search strings and an integer result.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;


namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class MainLineResponse
    {
        /// <summary>
        /// Nothing in this class links a list to its _Zip twin or keeps them in step; each is an
        /// independent member that stays null unless the producer sets it.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.MainLine> MainLines { get; set; }

        [DataMember]
        public byte[] MainLines_Zip { get; set; }
        
        [DataMember]
        public List<SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData> LookupDataList { get; set; }
        [DataMember]
        public byte[] LookupDataList_Zip { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public byte[] ValidationList_Zip { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }
        /// <summary>
        /// Unlike most lists here, FieldList has no _Zip companion; neither do Project,
        /// FieldUnits_InUploadDownload, GroupsHeaders or the scalar members.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }
        [DataMember]
        public SYTAREX.Domain.Project Project { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        [DataMember]
        public byte[] DO_Lookup_Zip { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        [DataMember]
        public byte[] DI_Lookup_Zip { get; set; }
        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }
        [DataMember]
        public byte[] Meter_Lookup_Zip { get; set; }

        /// <summary>
        /// Shares the MeterLookupData element type with Meter_Lookup, so its entries have the same
        /// fields as Meter_Lookup entries.
        /// </summary>
        [DataMember]
        public List<MeterLookupData> VirtualMeter_Lookup { get; set; }
        [DataMember]
        public byte[] VirtualMeter_Lookup_Zip { get; set; }


        [DataMember]
        public List<FilterProgramLookupData> FilterProgram_Lookup { get; set; }
        [DataMember]
        public byte[] FilterProgram_Lookup_Zip { get; set; }

        [DataMember]
        public List<FertPumpLookupData> FertPump_Lookup { get; set; }
        [DataMember]
        public byte[] FertPump_Lookup_Zip { get; set; }

        [DataMember]
        public List<FertFarmLookupData> FertFarm_Lookup { get; set; }
        [DataMember]
        public byte[] FertFarm_Lookup_Zip { get; set; }

        [DataMember]
        public List<IrrigationProgram> IrrigationPrograms { get; set; }
        [DataMember]
        public byte[] IrrigationPrograms_Zip { get; set; }

        [DataMember]
        public List<IrrProgViewLookupData> IrrProg_Lookup { get; set; }
        [DataMember]
        public byte[] IrrProg_Lookup_Zip { get; set; }

        [DataMember]
        public List<FldUnitViewLookupData> FieldUnit_Lookup { get; set; }
        [DataMember]
        public byte[] FieldUnit_Lookup_Zip { get; set; }

        //+++ #CAMBIOS_23-05-2016
        [DataMember]
        public List<LookupData> OperationalDomain_Lookup { get; set; }
        [DataMember]
        public byte[] OperationalDomain_Lookup_Zip { get; set; }
        //--- #CAMBIOS_23-05-2016

        //+++ #CAMBIOS_10-001_WEBSERVICES
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        //+++ #CAMBIOS_12-006_WEBSERVICES
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        /// <summary>
        /// SearchStrings is a dictionary, so its zipped form holds the whole int-to-string map as a
        /// single byte array.
        /// </summary>
        [DataMember]
        public byte[] SearchStrings_Zip { get; set; }
        //--- #CAMBIOS_12-006_WEBSERVICES
        //--- #CAMBIOS_10-001_WEBSERVICES

        [DataMember]
        public int ResultOk { get; set; }

    }


}
