using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;


using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object for User service operation
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserRequest : RequestBase
    {
        /// <summary>
        /// Subscriber Id
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// User ID filter
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// List with User
        /// </summary>
        [DataMember]
        public List<User> DataList { get; set; }

        /// <summary>
        /// Return only ID and Name properties
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// Get Validation List from CoreManager by request
        /// </summary>
        [DataMember]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// Login for request
        /// </summary>
        [DataMember]
        public string SelectLogin { get; set; }


        /// <summary>
        /// True - request validation data
        /// </summary>
        [DataMember]
        public bool GetValidationData { get; set; }

        /// <summary>
        /// Id filter list
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

        /// <summary>
        /// WD Water Association ID filter
        /// </summary>
        [DataMember]
        public int SelectByWDWaterAssocId { get; set; }

        /// <summary>
        /// Filter for user
        /// </summary>
        [DataMember]
        public int UserId { get; set; }

        /// <summary>
        /// Current password used for a password change. Strings in a data contract travel in the
        /// message body, so any protection depends on the binding's transport or message security.
        /// </summary>
        [DataMember]
        public string OldPassword { get; set; }

        /// <summary>
        /// Replacement password, subject to the same transport considerations as OldPassword.
        /// </summary>
        [DataMember]
        public string NewPassword { get; set; }

        /// <summary>
        /// User entities to save into Domain Dispatcher
        /// </summary>
        [DataMember]
        public List<DispatchUserEntitySubsrciberData> UserEntities { get; set; }



        /// <summary>
        /// When true, asks the service to also fill the lookup lists of the response.
        /// </summary>
        [DataMember]
        public bool IncludeLookupData { get; set; }

        /// <summary>
        /// Filters
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }

        /// <summary>
        /// Sort fields
        /// </summary>
        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// Request flag asking that list data be returned compressed; the compressed data arrives
        /// in UserResponse.ZipData.
        /// </summary>
        [DataMember]
        public bool ZipData { get; set; }

        /// <summary>
        /// Selects which credential kind identifies the user at login.
        /// </summary>
        [DataMember]
        public LoginBy LoginBy { get; set; }

        /// <summary>
        /// Flag sent with login or password change requests that asks for a forced password change.
        /// </summary>
        [DataMember]
        public bool ForceChangePassword { get; set; }

        /// <summary>
        /// Additional login code sent together with the primary credentials.
        /// </summary>
        [DataMember]
        public string SecondCode { get; set; }


    } //Class UserRequest





    /// <summary>
    /// Response object for User service operation
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserResponse
    {
        /// <summary>
        /// Users list
        /// </summary>
        [DataMember]
        public List<User> Users { get; set; }


        /// <summary>
        /// Lookup data list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> LookupDataList { get; set; }

        /// <summary>
        /// Validation list to define field limits (common for all IccService entity types)
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }



        /// <summary>
        /// Validation list to check User parameters in request if they are valid
        /// </summary>
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        /// <summary>
        /// Data change Time mark
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }


        /// <summary>
        /// true in case of Authentication has got done successfully
        /// </summary>
        [DataMember]
        public int AutoPassword { get; set; }


        /// <summary>
        /// Done
        /// </summary>
        [DataMember]
        public bool Done { get; set; }


        /// <summary>
        /// User Rights ,  key - EntityType
        /// </summary>
        [DataMember]
        public List<bool> UserAccess { get; set; }


        /// <summary>
        /// Roles data list 
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> Roles { get; set; }

        /// <summary>
        /// Domains data list 
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> Domains { get; set; }

        /// <summary>
        /// Event Groups data list 
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> EventGroups { get; set; }

        /// <summary>
        /// Event Types data list 
        /// </summary>
        [DataMember]
        public List<EventTypeLookupData> EventTypes { get; set; }

        /// <summary>
        /// Group list
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Search strings list 
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Compressed payloads keyed by an integer, filled in place of plain lists when the request
        /// sets ZipData.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// Login outcome as a raw integer code; its values are not defined in this contract.
        /// </summary>
        [DataMember]
        public int LoginStatus { get; set; }

        /// <summary>
        /// Password state as a raw integer code, returned alongside LoginStatus.
        /// </summary>
        [DataMember]
        public int PasswordStatus { get; set; }


    }
}
