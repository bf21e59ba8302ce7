using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace sytaRex.Infrastructure.Licensing;

/// <summary>
/// Gives the device fingerprint, 64 hex characters.
/// </summary>
public interface ILicensingDevice
{
    string GetFingerprint();
}

/// <summary>
/// The fingerprint is the SHA-256 of the Windows installation's MachineGuid and the current user's
/// SID, so it changes with either. Other platforms throw PlatformNotSupportedException, which the
/// client reports as storage_unavailable.
/// </summary>
public sealed class WindowsLicensingDevice : ILicensingDevice
{
    public string GetFingerprint()
    {
        if (!OperatingSystem.IsWindows())
            throw new PlatformNotSupportedException();
        return Read();
    }

    [SupportedOSPlatform("windows")]
    private static string Read()
    {
        using var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        using var key = root.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
        var machine = key?.GetValue("MachineGuid") as string;
        using var identity = WindowsIdentity.GetCurrent();
        var user = identity.User?.Value;
        if (string.IsNullOrWhiteSpace(machine) || user is null)
            throw new InvalidOperationException("device_identity_unavailable");
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("iCC\0device\0v1\0" + machine + "\0" + user)))
            .ToLowerInvariant();
    }
}
