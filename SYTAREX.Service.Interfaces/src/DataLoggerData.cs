using SYTAREX.Application;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// One logged sample. Id is read against Type, so the same Id under different types names
    /// different elements.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataLoggerData
    {
        #region Data members

        /// <summary>
        /// Sensor Id of the data.
        /// </summary>
        [DataMember]
        public int  Id    { set; get; }
        /// <summary>
        /// The time when the data occured.
        /// </summary>
        [DataMember]
        public DateTime Time  { set; get; }
        /// <summary>
        /// The data that was logged (EC measuring for example).
        /// </summary>
        [DataMember]
        public double   Data  { set; get; }
        /// <summary>
        /// Taken from the IccEntityType enumerator
        /// </summary>
        [DataMember]
        public IccEntityType Type { set; get; }

        #endregion
    }
}
