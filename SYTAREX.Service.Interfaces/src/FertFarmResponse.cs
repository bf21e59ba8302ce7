/*
 * Response contract for fert farm reads, carrying the farms together with lookups, validation
 * lists and the owning project. It also holds related main lines and fert pumps, field unit upload
 * state, group headers, search strings and compressed payloads keyed by int. Any member the
 * producer does not fill stays null, or zero for TimeStamp.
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
    public class FertFarmResponse
    {
        [DataMember]
        public List<SYTAREX.Domain.FertFarm> FertFarms { get; set; }
        [DataMember]
        public List<SYTAREX.Service.Interfaces.DataEntities.FertFarmLookupData> LookupDataList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public SYTAREX.Domain.Project Project { get; set; }

        [DataMember]
        public List<MainLine> MainLines { get; set; }
        [DataMember]
        public List<FertPump> FertPumps { get; set; }
        //+++ #CAMBIOS_10-001_WEBSERVICES
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        //+++ #CAMBIOS_12-006_WEBSERVICES
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        /// <summary>
        /// Each int key maps to one byte array; the contract itself does not define the keys or the
        /// compression format.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
