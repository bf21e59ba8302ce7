/*
 * Holds a VirtualMeter entry's id and name as a serializable data contract.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class VirtualMeterValidationList
    {
        /// <summary>
        /// The only constructor, so code that builds one must supply both id and name.
        /// </summary>
        public VirtualMeterValidationList(int id, string name)
        {
            Id = id;
            Name = name;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
