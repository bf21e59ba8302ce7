/*
 * Request for WDRequest data, on top of any RequestBase members. It selects by id, ids, consumer
 * points, valve, user, water association, water source or distribution node and by a nullable
 * period, carries filter and sort codes and a list of WDRequest objects, and sets lookup,
 * duplicate and limitation options. Every property is a data member.
 */
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{

    [Serializable]
    [DataContract]
    public class WDRequestRequest : RequestBase
    {
        /// <summary>
        /// Does nothing, so lists start null, numbers 0, flags false and both period bounds null.
        /// </summary>
        public WDRequestRequest()
        {

        }

        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public bool IncludeExtraLookups { get; set; }
        [DataMember]
        public List<int> SelectByConsumerPointIds { get; set; }
        [DataMember]
        public int SelectByValveId { get; set; }
        [DataMember]
        public List<WDRequest> DataList { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        /// <summary>
        /// Nullable bounds: null means no bound was given, distinct from any date.
        /// </summary>
        [DataMember]
        public DateTime? StartPeriod { get; set; }
        [DataMember]
        public DateTime? EndPeriod { get; set; }
        [DataMember]
        public int SelectByUserId{ get; set; }
        [DataMember]
        public bool IncludeLookupElements { get; set; }
        /// <summary>
        /// An int count despite the Include prefix, not a bool like the neighbouring Include flags.
        /// </summary>
        [DataMember]
        public int IncludeRequestLimitationDays { get; set; }
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
        /// <summary>
        /// A plain int; it defaults to 0 when the sender leaves it out.
        /// </summary>
        [DataMember]
        public int UTCffset { get; set; }
        [DataMember]
        public bool FromField { get; set; }
        [DataMember]
        public int SelectByWaterAssocId { get; set; }
        [DataMember]
        public int SelectByWaterSourceId { get; set; }
        [DataMember]
        public int SelectByDistNodeId { get; set; }
        [DataMember]
        public bool CheckDuplicate { get; set; }
        /// <summary>
        /// The only floating-point field of the request.
        /// </summary>
        [DataMember]
        public double ProgramActualFlow { get; set; }    
    }
}
