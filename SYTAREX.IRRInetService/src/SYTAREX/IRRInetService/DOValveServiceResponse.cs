/*
 * Serializable response contract that returns a DOValve together with a list of IRRInetDataItem in
 * SendItems. Both members are data contract properties and stay null unless the service fills
 * them.
 */
using SYTAREX.Domain;
using IRRInet.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.IRRInetService
{
    [Serializable]
    [DataContract]
    public class DOValveServiceResponse
    {
        [DataMember]
        public List<IRRInetDataItem> SendItems { get; set; }
        [DataMember]
        public DOValve DOValve { get; set; }       
    }
}
