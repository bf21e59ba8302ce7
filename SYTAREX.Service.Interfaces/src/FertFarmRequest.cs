/*
 * Request contract for fert farm operations. It adds to the members of RequestBase a subscriber,
 * selection keys (id, field unit, internal number, name, domain, id list) and boolean switches
 * that narrow or widen the reply. It also carries int filter and sort lists. Every property is
 * settable, and unset lists stay null.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;


namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FertFarmRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        /// <summary>
        /// This is an Int16, so the selectable internal number is limited to -32768 through 32767,
        /// unlike the int used by the other requests.
        /// </summary>
        [DataMember]
        public Int16 SelectInternalNumber { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public List<SYTAREX.Domain.FertFarm> DataList { get; set; }

        [DataMember]
        public bool JustInternalNumber { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeElements { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        //+++ #CAMBIOS_16-06-20_PERF_001
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }


    }
}
