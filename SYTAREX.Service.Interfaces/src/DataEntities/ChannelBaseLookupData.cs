/*
 * Carries one I/O channel's lookup row across a WCF data contract: identity and text, owner and
 * field unit, channel and module addressing, status counters, timestamps and map position.
 * MatchFilter serves text search by testing Name and then Description through
 * SearchUtility.FieldMatch. GetLookupDataList turns a list of meter rows into plain LookupData
 * items. Derived classes add members for each channel kind, and DataContractSerializer also writes
 * every member marked here for them.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class ChannelBaseLookupData : ILookupData
    {
        /// <summary>
        /// This has no DataMember attribute, so DataContractSerializer leaves it out and a received
        /// copy holds 0 here.
        /// </summary>
        public int ItemFilter { get; set; }

        #region Membros de ILookupItem

        [DataMember] 
        public int Id { get; set; }
        [DataMember] 
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }

        #endregion

        [DataMember]
        public int InternalNumber { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }
        /// <summary>
        /// Returns true when Name or Description matches. Because || short-circuits, Description is
        /// tested only if Name fails.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        /// <summary>
        /// Maps each meter to a LookupData with a null first argument and that meter's Id, Name and
        /// Description, keeping list order and duplicates. A null list returns null and an empty
        /// list returns an empty list. For example, meters with Id 5 and 7 give two items, 5 then
        /// 7. A null element throws NullReferenceException when mld.Id is read.
        /// </summary>
        public static List<LookupData> GetLookupDataList(List<MeterLookupData> list)
        {
            if (list == null)
            {
                return null;
            }
            List<LookupData> ld = new List<LookupData>();

            foreach (MeterLookupData mld in list)
            {
                ld.Add(new LookupData(null, mld.Id, mld.Name, mld.Description));
            }
            return ld;
        }

        [DataMember]
        public int HWStatus { get; set; }

        [DataMember]
        public int ProgramStatus { get; set; }
        [DataMember]
        public int PendingRequest { get; set; }
        [DataMember]
        public int ScheduledTasks { get; set; }
        [DataMember]
        public int OwnerStatus { get; set; }
        [DataMember]
        public IOPhysicalConnectionType PhysicalConnectionType { get; set; }
        [DataMember]
        public int CurrIrrigationProgram { get; set; }
        [DataMember]
        public int Channel { get; set; }
        [DataMember]
        public int ModuleId { get; set; }
        [DataMember]
        public int AccessId { get; set; }
        [DataMember]
        public ChannelIOType ChannelType { get; set; }
        [DataMember]
        public IccEntityType IOType { get; set; }

        [DataMember]
        public DateTime? LastSample { get; set; }
        [DataMember]
        public DateTime? LastUpdate { get; set; }
        /// <summary>
        /// This is not a data member either, so it stays false on the receiving side.
        /// </summary>
        public bool IsDeleted { get; set; }

        [DataMember]
        public double? Latitude { get; set; }
        [DataMember]
        public double? Longitude { get; set; }
        [DataMember]
        public double? Zoom { get; set; }

    }
}
