using System;
using System.Runtime.Serialization;
using SYTAREX.SMS;

namespace SYTAREX.Common
{
    /// <summary>
    /// State of the server's SMS modem as the project and IRRInet services report it: the same
    /// four values the project keeps as SmsModemModel, SmsModemStatus, SmsModemLastError and
    /// SmsModemRss.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SmsStatus
    {
        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public SMSStatusCode Status { get; set; }

        [DataMember]
        public SMSErrorCode LastError { get; set; }

        /// <summary>Received signal strength reported by the modem.</summary>
        [DataMember]
        public int Rss { get; set; }
    }
}
