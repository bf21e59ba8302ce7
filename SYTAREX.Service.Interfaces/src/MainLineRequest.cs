/*
 * Request contract for main line operations. It adds to RequestBase a subscriber and several
 * selection keys: id, field unit, internal number, operational domain, domain, access id, and
 * lists of field unit ids and ids. Boolean switches ask for only lookups, validation lists,
 * internal numbers or filter programs, or for extra project, element, domain and irrigation
 * program data. Unset lists stay null and unset flags stay false.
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
    public class MainLineRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        [DataMember]
        public int SelectInternalNum { get; set; }
        [DataMember]
        public int SelectOperationalDomain { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// Typed as IccEntityType, so it carries one value of that enum and holds the enum's zero
        /// value when not set.
        /// </summary>
        [DataMember]
        public IccEntityType JustUsingByEntityType { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }
        [DataMember]
        public List<SYTAREX.Domain.MainLine> DataList { get; set; }
        [DataMember]
        public bool JustInternalNumber { get; set; }
        [DataMember]
        public bool JustFilterPrograms { get; set; }
        [DataMember]
        public int UsingFertFarmID { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }

        [DataMember]
        public bool IncludeOperationalDomains { get; set; }

        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }
        /// <summary>
        /// Nullable, so null is a third state distinct from false, and it is what a request sends
        /// when the property is never set.
        /// </summary>
        [DataMember]
        public bool? RunLine { get; set; }

        [DataMember]
        public List<int> SelectedIds { get; set; }

        [DataMember]
        public bool IncludeIrrigationPrograms { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public bool SampleWithCOS { get; set; }
        //+++ #CAMBIOS_16-06-20_PERF_001
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an unset value arrives as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        public DateTime OperationEndTime { get; set; }

    }
}
