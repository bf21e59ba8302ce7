/*
 * Data-contract record pairing an id with a name, a number and an access id. Number is kept as a
 * string, and the constructor's access parameter fills AccessId.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class NameNumberAccessValidationList
    {
        public NameNumberAccessValidationList()
        {
        }

        public NameNumberAccessValidationList(int id, string name, string number, int access)
        {
            Id = id;
            Name = name;
            Number = number;
            AccessId = access;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public int AccessId { get; set; }
    }
}
