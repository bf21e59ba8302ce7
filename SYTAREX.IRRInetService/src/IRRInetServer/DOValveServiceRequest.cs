/*
 * Carries a single DOValve as a serializable data contract request, null unless the caller sets
 * it.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace IRRInetServer
{
    [Serializable]
    [DataContract]
    public class DOValveServiceRequest
    {
        [DataMember]
        public DOValve DOValve;
    }
}
