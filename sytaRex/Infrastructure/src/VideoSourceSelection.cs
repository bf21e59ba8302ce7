/*
 * Chooses a DASH video plan, meaning a video track plus an optional audio track, from at most two
 * size-bounded DASH manifests, and round-trips plans and progressive-source bundles through
 * bounded JSON. CreatePlan looks up the progressive entry for the given URL and turns each
 * manifest into candidate plans through ReadManifest. ReadManifest uses ResolveResource,
 * ValidSegmentBase and the parsing helpers. CreatePlan marks each candidate with
 * HasConfidentAdvantage and keeps the top one according to Better. ReadPlan, WritePlan,
 * ReadStoredSources and WriteStoredSources share the PlanJson options, run UniqueProperties before
 * deserializing, and gate results through IsValidPlan or IsValidProgressive. The only shared state
 * is the read-only serializer options.
 */
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml;
using System.Xml.Linq;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

public static class VideoSourceSelection
{
    /// <summary>
    /// Manifests are limited to 128 KiB, measured both in characters and in UTF-8 bytes. Only the
    /// first two manifests and the first sixteen progressive entries are examined.
    /// </summary>
    private const int MaximumManifestBytes = 128 * 1024, MaximumManifests = 2, MaximumProgressive = 16;
    /// <summary>
    /// MaximumRepresentations limits the Representation count per manifest and also serves as the
    /// codec string length limit in IsValidProgressive. MaximumElements limits both the element
    /// count and the characters expanded from entities.
    /// </summary>
    private const int MaximumRepresentations = 64, MaximumElements = 1024, MaximumDepth = 16;
    private const int MaximumUrlLength = 4096, MaximumPlanLength = 24 * 1024;
    /// <summary>
    /// The limit is one day in seconds (86,400), applied to manifest and track durations.
    /// </summary>
    private const double MaximumDuration = 24 * 60 * 60;
    private const string DashNamespace = "urn:mpeg:dash:schema:mpd:2011";
    /// <summary>
    /// Web defaults give camelCase names and case-insensitive matching. Unknown members make
    /// deserialization throw a JsonException, which every caller catches and turns into a null
    /// result.
    /// </summary>
    private static readonly JsonSerializerOptions PlanJson = new(JsonSerializerDefaults.Web) { MaxDepth = 4, UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow };

    public static MediaVideoPlan CreatePlan(MediaVideoSources sources, string progressiveUrl,
        int? width = null, int? height = null)
    {
        // If there are no manifests, there is no plan. An empty manifest list also ends in null,
        // because best is never set.
        if (sources?.DashManifests is null) return null;
        var progressive = FindProgressive(sources, progressiveUrl);
        // A null HasAudio counts as requiring audio; only an explicit false lets a plan go without
        // an audio track.
        var audioRequired = sources.HasAudio != false;
        MediaVideoPlan best = null;
        foreach (var xml in sources.DashManifests.Take(MaximumManifests))
            foreach (var plan in ReadManifest(xml, audioRequired))
            {
                // Plans that the muxer's Supports check refuses are skipped before they are
                // ranked.
                if (!FfmpegMediaVideoMuxer.Supports(plan)) continue;
                // The progressive variant remains the preferred source. DASH is
                // promoted only when its video stream is clearly better than that variant.
                if (!SameUrl(plan.Video.Url, progressiveUrl))
                {
                    // The with-expression copies the record and sets only PreferDash. Better ranks
                    // plans with PreferDash set above those without, so one confident win outranks
                    // any number of larger non-preferred plans.
                    var preferred = plan with { PreferDash = HasConfidentAdvantage(plan.Video, progressive) };
                    if (best is null || Better(preferred, best)) best = preferred;
                }
            }
        return best;
    }

