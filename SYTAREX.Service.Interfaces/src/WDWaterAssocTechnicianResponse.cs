/*
 * Reply for water-association technicians: the technicians, lookup data, id lists, field and
 * validation lists, a timestamp, the project, search strings and ZipData, all data members.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class WDWaterAssocTechnicianResponse
    {
        [DataMember]
        public List<WDWaterAssocTechnician> WDWaterAssocTechnicians { get; set; }

        [DataMember]
        public List<SYTAREX.Application.LookupData> LookupDataList { get; set; }

        /// <summary>
        /// IdsList is flat, while IdsListById groups int lists under an int key.
        /// </summary>
        [DataMember]
        public List<int> IdsList { get; set; }

        /// <summary>
        /// A key can appear only once, so every list for that key sits in one entry.
        /// </summary>
        [DataMember]
        public Dictionary<int, List<int>> IdsListById { get; set; }

        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
