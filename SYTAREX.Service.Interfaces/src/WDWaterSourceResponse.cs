/*
 * Data contract for the reply about Domain.WDWaterSource records. Besides the records it carries
 * lookup lists for WD, WD associations, main lines, digital inputs, AIs and sensors. It also
 * carries a validation list, a field list, a Domain.Project, search strings, a timestamp and a
 * ZipData map of byte arrays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class WDWaterSourceResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum DataTypeEnum
        {
            /// <summary>
            /// Implicit values start from 0: WS is 0, SearchStrings 4 and SensorLookup 9. Appending
            /// a member keeps the existing ZipData keys, while inserting one shifts every key after
            /// it.
            /// </summary>
            WS,
            WDLookup,
            ValidationList,
            NameAccessValidationList,
            SearchStrings,
            WDAssocLookup,
            MainLineLookup,
            DigitalInputLookup,
            AiLookup,
            SensorLookup,
        }

        [DataMember]
        public List<Domain.WDWaterSource> WDWaterSources { get; set; }
        [DataMember]
        public List<WDLookupData> LookupDataList { get; set; }
        [DataMember]
        public List<Application.IntValidationList> FieldList { get; set; }
        [DataMember]
        public List<MainLineLookupData> MainLineLookupDataList { get; set; }
        [DataMember]
        public List<WDWaterAssocLookupData> WDWaterAssocLookupData { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DigitalInputLookupDataList { get; set; }
        [DataMember]
        public List<SensorLookupData> SensorLookupDataList { get; set; }
        /// <summary>
        /// This has the same element type as SensorLookupDataList, so only the property name tells
        /// the two lists apart, both in code and on the wire.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AIsLookupDataList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Domain.Project Project { get; set; }
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
}
