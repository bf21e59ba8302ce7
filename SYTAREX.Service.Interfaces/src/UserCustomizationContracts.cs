using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

using SYTAREX.Domain;


using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object for UserCustomization service operation
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserCustomizationRequest 
    {


        /// <summary>
        /// UserCustomization ID filter
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// List with UserCustomization
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.UserCustomization> DataList { get; set; }

        /// <summary>
        /// Name of View data
        /// </summary>
        [DataMember]
        public string SelectView { get; set; }

        /// <summary>
        /// UsedId data
        /// </summary>
        [DataMember]
        public int SelectUserId { get; set; }

        /// <summary>
        /// Id filter list
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }




    }



    /// <summary>
    /// Response object for UserCustomization service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class UserCustomizationResponse
    {
        /// <summary>
        /// UserCustomizations list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.UserCustomization> UserCustomizations { get; set; }

        /// <summary>
        /// Lookup data list
        /// </summary>
        [DataMember]
        public List<SensorLookupData> LookupDataList { get; set; }

        /// <summary>
        /// Compressed payloads keyed by an integer. This request has no RequestBase and no
        /// SubscriberId, so scoping relies on SelectUserId and SelectView.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
