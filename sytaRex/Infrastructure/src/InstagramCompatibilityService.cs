/*
 * Runs a compatibility probe against one monitored Instagram profile through the bridge and turns
 * the reply into an InstagramCompatibilityReport, copying response values only after allow-list or
 * range checks. SelectTarget picks the profile. RunAsync checks its preconditions, sends the
 * request under a 120-second deadline and passes the raw JSON reply to ParseResponse. A failed
 * precondition or a thrown exception instead produces a fixed report from NotExecuted or
 * Interrupted. ParseResponse checks the envelope and the extension identity captured before the
 * call, then builds one result per entry in ModuleNames. SafeObject and SafePaths rebuild nested
 * objects and paths from known fields only.
 */
using System.Diagnostics;
using System.Text.Json;
using System.Text.RegularExpressions;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

public sealed class InstagramCompatibilityService(IInstagramCompatibilityBridge bridge) {

    /// <summary>
    /// Fixed module order for every report: ParseResponse, NotExecuted and Interrupted all emit
    /// exactly one module result per name here, in this order, whatever order the payload uses.
    /// </summary>
    public static readonly IReadOnlyList<string> ModuleNames = Array.AsReadOnly(new[] { "GetProfile","Feed","Reels","Stories","Highlights" });
    /// <summary>
    /// Allow-list for status and reason strings; Code replaces anything outside it with a fallback,
    /// so adding a new reason from the extension requires adding it here or it is reported as
    /// "unknown".
    /// </summary>
    private static readonly HashSet<string> Codes = new(StringComparer.Ordinal) {
        "completed","none","success","compatible","incompatible","inconclusive","not_executed","cancelled","canceled","timeout","deadline_exceeded","budget_exhausted","request_budget_exhausted","rate_limited","not_logged_in","session_invalid","authentication_failed","auth_invalid","account_mismatch","account_changed","bridge_disconnected","extension_disconnected","disconnected","instagram_tab_not_found","no_eligible_profile","no_active_account","operation_busy","invalid_response","invalid_identity","identity_mismatch","profile_mismatch","network_error","http_error","parse_failed","invalid_json","invalid_structure","empty","empty_valid","not_attempted","not_available","not_proven","structural_error","local_failure","unknown","invalid","partial","resolved","no_asset","no_items","not_exercised","listing_only","first_page_only","hydration_failed","hydration_success","extension_identity_changed","extension_identity_unavailable","compatibility_failed"
    };
    private static readonly HashSet<string> Operations = new(StringComparer.Ordinal) {
        "GET_PROFILE","PROFILE_WEB","PROFILE_MOBILE","GET_PROFILE_WEB","GET_PROFILE_MOBILE","FEED_GRAPHQL","FEED_MOBILE","REELS_GRAPHQL","REELS_LEGACY","REELS_HYDRATION_MEDIA_INFO","REELS_HYDRATION_SHORTCODE","STORIES_GRAPHQL","STORIES_MOBILE","HIGHLIGHTS_TRAY_GRAPHQL","HIGHLIGHTS_TRAY_MOBILE","HIGHLIGHTS_ITEMS_GRAPHQL","HIGHLIGHTS_ITEMS_MOBILE","HIGHLIGHTS_BATCH_GRAPHQL","HIGHLIGHTS_BATCH_MOBILE","GetProfile","Feed","Reels","Stories","Highlights"
    };
    /// <summary>
    /// Fields SafeObject keeps as integers, and only when they are whole JSON numbers from 0 to
    /// int.MaxValue; other values under these names are dropped.
    /// </summary>
    private static readonly HashSet<string> NumericFields = new(StringComparer.Ordinal) {
        "itemsCount","itemsReceived","itemsNormalized","itemsVerified","assetsCount","assetsIdentified","missingAssetsCount","validIdentities","unparsedItems","edgesCount","errorsCount","highlightsCount","mediaCount","requestCount","durationMs","httpStatus","pagesTested","itemsTested","highlightsTested","listedItems","normalizedItems","assetsMissing","hydratedItems","batchesTested","unknownErrorCount","unknownErrorPathPresentCount","unknownErrorPathValidCount","unknownErrorPathInvalidCount","unknownErrorPathsOmittedCount"
    };
    private static readonly HashSet<string> BooleanFields = new(StringComparer.Ordinal) { "attempted","mainExecuted","httpReceived","jsonValid","complete","isFallback","fallbackUsed","fallback","hasMore","firstPageTested","subsequentPagesTested","mediaExercised","hydrationExercised","hydrationAttempted","hydrationSucceeded","trayTested","batchTested","allHighlightsTested","paginationValid","identityValid","assetsValid","emptyValid","listingTested","mediaFormatsTested","historyTested","allPagesTested","allItemsTested","unknownErrorPathsTruncated" };
    /// <summary>
    /// Identifier tokens SafePaths may keep verbatim in an unknown-error path; any other identifier
    /// is replaced by "[unknown]".
    /// </summary>
    private static readonly HashSet<string> PathSegments = new(StringComparer.Ordinal) { "xdt_api__v1__feed__user_timeline_graphql_connection","data","edges","node","media","items","page_info","has_next_page","end_cursor","pk","id","code","taken_at","media_type","product_type","caption","text","is_pinned","timeline_pinned_user_ids","location","profile_pic_url","user","carousel_media","image_versions2","candidates","additional_candidates","display_resources","thumbnail_resources","video_versions","video_versions2","video_resources","video_url","playback_url","fast_start_progressive_download_url","progressive_download_url","display_url","image_url","original_image_url","thumbnail_url","thumbnail_src","url","src","width","height","original_width","original_height","config_width","config_height","bandwidth","video_duration","clips_metadata","clips","[unknown]" };

