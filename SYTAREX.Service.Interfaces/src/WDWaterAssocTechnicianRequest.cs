/*
 * Request for water-association technicians, on top of any RequestBase members: selects by id,
 * ids, association, technician name or access id, carries filter and sort codes and technician
 * objects, and sets reply-shaping flags. Every property is a data member.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{

    [Serializable]
    [DataContract]
    public class WDWaterAssocTechnicianRequest : RequestBase
    {
        /// <summary>
        /// Does nothing, so lists start null, ints 0, flags false and the name null.
        /// </summary>
        public WDWaterAssocTechnicianRequest()
        {

        }

        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public int SelectByWDWaterAssocId { get; set; }

        [DataMember]
        public List<WDWaterAssocTechnician> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public string SelectTechnicianName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        /// <summary>
        /// An int, so it defaults to 0 when not sent.
        /// </summary>
        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
