/*
 * States of the SMS modem link; Idle is 0 and the default.
 */
namespace SYTAREX.SMS
{
    public enum SMSStatusCode
    {
        Idle,
        OpenPort,
        ClosePort,
        SendingMessage,
        Error,
        InitializeModem,
        Ready,
    }
}