    /// <summary>
    /// A pk is 1 to 30 ASCII digits; "0" passes, while "", "12a" or a 31-digit string fail.
    /// </summary>
    public static bool IsPk(string? value) => value is { Length: > 0 and <= 30 } && value.All(c => c is >= '0' and <= '9');
    /// <summary>
    /// Uri.IsHexDigit accepts both cases, so a 64-character upper- or mixed-case build id passes
    /// here and BuildId lowercases it.
    /// </summary>
    public static bool IsBuildId(string? value) => value?.Length == 64 && value.All(Uri.IsHexDigit);
    public static string? BuildId(string? value) => IsBuildId(value) ? value!.ToLowerInvariant() : null;
    /// <summary>
    /// Only the hyphenated 36-character GUID form is accepted, and the round trip through Guid
    /// normalizes it to lowercase.
    /// </summary>
    public static string? EmitterId(string? value) => Guid.TryParseExact(value, "D", out var guid) ? guid.ToString("D") : null;
    public static string? String(JsonElement value, string name) => value.ValueKind == JsonValueKind.Object && value.TryGetProperty(name, out var child) && child.ValueKind == JsonValueKind.String ? child.GetString() : null;
    public static string Code(string? value, string fallback = "unknown") => value is not null && Codes.Contains(value) ? value : fallback;
    /// <summary>
    /// TryGetInt64Safe rejects strings, fractions and values beyond long, so "5", 2.5 and -1 all
    /// yield null; max lets callers cap the range, as with 15 for requestCount or 599 for
    /// httpStatus.
    /// </summary>
    private static long? Number(JsonElement value, string name, long max = int.MaxValue) => value.ValueKind == JsonValueKind.Object && value.TryGetProperty(name, out var child) && child.TryGetInt64Safe(out var number) && number is >= 0 && number <= max ? number : null;

