// ===============================================================================
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Application
{
    [Serializable]
    [DataContract]
    public class IntValidationList
    {
        public IntValidationList()
        {
        }

        public IntValidationList(int id, int value)
        {
            Id = id;
            Value = value;
        }

        /// <summary>
        /// The two-argument constructor sets Id and Value. FieldUnitId is serialized too but is set
        /// only through its property, so it stays 0 unless assigned.
        /// </summary>
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Value { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }

    }
}
