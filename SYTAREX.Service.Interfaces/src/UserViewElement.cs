using SYTAREX.Application;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// ElementType tells which table ElementId belongs to, so an id only makes sense together with
    /// its type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserViewElement
    {
        #region Data members

        /// <summary>
        /// Element Id (digital input, flaot, meter, etc.)
        /// </summary>
        [DataMember]
        public int ElementId { set; get; }

        /// <summary>
        /// ICC entity type
        /// </summary>
        [DataMember]
        public IccEntityType ElementType { set; get; }

        #endregion
    }
}
