/*
 * Request contract shared by the field unit operations. It names a unit by id or carries a full
 * FieldUnit object, and holds single Value and Module numbers plus internal number mappings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Application;
using IRRinetServer.Interfaces.IRRInetService;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceFieldUnitRequest
    {
        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public FieldUnit FieldUnit { get; set; }

        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public int Module { get; set; }

        [DataMember]
        public List<InternalNumberMapping> Values { get; set; }

        /// <summary>
        /// Keyed twice by int before reaching a list of InternalNumberMapping. The meaning of both
        /// keys is fixed by the code that fills the dictionary, not by this contract.
        /// </summary>
        [DataMember]
        public Dictionary<int, Dictionary<int, List<InternalNumberMapping>>> InternalNumbersMapping { get; set; }
    }
}
