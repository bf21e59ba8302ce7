/*
 * Response returned by every field unit operation in the service contract. It holds a list of
 * FieldUnit, a list of IntValidationList and a single int Value, so each operation fills only the
 * parts it uses.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceFieldUnitResponse
    {
        [DataMember]
        public List<FieldUnit> FieldUnits { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public int Value { get; set; }
    }
}
