/*
 * Response contract for subsystem summaries. It returns lookup lists for each hardware and flag
 * kind, field units and domains, together with the summaries, the project, group headers and an
 * int-keyed byte-array dictionary.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SubSystemSummaryResponse
    {
        [DataMember]
        public List<DigitalOutputLookupData> DOs { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DIs { get; set; }
        /// <summary>
        /// AIs and Sensors below share SensorLookupData, and Meters and VirtualMeters share
        /// MeterLookupData, so only the member name separates them.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AIs { get; set; }
        [DataMember]
        public List<LookupData> ExternalFlags { get; set; }
        [DataMember]
        public List<FertFarmLookupData> FertFarms { get; set; }
        [DataMember]
        public List<FertPumpLookupData> FertPumps { get; set; }
        [DataMember]
        public List<LookupData> InternalFlags { get; set; }
        [DataMember]
        public List<MeterLookupData> Meters { get; set; }
        [DataMember]
        public List<MeterLookupData> VirtualMeters { get; set; }
        [DataMember]
        public List<SensorLookupData> Sensors { get; set; }
        [DataMember]
        public List<FldUnitViewLookupData> FieldUnits { get; set; }
        [DataMember]
        public List<LookupData> Domains { get; set; }


        /// <summary>
        /// The summaries themselves, using the same SubSystemSummary type the request's DataList
        /// carries.
        /// </summary>
        [DataMember]
        public List<SubSystemSummary> DataList { get; set; }

		[DataMember]
		public Project Project { get; set; }

		[DataMember]
		public List<GroupHeader> GroupsHeaders { get; set; }
		/// <summary>
		/// Maps int keys to raw byte arrays. This contract gives no meaning to the keys or to the
		/// byte content.
		/// </summary>
		[DataMember]
		public Dictionary<int, byte[]> ZipData { get; set; }

    }

}