    /// <summary>
    /// The URL must be absolute HTTPS on the default port, with no user info, no fragment, no
    /// whitespace and no backslash. The host must be a DNS name, not an IP literal.
    /// </summary>
    public static bool IsAllowedMediaUrl(string value)
    {
        if (string.IsNullOrWhiteSpace(value) || value.Length > MaximumUrlLength
            || value.Any(character => char.IsControl(character) || char.IsWhiteSpace(character))
            || value.Contains('\\') || !Uri.TryCreate(value, UriKind.Absolute, out var uri)
            || uri.Scheme != Uri.UriSchemeHttps || !uri.IsDefaultPort || uri.UserInfo.Length > 0
            || uri.Fragment.Length > 0 || uri.HostNameType != UriHostNameType.Dns || IPAddress.TryParse(uri.Host, out _))
            return false;
        // IdnHost yields the ASCII (punycode) form, so the suffix test compares ASCII only. A
        // leading dot is required before a suffix match, so a host that merely ends with the same
        // letters fails.
        var host = uri.IdnHost;
        return host.Equals("fbcdn.net", StringComparison.OrdinalIgnoreCase)
            || host.EndsWith(".fbcdn.net", StringComparison.OrdinalIgnoreCase)
            || host.Equals("cdninstagram.com", StringComparison.OrdinalIgnoreCase)
            || host.EndsWith(".cdninstagram.com", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Video must be a valid video track, and a plan that requires audio must carry one. The audio
    /// track must have a different URL and a duration within 0.1 s of the video: 30.0 s and 30.08 s
    /// pass, while 30.0 s and 30.2 s fail.
    /// </summary>
    public static bool IsValidPlan(MediaVideoPlan plan) => plan is not null && ValidTrack(plan.Video, audio: false)
        && (!plan.AudioRequired || plan.Audio is not null)
        && (plan.Audio is null || (ValidTrack(plan.Audio, audio: true) && !SameUrl(plan.Video.Url, plan.Audio.Url)
        && Math.Abs(plan.Video.DurationSeconds - plan.Audio.DurationSeconds) <= 0.1));

    public static MediaVideoPlan ReadPlan(string json)
    {
        // Empty input and input over 24 KiB are rejected before any parsing.
        if (string.IsNullOrWhiteSpace(json) || json.Length > MaximumPlanLength) return null;
        try
        {
            // The DOM is parsed only to run UniqueProperties. The typed deserialize that follows
            // reads the string again with the same depth limit.
            using var document = JsonDocument.Parse(json, new() { MaxDepth = 4 });
            if (!UniqueProperties(document.RootElement)) return null;
            var plan = JsonSerializer.Deserialize<MediaVideoPlan>(json, PlanJson);
            return IsValidPlan(plan) ? plan : null;
        }
        catch (JsonException) { return null; }
        catch (NotSupportedException) { return null; }
    }

    /// <summary>
    /// An invalid plan, or JSON longer than the 24 KiB that ReadPlan would accept, yields null.
    /// This keeps written values readable by ReadPlan.
    /// </summary>
    public static string WritePlan(MediaVideoPlan plan)
    {
        if (!IsValidPlan(plan)) return null;
        var json = JsonSerializer.Serialize(plan, PlanJson);
        return json.Length <= MaximumPlanLength ? json : null;
    }

    /// <summary>
    /// Two stored shapes are accepted: a bare plan, or a StoredVideoSources object that has a
    /// progressive property. Any failure returns (null, null).
    /// </summary>
    internal static (MediaVideoPlan Plan, MediaVideoSources Sources) ReadStoredSources(string json)
    {
        if (string.IsNullOrWhiteSpace(json) || json.Length > MaximumPlanLength) return default;
        try
        {
            using var document = JsonDocument.Parse(json, new() { MaxDepth = 4 });
            var root = document.RootElement;
            if (!UniqueProperties(root)) return default;
            // Values without progressive sources hold a bare plan.
            if (!root.TryGetProperty("progressive", out _))
            {
                var plan = JsonSerializer.Deserialize<MediaVideoPlan>(root, PlanJson);
                return (IsValidPlan(plan) ? plan : null, null);
            }
            var stored = JsonSerializer.Deserialize<StoredVideoSources>(root, PlanJson);
            // More than three progressive entries rejects the whole value, matching the Take(3) in
            // WriteStoredSources. Individual invalid entries are only filtered out.
            if (stored?.Progressive is null || stored.Progressive.Count > 3) return default;
            var progressive = stored.Progressive.Where(IsValidProgressive).ToArray();
            // An invalid dash plan is dropped without discarding the progressive sources.
            var dash = IsValidPlan(stored.Dash) ? stored.Dash : null;
            // The rebuilt sources carry an empty manifest list, so CreatePlan on them returns
            // null. Sources are null only when no progressive entry survives and HasAudio is
            // unknown.
            var sources = progressive.Length > 0 || stored.HasAudio is not null
                ? new MediaVideoSources(progressive, Array.Empty<string>(), stored.HasAudio) : null;
            return (dash, sources);
        }
        catch (JsonException) { return default; }
        catch (NotSupportedException) { return default; }
    }

    internal static string WriteStoredSources(string type, string url, MediaVideoPlan plan,
        MediaVideoSources sources)
    {
        // Only the exact type "video" is stored. Every other type yields null.
        if (!string.Equals(type, "video", StringComparison.Ordinal)) return null;
        if (sources is null) return WritePlan(plan);
        // The first sixteen valid entries are taken, the entry matching url is moved first,
        // duplicates by exact URL are removed, and three are kept. OrderByDescending is stable, so
        // the other entries keep their order.
        var progressive = (sources.Progressive ?? Array.Empty<MediaVideoRepresentation>()).Take(MaximumProgressive)
            .Where(IsValidProgressive).OrderByDescending(source => SameUrl(source.Url, url)).DistinctBy(source => source.Url, StringComparer.Ordinal)
            .Take(3).Select(source => source with { Bitrate = null, Fps = null }).ToArray();
        // When nothing progressive is left and HasAudio is null, the bundle would carry no
        // information, so only the plan is written.
        if (progressive.Length == 0 && sources.HasAudio is null) return WritePlan(plan);
        var dash = IsValidPlan(plan) ? plan : null;
        var json = JsonSerializer.Serialize(new StoredVideoSources(dash, progressive, sources.HasAudio), PlanJson);
        // If the value is too long, progressive entries are dropped first. If it is still too
        // long, the code falls back to the bare plan, which WritePlan may itself reject as null.
        if (json.Length > MaximumPlanLength) json = JsonSerializer.Serialize(new StoredVideoSources(dash,
            Array.Empty<MediaVideoRepresentation>(), sources.HasAudio), PlanJson);
        return json.Length <= MaximumPlanLength ? json : WritePlan(plan);
    }

    /// <summary>
    /// A dimension of 0 is allowed and means unknown. The codec, when present, is limited to 64
    /// ASCII letters, digits, '-', '.' or '_'.
    /// </summary>
    private static bool IsValidProgressive(MediaVideoRepresentation source) => source is not null
        && IsAllowedMediaUrl(source.Url) && source.Width is >= 0 and <= 16384 && source.Height is >= 0 and <= 16384
        && (source.Codec is null || (source.Codec.Length <= MaximumRepresentations
            && source.Codec.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '.' or '_')));

    /// <summary>
    /// Names are compared case-insensitively because PlanJson matches names case-insensitively, so
    /// "url" and "Url" count as duplicates. The check recurses into nested objects and into objects
    /// held in arrays.
    /// </summary>
    private static bool UniqueProperties(JsonElement element)
    {
        if (element.ValueKind != JsonValueKind.Object) return false;
        var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var property in element.EnumerateObject())
        {
            if (!names.Add(property.Name)) return false;
            if (property.Value.ValueKind == JsonValueKind.Object && !UniqueProperties(property.Value)) return false;
            if (property.Value.ValueKind == JsonValueKind.Array && property.Value.EnumerateArray()
                .Any(item => item.ValueKind == JsonValueKind.Object && !UniqueProperties(item))) return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first of up to sixteen entries whose URL matches; otherwise it returns a
    /// zero-size entry with no codec, bitrate or frame rate.
    /// </summary>
    private static MediaVideoRepresentation FindProgressive(MediaVideoSources sources, string url) =>
        sources.Progressive?.Take(MaximumProgressive).FirstOrDefault(candidate => candidate is not null && SameUrl(candidate.Url, url))
        ?? new(url, 0, 0, null, null, null);

    /// <summary>
    /// Example: progressive 1280x720 at 30 fps, H.264, 2,000,000 bps, against DASH 1920x1080 at 30
    /// fps, H.264. The area ratio is 2.25 and the frame ratio is 1, so the DASH bitrate must be at
    /// least 2,000,000 × √2.25 = 3,000,000.
    /// </summary>
    private static bool HasConfidentAdvantage(MediaVideoTrack dash, MediaVideoRepresentation progressive)
    {
        // A progressive entry of unknown size never loses, and a DASH track must first pass the
        // bits-per-pixel plausibility test.
        if (progressive.Width is <= 0 or > 16384 || progressive.Height is <= 0 or > 16384 || !HasPlausibleEncoding(dash)) return false;
        var progressiveArea = (double)progressive.Width * progressive.Height;
        var dashArea = (double)dash.Width * dash.Height;
        // A progressive frame rate outside (0, 240] or not finite is treated as unknown.
        var fps = progressive.Fps is > 0 and <= 240 && double.IsFinite(progressive.Fps.Value) ? progressive.Fps : null;
        // DASH may not be smaller in either dimension, nor slower when the progressive frame rate
        // is known.
        if (dash.Width < progressive.Width || dash.Height < progressive.Height || fps is not null && dash.Fps < fps) return false;
        var resolutionRatio = dashArea / progressiveArea;
        var frameRatio = fps is null ? 1 : dash.Fps / fps.Value;
        // A real gain is at least 1.5 times the area, or 1.5 times the frame rate when that is
        // known. For example, 1280x720 to 1440x810 is a 1.27 area ratio and is rejected.
        if (resolutionRatio < 1.5 && (fps is null || frameRatio < 1.5)) return false;
        // Bitrates are compared only within one codec family and when the progressive bitrate is
        // plausible. Otherwise the resolution or frame-rate gain alone decides.
        if (CodecFamily(dash.Codec) == CodecFamily(progressive.Codec)
            && progressive.Bitrate is > 0 and <= 1_000_000_000)
        {
            var expectedBitrate = progressive.Bitrate.Value * Math.Sqrt(resolutionRatio * frameRatio);
            return double.IsFinite(expectedBitrate) && dash.Bitrate >= expectedBitrate;
        }
        return true;
    }

    /// <summary>
    /// Requires a frame rate from 24 to 120 and a bitrate of at least the larger of a floor and
    /// pixels × fps × a per-codec factor. HEVC, AV1 and unknown families get an infinite
    /// requirement and always fail.
    /// </summary>
    private static bool HasPlausibleEncoding(MediaVideoTrack dash)
    {
        if (dash.Width <= 0 || dash.Height <= 0 || !double.IsFinite(dash.Fps)
            || dash.Fps is < 24 or > 120 || dash.Bitrate <= 0) return false;
        var (ratioRequirement, bitRequirement) = CodecFamily(dash.Codec) switch
        {
            "h264" => (0.020, 400_000),
            "vp9" => (0.012, 240_000),
            _ => (double.PositiveInfinity, double.PositiveInfinity),
        };
        // Example: VP9 at 1280x720 and 30 fps needs max(240,000, 921,600 × 30 × 0.012 = 331,776) =
        // 331,776 bps.
        var minimum = Math.Max(bitRequirement, dash.Width * (double)dash.Height * dash.Fps * ratioRequirement);
        return double.IsFinite(minimum) && dash.Bitrate >= minimum;
    }

    /// <summary>
    /// The ranking keys are PreferDash, then plausible encoding, then area, then frame rate, then
    /// bitrate within one codec family. A full tie returns false, so the earlier plan stays best.
    /// </summary>
    private static bool Better(MediaVideoPlan candidate, MediaVideoPlan current)
    {
        if (candidate.PreferDash != current.PreferDash) return candidate.PreferDash;
        var candidateUsable = HasPlausibleEncoding(candidate.Video);
        // Because HEVC and AV1 are never plausible, an H.264 or VP9 plan outranks them even at a
        // lower resolution.
        if (candidateUsable != HasPlausibleEncoding(current.Video)) return candidateUsable;
        var candidateArea = (long)candidate.Video.Width * candidate.Video.Height;
        var currentArea = (long)current.Video.Width * current.Video.Height;
        if (candidateArea != currentArea) return candidateArea > currentArea;
        if (candidate.Video.Fps != current.Video.Fps) return candidate.Video.Fps > current.Video.Fps;
        return CodecFamily(candidate.Video.Codec) == CodecFamily(current.Video.Codec)
            && candidate.Video.Bitrate > current.Video.Bitrate;
    }

    private static IReadOnlyList<MediaVideoPlan> ReadManifest(string xml, bool audioRequired)
    {
        // The character count is checked first because it is cheap. The UTF-8 count then catches
        // text whose multi-byte characters push it past the byte limit.
        if (string.IsNullOrWhiteSpace(xml) || xml.Length > MaximumManifestBytes
            || Encoding.UTF8.GetByteCount(xml) > MaximumManifestBytes) return Array.Empty<MediaVideoPlan>();
        try
        {
            // Bound depth, attribute count and element count with a streaming pass
            // before building the XDocument tree.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null,
                MaxCharactersInDocument = MaximumManifestBytes, MaxCharactersFromEntities = MaximumElements,
                IgnoreComments = true, IgnoreProcessingInstructions = true };
            // This pass rejects any node nested deeper than sixteen levels or carrying more than
            // 24 attributes, and any document with over 1024 elements, before the tree is built.
            using (var shape = XmlReader.Create(new StringReader(xml), settings))
            {
                var elements = 0;
                while (shape.Read())
                {
                    if (shape.Depth > MaximumDepth || shape.AttributeCount > 24) return Array.Empty<MediaVideoPlan>();
                    if (shape.NodeType == XmlNodeType.Element && ++elements > MaximumElements) return Array.Empty<MediaVideoPlan>();
                }
            }
            // A fresh reader is needed because the first one has been consumed.
            using var reader = XmlReader.Create(new StringReader(xml), settings);
            var root = XDocument.Load(reader).Root;
            // The root must be MPD, either in the DASH namespace or in no namespace. A type other
            // than static is refused, while an absent type is accepted.
            if (root is null || root.Name.LocalName != "MPD" || (root.Name.NamespaceName != DashNamespace && root.Name.NamespaceName.Length > 0)
                || root.Attribute("type")?.Value is { } type && type != "static") return Array.Empty<MediaVideoPlan>();
            // Every later lookup uses the root's namespace, so manifests without a namespace work
            // as well.
            XNamespace ns = root.Name.Namespace;
            // Content protection, list/template addressing, sub-representations, XLink
            // indirection and elements from other namespaces are not supported.
            if (root.DescendantsAndSelf().Any(element => element.Name.Namespace != ns || element.Name.LocalName is
                    "ContentProtection" or "SegmentList" or "SegmentTemplate" or "SubRepresentation"
                || element.Attributes().Any(attribute => attribute.Name.NamespaceName is "http://www.w3.org/1999/xlink")))
                return Array.Empty<MediaVideoPlan>();
            var periods = root.Elements(ns + "Period").ToArray();
            // Exactly one Period is accepted, so a single duration applies to every track.
            if (periods.Length != 1) return Array.Empty<MediaVideoPlan>();
            var period = periods[0];
            // Under the static MPD profile only absent and zero starts describe MPD time zero.
            if (period.Attribute("start") is { } periodStart && Duration(periodStart.Value) != 0) return Array.Empty<MediaVideoPlan>();
            var presentation = Duration(root.Attribute("mediaPresentationDuration")?.Value);
            var periodDuration = Duration(period.Attribute("duration")?.Value);
            // The presentation duration takes priority. When both durations are present they must
            // agree within 0.1 s, so PT30S and PT30.05S pass.
            var duration = presentation > 0 ? presentation : periodDuration;
            if (duration is <= 0 or > MaximumDuration || presentation > 0 && periodDuration > 0 && Math.Abs(presentation - periodDuration) > 0.1)
                return Array.Empty<MediaVideoPlan>();
            if (root.Descendants(ns + "Representation").ToArray().Length > MaximumRepresentations)
                return Array.Empty<MediaVideoPlan>();
            var video = new List<MediaVideoTrack>();
            var audio = new List<MediaVideoTrack>();
            foreach (var adaptation in period.Elements(ns + "AdaptationSet"))
                foreach (var representation in adaptation.Elements(ns + "Representation"))
                {
                    // Representation attributes override those of the enclosing AdaptationSet.
                    // Codecs are lowercased before classification.
                    var codec = Attribute(representation, adaptation, "codecs")?.Trim().ToLowerInvariant() ?? string.Empty;
                    var family = CodecFamily(codec);
                    // Without contentType, the mimeType prefix is used, so "video/mp4" gives
                    // "video".
                    var contentType = Attribute(representation, adaptation, "contentType")
                        ?? Attribute(representation, adaptation, "mimeType")?.Split('/')[0];
                    // When no type is given, an AAC or Opus codec alone marks a track as audio.
                    var isAudio = contentType == "audio" || contentType is null && family is "aac" or "opus";
                    // Audio must be AAC-LC or Opus. Video must be untyped or typed video and use
                    // one of four codec families. Anything else, such as text tracks, is skipped.
                    if (isAudio && family is not ("aac" or "opus") || !isAudio && contentType is not (null or "video")
                        || !isAudio && family is not ("h264" or "hevc" or "vp9" or "av1")) continue;
                    // A representation is skipped unless it resolves to a single allowed file URL
                    // with a well-formed SegmentBase.
                    if (ResolveResource(root, period, adaptation, representation, ns) is not { } url
                        || !ValidSegmentBase(root, period, adaptation, representation, ns, url)) continue;
                    // A missing attribute parses as 0. A malformed or over-limit value parses as
                    // -1 and drops the track.
                    var width = Integer(Attribute(representation, adaptation, "width"), 16384);
                    var height = Integer(Attribute(representation, adaptation, "height"), 16384);
                    var bitrate = LongInteger(Attribute(representation, adaptation, "bandwidth"), 1_000_000_000);
                    var fps = FrameRate(Attribute(representation, adaptation, "frameRate"));
                    if (width < 0 || height < 0 || bitrate < 0 || fps < 0) continue;
                    // Audio tracks get zero size and frame rate, as ValidTrack demands. Every
                    // track gets the manifest duration, so pairs from one manifest meet the 0.1 s
                    // rule.
                    var track = new MediaVideoTrack(url, isAudio ? 0 : width, isAudio ? 0 : height, bitrate,
                        isAudio ? 0 : fps, codec, duration);
                    if (!ValidTrack(track, isAudio)) continue;
                    var target = isAudio ? audio : video;
                    // The first track seen for a URL wins; later duplicates are ignored.
                    if (!target.Any(other => SameUrl(other.Url, url))) target.Add(track);
                }
            var plans = new List<MediaVideoPlan>();
            foreach (var current in video)
            {
                // Mux with the highest-bitrate compatible audio rather than the first one listed.
                var selectedAudio = audio.Where(candidate => FfmpegMediaVideoMuxer.Supports(new(current, candidate, false, audioRequired)))
                    .OrderByDescending(candidate => candidate.Bitrate).FirstOrDefault();
                var plan = new MediaVideoPlan(current, selectedAudio, false, audioRequired);
                if (IsValidPlan(plan)) plans.Add(plan);
            }
            return plans;
        }
        catch (XmlException) { return Array.Empty<MediaVideoPlan>(); }
        catch (FormatException) { return Array.Empty<MediaVideoPlan>(); }
        catch (OverflowException) { return Array.Empty<MediaVideoPlan>(); }
        catch (ArgumentException) { return Array.Empty<MediaVideoPlan>(); }
    }

    private static string ResolveResource(XElement root, XElement period, XElement adaptation,
        XElement representation, XNamespace ns)
    {
        Uri current = null;
        foreach (var element in new[] { root, period, adaptation, representation })
        {
            var bases = element.Elements(ns + "BaseURL").ToArray();
            // Duplicates make the base ambiguous; child elements and attributes are not accepted.
            if (bases.Length > 1) return null;
            if (bases.Length == 0) continue;
            // Attributes are refused, except namespace declarations.
            if (bases[0].HasElements || bases[0].Attributes().Any(attribute => !attribute.IsNamespaceDeclaration)) return null;
            var value = bases[0].Value.Trim();
            if (value.Length == 0 || value.Length > MaximumUrlLength
                || value.Any(character => char.IsControl(character) || char.IsWhiteSpace(character))
                || value.Contains('\\') || value.Contains('#'))
                return null;
            if (!Uri.TryCreate(value, UriKind.Absolute, out var candidate))
            {
                // A relative value with no earlier absolute base cannot be resolved, so the method
                // returns null.
                if (current is null || !Uri.TryCreate(current, value, out candidate)) return null;
            }
            // Every intermediate base must pass the host and scheme rules, not only the final one.
            if (!IsAllowedMediaUrl(candidate.AbsoluteUri)) return null;
            current = candidate;
        }
        // Directories, segments, manifests and playlists are not single-file media resources.
        if (current is null || current.AbsolutePath.EndsWith('/')
            || Path.GetExtension(current.AbsolutePath).ToLowerInvariant() is ".m4s" or ".mpd" or ".m3u8" or ".ts")
            return null;
        return current.AbsoluteUri;
    }

    /// <summary>
    /// Each level may hold at most one SegmentBase. Ranges must be well formed, timescale must be
    /// positive and presentationTimeOffset non-negative. Children are limited to Initialization and
    /// RepresentationIndex, and any sourceURL must resolve to the resource itself.
    /// </summary>
    private static bool ValidSegmentBase(XElement root, XElement period, XElement adaptation,
        XElement representation, XNamespace ns, string resource)
    {
        foreach (var inherited in new[] { root, period, adaptation, representation })
        {
            var indexes = inherited.Elements(ns + "SegmentBase").ToArray();
            if (indexes.Length > 1) return false;
            foreach (var index in indexes)
            {
                if (index.Attribute("indexRange") is { } indexRange && !ByteRange(indexRange.Value)) return false;
                // A malformed value parses as -1, so "abc" fails both the timescale check and the
                // offset check.
                if (index.Attribute("timescale") is { } timescale && LongInteger(timescale.Value, long.MaxValue) <= 0) return false;
                if (index.Attribute("presentationTimeOffset") is { } presentation
                    && LongInteger(presentation.Value, long.MaxValue) < 0) return false;
                foreach (var element in index.Elements())
                {
                    if (element.Name != ns + "Initialization" && element.Name != ns + "RepresentationIndex") return false;
                    if (element.Attribute("range") is { } range && !ByteRange(range.Value)) return false;
                    if (element.Attribute("sourceURL") is { } sourceUrl && (!Uri.TryCreate(new Uri(resource),
                        sourceUrl.Value, out var resolved) || !SameUrl(resolved.AbsoluteUri, resource))) return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// NumberStyles.None permits digits only. "0-99" and "5-5" pass, while "10-5", "0-" and "-5"
    /// fail.
    /// </summary>
    private static bool ByteRange(string value)
    {
        var parts = value.Split('-');
        return parts.Length == 2 && long.TryParse(parts[0], NumberStyles.None,
            CultureInfo.InvariantCulture, out var start) && long.TryParse(parts[1], NumberStyles.None,
            CultureInfo.InvariantCulture, out var end) && end >= start;
    }

    private static string Attribute(XElement representation, XElement adaptation, string name) =>
        representation.Attribute(name)?.Value ?? adaptation.Attribute(name)?.Value;

    /// <summary>
    /// LongInteger never returns more than maximum or less than -1, so the cast cannot overflow
    /// while maximum fits in an int.
    /// </summary>
    private static int Integer(string value, int maximum) =>
        (int)LongInteger(value, maximum);

    /// <summary>
    /// Returns 0 for a missing value, -1 for text that is not plain digits or exceeds maximum, and
    /// the number otherwise.
    /// </summary>
    private static long LongInteger(string value, long maximum) => value is null ? 0
        : !long.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out var result) || result > maximum ? -1 : result;

    /// <summary>
    /// Reads an ISO 8601 duration, so "PT1M30S" gives 90. Malformed text throws a FormatException,
    /// and negative results become -1.
    /// </summary>
    private static double Duration(string value)
    {
        if (value is null) return 0;
        var result = XmlConvert.ToTimeSpan(value).TotalSeconds;
        return double.IsFinite(result) && result >= 0 ? result : -1;
    }

    /// <summary>
    /// "30000/1001" gives about 29.97 and "30" gives 30. A missing value gives 0, which ValidTrack
    /// accepts for video, although HasPlausibleEncoding then fails the track.
    /// </summary>
    private static double FrameRate(string value)
    {
        if (value is null) return 0;
        var parts = value.Split('/');
        if (parts.Length > 2 || !double.TryParse(parts[0], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var numerator))
            return -1;
        var denominator = 1.0;
        if (parts.Length == 2 && !double.TryParse(parts[1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out denominator))
            return -1;
        var result = numerator / denominator;
        // Zero or negative parts, a non-finite quotient or a rate above 240 give -1. Signs never
        // parse, because only a decimal point is allowed.
        return numerator <= 0 || denominator <= 0 || !double.IsFinite(result) || result > 240 ? -1 : result;
    }

    /// <summary>
    /// Audio must have zero size and frame rate. Video must have both dimensions zero or both
    /// non-zero, so 1920x0 is rejected.
    /// </summary>
    private static bool ValidTrack(MediaVideoTrack track, bool audio) => track is not null && IsAllowedMediaUrl(track.Url)
        && double.IsFinite(track.DurationSeconds) && track.DurationSeconds is > 0 and <= MaximumDuration
        && track.Bitrate is >= 0 and <= 1_000_000_000 && double.IsFinite(track.Fps) && track.Fps is >= 0 and <= 240
        && track.Width is >= 0 and <= 16384 && track.Height is >= 0 and <= 16384
        && (audio ? track.Width == 0 && track.Height == 0 && track.Fps == 0
            && CodecFamily(track.Codec) is "aac" or "opus"
          : track.Width == 0 == (track.Height == 0) && CodecFamily(track.Codec) is "h264" or "hevc" or "vp9" or "av1");

    /// <summary>
    /// Returns null for empty codecs, codecs over 128 characters, and any character outside ASCII
    /// letters, digits, '-', '.' and '_'. This rejects combined lists such as
    /// "avc1.4d401f,mp4a.40.2".
    /// </summary>
    private static string CodecFamily(string codec)
    {
        if (string.IsNullOrWhiteSpace(codec) || codec.Length > 128 || codec.Any(character => !char.IsAsciiLetterOrDigit(character) && character is not '-' and not '.' and not '_')) return null;
        var lower = codec.ToLowerInvariant();
        // Do not collapse AAC profiles: HE-AAC/HE-AACv2 streams are misdecoded when the
        // output is retagged as a self-contained AAC-LC container.
        if (lower.StartsWith("mp4a.", StringComparison.Ordinal))
            return lower is "mp4a.40.2" ? "aac" : null;
        return lower.Split('.')[0] switch
        {
            "avc1" or "avc3" or "h264" => "h264", "hvc1" or "hev1" or "hevc" or "h265" => "hevc",
            "vp09" or "vp9" => "vp9", "av01" or "av1" => "av1", "mp4a" => null, "aac" => "aac", "opus" => "opus", _ => null,
        };
    }

    /// <summary>
    /// URLs are compared after Uri normalization, so differences in host case still match. Null or
    /// unparsable input never matches.
    /// </summary>
    private static bool SameUrl(string left, string right) =>
        Uri.TryCreate(left, UriKind.Absolute, out var first)
        && Uri.TryCreate(right, UriKind.Absolute, out var second)
        && string.Equals(first.AbsoluteUri, second.AbsoluteUri, StringComparison.Ordinal);

    /// <summary>
    /// The JSON field names come out as camelCase under PlanJson, and ReadStoredSources relies on
    /// "progressive" to tell this shape apart from a bare plan.
    /// </summary>
    private sealed record StoredVideoSources(MediaVideoPlan Dash, IReadOnlyList<MediaVideoRepresentation> Progressive, bool? HasAudio);
}
