using System.Security.Cryptography;
using System.Text;
using sytaRex.Application;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// Keeps each profile's picture as one file in the avatar folder. The cache key is that file's
/// name, which the UI serves under avatar-cache.local and backups carry along.
/// </summary>
public sealed class AvatarCacheService(string cacheDirectory, HttpClient httpClient) : IAvatarCacheService
{
    private const long MaximumBytes = 5 * 1024 * 1024;

    /// <summary>
    /// The key depends on the profile and the URL, so a new picture gets a new file and an
    /// unchanged one is not fetched again. A URL off the Instagram media hosts, or a failed fetch,
    /// gives a null key.
    /// </summary>
    public async Task<AvatarCacheResult> CacheAsync(Profile profile, string avatarUrl, CancellationToken cancellationToken = default)
    {
        if (!VideoSourceSelection.IsAllowedMediaUrl(avatarUrl)) return new(null);
        var hash = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(avatarUrl)))[..16];
        var key = $"{profile.Id}-{hash}.jpg";
        var path = Path.Combine(cacheDirectory, key);
        if (File.Exists(path)) return new(key);
        Directory.CreateDirectory(cacheDirectory);
        var part = path + "." + Guid.NewGuid().ToString("N") + ".part";
        try
        {
            using var response = await httpClient.GetAsync(avatarUrl, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            if (!response.IsSuccessStatusCode || response.Content.Headers.ContentLength > MaximumBytes) return new(null);
            var bytes = await response.Content.ReadAsByteArrayAsync(cancellationToken);
            if (bytes.Length == 0 || bytes.Length > MaximumBytes) return new(null);
            await File.WriteAllBytesAsync(part, bytes, cancellationToken);
            File.Move(part, path, overwrite: true);
            return new(key);
        }
        catch (Exception error) when (error is HttpRequestException or IOException or UnauthorizedAccessException
            || error is OperationCanceledException && !cancellationToken.IsCancellationRequested)
        {
            return new(null);
        }
        finally
        {
            try { if (File.Exists(part)) File.Delete(part); } catch (IOException) { }
        }
    }
}
