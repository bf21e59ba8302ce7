/*
 * Response contract for condition groups. It returns the groups, general and validation lookups, a
 * timestamp and the project, then a long run of per-kind lookup lists and an int-keyed byte-array
 * dictionary.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ConditionGroupResponse
    {
        [DataMember]
        public List<ConditionGroup> ConditionGroups { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        /// <summary>
        /// FieldList holds IntValidationList entries, while ValidationList below holds
        /// NameAccessValidationList entries, so the two are not interchangeable.
        /// </summary>
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Each per-kind lookup list from here on is a separate member. Several of them share
        /// SensorLookupData, MeterLookupData or LookupData, so only the member name tells one list
        /// from another.
        /// </summary>
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }

        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> VAI_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> VMeter_Lookup { get; set; }

        [DataMember]
        public List<LookupData> InternalFlag_Lookup { get; set; }

        [DataMember]
        public List<LookupData> ExternalFlag_Lookup { get; set; }

        [DataMember]
        public List<LookupData> LogicalFlag_Lookup { get; set; }
        [DataMember]
        public List<LookupData> NetProtect_Lookup { get; set; }
        [DataMember]
        public List<MainLineLookupData> MainLine_Lookup { get; set; }
        [DataMember]
        public List<LookupData> OpDomain_Lookup { get; set; }
        [DataMember]
        public List<LookupData> CropType_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> CalcValueDigital_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> CalcValueAnalog_Lookup { get; set; }

		/// <summary>
		/// Maps int keys to raw byte arrays. This contract gives no meaning to the keys or to the
		/// byte content.
		/// </summary>
		[DataMember]
		public Dictionary<int, byte[]> ZipData { get; set; }

    }
}
