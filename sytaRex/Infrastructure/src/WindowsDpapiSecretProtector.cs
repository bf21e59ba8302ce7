/*
 * Encrypts and decrypts byte arrays with Windows DPAPI in the current-user scope and no extra
 * entropy, so protected data is tied to the current Windows user's credentials.
 */
using System.Runtime.Versioning;
using System.Security.Cryptography;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

[SupportedOSPlatform("windows")]
public sealed class WindowsDpapiSecretProtector : ISecretProtector
{
    public byte[] Protect(byte[] payload) =>
        ProtectedData.Protect(payload, null, DataProtectionScope.CurrentUser);

    public byte[] Unprotect(byte[] protectedPayload) =>
        ProtectedData.Unprotect(protectedPayload, null, DataProtectionScope.CurrentUser);
}
