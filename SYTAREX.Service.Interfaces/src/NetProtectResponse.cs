/*
 * Returns NetProtect records with lookup and validation lists, meter, virtual meter and user
 * lookups, group headers, search strings and byte data by key. It also carries the project and a
 * 64-bit timestamp.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;


namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class NetProtectResponse
    {
        [DataMember]
        public List<NetProtect> NetProtects { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Meters and VirtualMeters hold short LookupData entries, while the two FullLookup members
        /// hold MeterLookupData for the same two kinds.
        /// </summary>
        [DataMember]
        public List<LookupData> Meters { get; set; }

        [DataMember]
        public List<LookupData> VirtualMeters { get; set; }

        [DataMember]
        public List<MeterLookupData> VirtualMetersFullLookup { get; set; }

        [DataMember]
        public List<MeterLookupData> MetersFullLookup { get; set; }

        [DataMember]
        public List<LookupData> UsersLookup { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Maps an int key to a string. A data contract serializer sends both dictionaries in this
        /// class as lists of key-value pairs.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
}