    /// <summary>
    /// Returns null when no profile is eligible. Preference goes to a previously failed pk, then
    /// one from the last execution, then the first eligible profile, and within each tier the order
    /// of monitoredProfiles decides, not the order of the pk lists. Example: eligible [A, B, C],
    /// failed [C, A] gives A.
    /// </summary>
    public static Profile? SelectTarget(IReadOnlyList<Profile> monitoredProfiles, IReadOnlyList<string> failedPks, IReadOnlyList<string> lastExecutionPks) {
        var eligible = monitoredProfiles.Where(p => p.IdentityVerified && IsPk(p.InstagramPk) && Regex.IsMatch(p.Username, @"\A[A-Za-z0-9._]{1,30}\z") && p.ProfileStatus is not ("unresolved" or "unavailable" or "deleted" or "not_found" or "identity_mismatch")).ToArray();
        return eligible.FirstOrDefault(p => failedPks.Contains(p.InstagramPk, StringComparer.Ordinal))
               ?? eligible.FirstOrDefault(p => lastExecutionPks.Contains(p.InstagramPk, StringComparer.Ordinal))
               ?? eligible.FirstOrDefault();
    }

    /// <summary>
    /// Preconditions are checked in a fixed order and the first failure becomes the reported
    /// reason, so a busy operation wins over a missing target. The identity is read once here and
    /// later used to detect a change of extension during the run.
    /// </summary>
    public async Task<InstagramCompatibilityReport> RunAsync(Profile target, string expectedAccountPk, bool operationallyBusy = false, CancellationToken cancellationToken = default) {
        var runId = Guid.NewGuid().ToString("D"); var started = DateTimeOffset.UtcNow; var watch = Stopwatch.StartNew(); var identity = bridge.ExtensionIdentity;
        // Uses target?.InstagramPk because this helper also serves the null-target check below.
        InstagramCompatibilityReport NotRun(string reason) => NotExecuted(runId, started, watch.ElapsedMilliseconds, reason, target?.InstagramPk, identity);
        if (operationallyBusy) return NotRun("operation_busy");
        if (target is null) return NotRun("no_eligible_profile");
        if (!IsPk(expectedAccountPk)) return NotRun("no_active_account");
        if (cancellationToken.IsCancellationRequested) return NotRun("cancelled");
        if (!bridge.IsConnected) return NotRun("bridge_disconnected");
        // Both parts of the identity must be well formed before sending; ParseResponse compares
        // the payload against this captured identity.
        if (!IsBuildId(identity.ExtensionBuildId) || EmitterId(identity.EmitterInstanceId) is null) return NotRun("extension_identity_unavailable");
        // The linked source fires on either the caller's token or the 120-second timer; the catch
        // below tells them apart by checking the caller's token.
        using var deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken); deadline.CancelAfter(TimeSpan.FromSeconds(120));
        try {
            // The absolute deadline sent along is started plus the same 120 seconds, and 15
            // matches the ceiling ParseResponse accepts for requestCount.
            var request = new InstagramCompatibilityRequest(runId, target.InstagramPk, target.Username, expectedAccountPk, started.AddSeconds(120).ToUnixTimeMilliseconds(), 15);
            return ParseResponse(await bridge.RunCompatibilityAsync(request, deadline.Token), runId, started, target.InstagramPk, identity, watch.ElapsedMilliseconds);
        } catch (OperationCanceledException) { return Interrupted(runId, started, watch.ElapsedMilliseconds, cancellationToken.IsCancellationRequested ? "cancelled" : "timeout", target.InstagramPk, identity); }
        catch (TimeoutException) { return Interrupted(runId, started, watch.ElapsedMilliseconds, "timeout", target.InstagramPk, identity); }
        catch (IOException) { return Interrupted(runId, started, watch.ElapsedMilliseconds, "bridge_disconnected", target.InstagramPk, identity); }
        catch { return Interrupted(runId, started, watch.ElapsedMilliseconds, "compatibility_failed", target.InstagramPk, identity); }
    }

    /// <summary>
    /// Report for a run that never reached the bridge or was rejected: request count 0, every
    /// module "not_executed" with the reason, coverage {attempted:false, fallback:false}, no
    /// events, and the target pk only if it is well formed.
    /// </summary>
    public static InstagramCompatibilityReport NotExecuted(string runId, DateTimeOffset started, long duration, string reason, string? targetPk, InstagramExtensionIdentity identity) => new(runId, started, duration, 0, Code(reason), IsPk(targetPk) ? targetPk : null, identity, "not_proven", ModuleNames.Select(module => new InstagramCompatibilityModule(module, "not_executed", Code(reason), JsonSerializer.SerializeToElement(new {
        attempted = false,
        fallback = false
    }), null, null, null, null, null, null, "not_executed", "not_proven")).ToArray(), []);
    /// <summary>
    /// Report for a run cut off after sending: request count is null because the number of requests
    /// made is unknown, modules are "inconclusive", and attempted is null rather than false.
    /// </summary>
    public static InstagramCompatibilityReport Interrupted(string runId, DateTimeOffset started, long duration, string reason, string? targetPk, InstagramExtensionIdentity identity) => new(runId, started, duration, null, Code(reason), IsPk(targetPk) ? targetPk : null, identity, "not_proven", ModuleNames.Select(module => new InstagramCompatibilityModule(module, "inconclusive", Code(reason), JsonSerializer.SerializeToElement(new {
        attempted = (bool?)null,
        isFallback = false,
        fallbackUsed = false
    }), null, null, null, null, null, null, "not_proven", "not_proven")).ToArray(), []);

    /// <summary>
    /// Every rejection path goes through Fail, which yields a NotExecuted report, so a reply that
    /// fails validation is reported in the same form as a run that never started.
    /// </summary>
    public static InstagramCompatibilityReport ParseResponse(JsonElement response, string runId, DateTimeOffset started, string targetPk, InstagramExtensionIdentity expectedIdentity, long duration) {
        InstagramCompatibilityReport Fail(string reason) => NotExecuted(runId, started, duration, reason, targetPk, expectedIdentity);
        // An explicit failure reply uses errorCode, then error, as the reason; a missing or
        // unrecognised code becomes "invalid_response".
        if (response.ValueKind == JsonValueKind.Object && response.TryGetProperty("success", out var success) && success.ValueKind == JsonValueKind.False) return Fail(Code(String(response, "errorCode") ?? String(response, "error"), "invalid_response"));
        // The payload must echo this run's id; a reply from another run is rejected.
        if (response.ValueKind != JsonValueKind.Object || !response.TryGetProperty("success", out var ok) || ok.ValueKind != JsonValueKind.True || !response.TryGetProperty("payload", out var payload) || payload.ValueKind != JsonValueKind.Object || String(payload, "compatibilityRunId") != runId) return Fail("invalid_response");
        var build = BuildId(String(payload, "extensionBuildId")); var emitter = EmitterId(String(payload, "emitterInstanceId"));
        if (build is null || emitter is null || expectedIdentity.ExtensionBuildId is null || expectedIdentity.EmitterInstanceId is null) return Fail("extension_identity_unavailable");
        // Payload values are normalized before comparison, but the expected values are compared as
        // captured, by exact string equality.
        if (build != expectedIdentity.ExtensionBuildId || emitter != expectedIdentity.EmitterInstanceId) return Fail("extension_identity_changed");
        var requests = Number(payload, "requestCount", 15); if (requests is null) return Fail("invalid_response");
        // More than five module entries is rejected outright; fewer is allowed, and each missing
        // module becomes not_executed in ParseModule.
        if (!payload.TryGetProperty("modules", out var modules) || modules.ValueKind != JsonValueKind.Array || modules.GetArrayLength() > 5) return Fail("invalid_response");
        var deliveryProven = InstagramDiagnosticsRepository.VerifyProbeDelivery(payload);
        InstagramCompatibilityModule ParseModule(string module) {
            var items = modules.EnumerateArray().Where(item => String(item, "module") == module).ToArray();
            // Both a missing entry and a duplicated module name give a not_executed result with
            // reason "invalid_response".
            if (items.Length != 1) return new(module, "not_executed", "invalid_response", SafeObject(default), null, null, null, null, null, null, "not_proven", "not_proven");
            // An unknown or absent status is treated as "inconclusive" instead of rejecting the
            // module.
            var item = items[0]; var status = String(item, "status"); if (status is not ("compatible" or "incompatible" or "inconclusive" or "not_executed")) status = "inconclusive";
            // An absent coverage property leaves rawCoverage undefined, which SafeObject turns
            // into {}. A "compatible" claim with empty coverage, or in a run reporting zero
            // requests, is downgraded to "inconclusive".
            item.TryGetProperty("coverage", out var rawCoverage); var coverage = SafeObject(rawCoverage); if (status == "compatible" && (!coverage.EnumerateObject().Any() || requests == 0)) status = "inconclusive";
            var reason = Code(String(item, "reason"));
            int? http = Number(item, "httpStatus", 599) is long value ? (int)value : null;
            // The HTTP status outranks module status. Example: 403 gives "not_logged_in" even for
            // a compatible module; 302 matches no HTTP branch, so the result falls to
            // "not_executed", "network_error" or "not_proven" depending on status and reason.
            var state = http is >= 200 and < 300 ? "success" : http is 401 or 403 ? "not_logged_in" : http == 429 ? "rate_limited" : http is >= 400 ? "http_error" : status == "not_executed" ? "not_executed" : reason == "network_error" ? "network_error" : "not_proven";
            // The whole module entry is stored again through SafeObject as detail, so only
            // allow-listed fields survive.
            return new(module, status, reason, coverage, Operation(String(item, "operation")), Endpoint(String(item, "endpoint")), DocId(String(item, "docId")), http, (int?)Number(item, "itemsCount"), SafeObject(item), state, deliveryProven ? "proven" : "not_proven");
        }
        var moduleResults = ModuleNames.Select(ParseModule).ToArray();
        var events = new List<JsonElement>();
        if (payload.TryGetProperty("events", out var rawEvents) && rawEvents.ValueKind == JsonValueKind.Array) {
            foreach (var item in rawEvents.EnumerateArray().Take(60)) {
                // SafeObject drops the three id fields and sourceSequence, so they are copied back
                // only when they parse as GUIDs (stored normalized) or as integers from 0 to
                // int.MaxValue; events beyond the first 60 are ignored.
                var safe = JsonSerializer.SerializeToNode(SafeObject(item)); foreach (var name in new[] { "sourceEventId", "emitterInstanceId", "compatibilityRunId" }) { var value = EmitterId(String(item, name)); if (value is not null) safe![name] = value; } if (Number(item, "sourceSequence") is { } sequence) safe!["sourceSequence"] = sequence; events.Add(JsonSerializer.SerializeToElement(safe));
            }
        }
        // Number already limits the payload duration to 0 to 120000, so the clamp matters for the
        // local fallback duration. The report carries the normalized identity read from the
        // payload.
        return new InstagramCompatibilityReport(runId, started, Math.Clamp(Number(payload, "durationMs", 120000) ?? duration, 0, 120000), (int)requests.Value, Code(String(payload, "stopReason"), "unknown"), targetPk, new(build, emitter), deliveryProven ? "proven" : "not_proven", moduleResults, events) { DeliveryEvidence = InstagramDiagnosticsRepository.ProbeDeliveryEvidence(payload) };
    }

    private static string? Operation(string? value) => value is not null && Operations.Contains(value) ? value : null;
    private static string? DocId(string? value) => value is { Length: > 0 and <= 30 } && value.All(char.IsAsciiDigit) ? value : null;
    /// <summary>
    /// The endpoint is sanitized first, and the result is kept only if it is one of these route
    /// templates; anything else becomes null.
    /// </summary>
    private static string? Endpoint(string? value) => value is null ? null : InstagramDiagnosticsRepository.SanitizeEndpoint(value) is var route and ("/api/graphql" or "/graphql/query" or "/graphql/query/" or "/p/{shortcode}/" or "/api/v1/users/web_profile_info/" or "/api/v1/users/{id}/info/" or "/api/v1/media/{id}/info/" or "/api/v1/feed/user/{id}/" or "/api/v1/feed/reels_media/" or "/api/v1/feed/user/{id}/reel_media/" or "/api/v1/highlights/{id}/highlights_tray/" or "/api/v1/clips/user/") ? route : null;

    /// <summary>
    /// Rebuilds an object from known fields only. Non-objects, and objects nested below depth 2,
    /// become {}. Only the first 128 properties are examined, and a repeated name overwrites the
    /// earlier value.
    /// </summary>
    public static JsonElement SafeObject(JsonElement value, int depth = 0) {
        var result = new Dictionary<string, object?>();
        if (value.ValueKind != JsonValueKind.Object || depth > 2) return JsonSerializer.SerializeToElement(result);
        foreach (var property in value.EnumerateObject().Take(128)) {
            // A listed numeric field with a bad value falls through the remaining branches and is
            // dropped, whereas string-coded fields below keep their key with "unknown" or null.
            if (NumericFields.Contains(property.Name) && property.Value.TryGetInt64Safe(out var number) && number is >= 0 and <= int.MaxValue) result[property.Name] = number;
            else if (BooleanFields.Contains(property.Name) && property.Value.ValueKind is JsonValueKind.True or JsonValueKind.False) result[property.Name] = property.Value.GetBoolean();
            else if (property.Name is "reason" or "status" or "stopReason" or "outcome" or "functionalResult" or "transportState" or "integrityState") result[property.Name] = Code(property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : null);
            else if (property.Name is "operation" or "fallbackFromOperation") result[property.Name] = Operation(property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : null);
            else if (property.Name == "endpoint") result[property.Name] = Endpoint(property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : null);
            else if (property.Name == "docId") result[property.Name] = DocId(property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : null);
            else if (property.Name == "unknownErrorPaths" && property.Value.ValueKind == JsonValueKind.Array) result[property.Name] = SafePaths(property.Value);
            else if (property.Name is "coverage" or "hydration" or "structure" or "counts" or "detail" or "tray" or "batch") result[property.Name] = SafeObject(property.Value, depth + 1);
        }
        return JsonSerializer.SerializeToElement(result);
    }

    /// <summary>
    /// Keeps at most 8 paths whose JSON text fits in 1024 characters. used starts at 2 for the
    /// array brackets, and each entry costs its serialized length plus one comma after the first.
    /// </summary>
    private static string[] SafePaths(JsonElement paths) {
        var result = new List<string>(); var used = 2;
        foreach (var item in paths.EnumerateArray().Take(8)) {
            if (item.ValueKind != JsonValueKind.String || item.GetString() is not { Length: > 0 and <= 2048 } path) continue;
            // Only "[*]", "[unknown]" and identifiers are tokenized, and only the first 10;
            // indexes like "[0]" vanish. Example: "data.edges[0].node.secret" becomes
            // "data.edges.node.[unknown]", costing 27 characters.
            var matches = Regex.Matches(path, @"\[\*\]|\[unknown\]|[A-Za-z_][A-Za-z0-9_]*").Take(10); var builder = new System.Text.StringBuilder();
            // "[*]" is appended without a dot, so "edges[*].node" is kept as written.
            foreach (Match match in matches) { if (match.Value == "[*]") builder.Append("[*]"); else builder.Append(builder.Length > 0 ? "." : "").Append(PathSegments.Contains(match.Value) ? match.Value : "[unknown]"); }
            // The loop stops at the first path that would overrun the budget, so shorter later
            // paths are not tried.
            var safe = builder.ToString(); var cost = JsonSerializer.Serialize(safe).Length + (result.Count > 0 ? 1 : 0); if (used + cost > 1024) break; result.Add(safe); used += cost;
        }
        return result.ToArray();
    }
}
/// <summary>
/// JsonElement.TryGetInt64 throws for non-number kinds, so the kind is checked first and strings,
/// booleans or nulls simply return false.
/// </summary>
internal static class CompatibilityJsonNumbers { public static bool TryGetInt64Safe(this JsonElement value, out long number) { number = 0; return value.ValueKind == JsonValueKind.Number && value.TryGetInt64(out number); } }
