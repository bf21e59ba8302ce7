/*
 * Holds an entry's id, name and optional access id as a serializable data contract.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class NameAccessValidationList
    {
        public NameAccessValidationList()
        {
        }

        public NameAccessValidationList(int id, String name, int? accessId)
        {
            Id = id;
            Name = name;
            AccessId = accessId;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Nullable, so a null passed to the constructor stays null here rather than becoming 0.
        /// </summary>
        [DataMember]
        public int? AccessId { get; set; }
    }
}
