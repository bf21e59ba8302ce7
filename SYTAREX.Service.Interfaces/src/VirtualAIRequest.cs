/*
 * Request contract for virtual AI operations. It adds to RequestBase a subscriber id, selection
 * keys (id, id list, field unit, field unit list, name, internal number, domain) and a list of
 * VirtualAI items. Boolean switches narrow the reply to lookups, usage, internal numbers or
 * validation lists, or widen it with available or used AIs, project data, element lookups and
 * element counts. It also carries int filter and sort lists.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using SYTAREX.Domain;


namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class VirtualAIRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        /// <summary>
        /// SelectById is a single int while SelectByIds holds several; both can be sent in one
        /// request, and the contract does not say which takes precedence.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<SYTAREX.Domain.VirtualAI> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustUsingBy { get; set; }

        [DataMember]
        public bool JustInternalNumber { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool GetValidationData { get; set; }

        [DataMember]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// GetAvailableAIs and GetUsedAIs are independent flags, so a request may set both or
        /// neither.
        /// </summary>
        [DataMember]
        public bool GetAvailableAIs { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }

        //+++ 07-05-2016
        [DataMember]
        public bool JustInOutInternalNumbers { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool GetUsedAIs { get; set; }

        //CAMBIOS_17-05-2016_Home
        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }

        //+++ #CAMBIOS_31-05-2016
        [DataMember]
        public int AccessId { get; set; }
        //+++ 02-09-2016
        [DataMember]
        public bool GetElementsCount { get; set; }

        [DataMember]
        public bool SampleWithCOS { get; set; }
        //+++ #CAMBIOS_16-06-20_PERF_001
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
        //--- 02-09-2016
    }
}
