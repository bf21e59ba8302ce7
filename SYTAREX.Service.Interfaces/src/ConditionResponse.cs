/*
 * Response contract for conditions. It returns the conditions, the general lookup list, the int
 * and name-access validation lists, a timestamp, the project and an int-keyed byte-array
 * dictionary, all serialized through DataMember.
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
    public class ConditionResponse
    {
        [DataMember]
        public List<Condition> Conditions { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

		[DataMember]
		public Dictionary<int, byte[]> ZipData { get; set; }

	}
}
