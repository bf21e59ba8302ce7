/*
 * Two SMS message formats: Text (0, the default) and PDU (1).
 */
namespace SYTAREX.SMS
{
    public enum SMSProtocol
    {
        Text,
        PDU
    }
}
