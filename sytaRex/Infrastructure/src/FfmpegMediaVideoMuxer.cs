/*
 * Stream-copies a verified video track and an optional AAC audio track into an MP4 using an ffmpeg
 * and ffprobe runtime whose files are checked against fixed SHA-256 hashes. MuxMeasuredAsync
 * checks the input and output paths, then takes a slot from a semaphore shared by all instances.
 * Under that slot it probes each input, runs the copy, re-probes the result, walks every packet
 * timestamp and finally decodes the whole output to a null sink; any mismatch throws.
 * ValidateProgressiveAsync reuses the same slot and probe for single-file videos. Every external
 * process goes through RunAsync, which bounds time and output and maps failures to IOException or
 * InvalidDataException.
 */
using System.Security.Cryptography;
using sytaRex.Application;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace sytaRex.Infrastructure;

/// <summary>Loss-free offline muxer that never downloads or requires installed software.</summary>
public sealed class FfmpegMediaVideoMuxer : IMediaVideoMuxer
{
    /// <summary>
    /// A quarter of the logical processors, clamped to 2..4: for example 4 cores give 1 and then 2,
    /// 16 give 4, and 32 give 8 and then 4.
    /// </summary>
    internal static int ProcessingSlots { get; } =
        Math.Clamp(Environment.ProcessorCount / 4, 2, 4);
    /// <summary>
    /// Static, so muxes and progressive validations across every instance share these slots; each
    /// holder releases its slot in a finally block.
    /// </summary>
    private static readonly SemaphoreSlim MuxSlots =
        new(ProcessingSlots, ProcessingSlots);
    /// <summary>
    /// Passed to -threads for the decode check only: 2 threads on machines with at least 8 logical
    /// processors, otherwise 1.
    /// </summary>
    private static readonly string DecodeThreads =
        Environment.ProcessorCount >= 8 ? "2" : "1";
    /// <summary>
    /// Absolute path fixed in the constructor; each process is started from here and uses it as the
    /// working directory.
    /// </summary>
    private readonly string _runtimeDirectory;
    /// <summary>
    /// Called with the phase name and the started Process before RunAsync waits on it; only the
    /// internal constructor sets it.
    /// </summary>
    private readonly Action<string, Process>? _processStarted;
    /// <summary>
    /// The complete set of .exe and .dll files allowed in the runtime directory, with uppercase hex
    /// digests that IsAvailable compares ordinally against Convert.ToHexString output.
    /// </summary>
    private static readonly (string Name, string Sha256)[] RuntimeFiles =
    {
        ("ffmpeg.exe", "086EA446673AA474EA823DD307EC99FB200BB456163ED6F5A0636A3A87C09AB8"),
        ("ffprobe.exe", "7139BAF9D4322AB84F5655A03604CA2CC890B59CD31094B01A6394DA2D45A483"),
        ("avcodec-62.dll", "010EBD3F9176A67EDB6BFEFF64605C02FF339417F8189A581006EFA843A650C3"),
        ("avfilter-11.dll", "9F89887BE1850CDA4C93CD6FC1E5A8E069E7C06C0942499CA69A54C4AFD11D83"),
        ("avformat-62.dll", "F92680B6F46499DA07D942F5D53490ACC2B693A7506F97BA2B4E96A1039C6B4D"),
        ("avutil-60.dll", "EA49C1C828F249CE0C589DB3428D113B9727B570FE54C36CDC8F146BAA56267D"),
        ("swresample-6.dll", "C6ECDB4445044771D7D0E5F90ADEF4F6D61D39F352C4686010B43E63E336F3BF"),
    };
    /// <summary>Creates a muxer for a verified runtime directory.</summary>
    /// <param name="runtimeDirectory">Explicit runtime directory; otherwise a copied runtime beside the app is used.</param>
    public FfmpegMediaVideoMuxer(string? runtimeDirectory = null) : this(runtimeDirectory, null)
    {
    }

    /// <summary>Creates a muxer with process observation.</summary>
    internal FfmpegMediaVideoMuxer(string? runtimeDirectory, Action<string, Process>? processStarted)
    {
        // Without an explicit directory the runtime is expected under tools\media\win-x64 below
        // the application base; GetFullPath resolves a relative explicit path against the current
        // directory.
        _runtimeDirectory = Path.GetFullPath(runtimeDirectory ??
            Path.Combine(AppContext.BaseDirectory, "tools", "media", "win-x64"));
        _processStarted = processStarted;
    }

