/*
 * Contract for protecting a byte payload and recovering it with Unprotect.
 */
namespace sytaRex.Application;

public interface ISecretProtector
{
    byte[] Protect(byte[] payload);
    byte[] Unprotect(byte[] protectedPayload);
}
