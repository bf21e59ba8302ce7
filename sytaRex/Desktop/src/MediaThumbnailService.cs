using System.Collections.Concurrent;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using sytaRex.Infrastructure;

namespace sytaRex.Desktop;

/// <summary>
/// Keeps one JPEG per thumbnail key ("&lt;key&gt;.jpg", see MediaThumbnailResource) in the cache folder
/// that MainWindow serves under https://app.local/__media-thumbnail/. Photos are decoded with WPF
/// and reduced to at most 320 pixels on the longer edge. There is no video frame decoder here, so a
/// video reports Failed and the page shows it as a video tile.
/// </summary>
public sealed class MediaThumbnailService(MediaGalleryService gallery)
{
    private const int MaxEdge = 320;
    private readonly ConcurrentDictionary<string, Lazy<Task<bool>>> _creating = new(StringComparer.Ordinal);

    public static string CacheDirectory => Path.Combine(AppPaths.RootDirectory, "thumbnails");

    /// <summary>
    /// Raised once for every thumbnail that gets created, from the thread that created it.
    /// </summary>
    public event Action<MediaThumbnailReady>? ThumbnailReady;

    /// <summary>
    /// With create false only an existing thumbnail is reported; with true a missing one is made
    /// first. Concurrent calls for one key share a single creation.
    /// </summary>
    public async Task<MediaThumbnailResult> EnsureResolvedAsync(ResolvedMediaFile file, bool create)
    {
        var target = Path.Combine(CacheDirectory, file.ThumbnailKey + ".jpg");
        if (File.Exists(target)) return Ready(file.ThumbnailKey);
        if (file.Kind != "photo") return new(false, true, string.Empty);
        if (!create) return new(false, false, string.Empty);
        var creation = new Lazy<Task<bool>>(() => Task.Run(() => Create(file.Path, target)));
        var shared = _creating.GetOrAdd(file.ThumbnailKey, creation);
        bool created;
        try { created = await shared.Value.ConfigureAwait(false); }
        finally { _creating.TryRemove(new(file.ThumbnailKey, shared)); }
        if (!created) return new(false, true, string.Empty);
        if (ReferenceEquals(shared, creation)) ThumbnailReady?.Invoke(new(file.ProfileId, file.ThumbnailKey));
        return Ready(file.ThumbnailKey);
    }

    /// <summary>
    /// Creates the missing thumbnails of every monitored profile's files, one after another.
    /// </summary>
    public async Task PreloadAsync(CancellationToken cancellationToken)
    {
        var files = await Task.Run(() => gallery.EnumerateLocalFiles().ToArray(), cancellationToken).ConfigureAwait(false);
        foreach (var file in files)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await EnsureResolvedAsync(file, true).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Deletes the cached thumbnails whose key belongs to no monitored profile's file any more (a
    /// replaced or deleted file has a new key). One-time downloads are not listed there, so theirs
    /// go too and are made again when shown.
    /// </summary>
    public int Cleanup()
    {
        if (!Directory.Exists(CacheDirectory)) return 0;
        var keep = gallery.EnumerateLocalFiles().Select(file => file.ThumbnailKey + ".jpg").ToHashSet(StringComparer.OrdinalIgnoreCase);
        var removed = 0;
        foreach (var path in Directory.EnumerateFiles(CacheDirectory, "*.jpg"))
        {
            if (keep.Contains(Path.GetFileName(path))) continue;
            try { File.Delete(path); removed++; }
            catch (Exception error) when (error is IOException or UnauthorizedAccessException) { }
        }
        return removed;
    }

    private static MediaThumbnailResult Ready(string key) => new(true, false, MediaThumbnailResource.BuildUri(key));

    private static bool Create(string source, string target)
    {
        var temporary = target + ".tmp";
        try
        {
            BitmapSource frame;
            using (var stream = File.OpenRead(source))
                frame = BitmapDecoder.Create(stream, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad).Frames[0];
            var scale = Math.Min(1.0, (double)MaxEdge / Math.Max(frame.PixelWidth, frame.PixelHeight));
            if (scale < 1) frame = new TransformedBitmap(frame, new ScaleTransform(scale, scale));
            var encoder = new JpegBitmapEncoder { QualityLevel = 80 };
            encoder.Frames.Add(BitmapFrame.Create(frame));
            Directory.CreateDirectory(CacheDirectory);
            using (var output = File.Create(temporary)) encoder.Save(output);
            File.Move(temporary, target, true);
            return true;
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException or NotSupportedException or ArgumentException
            or InvalidOperationException or FormatException or System.Runtime.InteropServices.ExternalException)
        {
            try { File.Delete(temporary); } catch (Exception cleanup) when (cleanup is IOException or UnauthorizedAccessException) { }
            return false;
        }
    }
}
