/*
 * Data contract asking to move a main line, named by Id and FieldUnitId, together with a map from
 * IccEntityType to lists of int ids; as a dictionary it holds at most one list per entity type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class MainLineMoveRequest
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]
        public Dictionary<IccEntityType, List<int>> Entities { get; set; }
    }
}
