/*
 * Carries one field unit's lookup record across a data-contract service boundary. It holds the
 * ILookupData identity members, status and communication state, version numbers, map position and
 * alarm flags. Every member is a plain auto-property except MatchFilter, which passes text search
 * on Name and Description to SearchUtility. Because the class is a [DataContract], only members
 * marked [DataMember] are carried by a DataContractSerializer.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FldUnitViewLookupData : ILookupData
    {
        /// <summary>
        /// Has no [DataMember], so a DataContractSerializer neither writes nor reads it; after a
        /// round trip through such a service it arrives as 0, whatever the sender held.
        /// </summary>
        public int ItemFilter { get; set; }

        #region ILookupData Members

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Address { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        #endregion

        /// <summary>
        /// The nullable members from here on can travel as null, so a receiver can tell an unset
        /// value from 0 or false; the plain int and bool members always carry a value.
        /// </summary>
        [DataMember]
        public int? FieldUnitTypeId { get; set; }

        [DataMember]
        public int? Status { get; set; }

        [DataMember]
        public int? DownloadStage { get; set; }

        [DataMember]
        public int? UploadStage { get; set; }

        [DataMember]
        public bool? PauseIrrigation { get; set; }

        [DataMember]
        public bool? ACFailure { get; set; }

        [DataMember]
        public bool? AcOverCurrent { get; set; }

        [DataMember]
        public int? Battery1Status { get; set; }

        [DataMember]
        public int? Battery2Status { get; set; }

        [DataMember]
        public DateTime? CommFailureSince { get; set; }

        [DataMember]
        public DateTime? FieldUnitTime { get; set; }

        [DataMember]
        public bool FullDownloadOrUploadRequire { get; set; }

        [DataMember]
        public bool SuspendCommunication { get; set; }

        [DataMember]
        public decimal? ApplicationVersion { get; set; }

        [DataMember]
        public decimal? CDataVersion { get; set; }

        [DataMember]
        public decimal? SystemVersion { get; set; }

        [DataMember]
        public byte? WeekNumber { get; set; }

        /// <summary>
        /// Returns true when the search string matches Name or Description, using the same
        /// case-sensitivity and whole-word options for both; the || short-circuits, so Description
        /// is searched only when Name does not match.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) || SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }

        [DataMember]
        public int OpDomain { get; set; }

        /// <summary>
        /// Latitude, Longitude and Zoom are each nullable on their own, so a record may carry any
        /// one of them without the others.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        [DataMember]
        public bool HasManualOpen { get; set; }

        [DataMember]
        public bool HasProgramOpen { get; set; }

        [DataMember]
        public bool HasProgramAlarm { get; set; }

        [DataMember]
        public bool HasMainLineAlarm { get; set; }

        [DataMember]
        public bool HasHardwareFail { get; set; }

        [DataMember]
        public bool HasCommFail { get; set; }

        [DataMember]
        public bool HasStopLine { get; set; }

        [DataMember]
        public DateTime? LastSample { get; set; }

        [DataMember]
        public DateTime? LastUpdate { get; set; }

        [DataMember]
        public int PendingRequest { get; set; }

        [DataMember]
        public int SupportIrriv { get; set; }

        [DataMember]
        public bool LogicNotEqual { get; set; }
    }
}
