/*
 * Holds an event group's id, name and IccId as a serializable data contract, with all three
 * properties sent as data members.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class EventGroupValidationList
    {
        public EventGroupValidationList()
        {
        }

        /// <summary>
        /// Parameters come as id, iccId, name, which is not the property order.
        /// </summary>
        public EventGroupValidationList(int id, int iccId, string name)
        {
            Id = id;
            Name = name;
            IccId = iccId;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public int IccId { get; set; }
    }
}
