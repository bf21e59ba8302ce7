/*
 * Request for WDMessage data, on top of any RequestBase members. It selects by period, element id
 * and type, ids, user, consumer point or request id, carries filter and sort codes and a list of
 * WDMessage objects, and sets flags for sub-elements, names and unread messages. Every property is
 * a data member.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{

    [Serializable]
    [DataContract]
    public class WDMessageRequest : RequestBase
    {
        /// <summary>
        /// Does nothing, so lists start null, ints 0, flags false and both period bounds null.
        /// </summary>
        public WDMessageRequest()
        {

        }

        [DataMember]
        public UInt64 SubscriberId { get; set; }

        /// <summary>
        /// Nullable, so a missing bound is null and can be told apart from any real date.
        /// </summary>
        [DataMember]
        public DateTime? SelectByStartPeriod { get; set; }

        [DataMember]
        public DateTime? SelectByEndPeriod { get; set; }

        [DataMember]
        public int SelectByElementId { get; set; }

        /// <summary>
        /// Paired with SelectByElementId: the id alone does not say which kind of element it names.
        /// </summary>
        [DataMember]
        public IccEntityType SelectByElementType { get; set; }

        [DataMember]
        public List<WDMessage> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// SelectByIds holds many ids next to the single SelectById; it is null unless filled.
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public int SelectByUserId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

        [DataMember]
        public int SelectByConsumerPointId { get; set; }

        [DataMember]
        public int SelectByRequestId { get; set; }

        [DataMember]
        public bool IncludeSubElements { get; set; }

        /// <summary>
        /// Fill the messages' element names.
        /// </summary>
        [DataMember]
        public bool CompleteNames { get; set; }

        /// <summary>
        /// Only messages the user has not read yet.
        /// </summary>
        [DataMember]
        public bool NewMessages { get; set; }
    }
}
