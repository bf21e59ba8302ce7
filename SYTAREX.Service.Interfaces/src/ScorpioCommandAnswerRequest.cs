using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using static SYTAREX.Domain.Scorpio;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object to send 8, 9, 10 or 11 command to Scorpio
    /// </summary>
    [Serializable]
    [DataContract]
    public class ScorpioCommandAnswerRequest
    {

        /// <summary>
        /// Scorpio Id
        /// </summary>
        [DataMember]
        public int ScorpioId { get; set; }


        /// <summary>
        /// Command being answered. The summary on Answer limits this to commands 8 to 11; that
        /// limit is documented only and not enforced by this type.
        /// </summary>
        [DataMember]
        public ScorpioCommand CommandType { get; set; }

        /// <summary>
        /// Request 8, 9, 10 or 11 command to Scorpio
        /// </summary>
        [DataMember]
        public Byte Answer { get; set; }
    }
}
