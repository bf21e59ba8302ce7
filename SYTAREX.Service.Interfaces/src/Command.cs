/*
 * Wraps one DI element for a command call: the request carries the element, and the reply returns
 * a DI plus a Succeed flag that is false when unset.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;
namespace SYTAREX.Service.Interfaces
{
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class DICommRequest
    {
        [DataMember()]
        public SYTAREX.Domain.DI Element { get; set; }

    }
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class DICommResponse
    {
        [DataMember()]
        public bool Succeed { get; set; }

        [DataMember()]
        public SYTAREX.Domain.DI Element { get; set; }
    }
}
