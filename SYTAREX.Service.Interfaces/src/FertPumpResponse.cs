/*
 * Response contract for fert pump reads: the pumps plus validation data, the owning project and
 * separate lookup lists for the elements a pump can refer to. These cover digital outputs, fert
 * tanks, fert types, meters, AO entries and fert farms. Like the other responses, it also carries
 * field unit upload state, group headers, search strings and int-keyed byte payloads.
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
    public class FertPumpResponse
    {
        [DataMember]
        public List<SYTAREX.Domain.FertPump> FertPumps { get; set; }
        [DataMember]
        public List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData> LookupDataList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }
        [DataMember]
        public SYTAREX.Domain.Project Project { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        [DataMember]
        public List<FertTankLookupData> FertTanks_Lookup { get; set; }
        /// <summary>
        /// Uses the generic LookupData from SYTAREX.Application rather than a dedicated lookup type
        /// like its neighbours.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> FertTypes_Lookup { get; set; }
        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }
        /// <summary>
        /// Named AO but typed as SensorLookupData, so its entries carry whatever fields that type
        /// defines.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }
        [DataMember]
        public List<FertFarmLookupData> FertFarmsLookup { get; set; }
        //+++ #CAMBIOS_10-001_WEBSERVICES
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }


}
