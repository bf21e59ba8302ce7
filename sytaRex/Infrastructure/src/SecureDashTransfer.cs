using System.Diagnostics;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Joins a separate video track and audio track into one file without re-encoding.
/// </summary>
public interface IMediaVideoMuxer
{
    bool IsAvailable { get; }
    bool CanMux(MediaVideoPlan plan);
    Task MuxAsync(string videoPath, string? audioPath, string outputPath, MediaVideoPlan plan, CancellationToken cancellationToken);
}

/// <summary>
/// The tracks were downloaded but could not be joined into a valid file.
/// </summary>
public sealed class DashMuxFailureException(Exception innerException)
    : IOException("A mídia adaptativa não pôde ser combinada.", innerException);

/// <summary>
/// Downloads the complete video and audio tracks of a DASH plan over HTTPS from the allowed media
/// hosts, each at most maxBytes, and muxes them into the final file.
/// </summary>
internal sealed class SecureDashTransfer(HttpClient httpClient, long maxBytes)
{
    internal static bool IsAllowedUrl(string url) => VideoSourceSelection.IsAllowedMediaUrl(url);

    /// <summary>
    /// Two URLs name the same media when their absolute forms are equal.
    /// </summary>
    internal static string Identity(Uri uri) => uri.AbsoluteUri;

    /// <summary>
    /// A track whose identity is already in visited is refused, so a fallback never fetches the
    /// same URL twice. Temporary files sit beside finalPath and are removed on every exit.
    /// </summary>
    public async Task<long> DownloadAsync(MediaVideoPlan plan, IMediaVideoMuxer muxer, string finalPath, bool overwrite,
        CancellationToken token, HashSet<string> visited, DownloadPerformanceMeasurement? performance)
    {
        if (!overwrite && File.Exists(finalPath)) throw new IOException("O arquivo de destino já existe.");
        var stem = finalPath + "." + Guid.NewGuid().ToString("N");
        string video = stem + ".video.part", audio = stem + ".audio.part", output = stem + ".mux.tmp.mp4";
        try
        {
            var started = Stopwatch.GetTimestamp();
            var videoBytes = await FetchAsync(plan.Video.Url, video, visited, token).ConfigureAwait(false);
            if (performance is not null) { performance.VideoMs = DownloadPerformanceMeasurement.Elapsed(started); performance.VideoBytes = videoBytes; }
            if (plan.Audio is not null)
            {
                started = Stopwatch.GetTimestamp();
                var audioBytes = await FetchAsync(plan.Audio.Url, audio, visited, token).ConfigureAwait(false);
                if (performance is not null) { performance.AudioMs = DownloadPerformanceMeasurement.Elapsed(started); performance.AudioBytes = audioBytes; }
            }
            await File.WriteAllBytesAsync(output, [], token).ConfigureAwait(false);
            try
            {
                if (muxer is FfmpegMediaVideoMuxer measured)
                    await measured.MuxMeasuredAsync(video, plan.Audio is null ? null : audio, output, plan, token, performance).ConfigureAwait(false);
                else
                    await muxer.MuxAsync(video, plan.Audio is null ? null : audio, output, plan, token).ConfigureAwait(false);
            }
            catch (Exception error) when (error is not OperationCanceledException)
            {
                throw new DashMuxFailureException(error);
            }
            var size = new FileInfo(output).Length;
            if (size <= 0) throw new DashMuxFailureException(new InvalidDataException("Arquivo combinado vazio."));
            File.Move(output, finalPath, overwrite);
            return size;
        }
        finally
        {
            foreach (var path in new[] { video, audio, output })
                try { if (File.Exists(path)) File.Delete(path); } catch (IOException) { }
        }
    }

    private async Task<long> FetchAsync(string url, string path, HashSet<string> visited, CancellationToken token)
    {
        if (!IsAllowedUrl(url) || !visited.Add(Identity(new Uri(url))))
            throw new HttpRequestException("Trilha adaptativa recusada.");
        using var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        if (response.Content.Headers.ContentLength > maxBytes) throw new IOException("Trilha adaptativa grande demais.");
        await using var source = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);
        await using var target = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None);
        var buffer = new byte[81920];
        long total = 0;
        int read;
        while ((read = await source.ReadAsync(buffer, token).ConfigureAwait(false)) > 0)
        {
            total += read;
            if (total > maxBytes) throw new IOException("Trilha adaptativa grande demais.");
            await target.WriteAsync(buffer.AsMemory(0, read), token).ConfigureAwait(false);
        }
        // A declared length that the body did not reach means the track is incomplete.
        if (response.Content.Headers.ContentLength is { } expected && expected != total)
            throw new HttpIOException(HttpRequestError.ResponseEnded);
        return total;
    }
}
