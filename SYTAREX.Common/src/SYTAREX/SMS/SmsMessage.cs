using System;

namespace SYTAREX.SMS {
    /// <summary>
    /// Class for SMS Messages.
    /// </summary>
    public class SmsMessage {

        /// <summary>
        /// Telephone Number that the message is addressed to.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// the message content
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// message timestamp
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// message character set
        /// </summary>
        public byte CharSet { get; set; }

        /// <summary>
        /// message index in DB
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Service Center (SMSC) number
        /// </summary>
        public string SMSC { get; set; }

        /// <summary>
        /// Flag whether to use SMSC for this message.
        /// if yes/true/confirmed, SMSC will be used.
        /// </summary>
        public bool UseSMSC { get; set; }

        /// <summary>
        /// Protocol whether sent by GSM Binding, ODBC, or other protocols
        /// </summary>
        public SMSProtocol Protocol { get; set; }

        /// <summary>
        /// Number of retries for sending the SMS message
        /// </summary>
        public int Retries { get; set; }
    }
}
