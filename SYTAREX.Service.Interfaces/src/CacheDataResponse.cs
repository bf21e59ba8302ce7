/*
 * Defines an empty request contract and a response contract that carries three lists of domain
 * reference data: units, field unit types and IO module types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class CacheDataServiceRequest
    {
           
    }

    [Serializable]
    [DataContract]
    public class CacheDataServiceResponse
    {
        [DataMember]
        public List<Unit> Units { get; set; }

        [DataMember]
        public List<FieldUnitType> FieldUnitTypes { get; set; }

        [DataMember]
        public List<IOModuleType> IOModuleTypes { get; set; }
    }
}
