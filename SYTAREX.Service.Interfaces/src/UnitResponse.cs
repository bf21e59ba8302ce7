/*
 * Reply for Unit queries: the units, lookup data, the field list, a validation list, a timestamp
 * and ZipData, all data members.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [Serializable, DataContract]
    public class UnitResponse
    {
        [DataMember]
        public List<Unit> Units { get; set; }

        /// <summary>
        /// General LookupData items, not the IOModuleLookupData used in the SCComm and
        /// SrcDecAdapter replies.
        /// </summary>
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
