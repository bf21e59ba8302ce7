/*
 * Holds named values of any type in one serializable dictionary; the constructor creates it empty,
 * so Values starts non-null instead of needing a check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class EventLogData
    {
        public EventLogData()
        {
            Values = new Dictionary<string, object>();
        }

        [DataMember]
        public Dictionary<string, object> Values { get; set; }

    }
}
