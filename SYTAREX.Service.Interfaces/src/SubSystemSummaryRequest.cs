/*
 * Request contract for subsystem summaries, deriving from RequestBase. A caller can select by id,
 * by a list of ids, by entity type, by one or several field unit ids, or by domain id. DataList
 * carries summaries, and flags ask for project and lookup data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SubSystemSummaryRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<SubSystemSummary> DataList { get; set; }
        [DataMember]
        public IccEntityType SelectByEntityType { get; set; }
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        [DataMember]
        public int SelectDomainId { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
		[DataMember]
		public bool IncludeProjectData { get; set; }
        /// <summary>
        /// This plural list is a separate member from the single SelectFieldUnitId above, and the
        /// contract does not link the two.
        /// </summary>
        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }
        [DataMember]
		public bool IncludeLookupData { get; set; }

        /// <summary>
        /// Accumulation warning type to clear.
        /// </summary>
        [DataMember]
        public int SelectedGroup { get; set; }
	}


}
