#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and edit request for the event log. The Domain, FieldUnit, ElementType, ElementId,
    /// EventType and EventGroup filters are plain ints and arrive as 0 when unset. FromTime and
    /// ToTime arrive as DateTime.MinValue when unset. The Show flags are nullable, so null differs
    /// from false and leaves that category unfiltered by the caller. Callback is echoed so that
    /// replies to parallel requests can be matched to the request that produced them.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EventLogRequest
    {
        /// <summary>
        /// id of current subscriber
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// Id of element to select 
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// list of elements to insert, update or delete Note
        /// </summary>
        [DataMember]
        public string Note { get; set; }
        /// <summary>
        /// list of elements to insert, update or delete list of event logs
        /// </summary>
        
        [DataMember]
        public List<SYTAREX.Domain.EventLog> DataList { get; set; }
        /// <summary>
        /// Get 1 or more events by these ids
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }
        /// <summary>
        /// Select some events by date - from
        /// </summary>
        [DataMember]
        public DateTime FromTime { get; set; }
        /// <summary>
        /// Select some events by date - until
        /// </summary>
        [DataMember]
        public DateTime ToTime { get; set; }
        /// <summary>
        /// Callback key to make it easier to determine the index of the returned data
        /// </summary>
        [DataMember]
        public Guid Callback { get; set; }

        /// <summary>
        /// Include lookup in the response 
        /// </summary>
        [DataMember]
        public bool IncludeLookupData { get; set; }

        /// <summary>
        /// Search by this domain
        /// </summary>
        [DataMember]
        public int Domain { get; set; }

        /// <summary>
        /// Search by this fieldUnit
        /// </summary>
        [DataMember]
        public int FieldUnit { get; set; }

        /// <summary>
        /// Search by this elementType
        /// </summary>
        [DataMember]
        public int ElementType { get; set; }

        /// <summary>
        /// Search by this elementId
        /// </summary>
        [DataMember]
        public int ElementId { get; set; }

        /// <summary>
        /// Search by this eventType
        /// </summary>
        [DataMember]
        public int EventType { get; set; }

        /// <summary>
        /// Event group to search by; it arrives as 0 when unset, like the other int filters.
        /// </summary>
        [DataMember]
        public int EventGroup { get; set; }

        /// <summary>
        /// Search by these users
        /// </summary>
        [DataMember]
        public List<int> Users { get; set; }

        /// <summary>
        /// Is saved report
        /// </summary>
        [DataMember]
        public bool SavedReport { get; set; }

        /// <summary>
        /// Search maximum records
        /// </summary>
        [DataMember]
        public int MaxRecords { get; set; }

        /// <summary>
        /// List of sort fields, by order of sort
        /// </summary>
        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// Show failures
        /// </summary>
        [DataMember]
        public bool? ShowFailures { get; set; }

        /// <summary>
        /// Show alarms
        /// </summary>
        [DataMember]
        public bool? ShowAlarms { get; set; }

        /// <summary>
        /// ShowUserActions
        /// </summary>
        [DataMember]
        public bool? ShowUserActions { get; set; }

        /// <summary>
        /// Show traces
        /// </summary>
        [DataMember]
        public bool? ShowTraces { get; set; }
    }
}
