/*
 * Holds a unit's id, name, address and IsScorpio flag, plus field unit and system address, as a
 * serializable data contract.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class ScorpioValidationList
    {
        public ScorpioValidationList()
        {
        }

        /// <summary>
        /// FieldUnitId and SystemAddress are not parameters and stay 0 until set separately.
        /// </summary>
        public ScorpioValidationList(int id, string name, int address, bool isScorpio)
        {
            Id = id;
            Name = name;
            Address = address;
            IsScorpio = isScorpio;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Address is an int here, matching SystemAddress.
        /// </summary>
        [DataMember]
        public int Address { get; set; }

        [DataMember]
        public bool IsScorpio { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public int SystemAddress { get; set; }
    }
}
