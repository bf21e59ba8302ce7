/*
 * Request data contract for user views. A caller selects views by one id or a list of ids, or
 * sends view records, user assignments and view details to store. Flags ask for lookup-only or
 * validation-only replies, assignments, view details or lookup data. Element type, field unit,
 * domain and parent view narrow what is returned.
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
    public class UserViewRequest
    {
        [DataMember]
        public ulong   SubscriberId { get; set; }
        /// <summary>
        /// SelectById targets one view and SelectByIds a set of them; both travel together, so an
        /// unset int arrives as 0 and an unset list as null.
        /// </summary>
        [DataMember]
        public int     SelectById { get; set; }
        [DataMember]
        public List<View>       DataList { get; set; }
        [DataMember]
        public bool    JustLookup { get; set; }
        [DataMember]
        public List<int>    SelectByIds { get; set; }
        [DataMember]
        public bool    JustValidationList { get; set; }
        [DataMember]
        public bool    GetUserViewAssignment { get; set; }
        [DataMember]
        public List<ViewUser> UserViewAssignments { get; set; }
        [DataMember]
        public List<ViewDetails>        ViewsDetails { get; set; }
        [DataMember]
        public bool IncludeViewDetails { get; set; }
        [DataMember]
        public bool IncludeLookupData { get; set; }
        [DataMember]
        public IccEntityType  ElementType { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }
        /// <summary>
        /// An int id here, not the SYTAREX.Domain.Domain type, despite the shared name.
        /// </summary>
        [DataMember]
        public int Domain { get; set; }
        [DataMember]
        public int ParentViewId { get; set; }
    }
}
