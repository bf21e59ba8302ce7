/*
 * Messages that carry entity updates and subscriptions as data contracts. DispatchData records one
 * entity, named by type string and id, with parallel lists of changed property names, their values
 * and a per-property update time. The two subscription types name an entity by type string and id,
 * one of them also with a user and an access flag.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SYTAREX.Service
{

    [Serializable]
    [DataContract]
    [KnownType(typeof(CommChannelStatus))]
    [KnownType(typeof(List<CommChannelStatus>))]
    [KnownType(typeof(IntBoolData))]
    [KnownType(typeof(List<IntBoolData>))]
    public class DispatchData
    {
        /// <summary>
        /// Properties[i], Values[i] and UpdatedTimes[i] describe one property, so the three lists
        /// stay equal in length. Both inputs are copied into new lists, and every entry gets one
        /// shared clock reading: two properties yield UpdatedTimes [t, t]. Deserializers such as
        /// DataContractSerializer skip this constructor, so its checks guard only objects built in
        /// code.
        /// </summary>
        public DispatchData(Type type, int id, List<string> properties, List<object> values)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            if (values.Count != properties.Count)
            {
                throw new ArgumentException("values count not equal to properties count");
            }

            EntityType = type.AssemblyQualifiedName;
            Id = id;
            Properties = new List<string>();
            Properties.AddRange(properties);
            Values = new List<object>();
            Values.AddRange(values);
            UpdatedTimes = new List<long>();
            long elapsedTimeMs = Utilities.ElapsedMilliseconds;
            for (int i = 0; i < properties.Count; i++)
            {
                UpdatedTimes.Add(elapsedTimeMs);
            }
        }
        [DataMember]
        public string EntityType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public List<long> UpdatedTimes { get; set; }
        [DataMember]
        public List<string> Properties { get; set; }
        [DataMember]
        public List<object> Values { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DispatchUserEntitySubsrciberData
    {
        public DispatchUserEntitySubsrciberData(string entityType, int id, int userId)
        {
            EntityType = entityType;
            Id = id;
            UserId = userId;
        }

        [DataMember]
        public string EntityType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public bool CanAccess { get; set; }
        /// <summary>
        /// These two lack DataMember, so they are not serialized and arrive at their defaults, null
        /// and 0, on the other end.
        /// </summary>
        public string DispatchEntityType { get; set; }
        public int DispatchEntityId { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DispatchSubsrcibeData
    {
        public DispatchSubsrcibeData(Type entityType, int id)
        {
            EntityType = entityType.AssemblyQualifiedName;
            Id = id;
        }
        [DataMember]
        public string EntityType { get; set; }
        [DataMember]
        public int Id { get; set; }
    }
}
