using System.Security.Cryptography;
using sytaRex.Application;

namespace sytaRex.Infrastructure.Licensing;

public sealed partial class DesktopLicensingClient
{
    /// <summary>
    /// Runs under the request semaphore until it succeeds once. It reads the device identity and the
    /// stored state, and keeps a stored authorization only if it verifies for this device again.
    /// A storage or identity failure reports storage_unavailable and leaves the client
    /// uninitialized, so the next call tries again.
    /// </summary>
    private void EnsureInitialized()
    {
        lock (_sync)
        {
            if (_initialized)
                return;
            if (!_configuration.IsAvailable)
            {
                _initialized = true;
                return;
            }
            try
            {
                var fingerprint = _deviceProvider.GetFingerprint();
                if (fingerprint.Length != 64 || !fingerprint.All(Uri.IsHexDigit))
                    throw new InvalidOperationException("device_identity_unavailable");
                var installationId = _store.GetOrCreateInstallationId(fingerprint);
                if (installationId.Length != 64 || !installationId.All(Uri.IsHexDigit))
                    throw new CryptographicException("installation_invalid");
                _device = new DeviceIdentity(fingerprint, installationId);
                _local = _store.Read(_device) ?? EmptyState();
                _authorization = null;
                _status = new LicenseStatus("not_activated", "not_activated");
                if (_local.Authorization is not null)
                {
                    try
                    {
                        _authorization = _verifier.Verify(_local.Authorization, _device);
                    }
                    catch (LicenseAuthorizationException ex)
                    {
                        InvalidateLocked("connection_required", ex.Code);
                    }
                }
                ResetElapsedBaseline();
                _initialized = true;
            }
            catch (Exception ex) when (IsStorageError(ex) || ex is InvalidOperationException)
            {
                _device = null;
                _local = null;
                _authorization = null;
                _status = new LicenseStatus("connection_required", "storage_unavailable");
            }
        }
    }
}
