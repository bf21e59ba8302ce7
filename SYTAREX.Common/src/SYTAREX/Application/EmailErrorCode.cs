namespace SYTAREX.Application
{
    /// <summary>
    /// Result of sending an e-mail message (the e-mail counterpart of SYTAREX.SMS.SMSErrorCode).
    /// Event logs store the member name, so names are part of the stored data.
    /// </summary>
    public enum EmailErrorCode
    {
        Success,
        UnexpectedError,
        BadCommandSequence,
        HostNotAuthorizeClient,
        SmtpServerNotSupportTheOperation,
        HostNotSupportTheSpecifiedParameter,
        HostNotRecognizeCommand,
        MailboxFull,
        HostNotAvailable,
        SmtpServiceInsufficientStorage,
        HostRejectClient,
        MailboxBusy,
        MailboxNameNotValid,
        MailboxNotExists,
        HostRequireTLS,
        SmtpServiceNotAvailable,
        SyntaxError,
        TransactionFailed,
        Email2SMSNotSet,
        SmtpServerAddressIsInvalid,
        EmailAddressNotValid,
    }
}