    /// <summary>
    /// Nothing is cached: each read lists the directory and hashes every listed file again, and
    /// CanMux and ValidateProgressiveAsync read it on each call.
    /// </summary>
    public bool IsAvailable
    {
        get
        {
            try
            {
                // Only a 64-bit process on Windows qualifies, and the runtime directory itself
                // must not be a reparse point.
                if (!OperatingSystem.IsWindows() || !Environment.Is64BitProcess ||
                    !Directory.Exists(_runtimeDirectory) ||
                    (File.GetAttributes(_runtimeDirectory) & FileAttributes.ReparsePoint) != 0)
                    return false;
                // Any extra .exe or .dll, matched by file name without regard to case, makes the
                // runtime unavailable; files with other extensions are ignored.
                foreach (var path in Directory.EnumerateFiles(_runtimeDirectory))
                {
                    var extension = Path.GetExtension(path);
                    if ((extension.Equals(".dll", StringComparison.OrdinalIgnoreCase) ||
                         extension.Equals(".exe", StringComparison.OrdinalIgnoreCase)) &&
                        !RuntimeFiles.Any(file => file.Name.Equals(Path.GetFileName(path),
                            StringComparison.OrdinalIgnoreCase)))
                        return false;
                }
                // Each listed file must exist, be non-empty, not be a reparse point, and hash to
                // exactly its expected digest.
                foreach (var file in RuntimeFiles)
                {
                    var info = new FileInfo(Path.Combine(_runtimeDirectory, file.Name));
                    if (!info.Exists || info.Length == 0 ||
                        (info.Attributes & FileAttributes.ReparsePoint) != 0)
                        return false;
                    using var stream = File.OpenRead(Path.Combine(_runtimeDirectory, file.Name));
                    if (!Convert.ToHexString(SHA256.HashData(stream)).Equals(
                        file.Sha256, StringComparison.Ordinal)) return false;
                }
                return true;
            }
            catch (Exception exception) when (exception is IOException or
                UnauthorizedAccessException or ArgumentException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The plan checks run first, so an ineligible plan never triggers the file hashing in
    /// IsAvailable.
    /// </summary>
    public bool CanMux(MediaVideoPlan plan) => Supports(plan) && IsAvailable;

    /// <summary>Reports whether a plan is eligible for the bundled offline complete-track muxer.</summary>
    internal static bool Supports(MediaVideoPlan? plan)
    {
        bool allowedVideoCodec = plan?.Video is { } video &&
            VideoCodec(video.Codec) is "h264" or "vp9";
        if (allowedVideoCodec && ValidTrack(plan!.Video, true))
        {
            // A video-only plan is eligible only when the plan does not demand audio.
            if (plan.Audio is not { } audio)
                return !plan.AudioRequired;
            // Audio must be AAC with a valid track and a duration within 0.25 s of the video's:
            // 120.0 against 120.2 passes, 120.0 against 120.3 fails.
            return AudioCodec(audio.Codec) == "aac" && ValidTrack(audio, false) &&
                CloseDuration(plan.Video.DurationSeconds, audio.DurationSeconds);
        }
        return false;
    }

    /// <summary>Muxes two available complete DASH tracks without re-encoding either one.</summary>
    public Task MuxAsync(string videoPath, string? audioPath, string outputPath, MediaVideoPlan plan,
        CancellationToken cancellationToken)
        => MuxMeasuredAsync(videoPath, audioPath, outputPath, plan, cancellationToken, null);

    /// <summary>
    /// Steps run in this order: path checks, slot wait, input probes, copy, output probe, packet
    /// walk, full decode. Timings go into performance only when it is supplied.
    /// </summary>
    internal async Task MuxMeasuredAsync(string videoPath, string? audioPath, string outputPath,
        MediaVideoPlan plan, CancellationToken cancellationToken,
        DownloadPerformanceMeasurement? performance)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // CanMux re-hashes the runtime, so an altered file is caught at the start of each mux.
        if (!CanMux(plan)) throw new IOException(
            "The verified offline media runtime or compatible DASH tracks are unavailable.");
        var video = InputFile(videoPath);
        var audio = audioPath is null ? null : InputFile(audioPath);
        // An audio path is required exactly when the plan has an audio track.
        if ((plan.Audio is null) != (audio is null)) throw new IOException(
            "DASH audio does not match its media plan.");
        // Paths beginning with two backslashes are rejected, which keeps UNC network shares out.
        if (!Path.IsPathFullyQualified(outputPath) || outputPath.StartsWith(@"\\", StringComparison.Ordinal))
            throw new IOException("Media output must be a local absolute path.");
        var output = Path.GetFullPath(outputPath);
        // The caller must have created the output already as a zero-length file ending in .part or
        // .mux.tmp.mp4, distinct from both inputs and not a reparse point; ffmpeg's -y then
        // overwrites it.
        if (!output.EndsWith(".part", StringComparison.OrdinalIgnoreCase) &&
            !output.EndsWith(".mux.tmp.mp4", StringComparison.OrdinalIgnoreCase) ||
            output.Equals(video, StringComparison.OrdinalIgnoreCase) ||
            output.Equals(audio, StringComparison.OrdinalIgnoreCase) ||
            !File.Exists(output) || new FileInfo(output).Length != 0 ||
            (File.GetAttributes(output) & FileAttributes.ReparsePoint) != 0)
            throw new IOException("DASH output must be the caller's empty, distinct temporary file.");
        // Zero marks a timer as not running when no measurement is requested.
        long waitStarted = performance is null ? 0 : Stopwatch.GetTimestamp();
        try
        {
            // The finally block records the wait time even when cancellation ends the wait; in
            // that case no slot was taken, so the outer finally that releases one is never
            // reached.
            await MuxSlots.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            if (performance is not null) performance.MuxWaitMs = DownloadPerformanceMeasurement.Elapsed(waitStarted);
        }
        long validationStarted = performance is null ? 0 : Stopwatch.GetTimestamp();
        try
        {
            // Each input must hold exactly one stream, and that stream must match its planned
            // track.
            var videoInfo = await ProbeAsync(video, "inspect_video", cancellationToken)
                .ConfigureAwait(false);
            RequireVideo(videoInfo, plan.Video);
            if (videoInfo.Streams.Count != 1) throw new InvalidDataException(
                "The DASH video resource is not a single complete track.");
            if (audio is not null)
            {
                var audioInfo = await ProbeAsync(audio, "inspect_audio", cancellationToken)
                    .ConfigureAwait(false);
                RequireAudio(audioInfo, plan.Audio!);
                if (audioInfo.Streams.Count != 1) throw new InvalidDataException(
                    "The DASH audio resource is not a single complete track.");
            }
            // Closes the first validation span before the copy and resets the timer to zero, so
            // the outer finally does not count it twice.
            StopValidationTiming(performance, ref validationStarted);
            // -xerror makes ffmpeg stop on the first error, and -y lets it replace the empty
            // placeholder file.
            var mux = new List<string>
            {
                "-nostdin", "-hide_banner", "-loglevel", "error", "-xerror", "-y"
            };
            // The video becomes input 0 and the audio input 1; the -map selectors below depend on
            // this order.
            AddLocalInput(mux, video);
            if (audio is not null) AddLocalInput(mux, audio);
            mux.AddRange(["-map", "0:v:0"]);
            if (audio is not null) mux.AddRange(["-map", "1:a:0"]);
            // Only the already verified media tracks are stream-copied. Previous
            // global/track metadata and chapters are discarded; no codec runs.
            mux.AddRange([
                "-c", "copy", "-map_metadata", "-1", "-map_chapters", "-1",
                "-movflags", "+faststart", "-f", "mp4", output
            ]);
            long muxStarted = performance is null ? 0 : Stopwatch.GetTimestamp();
            try
            {
                // The copy may take at most three minutes; a timeout surfaces as
                // InvalidDataException from RunAsync.
                await RunAsync("ffmpeg.exe", mux, "mux", TimeSpan.FromMinutes(3),
                    cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                if (performance is not null)
                    performance.MuxMs = DownloadPerformanceMeasurement.Elapsed(muxStarted);
            }
            cancellationToken.ThrowIfCancellationRequested();

            // A second validation span starts here; StopValidationTiming adds it to the first.
            validationStarted = performance is null ? 0 : Stopwatch.GetTimestamp();
            var info = await ProbeAsync(output, "inspect_output", cancellationToken)
                .ConfigureAwait(false);
            // The output must keep the planned video properties and, when audio was given, the
            // planned audio, with exactly one or two streams in total.
            RequireVideo(info, plan.Video);
            if (audio is not null) RequireAudio(info, plan.Audio!);
            if (info.Streams.Count != (audio is null ? 1 : 2))
                throw new InvalidDataException("The muxed media has unexpected tracks.");
            await VerifyPacketsAsync(output, info, cancellationToken).ConfigureAwait(false);
            StopValidationTiming(performance, ref validationStarted);
            // -err_detect explode turns decoder warnings into failures; the decoded frames are
            // thrown away by the null muxer, so only the exit status and stderr matter.
            var decode = new List<string>
            {
                "-nostdin", "-hide_banner", "-loglevel", "error", "-xerror",
                "-err_detect", "explode", "-threads", DecodeThreads
            };
            AddLocalInput(decode, output);
            decode.AddRange(["-map", "0:v:0"]);
            if (audio is not null) decode.AddRange(["-map", "0:a:0"]);
            decode.AddRange(["-f", "null", "-"]);
            long decodeStarted = performance is null ? 0 : Stopwatch.GetTimestamp();
            try
            {
                await RunAsync("ffmpeg.exe", decode, "validate_decode",
                    TimeSpan.FromMinutes(3), cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                if (performance is not null)
                    performance.DecodeMs = DownloadPerformanceMeasurement.Elapsed(decodeStarted);
            }
            // Cancellation arriving while the decode finishes still ends the call with
            // OperationCanceledException.
            cancellationToken.ThrowIfCancellationRequested();
        }
        finally
        {
            // If an exception interrupts a validation span, it is still added here before the slot
            // is released.
            StopValidationTiming(performance, ref validationStarted);
            MuxSlots.Release();
        }
    }

    /// <summary>
    /// Adds the running span to ValidationMs and sets the timer to zero, so a second call without a
    /// restart adds nothing.
    /// </summary>
    private static void StopValidationTiming(DownloadPerformanceMeasurement? performance,
        ref long validationStarted)
    {
        if (performance is null || validationStarted == 0) return;
        performance.ValidationMs = performance.ValidationMs.GetValueOrDefault() +
            DownloadPerformanceMeasurement.Elapsed(validationStarted);
        validationStarted = 0;
    }

    /// <summary>Validates that a completed progressive video is readable and complete.</summary>
    internal async Task ValidateProgressiveAsync(string path, MediaVideoTrack? expected,
        bool expectAudio, CancellationToken cancellationToken)
    {
        // The slot is taken before the try block, so an interrupted wait never releases a slot it
        // did not get.
        await MuxSlots.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            // An unverified runtime is reported with the same runtime_unavailable code used for
            // process and file errors.
            if (!IsAvailable)
                throw new ProgressiveVideoValidationException("runtime_unavailable");
            // Packet counting is switched on here, so each stream's Packets and Frames come from a
            // full read of the file.
            var info = await ProbeAsync(InputFile(path), "inspect_progressive", cancellationToken, true)
                .ConfigureAwait(false);
            // Only the first video stream is compared; a dimension, codec or duration of zero or
            // empty in the expected track skips that comparison.
            var video = info.Streams.FirstOrDefault(stream => stream.Type == "video");
            // Every stream must be video or audio and have a codec, a positive duration, at least
            // one packet and no fewer packets than frames; a NaN duration also fails.
            if (video is not { Width: > 0, Height: > 0 } ||
                expected is { } track && (expected.Width > 0 && video.Width != expected.Width ||
                    expected.Height > 0 && video.Height != expected.Height ||
                    ProgressiveCodec(expected.Codec) is { Length: > 0 } expectedCodec &&
                        ProgressiveCodec(video.Codec) != expectedCodec ||
                    expected.DurationSeconds > 0 && !CloseDuration(video.Duration, expected.DurationSeconds)) ||
                expectAudio && !info.Streams.Any(stream => stream.Type == "audio") ||
                info.Streams.Any(stream => stream.Type is not ("video" or "audio") ||
                    string.IsNullOrWhiteSpace(stream.Codec) || !(stream.Duration > 0) ||
                    stream.Packets <= 0 || stream.Packets < stream.Frames))
                throw new ProgressiveVideoValidationException("invalid");
        }
        catch (InvalidDataException exception)
        {
            // Bad media found while probing becomes the invalid code.
            throw new ProgressiveVideoValidationException("invalid", exception);
        }
        catch (Exception exception) when (exception is IOException or
            UnauthorizedAccessException or Win32Exception &&
            exception is not ProgressiveVideoValidationException)
        {
            // I/O, access and process-start (Win32) failures become runtime_unavailable; the when
            // clause keeps the validation exception thrown above from being wrapped again.
            throw new ProgressiveVideoValidationException("runtime_unavailable", exception);
        }
        finally
        {
            MuxSlots.Release();
        }
    }

    /// <summary>
    /// Duration must be in (0, 43200] seconds, fps in [0, 120] where 0 is allowed, and video width
    /// and height in 1..8192.
    /// </summary>
    private static bool ValidTrack(MediaVideoTrack track, bool video) =>
        double.IsFinite(track.DurationSeconds) && track.DurationSeconds > 0 &&
        track.DurationSeconds <= 43_200 && double.IsFinite(track.Fps) && track.Fps >= 0 &&
        track.Fps <= 120 && (!video || track.Width is > 0 and <= 8192 &&
        track.Height is > 0 and <= 8192);

    /// <summary>
    /// Returns "h264", "vp9" or an empty string; an empty string never equals the "h264" or "vp9"
    /// the eligibility checks look for.
    /// </summary>
    private static string VideoCodec(string? codec)
    {
        var value = (codec ?? string.Empty).Trim().ToLowerInvariant();
        return value is "h264" or "avc1" || value.StartsWith("avc1.", StringComparison.Ordinal)
            ? "h264" : value is "vp9" or "vp09" || value.StartsWith("vp09.", StringComparison.Ordinal)
            ? "vp9" : string.Empty;
    }
    /// <summary>
    /// Beyond h264 and vp9 this adds HEVC and AV1, judged by the text before the first dot:
    /// "hvc1.1.6.L93.B0" gives "hvc1" and then "hevc".
    /// </summary>
    private static string ProgressiveCodec(string? codec)
    {
        var video = VideoCodec(codec);
        if (video.Length > 0) return video;
        return (codec?.Trim().ToLowerInvariant().Split('.', 2)[0]) switch
        {
            "hev1" or "hvc1" or "hevc" => "hevc",
            "av01" or "av1" => "av1",
            _ => string.Empty
        };
    }
    /// <summary>
    /// Only the mp4a.40 family counts: "mp4a.40.2" is aac, "mp4a.69" is not.
    /// </summary>
    private static string AudioCodec(string? codec)
    {
        var value = (codec ?? string.Empty).Trim().ToLowerInvariant();
        return value is "aac" or "mp4a" || value.StartsWith("mp4a.40.", StringComparison.Ordinal)
            ? "aac" : string.Empty;
    }
    /// <summary>
    /// Both values must be finite and positive and differ by no more than 0.25 s, so a NaN from a
    /// missing probe field always fails.
    /// </summary>
    private static bool CloseDuration(double left, double right) =>
        double.IsFinite(left) && double.IsFinite(right) && left > 0 && right > 0 &&
        Math.Abs(left - right) <= 0.25;

    /// <summary>
    /// Inputs must be local, absolute, existing, non-empty, at most 8 GiB and not reparse points;
    /// the normalized full path is returned.
    /// </summary>
    private static string InputFile(string path)
    {
        if (!Path.IsPathFullyQualified(path) || path.StartsWith(@"\\", StringComparison.Ordinal))
            throw new IOException("Media inputs must be local absolute paths.");
        var full = Path.GetFullPath(path);
        var info = new FileInfo(full);
        if (!info.Exists || info.Length <= 0 || info.Length > 8L * 1024 * 1024 * 1024 ||
            (info.Attributes & FileAttributes.ReparsePoint) != 0)
            throw new IOException("The local media track is missing or invalid.");
        return full;
    }

    /// <summary>
    /// Limits every input to the file protocol, forces the mov demuxer, and switches off that
    /// demuxer's data references and absolute-path resolution.
    /// </summary>
    private static void AddLocalInput(List<string> arguments, string path)
        => arguments.AddRange(["-protocol_whitelist", "file", "-f", "mov",
            "-enable_drefs", "0", "-use_absolute_path", "0", "-i", path]);

    /// <summary>
    /// Runs ffprobe with JSON output; the 64 KiB limit on standard output in RunAsync and the
    /// 10-stream cap here bound the parse.
    /// </summary>
    private async Task<ProbeInfo> ProbeAsync(string path, string phase,
        CancellationToken token, bool countPackets = false)
    {
        var arguments = new List<string>
        {
            "-hide_banner", "-v", "error",
            "-show_entries",
            "format=duration:stream=index,codec_type,codec_name,width,height,avg_frame_rate,duration,start_time",
            "-output_format", "json"
        };
        // The packet-counting variant adds the read-packet and frame counts; with it ffprobe reads
        // the whole file instead of only its headers.
        if (countPackets)
        {
            arguments.AddRange(["-count_packets", "-show_entries",
                "stream=nb_read_packets,nb_frames", "-output_format", "json"]);
        }
        AddLocalInput(arguments, path);
        var json = await RunAsync("ffprobe.exe", arguments, phase, TimeSpan.FromSeconds(45), token)
            .ConfigureAwait(false);
        using var document = JsonDocument.Parse(json);
        var streams = new List<StreamInfo>();
        if (document.RootElement.TryGetProperty("streams", out var array))
        {
            if (array.GetArrayLength() > 10) throw new InvalidDataException(
                "Offline media track inspection returned too many streams.");
            foreach (var stream in array.EnumerateArray())
            {
                // Missing or wrongly typed fields become an empty string, 0 or NaN, which the
                // Require checks then reject.
                streams.Add(new(
                    stream.GetProperty("index").GetInt32(),
                    Text(stream, "codec_type"), Text(stream, "codec_name"),
                    Integer(stream, "width"), Integer(stream, "height"),
                    Fraction(Text(stream, "avg_frame_rate")), Number(stream, "duration"),
                    Number(stream, "start_time"),
                    countPackets ? PacketCount(stream, "nb_read_packets") : 0,
                    countPackets ? PacketCount(stream, "nb_frames") : 0));
            }
        }
        // Without a format section the container duration stays NaN and RequireVideo fails on it.
        double duration = double.NaN;
        if (document.RootElement.TryGetProperty("format", out var format))
            duration = Number(format, "duration");
        return new(streams, duration);
    }

    /// <summary>
    /// Non-string values, including JSON numbers, give an empty string.
    /// </summary>
    private static string Text(JsonElement node, string key)
        => node.TryGetProperty(key, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString() ?? string.Empty : string.Empty;
    private static int Integer(JsonElement node, string key)
        => node.TryGetProperty(key, out var value) && value.ValueKind == JsonValueKind.Number &&
            value.TryGetInt32(out var integer) ? integer : 0;
    /// <summary>
    /// ffprobe writes durations as strings, so they are parsed invariantly: "12.345000" gives
    /// 12.345, and "N/A" or an infinite value gives NaN.
    /// </summary>
    private static double Number(JsonElement node, string key)
    {
        if (!double.TryParse(Text(node, key), NumberStyles.Float, CultureInfo.InvariantCulture,
            out var value) || !double.IsFinite(value)) return double.NaN;
        return value;
    }

    /// <summary>
    /// NumberStyles.None accepts digits only, so "N/A" or a signed value gives 0.
    /// </summary>
    private static long PacketCount(JsonElement node, string key)
    {
        return long.TryParse(Text(node, key), NumberStyles.None,
                CultureInfo.InvariantCulture, out var value)
            ? value : 0;
    }

    /// <summary>
    /// Converts a rational rate: "30000/1001" gives about 29.97, while "0/0" or text without a
    /// slash gives 0.
    /// </summary>
    private static double Fraction(string value)
    {
        var parts = value.Split('/');
        return parts.Length == 2 && double.TryParse(parts[0], CultureInfo.InvariantCulture, out var numerator) &&
            double.TryParse(parts[1], CultureInfo.InvariantCulture, out var denominator) &&
            denominator > 0 ? numerator / denominator : 0.0;
    }

    private sealed record StreamInfo(int Index, string Type, string Codec, int Width,
        int Height, double Fps, double Duration, double Start, long Packets, long Frames);
    private sealed record ProbeInfo(IReadOnlyList<StreamInfo> Streams, double Duration);

    /// <summary>
    /// Requires exactly one video stream whose codec family, exact size, stream and container
    /// durations, start near 0 and fps in (0, 120] match. With a planned fps the tolerance is
    /// max(0.1, 1%): 60 allows 59.4..60.6, and 24 allows 23.9..24.1.
    /// </summary>
    private static void RequireVideo(ProbeInfo info, MediaVideoTrack expected)
    {
        var videos = info.Streams.Where(stream => stream.Type == "video").ToArray();
        var video = videos.Length == 1 ? videos[0] : null;
        if (video is null || VideoCodec(video.Codec) != VideoCodec(expected.Codec) ||
            video.Width != expected.Width || video.Height != expected.Height ||
            !CloseDuration(video.Duration, expected.DurationSeconds) ||
            !CloseDuration(info.Duration, expected.DurationSeconds) ||
            !double.IsFinite(video.Start) || Math.Abs(video.Start) > .25 ||
            video.Fps <= 0 || video.Fps > 120 || expected.Fps > 0 &&
            Math.Abs(video.Fps - expected.Fps) > Math.Max(.1, expected.Fps * .01))
            throw new InvalidDataException(
                "The video codec, dimensions, effective frame rate or complete duration do not match the selected DASH track.");
    }

    /// <summary>
    /// Audio is checked for count, AAC family, duration and a start within 0.25 s of zero; the
    /// container duration is left to RequireVideo.
    /// </summary>
    private static void RequireAudio(ProbeInfo info, MediaVideoTrack expected)
    {
        var audios = info.Streams.Where(stream => stream.Type == "audio").ToArray();
        var audio = audios.Length == 1 ? audios[0] : null;
        if (audio is null || AudioCodec(audio.Codec) != "aac" ||
            !CloseDuration(audio.Duration, expected.DurationSeconds) ||
            !double.IsFinite(audio.Start) || Math.Abs(audio.Start) > .25)
            throw new InvalidDataException(
                "The selected DASH audio is missing, incompatible or has a different duration.");
    }

    /// <summary>
    /// Streams every packet through a line callback, so ffprobe's output is parsed as it arrives
    /// instead of being buffered under the 64 KiB text limit.
    /// </summary>
    private async Task VerifyPacketsAsync(string path, ProbeInfo info, CancellationToken token)
    {
        // One tracker per probed stream index; a packet for any other index fails the check.
        var coverage = info.Streams.ToDictionary(stream => stream.Index, _ => new PacketCoverage());
        long total = 0;
        var arguments = new List<string>
        {
            "-hide_banner", "-v", "error"
        };
        AddLocalInput(arguments, path);
        arguments.AddRange(["-show_packets", "-show_entries",
            "packet=stream_index,pts_time,dts_time,duration_time", "-of",
            "compact=p=0:nk=0"]);
        await RunAsync("ffprobe.exe", arguments, "validate_timestamps",
            TimeSpan.FromMinutes(3), token, line =>
            {
                if (string.IsNullOrWhiteSpace(line)) return;
                // More than 4,000,000 packets or any line longer than 1024 characters aborts the
                // walk.
                if (++total > 4_000_000 || line.Length > 1024)
                    throw new InvalidDataException(
                        "The media packet inspection exceeded its bounds.");
                // A compact line such as
                // "stream_index=0|pts_time=1.0|dts_time=0.96|duration_time=0.04" becomes a
                // key-to-value map.
                var fields = line.Split('|').Where(field => field.Contains('=')).ToDictionary(
                    pair => pair.Split('=', 2)[0], pair => pair.Split('=', 2)[1], StringComparer.Ordinal);
                // Every packet needs a known stream, finite pts and dts and a positive duration,
                // so "N/A" fails; dts may step back by at most 1 microsecond.
                if (!fields.TryGetValue("stream_index", out var indexText) ||
                    !int.TryParse(indexText, CultureInfo.InvariantCulture, out var index) ||
                    !coverage.TryGetValue(index, out var item) ||
                    !fields.TryGetValue("pts_time", out var ptsText) ||
                    !double.TryParse(ptsText, NumberStyles.Float, CultureInfo.InvariantCulture, out var pts) ||
                    !fields.TryGetValue("dts_time", out var dtsText) ||
                    !double.TryParse(dtsText, NumberStyles.Float, CultureInfo.InvariantCulture, out var dts) ||
                    !fields.TryGetValue("duration_time", out var durationText) ||
                    !double.TryParse(durationText, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out var duration) || !double.IsFinite(pts) || !double.IsFinite(dts) ||
                    !double.IsFinite(duration) || duration <= 0 || dts < item.LastDts - .000001)
                    throw new InvalidDataException("The muxed media has invalid packet timestamps.");
                item.Count++;
                item.First = Math.Min(item.First, pts);
                // A track's end is its latest pts plus duration: a final packet at 9.96 s lasting
                // 0.04 s ends it at 10.0 s.
                item.Last = Math.Max(item.Last, pts + duration);
                item.LastDts = dts;
            }).ConfigureAwait(false);
        // Each stream needs packets whose span is within 0.25 s of its probed duration and whose
        // earliest pts is within 0.25 s of its probed start.
        foreach (var stream in info.Streams)
        {
            var value = coverage[stream.Index];
            if (value.Count == 0 || !CloseDuration(value.Last - value.First, stream.Duration) ||
                Math.Abs(value.First - stream.Start) > .25)
                throw new InvalidDataException(
                    "The muxed media is incomplete or its track timeline is inconsistent.");
        }
    }

    /// <summary>
    /// A class rather than a struct, so the callback updates the entry held in the dictionary in
    /// place.
    /// </summary>
    private sealed class PacketCoverage
    {
        public long Count;
        public double First = double.PositiveInfinity;
        public double Last = double.NegativeInfinity;
        public double LastDts = double.NegativeInfinity;
    }

    private async Task<string> RunAsync(string executable, IReadOnlyList<string> arguments,
        string phase, TimeSpan timeout, CancellationToken cancellationToken,
        Action<string>? outputLine = null, bool allowMissingDecoderNotice = false)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // The executable is resolved inside the runtime directory only, and the emptied PATH keeps
        // the child from finding other programs through PATH.
        var startInfo = new ProcessStartInfo(Path.Combine(_runtimeDirectory, executable))
        {
            UseShellExecute = false, CreateNoWindow = true,
            RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = _runtimeDirectory
        };
        startInfo.Environment["PATH"] = string.Empty;
        // ArgumentList passes each argument separately, so paths with spaces need no quoting.
        foreach (var argument in arguments) startInfo.ArgumentList.Add(argument);
        using var process = new Process { StartInfo = startInfo };
        // One token covers both the caller's cancellation and the timeout; the stdout reader also
        // cancels it on error.
        using var limit = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        limit.CancelAfter(timeout);
        if (!process.Start()) throw new IOException("The offline media process could not start.");
        Exception? readError = null;
        var text = new StringBuilder();
        bool stderr = false;
        var errorText = new StringBuilder();
        // Both pipes are drained at the same time so that the child cannot block on a full stdout
        // or stderr buffer.
        var readers = Task.WhenAll(ReadOutputAsync(), ReadErrorAsync());
        async Task ReadOutputAsync()
        {
            try
            {
                // Reads ignore the token; they end when the pipe closes, which the kill in the
                // finally block forces.
                while (await process.StandardOutput.ReadLineAsync(CancellationToken.None)
                    .ConfigureAwait(false) is { } line)
                {
                    if (outputLine is not null) outputLine(line);
                    else
                    {
                        if (text.Length + line.Length > 64 * 1024)
                            throw new InvalidDataException(
                                "The offline media inspection response exceeded its size limit.");
                        text.AppendLine(line);
                    }
                }
            }
            catch (Exception exception)
            {
                // Callback and size-limit errors are stored and the linked token cancelled, which
                // ends the wait and leads to the kill below.
                readError = exception;
                await limit.CancelAsync().ConfigureAwait(false);
            }
        }
        // Any stderr byte sets the flag; only the first 32 KiB are kept for error matching.
        async Task ReadErrorAsync()
        {
            var buffer = new char[4096];
            int length;
            while ((length = await process.StandardError.ReadAsync(buffer, default)
                .ConfigureAwait(false)) > 0)
            {
                stderr = true;
                if (errorText.Length < 32 * 1024)
                    errorText.Append(buffer, 0, Math.Min(length, 32 * 1024 - errorText.Length));
            }
        }
        try
        {
            _processStarted?.Invoke(phase, process);
            // On timeout or reader error this throws OperationCanceledException, caught below.
            await process.WaitForExitAsync(limit.Token).ConfigureAwait(false);
            await readers.ConfigureAwait(false);
            if (readError is not null)
                throw new InvalidDataException(
                    "The offline media inspection failed within its safety bounds.");
            // With allowMissingDecoderNotice set, stderr that holds only "Unsupported codec with
            // id N for input stream M" lines is not treated as failure.
            bool decoderNotice = allowMissingDecoderNotice && stderr && errorText.Length < 32_768 &&
                errorText.ToString().Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries)
                    .All(line => System.Text.RegularExpressions.Regex.IsMatch(line,
                        @"\AUnsupported codec with id [0-9]+ for input stream [0-9]+\z"));
            // A nonzero exit or any other stderr output counts as failure, even when the exit code
            // is 0.
            if (process.ExitCode != 0 || stderr && !decoderNotice)
            {
                var localError = errorText.ToString();
                // Common operating-system file errors in stderr become IOException; everything
                // else becomes InvalidDataException naming the phase and exit code.
                if (new[] { "No space left on device", "Permission denied", "Input/output error",
                    "Read-only file system", "No such file or directory" }.Any(reason =>
                    localError.Contains(reason, StringComparison.OrdinalIgnoreCase)))
                    throw new IOException("The offline media process could not access its local files.");
                throw new InvalidDataException(
                    $"Offline media {phase} failed (exit {process.ExitCode}).");
            }
        }
        catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            // Reached only when the caller did not cancel, so the cause is either a stored reader
            // error or the timeout.
            if (readError is not null)
                throw new InvalidDataException(
                    "The offline media inspection failed within its safety bounds.");
            throw new InvalidDataException("The offline media operation exceeded its time limit.");
        }
        finally
        {
            // On every path, including success and cancellation, a still-running process tree is
            // killed, then its exit and both readers are awaited before disposal.
            if (!process.HasExited)
            {
                try { process.Kill(entireProcessTree: true); }
                catch (InvalidOperationException) { }
            }
            await process.WaitForExitAsync(CancellationToken.None).ConfigureAwait(false);
            await readers.ConfigureAwait(false);
        }
        // Holds the buffered stdout; it is empty when a line callback consumed the output.
        return text.ToString();
    }
}
