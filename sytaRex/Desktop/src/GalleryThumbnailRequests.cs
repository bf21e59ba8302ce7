/*
 * Lets any number of callers request thumbnails while at most four compute at once.
 */
namespace sytaRex.Desktop;

/// <summary>首屏封面可能同时发起大量命令，但同时计算的缩略图不得超过四个。</summary>
internal sealed class GalleryThumbnailRequests
{
    private readonly SemaphoreSlim _slots = new(4, 4);

    public async Task<MediaThumbnailResult> RunAsync(
        Func<Task<MediaThumbnailResult>> ensure)
    {
        await _slots.WaitAsync().ConfigureAwait(false);
        // The slot is released even when ensure throws.
        try { return await Task.Run(ensure).ConfigureAwait(false); }
        finally { _slots.Release(); }
    }
}
