/*
 * Holds an event type's id, IccId, name and text as a serializable data contract, with every
 * property sent as a data member.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class EventTypeValidationList
    {
        public EventTypeValidationList()
        {
        }

        /// <summary>
        /// Parameters run id, iccId, name, text; name and text are both strings, so swapping them
        /// still compiles.
        /// </summary>
        public EventTypeValidationList(int id, int iccId, string name, string text)
        {
            Id = id;
            Name = name;
            Text = text;
            IccId = iccId;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public int IccId { get; set; }

        [DataMember]
        public String Text { get; set; }
    }
}
