/*
 * Pairs an integer Id with one boolean Value in a serializable data contract, with no logic of its
 * own.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class IntBoolData
    {
        [DataMember]
        public int Id
        {
            get;
            set;
        }

        [DataMember]
        public bool Value
        {
            get; 
            set;
        }
    }
}
