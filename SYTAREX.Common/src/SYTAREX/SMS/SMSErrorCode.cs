namespace SYTAREX.SMS
{
    /// <summary>
    /// The members have implicit values starting at 0, so Success is 0; inserting a member shifts
    /// every later value.
    /// </summary>
    public enum SMSErrorCode
    {
        /// <summary>
        /// The action completed successfully.
        /// </summary>
        Success,
        /// <summary>
        /// An general error occured.
        /// </summary>
        Error,
        /// <summary>
        /// No valid phone number.
        /// </summary>
        CellPhoneEmpty,
        /// <summary>
        /// SMS server not configured.
        /// </summary>
        SMSServiceNotConfigured,
        /// <summary>
        /// A valid port was not opened for the modem.
        /// </summary>
        ModemPortNotOpened,
        /// <summary>
        /// An error occurred while opening the port.
        /// </summary>
        OpenPortFailure,
        /// <summary>
        /// Unable to send a message.
        /// </summary>
        SendMessageFailure,
        /// <summary>
        /// Occurs when there is a problem receiving the message.
        /// </summary>
        ReceiveMessageFailure,
        /// <summary>
        /// Occurs when there is a problem with the SMS Modem.
        /// </summary>
        ModemFailure,
        /// <summary>
        /// Indicates that the modem is ready.
        /// </summary>
        ModemReady,
        /// <summary>
        /// Indicates that the modem does not respond to AT commands.
        /// </summary>
        NoResponseFromModem,
        /// <summary>
        /// Indicates that the modem is not registered with the GSM network.
        /// </summary>
        NotRegisteredWithNetwork,
        /// <summary>
        /// Indicates that the target modem does not support SMS messages.
        /// </summary>
        ModemNotSupported,
        /// <summary>
        /// equipment failure
        /// </summary>
        SMSEquipmentError,
        /// <summary>
        /// error (for sms)
        /// </summary>
        SMSServiceError,
        /// <summary>
        /// Wait to send..
        /// </summary>
        WaitToSend,
        /// <summary>
        /// Sending
        /// </summary>
        Sending,
        /// <summary>
        /// The phone number is not valid, or the send request got no answer.
        /// </summary>
        InvalidPhonNumber,
        /// <summary>
        /// The server did not answer the send request.
        /// </summary>
        serverError,
        /// <summary>
        /// The user's cell phone number does not match the number mask.
        /// </summary>
        NotMatchDNMask,
        /// <summary>
        /// The SMS service is not enabled in the project.
        /// </summary>
        SMSServiceBitNotEnabled,
    }
}
